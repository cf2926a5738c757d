/*
 * Switches the shared scene controller into cutscene mode, first through its tController with true
 * and then through its camControl, and finishes as soon as the state is entered.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GUILayout)]
	public class WELVANIX_EnterManualCamera : FsmStateAction
	{
		public WELVANIX_EnterManualCamera()
		{
		}

		public override void OnEnter()
		{
			SceneController instance = SceneController.Instance;
			instance.tController.EnterIntoCutScene(true);
			instance.camControl.EnterCutScene();
			Finish();
		}
	}
}
