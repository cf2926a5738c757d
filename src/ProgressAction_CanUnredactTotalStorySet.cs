/*
 * Turns on a global AppMaster flag; with no fields of its own, GetCopy copies only the base ones.
 */
using UnityEngine;

public class ProgressAction_CanUnredactTotalStorySet : ProgressAction {

	public override void Perform ()
	{
		AppMaster.Instance.canUnredactTotalStorySet = true;
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_CanUnredactTotalStorySet pablink = base.GetCopy() as ProgressAction_CanUnredactTotalStorySet;

		return pablink;
	}
}
