using UnityEngine;

/// <summary>
/// One station on the radio tuner. Ui_Radio plays the first channel whose endFreq is at or above
/// the tuned frequency.
/// </summary>
[System.Serializable]
public class Channel
{
	public float endFreq;					// Highest frequency of this channel
	public AudioClip channelSound;			// The sound played while tuned in
	public float volume = 1f;				// Volume of channelSound
	public bool targetChannel;				// Is this the frequency the player must find?
	public string eventToSend;				// Event sent to the radio's FSM when tuned in
}
