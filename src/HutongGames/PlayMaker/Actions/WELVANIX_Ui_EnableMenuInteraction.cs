/*
 * Copies enableMenu into the Interactable flag of the scene's uiMenu and finishes at once. When no
 * uiMenu exists, the setting is dropped and the action still finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Enable/disable UI Menu interaction
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Enable/disable UI Menu interaction")]
	public class WELVANIX_Ui_EnableMenuInteraction : FsmStateAction
	{
        /// <summary>
        /// Enable menu
        /// </summary>
		[Tooltip("Enable menu")]
        public bool enableMenu;
        
		public override void OnEnter()
		{
            if (SceneController.Instance.uiMenu != null) 
            {
                // Both branches amount to assigning enableMenu to Interactable.
                if (enableMenu) 
                {
                    SceneController.Instance.uiMenu.Interactable = true;
                }
                else
                {
                    SceneController.Instance.uiMenu.Interactable = false;
                }
            }

            Finish();
		}
	}
}
