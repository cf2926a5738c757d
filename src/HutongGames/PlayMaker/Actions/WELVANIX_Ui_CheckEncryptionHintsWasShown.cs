namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Check if encryption hints has been shown in the current level
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Check if encryption hints has been shown in the current level")]
	public class WELVANIX_Ui_CheckEncryptionHintsWasShown : FsmStateAction
	{
        public FsmEvent completeEvent;
        public FsmEvent notCompleteEvent;

		/// <summary>
		/// Checked once on entry. Only the shown case finishes the action. In the other case the
		/// event is sent without calling Finish.
		/// </summary>
		public override void OnEnter()
		{
			if(SceneController.Instance.EncryptionHintsWasShown)
            {
                Fsm.Event(completeEvent);
                Finish();
            }
            else
            {
                Fsm.Event(notCompleteEvent);
            }
		}
	}
}
