/*
 * Activates the Minigame object and starts it, passing this action and a done callback. The action
 * stays running until that callback hides the object again and finishes.
 */
namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Start And Play Minigame")]
	public class WELVANIX_MiniGame_Play : FsmStateAction
	{
		
		public Minigame gameToPlay;

		public FsmInt storeProgressInVariable;


		public FsmFloat secondsToWaitWhenDone;

		[RequiredFieldAttribute ()]
		public FsmTexture backgroundTexture;
		
		[RequiredFieldAttribute ()]
		public FsmTexture tangTexture;
		
		[RequiredFieldAttribute ()]
		public FsmTexture clickHereTexture;
		
		[RequiredFieldAttribute ()]
		public FsmTexture clickedTexture;
		
		public override void OnEnter ()
		{
			gameToPlay.gameObject.SetActive (true);
			gameToPlay.StartMinigame (this, RegisterDone);
			
		}
		
		void RegisterDone ()
		{
			gameToPlay.gameObject.SetActive (false);
			Finish ();
		}
		
	}
}
