using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Show the top menu bar by animating it out of the screen
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Show the top menu bar by animating it out of the screen")]
	public class WELVANIX_Ui_ShowMenuTopBar : FsmStateAction
	{
        public FsmBool showInstant;
        
        public override void OnEnter()
		{
            if (SceneController.Instance.uiMenu != null)
            {
                // false shows the bar through the same method the hide action uses with true.
                // Skipped without a uiMenu.
                SceneController.Instance.uiMenu.HidMenueTopBar(false,showInstant.Value);
            }

            Finish();
		}
	}
}
