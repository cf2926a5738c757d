/*
 * Polls the scene's camControl each frame and, once thisIsDoubleTouch is true, sends finishEvent
 * and finishes. Until then the state keeps waiting, with no timeout.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Success if Two Finger Camera is activated
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Success if Two Finger Camera is activated")]
	public class WELVANIX_WELVANIX_TwoFingerCameraCheck : FsmStateAction
	{
		public FsmEvent finishEvent;

		public override void OnUpdate()
        {
            if (SceneController.Instance.camControl.thisIsDoubleTouch == true)
            {
                Fsm.Event(finishEvent);
                Finish();
            }
        }
    }
}
