/*
 * Forwards hide, ignoreSettings and animate to the uiMenu's HideAllMenu and finishes at once. By
 * default it hides with animation and includes settings. With no uiMenu it only finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Hide all menu buttons
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Hide all menu buttons")]
	public class WELVANIX_Ui_HideAllMenu : FsmStateAction
	{
		[RequiredField]
		public FsmBool hide = true;
        [RequiredField, Tooltip("Should settings be ignored when hiding?")]
        public FsmBool ignoreSettings = false;
        public FsmBool animate = true;
        
		public override void OnEnter()
		{
            if (SceneController.Instance.uiMenu != null) 
            {
                SceneController.Instance.uiMenu.HideAllMenu(hide.Value, ignoreSettings.Value, animate.Value);
            }

			Finish();
		}
	}
}
