/*
 * Calls ExitAirplaneMode when a rigidbody collider, childed directly to the T, enters during an
 * airplane state.
 */
using UnityEngine;

public class LandingCollider : MonoBehaviour {

	TController tCon;

	void Start () {
		tCon = SceneController.Instance.tController;
	}

	void OnTriggerEnter(Collider other)
	{
		Transform otherTransform = other.transform;
		if (otherTransform.parent && otherTransform.parent.Equals(tCon.Trans) && other.attachedRigidbody && tCon.CurrentControlsState is ControlState_TAirplaneBase){
			tCon.ExitAirplaneMode();
		}
	}
}
