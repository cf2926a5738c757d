/*
 * Keeps a pool of child AudioSource objects and plays clips through them. While a higher-priority
 * sound plays, lower-priority sounds are muted. PlayAudio gets an idle pooled source from
 * getFreeSource, or a new one, then sets it up and starts it. It then files the source in the low,
 * mid or high list for its priority and recomputes volumes with UpdateAudioPriorities. Each
 * managed source keeps its requested volume, so live volumes can be rebuilt after muting or after
 * the dialogue volume changes. Every tenth frame, Update drops finished or destroyed sources from
 * the priority lists and restores volumes if it dropped any.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class ManagedAudioSource{
	public AudioSource audioSource;
	/// <summary>
	/// Requested volume before the dialogue factor or priority muting. UpdateAudioPriorities and
	/// UpdateDialogueVolumes rebuild the live volume from it.
	/// </summary>
	public float originalVolume;
	/// <summary>
	/// When true, the live volume is originalVolume times the controller's MasterDialogueVolume.
	/// </summary>
	public bool isDialogue;
	/// <summary>
	/// When true, Update removes the entry from the priority lists once it stops playing.
	/// getFreeSource sets it back to true on each reuse.
	/// </summary>
	public bool autoUnregister = true;

	public ManagedAudioSource(AudioSource source, float volume, bool isDialogue = false){
		this.audioSource = source;
		this.originalVolume = volume;
		this.isDialogue = isDialogue;
	}
}

public class AudioPlayer : MonoBehaviour {
	/// <summary>
	/// Every source this player owns, playing or idle. The pool only grows: getFreeSource reuses
	/// idle entries and AddNewAudioSource appends new ones.
	/// </summary>
	private List<ManagedAudioSource> aSources = new List<ManagedAudioSource>();
	/// <summary>
	/// The priority lists hold the pooled or externally registered sources that are currently
	/// ranked. A sound played with priority NONE is in none of them, so it neither mutes nor is
	/// muted.
	/// </summary>
	public List<ManagedAudioSource> lowPrioritySources = new List<ManagedAudioSource>();
	public List<ManagedAudioSource> midPrioritySources = new List<ManagedAudioSource>();
	public List<ManagedAudioSource> highPrioritySources = new List<ManagedAudioSource>();

	private AudioController aC;

	/// <summary>
	/// Unity runs Awake inside AddComponent on an active object, so the two pre-made sources and aC
	/// are set before this returns.
	/// </summary>
	public static AudioPlayer FabricateNewPlayer(){
		GameObject audioObj = new GameObject ("AudioPlayer");
		AudioPlayer audioPlayer = audioObj.AddComponent<AudioPlayer> ();
		return audioPlayer;
	}

	public bool MidPlaying{ get { return midPrioritySources.Count > 0; } }
	public bool HighPlaying{ get { return highPrioritySources.Count > 0; } }

	void Awake(){
		// Pre-creates two idle sources, so the first plays reuse them instead of creating
		// GameObjects.
		AddNewAudioSource (1f);
		AddNewAudioSource (1f);
		// aC is set as the player is made, so the first sound it plays may already be dialogue.
		this.aC = AppMaster.Instance.AudioControllerInstance;
	}

	public void Play2DAudio(AppSettings.AudioClipSetting audio){
		// The dialogue factor is applied once here. The source is not marked as dialogue, so
		// UpdateDialogueVolumes leaves it alone later.
		Play2DAudio (audio.clip, audio.volume * (audio.isDialogue ? aC.MasterDialogueVolume : 1f));
	}

	public void Play2DAudio(AudioClip clip){
		PlayAudio (clip);
	}
	
	public void Play2DAudio(AudioClip clip, float volume){
		PlayAudio (clip, volume);
	}

	public void Play2DAudio(AudioClip clip, float volume, AudioPriority priority, bool isDialogue){
		// A spatialBlend of 0 makes the sound fully 2D, so the rolloff and distance values passed
		// here do not change its loudness.
		PlayAudio (clip, volume, null, 0, AudioRolloffMode.Logarithmic, 3f, 500f, priority, isDialogue);
	}

	/// <summary>
	/// owner only sets the starting position: the source moves to the owner's world position once
	/// and does not follow it.
	/// </summary>
	public void PlayAudio(AudioClip clip, float volume = 1f, GameObject owner = null, float spatialBlend = 0f, AudioRolloffMode rollOff = AudioRolloffMode.Logarithmic, float minDist = 3f, float maxDist = 500f, AudioPriority priority = AudioPriority.NONE, bool isDialogue = false){
		if (clip == null) {
			Debug.LogError("Audioclip is null");
		}
		// Reuses the first idle source or grows the pool. In both cases originalVolume becomes
		// volume.
		ManagedAudioSource aSource = getFreeSource (volume);
		aSource.isDialogue = isDialogue;

		if(owner != null){
			aSource.audioSource.transform.position = owner.transform.position;
		}else{
			// Sources are children of this player, so a local position of zero places them on the
			// player.
			aSource.audioSource.transform.localPosition = Vector3.zero;
		}

		switch (priority) {
		case AudioPriority.LOW:
			lowPrioritySources.Add (aSource);
			break;
		case AudioPriority.MID:
			midPrioritySources.Add (aSource);
			break;
		case AudioPriority.HIGH:
			highPrioritySources.Add (aSource);
			break;
		}

		aSource.audioSource.spatialBlend = spatialBlend;
		// Set before UpdateAudioPriorities, which may drop it straight to 0 if a higher priority
		// is playing.
		aSource.audioSource.volume = volume * (aSource.isDialogue ? aC.MasterDialogueVolume : 1f);
		aSource.audioSource.rolloffMode = rollOff;

		// Only a Custom rolloff reads the shared curve from the app settings.
		if (rollOff == AudioRolloffMode.Custom) {
			aSource.audioSource.SetCustomCurve(AudioSourceCurveType.CustomRolloff, AppMaster.Instance.settings.customFallOffCurve);
		}

		aSource.audioSource.minDistance = minDist;
		aSource.audioSource.maxDistance = maxDist;
		aSource.audioSource.clip = clip;
		aSource.audioSource.dopplerLevel = AppMaster.Instance.settings.dopplerLevel;
		aSource.audioSource.spread = AppMaster.Instance.settings.soundSpread;
		aSource.audioSource.Play ();

		// Runs last, so the new entry can both mute lower lists and be muted by higher ones.
		UpdateAudioPriorities ();
	}

	public void UpdateAudioPriorities(){
		// Value 1 means some mid source is ranked, and 2 is added for any high one. Example: one
		// mid and no high gives 1, so low sources go to 0 and mid play at full volume. Any high
		// gives 2 or 3, which mutes both low and mid. High sources are never muted.
		int audioStatus = (this.midPrioritySources.Count > 0 ? 1 : 0) + (this.highPrioritySources.Count > 0 ? 2 : 0);

		foreach (ManagedAudioSource lowPrioAudio in lowPrioritySources) {
			if (audioStatus >= 1) {
				lowPrioAudio.audioSource.volume = 0f;
			} else {
				lowPrioAudio.audioSource.volume = lowPrioAudio.originalVolume * (lowPrioAudio.isDialogue ? aC.MasterDialogueVolume : 1f);
			}
		}

		foreach (ManagedAudioSource midPrioAudio in midPrioritySources) {
			if (audioStatus >= 2) {
				midPrioAudio.audioSource.volume = 0f;
			} else {
				midPrioAudio.audioSource.volume = midPrioAudio.originalVolume * (midPrioAudio.isDialogue ? aC.MasterDialogueVolume : 1f);
			}
		}

		foreach (ManagedAudioSource highPrioAudio in highPrioritySources) {
			highPrioAudio.audioSource.volume = highPrioAudio.originalVolume * (highPrioAudio.isDialogue ? aC.MasterDialogueVolume : 1f);
		}
	}

	public void UpdateDialogueVolumes(){
		// Rescales every pooled source marked as dialogue by the current MasterDialogueVolume.
		foreach (ManagedAudioSource managedAudio in aSources) {
			if (managedAudio.isDialogue) {
				managedAudio.audioSource.volume = managedAudio.originalVolume * aC.MasterDialogueVolume;
			}
		}
	}
	
	/// <summary>
	/// HIGH and NONE always return true. MID returns true only when no high source is ranked, and
	/// LOW only when neither mid nor high is. Any other value returns false.
	/// </summary>
	public bool ShouldPlay(AudioPriority priority){
		switch (priority) {
		case AudioPriority.HIGH:
		case AudioPriority.NONE:
			return true;
		case AudioPriority.MID:
			return highPrioritySources.Count == 0;
		case AudioPriority.LOW:
			return highPrioritySources.Count == 0 && midPrioritySources.Count == 0;
		}
		return false;
	}

	public void StopAudio(){
		foreach (ManagedAudioSource audioSource in aSources) {
			audioSource.audioSource.Stop ();
			// With false, volumes are not recomputed inside this loop.
			UnregisterPrioritizedAudioSource(audioSource, false);
		}
	}

	/// <summary>
	/// Inside this method, aC is the clip parameter, which hides the controller field of the same
	/// name. Clips are matched by reference.
	/// </summary>
	public void StopAudioWithSound(AudioClip aC) {
		foreach (ManagedAudioSource managedAudioSource in aSources) {
			if (managedAudioSource.audioSource.clip == aC) {
				managedAudioSource.audioSource.Stop ();
				UnregisterPrioritizedAudioSource(managedAudioSource, true);
			}
		}
	}

	/// <summary>
	/// For sources owned elsewhere. Keep autoUnregister false to keep one ranked while paused;
	/// otherwise Update drops it within ten frames of stopping. Adding a source twice lists it
	/// twice, and each Remove takes out only one copy.
	/// </summary>
	public void RegisterPrioritizedAudioSource(ManagedAudioSource aS, AudioPriority priority){
		switch (priority) {
		case AudioPriority.LOW:
			lowPrioritySources.Add (aS);
			break;
		case AudioPriority.MID:
			midPrioritySources.Add (aS);
			break;
		case AudioPriority.HIGH:
			highPrioritySources.Add (aS);
			break;
		}
		UpdateAudioPriorities ();
	}

	/// <summary>
	/// Removes the source from whichever list holds it. Sources not in a list are ignored.
	/// </summary>
	public void UnregisterPrioritizedAudioSource(ManagedAudioSource aS, bool update = true){
		lowPrioritySources.Remove (aS);
		midPrioritySources.Remove (aS);
		highPrioritySources.Remove (aS);
		if (update) {
			UpdateAudioPriorities ();
		}
	}

	ManagedAudioSource getFreeSource(float volume){
 
		foreach (ManagedAudioSource audioSource in aSources){
			// A stopped source may still sit in a priority list, if autoUnregister was false or
			// Update has not run yet. It is taken out of all three lists before reuse.
			if (!audioSource.audioSource.isPlaying) {
				highPrioritySources.Remove(audioSource);
				midPrioritySources.Remove(audioSource);
				lowPrioritySources.Remove(audioSource);
				audioSource.originalVolume = volume;
				audioSource.autoUnregister = true;
				return audioSource;
			}
		}

		return AddNewAudioSource(volume);
	}

	ManagedAudioSource AddNewAudioSource(float volume){
		// Each source gets its own child GameObject, so it can be positioned on its own.
		GameObject aSourceObj = new GameObject ("Audio");
		AudioSource aSrc = aSourceObj.AddComponent<AudioSource> ();
		ManagedAudioSource aS = new ManagedAudioSource (aSrc, volume);
		aSourceObj.transform.SetParent (this.transform);
		aSrc.playOnAwake = false;
		aSrc.volume = volume;
		aSrc.spatialBlend = 0f;
		aSources.Add (aS);
		return aS;
	}

	void Update(){
		// Pruning runs every tenth frame only. A finished sound can therefore keep lower
		// priorities muted for up to nine more frames.
		if (Time.frameCount % 10 == 0) {
			bool update = false;
			update |= (lowPrioritySources.RemoveAll ((managedAudio) => {
				// An entry is removed when its AudioSource has been destroyed, or when it
				// auto-unregisters and is no longer playing.
				return managedAudio.audioSource == null || (managedAudio.autoUnregister && !managedAudio.audioSource.isPlaying);
			}) > 0);
			update |= (midPrioritySources.RemoveAll ((managedAudio) => {
				return managedAudio.audioSource == null || (managedAudio.autoUnregister && !managedAudio.audioSource.isPlaying);
			}) > 0);
			update |= (highPrioritySources.RemoveAll ((managedAudio) => {
				return managedAudio.audioSource == null || (managedAudio.autoUnregister && !managedAudio.audioSource.isPlaying);
			}) > 0);
			// Volumes are rebuilt only when something was removed.
			if (update) {
				UpdateAudioPriorities ();
			}
		}
	}
}
