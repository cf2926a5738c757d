/*
 * Pins this object to the player character's position and rotation each frame in LateUpdate, after
 * the Update-phase movement.
 */
using UnityEngine;

public class PaperPlane : MonoBehaviour {
	public float rotateSpeed = 1;
	
	TController tCon;
	
	void Start () {
		tCon = SceneController.Instance.tController;
	}
	
	void LateUpdate () {
		transform.position = tCon.transform.position;
		transform.rotation = tCon.transform.rotation;
	}
}
