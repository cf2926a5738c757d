using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Hide the top menu bar by animating it out of the screen
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Hide the top menu bar by animating it out of the screen")]
	public class WELVANIX_Ui_HideMenuTopBar : FsmStateAction
	{
        public FsmBool hideInstant;

        public override void OnEnter()
		{
            if (SceneController.Instance.uiMenu != null) 
            {
                // true hides the bar. WELVANIX_Ui_ShowMenuTopBar calls the same method with false to
                // show it.
                SceneController.Instance.uiMenu.HidMenueTopBar(true,hideInstant.Value);
            }

			Finish();
		}
	}
}
