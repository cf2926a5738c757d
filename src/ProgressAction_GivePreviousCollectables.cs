/*
 * Calls AppMaster to give collectables for the current level number, passing haveSeen (true by
 * default). It then saves both collectibles and UI states, and is marked JumpOnly.
 */
using UnityEngine;

public class ProgressAction_GivePreviousCollectables : ProgressAction {
	public bool haveSeen = true;
	public override bool JumpOnly { get { return true; } }

	public override void Perform ()
	{
		AppMaster.Instance.GivePreviousCollectables(SceneController.Instance.currentLevel.levelNumber, haveSeen);
		AppProgressionManager.SaveCollectibles();
		AppProgressionManager.SaveUiStates();
		
		base.Perform ();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_GivePreviousCollectables pamission = base.GetCopy() as ProgressAction_GivePreviousCollectables;
		
		pamission.haveSeen = haveSeen;
		
		return pamission;
	}


}
