/*
 * Passes the configured levelPhase to the scene controller's SetLevelPhase on entry, then
 * finishes.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	public class WELVANIX_SetLevelPhase : FsmStateAction
	{
		public LevelPhase levelPhase;

		public WELVANIX_SetLevelPhase()
		{
		}

		public override void OnEnter()
		{
			SceneController.Instance.SetLevelPhase(levelPhase);
			Finish();
		}
	}
}
