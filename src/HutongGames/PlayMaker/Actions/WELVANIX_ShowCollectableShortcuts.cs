namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Will show the shortcuts to matrix and e-section in UiView_Collectable
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Will show the shortcuts to matrix and e-section in UiView_Collectable")]
	public class WELVANIX_ShowCollectableShortcuts : FsmStateAction
	{
		public override void OnEnter()
		{
            // Clears the flag set by WELVANIX_HideCollectableShortcuts. Needs a uiMenu in the scene.
            SceneController.Instance.uiMenu.HideShortcuts = false;

            Finish();
		}
	}
}
