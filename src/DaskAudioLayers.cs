using UnityEngine;
using System.Collections.Generic;

public class DaskAudioLayers : MonoBehaviour {

	public List<AudioSource> tracks;

	List<bool> activeTracks;

	AudioController aC;

	bool startDone;
	void Start () 
    {
	    //grab shortcut
		if (!startDone)
		{
        	aC = AppMaster.Instance.AudioControllerInstance;
		
			// One flag per track, all false, so nothing is driven until PlayTrack is called.
			activeTracks = new List<bool>(new bool[tracks.Count]);

			startDone = true;
		}
	}

	// Update is called once per frame
	void Update () 
    {
		//fade 
		for (int i = 0; i < tracks.Count; i++ )
		{
			if (activeTracks[i])
			{
				// Active tracks follow the atmosphere bus directly; their own volumes are
				// overwritten.
				tracks[i].volume = aC.CurrentAtmosVolumeFaded;
			}
		}
	}

	public void PlayTrack(int track)
	{
		//if we are being told to play a track first re-set ourselves if we not ready yet
		if (track < tracks.Count)
		{
			// PlayTrack can run before Start; startDone makes sure setup runs only once.
			if (!startDone)
			{
				Start();
			}

			activeTracks[track] = true;
		}
	}
}
