namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Show or hide the effect on the UiProgress, will only show if map with UiProgress is already open
	/// </summary>
	[Tooltip("Show or hide the effect on the UiProgress, will only show if map with UiProgress is already open")]
	public class WELVANIX_Ui_MapProgressEffect : FsmStateAction
	{
		[Tooltip("Should the UiProgress effect be shown?")]
        public FsmBool show;

		public override void OnEnter()
		{
            
            SceneController sC = SceneController.Instance;

            // Every link in the chain is checked, so the effect is only toggled while a map level
            // view with a UiProgress is open.
            if (sC.uiMenu != null && sC.uiMenu.mapView != null && sC.uiMenu.mapView.mapLevelView != null &&
                sC.uiMenu.mapView.mapLevelView.UiProgress != null)
            {
                SceneController.Instance.uiMenu.mapView.mapLevelView.UiProgress.ToggleEffect(show.Value);
            }
                
            Finish();
		}
	}
}
