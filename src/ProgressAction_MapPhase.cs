/*
 * Sets the map phase on the UI menu's quadrant scene. When the menu or the quadrant scene is
 * missing, it logs which one, and base.Perform still runs in every case.
 */
using UnityEngine;

public class ProgressAction_MapPhase : ProgressAction {
	public MapPhases phase;

	public override void Perform ()
	{
		if (SceneController.Instance.uiMenu != null) {
			if (SceneController.Instance.uiMenu.quadrantScene != null) {
				SceneController.Instance.uiMenu.quadrantScene.mapPhase = phase;
			}
			else
			{
				Debug.Log ("No object with QuadrantScene script on in scene");
			}
		} else {
			Debug.Log ("No uiMenu in scene");
		}
		
		base.Perform ();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_MapPhase paphase = base.GetCopy() as ProgressAction_MapPhase;
		
		paphase.phase = phase;
	
		return paphase;
	}
}
