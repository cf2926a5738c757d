/*
 * Sends either the TouchControls or the MouseControls event depending on the runtime platform,
 * then finishes. Android and iPhone players get touch, Windows and Mac players get mouse. In the
 * Unity editor, AppMaster's EditorControlType decides.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Will check the platform and/or chosen controls and send the corresponding event")]
	public class WELVANIX_PlatformCheck : FsmStateAction
	{
		
		[Tooltip ("For iOS and Android")]
		public FsmEvent TouchControls;
		[Tooltip ("For PC and Mac")]
		public FsmEvent MouseControls;

		
		public override void Reset ()
		{
		}
		
		public override void OnEnter ()
		{
			// checks which platform the app is on and sends event accordingly
			
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				
				Fsm.Event (TouchControls);
				
			} else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer) {
				
				Fsm.Event (MouseControls);

			} else if (Application.platform == RuntimePlatform.WindowsEditor ||
					Application.platform == RuntimePlatform.OSXEditor ||
					Application.platform == RuntimePlatform.LinuxEditor) {

				// In the editor a control type other than TOUCH or MOUSE sends no event, and the
				// action still finishes below.
				switch (AppMaster.Instance.EditorControlType) {

				case AppMaster.ControlType.TOUCH:
					Fsm.Event (TouchControls);
					break;
					
				case AppMaster.ControlType.MOUSE:
					Fsm.Event (MouseControls);
					break;
					
				}
				
			}  else { // for everything else, if we need more controls
				
				// Any platform not listed above, a Linux player for example, falls through to
				// mouse controls.
				Fsm.Event (MouseControls);
				
			} 

			Finish ();
		}
		
		
	}
}
