/*
 * Puts the TController into its throw state with a fresh instance of the menu bar's grenade
 * throwPrefab, aimed along localThrowTrans or the main camera. Each frame after that, once the
 * TState has left both THROWING and TURN_TO_FACE_CAM, it sends finishEvent and finishes. Without a
 * uiMenu no throw starts, and the action never finishes on its own.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Enter throw grenade mode
	/// </summary>
	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Enter throw grenade mode")]
	public class WELVANIX_ThrowGrenade : FsmStateAction
	{
		[Tooltip("Should grenade throw use the camera for direction or another transform?")]
		public bool localThrowDirection;
		[Tooltip("If localThrowDirection is true, a localThrowTrans is needed")]
		public Transform localThrowTrans;
        
        public FsmEvent finishEvent;

		private SceneController sC;
        private TController tCon;
        private bool throwing;

		public override void OnEnter()
		{
			sC = SceneController.Instance;
            
            tCon = sC.tController;

		    if (sC.uiMenu != null)
		    {
		        GameObject grenade = sC.uiMenu.GrenadeLogic.throwPrefab;

		        // The camera's forward direction is used when localThrowDirection is false or when
		        // no localThrowTrans is set.
		        if (localThrowDirection && localThrowTrans != null)
		        {

		            tCon.GoToThrowState(Object.Instantiate(grenade), localThrowTrans.forward);
                    throwing = true;
                }
		        else
		        {
                    tCon.GoToThrowState(Object.Instantiate(grenade), Camera.main.transform.forward);
                    throwing = true;
                }
		    }
		}

        public override void OnUpdate()
        {
            if (throwing)
            {
                if (tCon.TState != TStateType.THROWING &&
                    tCon.TState != TStateType.TURN_TO_FACE_CAM)
                {
                    Fsm.Event(finishEvent);
                    Finish();
                }
            }

            
        }
    }
}
