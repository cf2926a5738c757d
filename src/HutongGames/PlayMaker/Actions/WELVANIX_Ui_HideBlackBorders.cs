/*
 * Turns the black borders off by passing false to the uiMenu's ShowBlackBorders, then finishes at
 * once. WELVANIX_Ui_ShowBlackBorders passes true instead.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Hide black borders
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Hide black borders")]
	public class WELVANIX_Ui_HideBlackBorders : FsmStateAction
	{
		public override void OnEnter()
		{
            SceneController.Instance.uiMenu.ShowBlackBorders(false, true);

			Finish();
		}
	}
}
