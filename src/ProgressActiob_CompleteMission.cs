/*
 * Jump-only progress action that completes the named mission for the current level and saves
 * missions before the base behaviour; copies keep the mission ID.
 */
using UnityEngine;

public class ProgressActiob_CompleteMission : ProgressAction {
	public string missionID;
	public override bool JumpOnly {
		get {
			return true;
		}
	}
	public override void Perform ()
	{
		AppMaster.Instance.CompleteMission(SceneController.Instance.currentLevel.levelNumber, missionID);
		AppProgressionManager.SaveMissions();
		base.Perform ();
	}
	public override ProgressAction GetCopy ()
	{
		ProgressActiob_CompleteMission pA = base.GetCopy() as ProgressActiob_CompleteMission;
		pA.missionID = missionID;
		return (pA);
	}
}
