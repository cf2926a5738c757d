/*
 * Undoes the cutscene entry by asking the scene controller's tController and then its camControl
 * to leave cutscene mode, then finishes as soon as the state is entered.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GUILayout)]
	public class WELVANIX_ExitManualCamera : FsmStateAction
	{
		public WELVANIX_ExitManualCamera()
		{
		}

		public override void OnEnter()
		{
			SceneController instance = SceneController.Instance;
			instance.tController.ExitFromCutScene();
			instance.camControl.ExitCutScene();
			Finish();
		}
	}
}
