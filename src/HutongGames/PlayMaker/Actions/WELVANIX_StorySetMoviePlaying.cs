/*
 * Sends finishEvent and finishes once the story set view's video player reports that it is
 * playing. It checks either once on entering the state or on every frame, depending on
 * checkEveryFrame.
 */
namespace HutongGames.PlayMaker.Actions
{							
	public class WELVANIX_StorySetMoviePlaying : FsmStateAction
	{

		public FsmEvent finishEvent;
		public FsmBool checkEveryFrame;

		MenuBar mBar;
		UiView_StorySet ss;


		public override void Reset ()
		{

			finishEvent = null;
		}
		
		public override void OnEnter ()
		{
			mBar = SceneController.Instance.uiMenu;

			// With checkEveryFrame false the video is checked only once. If it is not playing
			// then, the action never finishes on its own.
			if (!checkEveryFrame.Value) {
				CheckIfMovieIsPlaying ();
			} 
		}

		public override void OnUpdate ()
		{	
			if (checkEveryFrame.Value)
				CheckIfMovieIsPlaying ();
		}

		void CheckIfMovieIsPlaying ()
		{

			if (mBar.storySetView != null) {

				// The UiView_StorySet component is looked up once and cached. Later checks reuse
				// it as long as the lookup succeeded.
				if (ss == null)
					ss = mBar.storySetView.GetComponent <UiView_StorySet> ();

				if (ss != null) {

					if (ss.videoPlayerManager.videoPlayer.isPlaying) {
						Fsm.Event (finishEvent);

						Finish ();
					}


				}

			}
		}

	}
}
