using UnityEngine;

public class AudioListenHelper : MonoBehaviour {

	SceneController sC;
	// Use this for initialization
	void Start () {
		sC = SceneController.Instance;
	}
	
	// Update is called once per frame
	void Update () {
		// Copies the active camera's rotation so panning follows where the camera looks.
		transform.rotation = sC.ActiveCamera.transform.rotation;
	}
}
