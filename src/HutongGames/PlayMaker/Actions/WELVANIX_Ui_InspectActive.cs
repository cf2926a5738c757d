namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Set an InspectButton that was set to start inactive to be active and ready to be clicked. 
    /// Must be set before the corresponding UiView_Collectable is opened
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
    [Tooltip("Set an InspectButton that was set to start inactive to be active and ready to be clicked. Must be set before the corresponding UiView_Collectable is opened")]
    public class WELVANIX_Ui_InspectActive : FsmStateAction
	{
        [Tooltip("The same textID as set on the InspectButton"), RequiredField]
		public string inspectTextID;
        
		public override void OnEnter()
		{
            // Must run before the matching collectable view opens. The ID must equal the one set
            // on the InspectButton.
            AppMaster.Instance.inspectButtonsNowActive.Add(inspectTextID);

            Finish();
		}
	}
}
