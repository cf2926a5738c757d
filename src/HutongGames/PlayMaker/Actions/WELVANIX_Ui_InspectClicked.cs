/*
 * Checks once, on entering the state, whether AppMaster's inspectButtonsInspected holds
 * inspectTextID. If it does, the action sends trueEvent and finishes. Otherwise it sends
 * falseEvent and stays unfinished, with no later re-check because there is no OnUpdate.
 */
namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Send event if an inspect button has been clicked - only checks OnEnter
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Send event if an inspect button has been clicked - only checks OnEnter")]
	public class WELVANIX_Ui_InspectClicked : FsmStateAction
	{
        [Tooltip("The same textID as set on the InspectButton"), RequiredField]
        public string inspectTextID;

        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        private AppMaster aM;

		public override void OnEnter()
		{
            aM = AppMaster.Instance;
            CheckID();
        }

        private void CheckID()
        {
            if (aM.inspectButtonsInspected.Contains(inspectTextID))
            {
                Fsm.Event(trueEvent);
                Finish();
            }
            else
            {
                Fsm.Event(falseEvent);
            }
        }
    }
}
