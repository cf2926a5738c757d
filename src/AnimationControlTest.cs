using UnityEngine;

/// <summary>
/// Holds an animator, an animation and a progress value; both callbacks are empty.
/// </summary>
public class AnimationControlTest : MonoBehaviour
{
    public TAnimator animator;
    public WELVANIXAnimation anim;
    public float animProgress;


	// Use this for initialization
	void Start () {
        
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
