/*
 * Starts loading the scene named by sceneName through the progression manager, passing an empty
 * string as the second argument, and finishes on entry.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Application)]
	[Tooltip("Loads a Level by Name, fading out and showing load screen.")]
	public class WELVANIX_LoadLevel : FsmStateAction
	{
		public string sceneName;

		public WELVANIX_LoadLevel()
		{
		}

		public override void OnEnter()
		{
			AppProgressionManager.InitializeGameLoad(sceneName, string.Empty);
			Finish();
		}
	}
}
