/*
 * Sets DayEffect on the scene's interactive object manager to the stored flag, which switches it
 * between day and night.
 */
using UnityEngine;

public class ProgressAction_SetDayNight : ProgressAction {

	public bool day;

	public override void Perform ()
	{
		SceneController.Instance.InteractiveObjectManagerInstance.DayEffect = day;
		
		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_SetDayNight pamission = base.GetCopy() as ProgressAction_SetDayNight;
		
		pamission.day = day;
		
		return pamission;
	}
}
