/*
 * Starts a littleT dialog in the event log using textID, but only when the event log view is open
 * and carries a UiView_EventLog. The action does not call Finish, so the state stays active until
 * something else moves it on.
 */
namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Use for littleT in the EventLog to give a message
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Use for littleT in the EventLog to give a message")]
	public class WELVANIX_Ui_Hint : FsmStateAction
	{
		[RequiredField, Tooltip("textID from the Menus sheet")]
		public FsmString textID;

		public override void OnEnter()
		{
            MenuBar mBar = SceneController.Instance.uiMenu;

		    if (mBar.eventLogView != null)
		    {
		        UiView_EventLog uiLog = mBar.eventLogView.GetComponent<UiView_EventLog>();

		        if (uiLog != null)
		        {
                    uiLog.uiDialog.StartDialog(textID.Value);
                }
		    }
        }
	}
}
