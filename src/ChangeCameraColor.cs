/*
 * Caches the main camera and its background color in Awake. Enabling swaps in newColor, and
 * disabling restores the cached color.
 */
using UnityEngine;

public class ChangeCameraColor : MonoBehaviour {

	private Camera cam;
	private Color oldColor;
	public Color newColor = Color.black;
	// Use this for initialization
	void Awake () {
		cam = Camera.main;
		oldColor = cam.backgroundColor;
	}

	public void OnEnable () {
		if (cam == null) {
			return;
		}
		cam.backgroundColor = newColor;
	}

	void OnDisable () {
		if (cam == null) {
			return;
		}
		cam.backgroundColor = oldColor;
	}
}
