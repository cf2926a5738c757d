/*
 * Fades the music controller to a new clip over fadeLength at the given volume; both values
 * default to 0.5.
 */
using UnityEngine;

public class ProgressAction_SetMusic : ProgressAction {

	public AudioClip music;
	public float volume = 0.5f;
	public float fadeLength = 0.5f;

	public override void Perform ()
	{
		AppMaster.Instance.MusicControllerInstance.FadeToClip(music, fadeLength, volume);

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_SetMusic pamusic = base.GetCopy() as ProgressAction_SetMusic;
		
		pamusic.music = music;
		pamusic.volume = volume;
		pamusic.fadeLength = fadeLength;
			
		return pamusic;
	}
}
