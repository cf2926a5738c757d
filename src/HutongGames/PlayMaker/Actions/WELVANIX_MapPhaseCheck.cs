/*
 * Tests whether the quadrant scene's mapPhase, reached through the scene controller's uiMenu,
 * equals the configured phase, and sends trueEvent on a match and falseEvent otherwise.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GUILayout)]
	[Tooltip("Check the current map phase")]
	public class WELVANIX_MapPhaseCheck : FsmStateAction
	{
		public MapPhases phase;

		public FsmEvent trueEvent;

		public FsmEvent falseEvent;

		public WELVANIX_MapPhaseCheck()
		{
		}

		public override void OnEnter()
		{
			SceneController instance = SceneController.Instance;
			// Each reference on the path is checked before it is used, and a missing one is only
			// logged, so neither event is sent.
			if (instance.uiMenu != null)
			{
				if (instance.uiMenu.quadrantScene != null)
				{
					if (instance.uiMenu.quadrantScene.mapPhase == phase)
					{
						base.Fsm.Event(trueEvent);
						Finish();
					}
					else
					{
						base.Fsm.Event(falseEvent);
					}
				}
				else
				{
					Debug.Log("No object with QuadrantScene script on in scene");
				}
			}
			else
			{
				Debug.Log("No uiMenu in scene");
			}
		}
	}
}
