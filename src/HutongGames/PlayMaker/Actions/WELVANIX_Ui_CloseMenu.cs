/*
 * Asks the scene's uiMenu to close its menus through CloseMenu and finishes at once. With no
 * uiMenu in the scene, it just finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Close any open UI Menu
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Close any open UI Menu")]
	public class WELVANIX_Ui_CloseMenu : FsmStateAction
	{
		public override void OnEnter()
		{
            if (SceneController.Instance.uiMenu != null) 
            {
                SceneController.Instance.uiMenu.CloseMenu();
            }

            Finish();
		}
	}
}
