/*
 * Fades back to the music controller's last non-temporary track, or only logs a warning when no
 * such track has been assigned. Either way the action finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Return to the last non-temprorary music track")]
	public class WELVANIX_Music_ReturnToTrack : FsmStateAction
	{
		public float fadeTime = 5f;
		
		public override void Reset ()
		{
			
		}
		
		public override void OnEnter ()
		{
			MusicController musicController = AppMaster.Instance.MusicControllerInstance;
			
			if (musicController.LastNonTemporaryTrack != null) {
				// Uses the controller's ReturnClipVolume rather than a volume from this action,
				// and passes true for the same flag WELVANIX_Music_ChangeTrack sets from
				// isTemporaryTrack.
				musicController.FadeToClip (musicController.LastNonTemporaryTrack, fadeTime, AppMaster.Instance.MusicControllerInstance.ReturnClipVolume, true);
			} else {
				Debug.LogWarning ("Cannot return to non-temporary track, when no non-temprorary track has been assigned yet.");
			}
			Finish ();
		}
		
		
		
	}
}
