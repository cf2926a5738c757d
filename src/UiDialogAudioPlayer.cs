using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;

/// <summary>
/// Ui dialog audio player.
/// This makes it easier to play the audio for dialog bubbles and queues them one after another.
/// </summary>
public class UiDialogAudioPlayer : MonoBehaviour
{
	private ManagedAudioSource managedAudio;
	private Coroutine		coroutine;
	private	AppMaster		aM;
	private AppSettings 	aS;
	private SceneController	sC;
	private	bool			isPlaying;
	private List<string>	dialogsQueued = new List<string>();
	private Dictionary<string,Action> callbackWhenSoundEnds = new Dictionary<string, Action>();

	// Called from the FSM to initialise the dialog audio player
	public void Build()
	{
		aM			= AppMaster.Instance;
		aS 			= aM.settings;
		sC          = SceneController.Instance;

		// On a rebuild the existing source is reused and stopped, not added a second time.
		if(null == managedAudio)
		{
			managedAudio = new ManagedAudioSource( gameObject.AddComponent<AudioSource>(), 1, true );
		}
		else
		{
			managedAudio.audioSource.Stop();
		}
        managedAudio.audioSource.playOnAwake = false;
		managedAudio.audioSource.loop = false;
        managedAudio.audioSource.spatialBlend = 0;
	}

	public void AddToQueue(string id, Action callBack = null)
	{
		if (callBack != null)
		{
			// Dictionary.Add throws when the id already has a callback waiting.
			callbackWhenSoundEnds.Add(id, callBack);
		}
		dialogsQueued.Add(id);
	}

	public void AddToQueueAndPlay(string id, Action callBack = null)
	{
		if (isPlaying)
		{
			AddToQueue(id, callBack);
		}
		else
		{
			AddToQueue(id, callBack);
			PlayDialog();
		}
	}

    public void PlayDialogOverride(string id, float startDelay = 0, Action callBack = null)
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }

		// The override drops everything waiting, callbacks included, so only this id plays.
		dialogsQueued.Clear();
		dialogsQueued.Add(id);
		callbackWhenSoundEnds.Clear();
		if (callBack != null)
		{
			callbackWhenSoundEnds.Add(id, callBack);
		}
        CheckQueue(startDelay);
    }
    

	// Called from the FSM when to play the dialog audio
	public void PlayDialog (float startDelay = 0)
	{
		if (coroutine != null && dialogsQueued.Count > 0)
		{
			StopCoroutine(coroutine);
		}
        CheckQueue(startDelay);
	}

	// Called from the FSM when to stop the dialog audio.
	public void StopDialog ()
	{
		// Stop all instances
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}

		if( managedAudio.audioSource.isPlaying )
		{
			managedAudio.audioSource.Stop();

			// only play end sound of dialog if there is a clip
			if (aM.settings.colDialogAudioStop.clip != null)
			{
				sC.AudioPlayerInstance.Play2DAudio(aM.settings.colDialogAudioStop);
			}
		}
		isPlaying = false;
		
		aM.AudioControllerInstance.UnRegisterDampingRequest(this);

		dialogsQueued.Clear();
		callbackWhenSoundEnds.Clear();
	}

	// Called from the playMakerFSM speech bubble to stop dialog if there is a change in flow. If it is
	// the correct clip playing then stop it. If another clip is playing that stop will be ignored.
	public void StopDialog (string id)
	{
		// Find the sound that matches the current text
		if(managedAudio.audioSource.isPlaying)
		{
			// Find the clip that we should be matching
			AudioClip findClip = aS.dialogueAudio.GetClipFromCollectable(aM.Language, id);
			
			// Check the clip is ours
			if (findClip != null && managedAudio.audioSource.clip == findClip)
			{
				if (coroutine != null)
				{
					StopCoroutine(coroutine);
				}
				
				managedAudio.audioSource.Stop();
				isPlaying = false;

				aM.AudioControllerInstance.UnRegisterDampingRequest(this);
			}
		}

		// Removal from the queue happens whether or not the clip that is playing matched.
		dialogsQueued.Remove(id);
		callbackWhenSoundEnds.Remove(id);
	}


	public string		GetPlayingID()
	{
		if(managedAudio.audioSource.isPlaying)
		{
			// Find the clip that we should be matching
			AudioClip playingClip = managedAudio.audioSource.clip;
			
			// Check the clip is ours
			if (null != playingClip) 
			{
				// the clip name carries a three character prefix before the id
				string id = playingClip.name.Remove(0,3);
				if( string.IsNullOrEmpty(id) )
					return null;

				return id;
			}
		}

		return null;
	}

    IEnumerator DialogPlayer (AudioClip clip, Action callback, float delay = 0)
    {
		isPlaying = true;
        managedAudio.audioSource.Stop();

		// wait while the character is active in the UI before starting playback
		FsmGameObject activeBeholder = PlayMakerGlobals.Instance.Variables.GetFsmGameObject("LittleTActiveInUI");
		if(activeBeholder != null)
		{
			// Playback holds while the global "LittleTActiveInUI" object is set.
			while(activeBeholder.Value != null)
			{
				yield return new WaitForEndOfFrame();
			}
		}

		// Each clip starts at least 0.7 seconds after the wait, plus any delay passed in.
		yield return new WaitForSeconds(delay + 0.7f);
		aM.AudioControllerInstance.RegisterDialogueDampingRequest(VolumeDampMode.MUSIC, this, aM.settings.dialogueMusicDampening);
        aM.AudioPlayerInstance.RegisterPrioritizedAudioSource(managedAudio, AudioPriority.HIGH);
        managedAudio.audioSource.clip = clip;
        managedAudio.audioSource.Play();

        // wait for the play duration
		// (yield return delay is already set in playmaker)
        yield return new WaitForSeconds(clip.length + 1);
		if(callback != null)
		{
			callback();
		}
		aM.AudioControllerInstance.UnRegisterDampingRequest(this);
		isPlaying = false;
		// Chains to the next queued id; ids with no clip in the current language are dropped
		// silently.
		CheckQueue();
	}

	private void CheckQueue(float delay = 0)
	{
		if (dialogsQueued.Count > 0)
		{
			// Removes the first matching string; duplicate ids share one callback entry.
			string id = dialogsQueued[0];
			dialogsQueued.Remove(id);
			AudioClip dialogSound = aS.dialogueAudio.GetClipFromCollectable(aM.Language, id);
			Action sound;
			callbackWhenSoundEnds.TryGetValue(id, out sound);
			callbackWhenSoundEnds.Remove(id);
			if( null!=dialogSound)
			{
				if (coroutine != null)
				{
					StopCoroutine(coroutine);
				}
				coroutine = StartCoroutine(DialogPlayer(dialogSound, sound, delay));
			}
		}
	}

    void OnDestroy()
    {
		if (null != aM)
		{
			aM.AudioControllerInstance.UnRegisterDampingRequest(this);
            aM.AudioPlayerInstance.UnregisterPrioritizedAudioSource(managedAudio, true);
		}
    }

	public bool 		IsPlaying
	{
		get
		{
			return isPlaying;
		}
	}
}
