/*
 * Sets the LightActive and DadActive flags of the SaturationImageEffect on the main camera or its
 * children, and logs when none is found; Camera.main must exist.
 */
using UnityEngine;

public class ProgressAction_Saturation : ProgressAction {
	public bool lightActive;
	public bool dadActive;

	public override void Perform ()
	{
		SaturationImageEffect sie = Camera.main.GetComponentInChildren<SaturationImageEffect>();

		if (sie != null) {
			sie.LightActive = lightActive;
			sie.DadActive = dadActive;
		} else {
			Debug.Log ("Could not find a SaturationImageEffect on the main camera!");
		}

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_Saturation pamission = base.GetCopy() as ProgressAction_Saturation;
		
		pamission.lightActive = lightActive;
		pamission.dadActive = dadActive;
		
		return pamission;
	}
}
