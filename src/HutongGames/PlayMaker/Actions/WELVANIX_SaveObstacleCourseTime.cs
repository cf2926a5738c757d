/*
 * Stores the given obstacle course time when no best exists yet, which is a stored value of -1 or
 * below, or when it is lower than the stored best.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	public class WELVANIX_SaveObstacleCourseTime : FsmStateAction
	{
		public FsmFloat time;

		public override void OnEnter()
		{
			float currentBestTime = AppProgressionManager.GetObstacleCourseTime();

			// With a best of 42.0, a time of 40.5 is saved but 43.0 is not, and an equal time is
			// not saved either.
			if(currentBestTime <= -1 || time.Value < currentBestTime)
			{
				AppProgressionManager.SaveObstacleCourseTime(time.Value);
				Debug.Log("New record! " + time.Value);
			}

			Finish();
		}
	}
}
