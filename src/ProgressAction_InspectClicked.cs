/*
 * Adds an inspect text ID to AppMaster's inspected list and saves UI states. It is marked
 * JumpOnly, and GetCopy carries the ID across.
 */
using UnityEngine;

public class ProgressAction_InspectClicked : ProgressAction {
	public string inspectTextID;

	public override bool JumpOnly { get { return true; } }

	public override void Perform ()
	{
		AppMaster app = AppMaster.Instance;
		
		app.inspectButtonsInspected.Add (inspectTextID);
		AppProgressionManager.SaveUiStates();

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_InspectClicked pamission = base.GetCopy() as ProgressAction_InspectClicked;
	
		pamission.inspectTextID = inspectTextID;
	
		return pamission;
	}
}
