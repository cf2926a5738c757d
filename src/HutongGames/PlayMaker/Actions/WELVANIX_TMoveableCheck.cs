/*
 * Sends trueEvent when the scene's T controller reports itself as moveable, and otherwise sends
 * falseEvent.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Controllers)]
	[Tooltip("Checks if T is moveable")]
	public class WELVANIX_TMoveableCheck : FsmStateAction
	{
		public FsmEvent trueEvent;
		public FsmEvent falseEvent;

		public override void OnEnter()
		{
			if(SceneController.Instance.tController.TIsMoveable)
			{
				Fsm.Event(trueEvent);
				Finish();
			}
			else
			{
				// Finish is not called on this branch, so the action stays unfinished after
				// sending falseEvent.
				Fsm.Event(falseEvent);
			}
		}
	}
}
