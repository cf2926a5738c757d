/*
 * Passes the stored level phase to SceneController.SetLevelPhase, then runs the base step, which
 * does nothing in ProgressAction.
 */
using UnityEngine;

public class ProgressAction_SetLevelPhase : ProgressAction {

	public LevelPhase levelPhase;

	public override void Perform ()
	{
		SceneController.Instance.SetLevelPhase(levelPhase);

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_SetLevelPhase paphase = base.GetCopy() as ProgressAction_SetLevelPhase;
		
		paphase.levelPhase = levelPhase;
		
		return paphase;
	}
}
