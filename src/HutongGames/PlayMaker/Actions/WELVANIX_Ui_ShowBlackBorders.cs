/*
 * Turns the black borders on by passing true to ShowBlackBorders on the scene's uiMenu, then
 * finishes at once. It is the counterpart of WELVANIX_Ui_HideBlackBorders.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Show black borders
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Show black borders")]
	public class WELVANIX_Ui_ShowBlackBorders : FsmStateAction
	{
        public override void OnEnter()
		{
            SceneController.Instance.uiMenu.ShowBlackBorders(true, true);

			Finish();
		}
	}
}
