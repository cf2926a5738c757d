/*
 * Each LateUpdate, turns this object toward the active camera control's transform, or else toward
 * the alternative camera.
 */
using UnityEngine;

public class Lookat : MonoBehaviour {

private Transform trans;
private SceneController sC;

// Use this for initialization
void Start () {
	trans = transform;
	sC = SceneController.Instance;
}

void LateUpdate () {
    if (sC.camControl != null) {
        trans.LookAt(sC.camControl.camTransActual, Vector3.up);
    }
    else if (sC.otherCam != null) {
        trans.LookAt(sC.otherCam.transform, Vector3.up);
    }
}
}
