/*
 * Destroys its whole GameObject whenever this component gets disabled.
 */
using UnityEngine;

public class DestroyWhenDisabled : MonoBehaviour {

	// called when disabled
	void OnDisable(){
		
		if(this.gameObject != null)
		{
			Destroy(this.gameObject);
		}
	}
}
