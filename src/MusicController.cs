/*
 * A music layer that survives scene loads, with its volume scaled by the faded music bus. It
 * records the last non-temporary clip and its volume so callers can return to it after a temporary
 * clip.
 */
using UnityEngine;

public class MusicController : AudioLayerController
{
	AudioClip lastNonTemporaryTrack;

	/// <summary>
	/// -1 until the first non-temporary fade.
	/// </summary>
	float returnClipVolume = -1;
	
	public static MusicController FabricateNew()
	{
		MusicController mC = AudioLayerController.FabricateNew<MusicController>("MusicControntroller");

		DontDestroyOnLoad(mC.gameObject);

		return mC;
	}

	public AudioClip LastNonTemporaryTrack
	{
		get { return lastNonTemporaryTrack; }
	}

	public float ReturnClipVolume
	{
		get { return returnClipVolume; }
	}

	protected override float CurrentBusVolume
	{
		get { 
			return AppMaster.Instance.AudioControllerInstance.CurrentMusicVolumeFaded; 
		}
	}

	/// <summary>
	/// Temporary clips play without touching the recorded return clip and volume.
	/// </summary>
	public void FadeToClip(AudioClip clip, float fadeLength, float targetVolume, bool temporaryClip)
	{
		//if this isn't a temporary clip (like a jingle) then we log its return volume etc.
		if (!temporaryClip)
		{
			lastNonTemporaryTrack = clip;
			returnClipVolume = targetVolume;
		}

		FadeToClip(clip, fadeLength, targetVolume);
	}
}
