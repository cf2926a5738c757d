namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Will hide the shortcuts to matrix and e-section in UiView_Collectable and when closing the view it will not
    /// open matrix or e-section
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Will hide the shortcuts to matrix and e-section in UiView_Collectable and when closing the view it will not open matrix or e-section")]
    public class WELVANIX_HideCollectableShortcuts : FsmStateAction
	{
		public override void OnEnter()
		{
            // The flag stays set until WELVANIX_ShowCollectableShortcuts clears it. Needs a uiMenu in
            // the scene.
            SceneController.Instance.uiMenu.HideShortcuts = true;

            Finish();
		}
	}
}
