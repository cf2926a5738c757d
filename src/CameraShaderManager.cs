/*
 * On Awake, ensures the assigned camera has a ScreenFade component, adding one if absent.
 */
using UnityEngine;

public class CameraShaderManager : MonoBehaviour {

	public Camera cam;

	void Awake () {
		AppMaster app = AppMaster.Instance;
		SetScreenFadeComponent ();
	}

	void SetScreenFadeComponent () {
		ScreenFade sf = this.cam.GetComponent<ScreenFade> ();
		if (sf == null) {
			sf = this.cam.gameObject.AddComponent<ScreenFade> ();
		}
	}
}
