/*
 * Writes the configured phase into the quadrant scene held by the scene controller's uiMenu, or
 * logs which object is missing when uiMenu or its quadrantScene is null.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GUILayout)]
	[Tooltip("Set the current map phase")]
	public class WELVANIX_MapPhase : FsmStateAction
	{
		public MapPhases phase;

		public WELVANIX_MapPhase()
		{
		}

		public override void OnEnter()
		{
			if (SceneController.Instance.uiMenu != null)
			{
				if (SceneController.Instance.uiMenu.quadrantScene != null)
				{
					SceneController.Instance.uiMenu.quadrantScene.mapPhase = phase;
					Finish();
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
