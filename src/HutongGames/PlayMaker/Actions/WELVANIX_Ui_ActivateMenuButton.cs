using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Activates or deactivates a menu button either instant or by animating it in or out of the screen
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Activates or deactivates a menu button either instant or by animating it in or out of the screen")]
	public class WELVANIX_Ui_ActivateMenuButton : FsmStateAction
	{
		public MenuButtonType menuButton;
        public bool instant;
        public bool active = true;

        /// <summary>
        /// The last argument is always true. Without a uiMenu the call is skipped, but the action
        /// still finishes.
        /// </summary>
        public override void OnEnter()
		{
		    if (SceneController.Instance.uiMenu != null)
		    {
                SceneController.Instance.uiMenu.ShowMenuButton(menuButton, active, instant, true);
            }

            Finish();
		}
	}
}
