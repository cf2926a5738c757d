/*
 * Turns the linked turbulence object, and the audio zone if set, on when any collider enters this
 * trigger and off when any collider leaves; the collider is not checked.
 */
using UnityEngine;

public class TurbulenceZone : MonoBehaviour {

	public GameObject audioZone;
	public Turbulence turb;
	
	private void OnTriggerEnter(Collider other) {
		turb.gameObject.SetActive(true);
		if (audioZone != null) {
			audioZone.SetActive(true);
		}
	}
	
	private void OnTriggerExit(Collider other) {
		turb.gameObject.SetActive(false);
		if (audioZone != null) {
			audioZone.SetActive(false);
		}
	}
	
}
