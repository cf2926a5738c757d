/*
 * On state entry, compares the scene controller's current level phase with the configured
 * levelPhase and sends trueEvent on a match, otherwise falseEvent.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	public class WELVANIX_IsLevelPhase : FsmStateAction
	{
		public LevelPhase levelPhase;

		public FsmEvent trueEvent;

		public FsmEvent falseEvent;

		public WELVANIX_IsLevelPhase()
		{
		}

		public override void OnEnter()
		{
			if (SceneController.Instance.CurrentLevelPhase == levelPhase)
			{
				base.Fsm.Event(trueEvent);
			}
			else if (falseEvent != null)
			{
				base.Fsm.Event(falseEvent);
			}
		}
	}
}
