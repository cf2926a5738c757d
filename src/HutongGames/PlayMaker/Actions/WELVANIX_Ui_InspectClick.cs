using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Send event when inspect is clicked in the open collectable
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Send event when inspect is clicked in the open collectable")]
	public class WELVANIX_Ui_InspectClick : FsmStateAction
	{
        [RequiredField]
        public string eventToSend = "FINISHED";

        /// <summary>
        /// Registers this FSM and event with the open collectable view, replacing any earlier
        /// registration. Does nothing if no collectable is open. Never calls Finish.
        /// </summary>
        public override void OnEnter()
		{
            MenuBar mBar = SceneController.Instance.uiMenu;

		    if (mBar.collectableView != null)
		    {
                UiView_Collectable uiCollectable = mBar.collectableView.GetComponent<UiView_Collectable>();
		        if (uiCollectable != null)
		        {
		            // The owning PlayMakerFSM component of this FSM is handed on.
		            uiCollectable.Fsm = new FSMBundle(Fsm.Owner as PlayMakerFSM, eventToSend);
		        }
			}
        }
	}
}
