using UnityEngine;
using System.Collections.Generic;

public class AudioController
{
    #region constants

    const float fadeLength = 1;

    #endregion

    #region state declarations

    /// <summary>
    /// The faded masters that pound data from elsewhere into the audio layers
    /// </summary>
    float currentAtmosVolumeFaded = 0;

    float currentMusicVolumeFaded = 0;

    /// <summary>
    /// -1 until the first DoUpdate, which always recalculates because both recalc flags start true.
    /// </summary>
    float busVolCalculatedMusic = -1;
    float busVolCalculatedAtmos = -1;

	/// <summary>
	/// Keyed by requester, so a second request from the same object replaces its earlier factor.
	/// </summary>
	Dictionary<object, float> musicDampingRequests = new Dictionary<object, float>();

	Dictionary<object, float> atmosDampingRequests = new Dictionary<object, float>();

	Dictionary<object, float> dialogueMusicDampingRequests = new Dictionary<object, float>();

	Dictionary<object, float> dialogueAtmosDampingRequests = new Dictionary<object, float>();

	//volume fade listeners for non AudioController faded elements
	HashSet<FloatDelegate> atmosFadeListeners = new HashSet<FloatDelegate>();

	#endregion

	#region Construction & publicly visible named accessors
	public AudioController()
    {
		//grab previously stored volume settings
		masterDialogueVolume =  AppProgressionManager.GetDialogueVolume();
		masterMusicVolume = AppProgressionManager.GetMusicVolume();

    }

	public float CurrentAtmosVolumeFaded
	{
		get { return currentAtmosVolumeFaded; }
	}

	public float CurrentMusicVolumeFaded
	{
		// Only music is scaled by the player's master setting here; atmosphere is returned
		// unscaled.
		get { return currentMusicVolumeFaded * MasterMusicVolume; }
	}

	float masterDialogueVolume = 1;

	float masterMusicVolume = 1;

	public float MasterDialogueVolume
	{
		get {
			return masterDialogueVolume;
		}
	}

	public float MasterMusicVolume
	{
		get {
			return masterMusicVolume;
		}
	}

	#endregion
	
	#region API entry points

	public void SetDialogueVolume(float volume)
	{
		masterDialogueVolume = volume;

		//update current dialogues
		SceneController.Instance.AudioPlayerInstance.UpdateDialogueVolumes();

		//ensure this is the volume set if player queries
		AppProgressionManager.SetDialogueVolume(volume);
	}

	public void SetMusicVolume(float volume)
	{
		masterMusicVolume = volume;

		//update current dialogues
		SceneController.Instance.AudioPlayerInstance.UpdateDialogueVolumes();

		//ensure this is the volume set if player queries
		AppProgressionManager.SetMusicVolume(volume);
	}

	/// <summary>
	/// Registers a dialogue damping request.
	/// dampFactor 0 = fully muted
	/// dampFactor 1 = fully open - that is no damping
	/// </summary>
	/// <param name="dampMode">Which buses are damped.</param>
	/// <param name="requester">Requester.</param>
	/// <param name="dampFactor">Damp factor.</param>
	public void RegisterDialogueDampingRequest(VolumeDampMode dampMode, object requester, float dampFactor)
	{
		if (dampMode == VolumeDampMode.MUISIC || dampMode == VolumeDampMode.ALL)
		{
			// Dialogue requests combine by minimum, so the strongest dialogue duck wins rather
			// than stacking.
			dialogueMusicDampingRequests[requester] = dampFactor;
			recalcMusicDamping = true;
		}

		if (dampMode == VolumeDampMode.ATMOS || dampMode == VolumeDampMode.ALL)
		{
			dialogueAtmosDampingRequests[requester] = dampFactor;
			recalcAtmosDamping = true;
		}
	}

	/// <summary>
	/// Registers a damping request.
	/// dampFactor 0 = fully muted
	/// dampFactor 1 = fully open - that is no damping
	/// </summary>
	/// <param name="dampMode">Which buses are damped.</param>
	/// <param name="requester">Requester.</param>
	/// <param name="dampFactor">Damp factor.</param>
	public void RegisterDampingRequest(VolumeDampMode dampMode, object requester, float dampFactor)
	{
		if (dampMode == VolumeDampMode.MUISIC || dampMode == VolumeDampMode.ALL)
		{
			// General requests combine by product, so two factors of 0.5 give 0.25.
			musicDampingRequests[requester] = dampFactor;
			recalcMusicDamping = true;
		}

		if (dampMode == VolumeDampMode.ATMOS || dampMode == VolumeDampMode.ALL)
		{
			atmosDampingRequests[requester] = dampFactor;
			recalcAtmosDamping = true;
		}
	}

