using UnityEngine;

/// <summary>
/// Turns 1 degree per frame about Y, so the speed follows the frame rate.
/// </summary>
public class spin : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate( 0 , 1 , 0 );
	}
}
