/*
 * Forwards trigger enter and exit events to the parent Challenge, which assigns itself in its
 * Awake.
 */
using UnityEngine;
[RequireComponent(typeof(SplinePathMeshBuilder))]
public class ChallengeListener : MonoBehaviour {

	public Challenge parent;

	void OnTriggerEnter(Collider col) {
		parent.OnListenerTriggerEnter (col);
	}

	void OnTriggerExit(Collider col) {
		parent.OnListenerTriggerExit (col);
	}
}
