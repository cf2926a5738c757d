using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Change the music track of the level.")]
	public class WELVANIX_Music_ChangeTrack : FsmStateAction
	{
		public AudioClip fadeToClip;
		public bool isTemporaryTrack;
		public float fadeTime = 5f;
		public float volume = 0.5f;
		
		public override void Reset ()
		{

		}
		
		public override void OnEnter ()
		{
			// The action finishes at once while the fade runs on the music controller. A temporary
			// track can be left with WELVANIX_Music_ReturnToTrack.
			AppMaster.Instance.MusicControllerInstance.FadeToClip (fadeToClip, fadeTime, volume, isTemporaryTrack);
			Finish ();
		}
		

	
	}
}
