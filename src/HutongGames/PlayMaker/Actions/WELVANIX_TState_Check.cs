/*
 * Polls the scene's TController every frame and, once its TState equals ty, sends finishEvent and
 * finishes. While no TController exists or the state differs, the action keeps waiting with no
 * timeout.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Success if T State equals ty
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Success if T State equals ty")]
	public class WELVANIX_TState_Check : FsmStateAction
	{
		[RequiredField]
        public TStateType ty;

        public FsmEvent finishEvent;
        
		public override void Reset()
		{

		}

        public override void OnUpdate()
        {
            if (SceneController.Instance.tController != null &&
                SceneController.Instance.tController.TState == ty)
            {
                Fsm.Event(finishEvent);
                Finish();
            }
        }
    }
}
