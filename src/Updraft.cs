/*
 * Trigger volume that puts the player into airplane flight and marks itself as the active updraft
 * while the player stays inside. Only colliders whose parent is the player's transform and which
 * have a rigidbody count. Leaving the volume or disabling this object clears the shared static
 * ActiveUpdraft.
 */
using UnityEngine;

public class Updraft : MonoBehaviour {
	
	public float windPower = 5f;
	
	TController tCon;
	
	// Velocity from T when entering the updraft
	private Vector3 entryVelocity = Vector3.zero;
	public Vector3 EntryVelocity {
		get { return entryVelocity; }
	}

	void Start () {
		tCon = SceneController.Instance.tController;
	}

	private void OnTriggerEnter(Collider other) {
		
		Transform t = other.transform;
		
		// Unity's bool conversion on t.parent skips colliders with no parent before Equals is
		// called.
		if ( t.parent && t.parent.Equals( tCon.Trans) && other.attachedRigidbody) {
			
			// Enter airplane mode if we are not already in it
			Vector3 startVelocity = other.attachedRigidbody.velocity;
			
			if ( !(tCon.CurrentControlsState is ControlState_TAirplaneFlying)) {
				// A player at rest is launched along this object's up axis at speed 5; otherwise
				// the current velocity carries over.
				if ( startVelocity == Vector3.zero) {
					tCon.GotoAirplaneMode( this.transform.up * 5);
				}
				else {
					tCon.GotoAirplaneMode( startVelocity );
				}
			}
		}
	}
	
	void OnTriggerStay(Collider other) {
		
		Transform t = other.transform;

		if ( t.parent && t.parent.Equals( tCon.Trans) && other.attachedRigidbody) {
			// Set on every physics step while inside, so it is reasserted if another updraft
			// cleared it on exit.
			ControlState_TAirplaneBase.ActiveUpdraft = this;

		}
		

	}

	void OnTriggerExit(Collider other) {
		Transform t = other.transform;
		if ( t.parent && t.parent.Equals( tCon.Trans) && other.attachedRigidbody) {
			ControlState_TAirplaneBase.ActiveUpdraft = null;

		}
	}

	void OnDisable () {
		// Clears the static whichever updraft set it.
		ControlState_TAirplaneBase.ActiveUpdraft = null;
	}
}
