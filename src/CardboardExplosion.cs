using UnityEngine;

public class CardboardExplosion : MonoBehaviour {
	
	public bool disableAnimation;
	public Animator anim;
	
	
	// Use this for initialization
	void Start () {
		
		// An Animator set in the inspector is kept; only an empty slot is filled from this object.
		if (GetComponent<Animator>() && anim == null)
			anim = GetComponent<Animator>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (disableAnimation){
			// Once the flag is set, the Animator is switched off on every frame and stays off.
			DisableAnim();
		}
		
	}
	
	void DisableAnim(){
		anim.enabled = false;
	}
	
}
