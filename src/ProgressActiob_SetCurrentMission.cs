/*
 * Records a mission as the current one for the loaded level's number, then saves missions right
 * away. It is marked JumpOnly, and GetCopy carries the mission ID over.
 */
using UnityEngine;

public class ProgressActiob_SetCurrentMission : ProgressAction {
	public string missionID;

	public override bool JumpOnly { get { return true; } }

	public override void Perform ()
	{
		AppMaster.Instance.NewPartMission (SceneController.Instance.currentLevel.levelNumber, missionID);
		AppProgressionManager.SaveMissions ();
	
		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressActiob_SetCurrentMission pamission = base.GetCopy() as ProgressActiob_SetCurrentMission;

		pamission.missionID = missionID;

		return pamission;
	}
}
