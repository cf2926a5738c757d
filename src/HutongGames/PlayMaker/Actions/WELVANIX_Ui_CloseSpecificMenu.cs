/*
 * Closes one menu on the scene's uiMenu, picked by closeMenu from the WELVANIX_Ui_OpenMenu menu
 * types, and finishes in the same frame. The switch maps each handled type to its own Close method
 * on the menu bar.
 */
namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Close a specific open UI Menu
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Close a specific open UI Menu")]
	public class WELVANIX_Ui_CloseSpecificMenu : FsmStateAction
	{
        /// <summary>
        /// Uses the menu enum of WELVANIX_Ui_OpenMenu, not the enums of the opened or closed watchers.
        /// </summary>
        public WELVANIX_Ui_OpenMenu.MenuTypes closeMenu;

		public override void OnEnter()
		{
            // With no uiMenu in the scene nothing is closed, but the action still finishes.
            if (SceneController.Instance.uiMenu != null)
            {
                // A menu type without a case here falls through the switch, and the action
                // finishes without closing anything. A new menu type only takes effect once it has
                // its own case and Close call.
                switch (closeMenu)
                {
                    case WELVANIX_Ui_OpenMenu.MenuTypes.SETTINGS:
                        SceneController.Instance.uiMenu.CloseSettings();
                        break;
                    case WELVANIX_Ui_OpenMenu.MenuTypes.MATRIX:
                        SceneController.Instance.uiMenu.CloseMatrix();
                        break;
                    case WELVANIX_Ui_OpenMenu.MenuTypes.E_SECTION:
                        SceneController.Instance.uiMenu.CloseEsection();
                        break;
                    case WELVANIX_Ui_OpenMenu.MenuTypes.EVENTLOG:
                        SceneController.Instance.uiMenu.CloseEventlog();
                        break;
                    case WELVANIX_Ui_OpenMenu.MenuTypes.MAP:
                        SceneController.Instance.uiMenu.CloseMap();
                        break;
                    case WELVANIX_Ui_OpenMenu.MenuTypes.COLLECTABLE:
                        SceneController.Instance.uiMenu.CloseCollectable();
                        break;
                    case WELVANIX_Ui_OpenMenu.MenuTypes.ENTERCODE:
                        SceneController.Instance.uiMenu.CloseEnterCode();
                        break;
                    case WELVANIX_Ui_OpenMenu.MenuTypes.WORLDMAP:
                        SceneController.Instance.uiMenu.CloseWorldMap();
                        break;
                }
            }

            Finish();
		}
	}
}