	/// <summary>
	/// Removes the atmos damping request.
	/// </summary>
	/// <param name="requester">Requester, must match key used. Use object in calling class</param>
	public void UnRegisterAtmosDampingRequest(object requester)
	{
		if (atmosDampingRequests.ContainsKey(requester))
		{
			atmosDampingRequests.Remove(requester);
			recalcAtmosDamping = true;
		}

		if (dialogueAtmosDampingRequests.ContainsKey(requester))
		{
			dialogueAtmosDampingRequests.Remove(requester);
			recalcAtmosDamping = true;
		}
	}

	/// <summary>
	/// Removes the music damping request.
	/// </summary>
	/// <param name="requester">Requester, must match key used. Use object in calling class</param>
	public void UnRegisterMusicDampingRequest(object requester)
	{
		if (musicDampingRequests.ContainsKey(requester))
		{
			musicDampingRequests.Remove(requester);
			recalcMusicDamping = true;
		}

		if (dialogueMusicDampingRequests.ContainsKey(requester))
		{
			dialogueMusicDampingRequests.Remove(requester);
			recalcMusicDamping = true;
		}
	}

	/// <summary>
	/// UnRegister a damping request that was applied to all tracks
	/// </summary>
	/// <param name="requester">Requester.</param>
	public void UnRegisterDampingRequest(object requester)
	{
		UnRegisterAtmosDampingRequest(requester);
		UnRegisterMusicDampingRequest(requester);
	}

	public void RegisterVolumeFadeListener(FloatDelegate vFL)
	{
		if (!atmosFadeListeners.Contains(vFL))
		{
			atmosFadeListeners.Add(vFL);
		}
	}

	public void UnRegisterVolumeFadeListener(FloatDelegate vFL)
	{
		if (atmosFadeListeners.Contains(vFL))
		{
			atmosFadeListeners.Remove(vFL);
		}
	}

	/// <summary>
	/// Clears all damping requests.
	/// </summary>
	public void UnRegisterAllDampingRequests()
	{
		musicDampingRequests.Clear();
		dialogueMusicDampingRequests.Clear();
		recalcMusicDamping = true;
		
		atmosDampingRequests.Clear();
		dialogueAtmosDampingRequests.Clear();
		recalcAtmosDamping = true;
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Should corresponding array values update?
	/// </summary>
	bool recalcMusicDamping = true;
	bool recalcAtmosDamping = true;

	/// <summary>
	/// Updates the faders.
	/// </summary>
	public void DoUpdate()
	{
		//figure out what sends should be in the buses
		if (recalcMusicDamping)
		{
			// Empty request sets give 1 from both helpers, so with no requests the bus is fully
			// open.
			busVolCalculatedMusic = GetProductOfValues(musicDampingRequests) *
				GetLowestValue(dialogueMusicDampingRequests);
			
			recalcMusicDamping = false;
		}
		
		if (recalcAtmosDamping)
		{
			busVolCalculatedAtmos = GetProductOfValues(atmosDampingRequests) * 
				GetLowestValue(dialogueAtmosDampingRequests);

			recalcAtmosDamping = false;
		}

		//apply fades to masters
		if (currentMusicVolumeFaded != busVolCalculatedMusic)
		{
			// Moves at most deltaTime per frame, so going from 0 to 1 takes about one second.
			currentMusicVolumeFaded = MathUtils.ApproachFloat(currentMusicVolumeFaded, busVolCalculatedMusic,
				Time.deltaTime*fadeLength);
		}
		
		if (currentAtmosVolumeFaded != busVolCalculatedAtmos)
		{
			currentAtmosVolumeFaded = MathUtils.ApproachFloat(currentAtmosVolumeFaded, busVolCalculatedAtmos,
				Time.deltaTime*fadeLength);

			//play any listeners to volume fade updates (currently only atmos can be listened to)
			CallFadeListeners(atmosFadeListeners, currentAtmosVolumeFaded);
		}

    }

	float GetLowestValue(Dictionary<object, float> dict)
	{
		// Starts at 1, so values above 1 are ignored and the result never goes above 1.
		float gotValue = 1;

		foreach (float v in dict.Values)
		{
			if (v < gotValue)
				gotValue = v;
		}
		
		return gotValue;
	}

	float GetProductOfValues(Dictionary<object, float> dict)
	{
		float gotValue = 1;
		
		foreach (float v in dict.Values)
		{
			gotValue *= v;
		}
		
		return gotValue;
	}

	void CallFadeListeners(HashSet<FloatDelegate> listenerSet, float busVolume)
	{
		foreach (FloatDelegate vFL in listenerSet)
		{
			vFL( busVolume );
		}
	}

	#endregion
}
