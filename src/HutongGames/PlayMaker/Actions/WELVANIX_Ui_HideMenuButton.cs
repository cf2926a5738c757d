using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Hide a single menu button by animating it out of the screen
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Hide a single menu button by animating it out of the screen")]
	public class WELVANIX_Ui_HideMenuButton : FsmStateAction
	{
	    public MenuButtonType menuButton;
        
        /// <summary>
        /// Without a uiMenu nothing is hidden, but the action still finishes.
        /// </summary>
        public override void OnEnter()
		{
            if (SceneController.Instance.uiMenu != null)
            {
                SceneController.Instance.uiMenu.HideMenuButton(menuButton);
            }

            Finish();
		}
	}
}
