/*
 * Records a reached progression element with the scene progression manager. When SetFixedPosition
 * is on, it stores the T controller's current position as the last fixed position. It then saves
 * game progress if saving is allowed. With no element it only logs an error, and it finishes in
 * both cases.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	public class WELVANIX_RegisterProgressPoint : FsmStateAction
	{
		public ProgressionElement progressionElement;
		public bool SetFixedPosition;

		public override void OnEnter()
		{
			if(progressionElement != null)
			{
				SceneProgressionManager.Instance.RegisterReachedProgression(progressionElement);
				if (SetFixedPosition)
				{
					SceneController sc = SceneController.Instance;
					sc.LastFixedPosition = sc.tController.transform.position;
				}
				if (AppProgressionManager.CanSave(true))
				{
					AppProgressionManager.SaveGameProgress(true);
				}
			}
			else
			{
				Debug.LogError("ProgressionElement not set");
			}


			Finish();
		}
	}
}
