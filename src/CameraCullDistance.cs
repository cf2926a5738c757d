/*
 * Builds the camera's per-layer cull distances once, in Start. The 32-entry array starts at zero,
 * takes AppSettings entries first, then takes this component's list over the same layers when
 * overrideValues is set. A layer listed twice gets its last distance, and changing overrideValues
 * after Start has no effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraCullDistance : MonoBehaviour {

	[Tooltip("Use other values than those set on the AppSettings")] 
	public bool overrideValues = false;
	[HideInInspector][Tooltip("The chosen layers will override the corresponding layers set in AppSettings")]
	public List<CameraCullDistances> cameraCullDistances;
	// Use this for initialization
	void Start () {
		Camera cam = GetComponent<Camera>();
		float[] cullDistances = new float[32];
		AppMaster appManager = AppMaster.Instance;
		AppSettings settings = appManager.settings;

		foreach (CameraCullDistances cullDistance in settings.cameraCullDistances) {
			cullDistances[cullDistance.theLayer.LayerIndex] = cullDistance.distance;
		}

		if (overrideValues == true) {
			foreach (CameraCullDistances cullDistance in cameraCullDistances) {
				cullDistances[cullDistance.theLayer.LayerIndex] = cullDistance.distance;
			}
		}

		cam.layerCullDistances = cullDistances;
	}

	public void UseOverrideValues () {
	}

	public void DontUseOverrideValues () {
	}

}
