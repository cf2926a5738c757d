/*
 * Starts one of the menu's minigame views, either the clipping card or the code entry, and hands
 * it two callbacks. The done callback sends completedEvent and finishes the action. The wrong
 * callback only sends wrongEvent.
 */
namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Start And Play Minigame")]
	public class WELVANIX_MiniGameView_Start : FsmStateAction
	{
		

		public enum MiniGameType {CLIPPING_CARD, ENTERCODE};

		public MiniGameType gameTypeToPlay;
		public FsmFloat secondsToWaitWhenDone;

		[Tooltip ("Set if you want a specific finish event")]
		public string completedEvent;
		public string wrongEvent;

		[Tooltip ("Only used for ENTERCODE, will sent event to the target hintFSM if codeParts has been set up on the UiView_EnterCode prefab")]
		public PlayMakerFSM hintFSM;


		
		public override void OnEnter ()
		{
			// When uiMenu is null nothing starts and Finish is never called, so the state stays in
			// this action.
			if (SceneController.Instance.uiMenu != null) {
				switch (gameTypeToPlay) {
				case MiniGameType.CLIPPING_CARD:
					SceneController.Instance.uiMenu.mapView.clippingCardView.StartGame (this, RegisterDone, RegisterWrong);
					break;
				case MiniGameType.ENTERCODE:

					SceneController.Instance.uiMenu.enterCodeView.StartGame (this, RegisterDone, RegisterWrong);
					break;
				
						
				}
			}
		}
		
		/// <summary>
		/// Sends completedEvent first, then finishes the action.
		/// </summary>
		void RegisterDone ()
		{
			Fsm.Event (completedEvent);
			
			Finish ();
			
		}
		
		/// <summary>
		/// Does not call Finish, so the action is still running after a wrong result is reported.
		/// </summary>
		void RegisterWrong ()
		{
			Fsm.Event (wrongEvent);
		
		}
		
	}
}
