using UnityEngine;

// Class handling the spawning of large groups of looping audiosources in a defined radius
public class AdvancedAudioZone : LevelPhaseDependantObject
{
    // The number of total sources
    const int sourceCount = 4;

    // The transform which marks the point to spawn sources around
    Transform transformReference;
    /// <summary>
    /// Lazily caches this object's transform, so the spawn point and the sources' parent are always
    /// this GameObject.
    /// </summary>
    public Transform TransformReference
    {
        get 
        {
            // Initializes the TransformReference as the transform of this gameobject in unity 
            if ( transformReference == null )
            {
                transformReference = this.transform;
            }

            return transformReference;
        }
    }

    // The maximum distance a sound can be from the Play()-call to be spawned
    public RangeDefinition range;

    public float minInterval = 1f;
    public float maxInterval = 10f;
    public float minVolume = 1f;
    public float maxVolume = 10f;
    public float minPitch = 0.9f;
    public float maxPitch = 1.1f;
    public Vector3 randomSpreadAxes = Vector3.one;

    public AudioClip[] clips;

    // Variables for keeping track of the fixed number of sources
    // (fixed number to make sure sounds with high time between eachother doesn't leak into eachother
    AudioSource [] sources = new AudioSource[sourceCount];
    Transform [] sourceTransforms = new Transform[sourceCount];
    float [] sourceVolumes = new float[sourceCount];
    int currentSourceIndex;

    int currentClipIndex = -1;

    // Used to make the pulser space out in time
    float nextPlayTime;

    /// <summary>
    /// Builds the fixed pool of sources once per setup and parents them here, so they move with the
    /// zone and go away with it.
    /// </summary>
    protected override void Setup( )
    {
        // Create the empty arrays
        sources = new AudioSource[sourceCount];
        sourceTransforms = new Transform[sourceCount];
        sourceVolumes = new float[sourceCount];

        // Create and setup all audio source objects and parent them to this gameobject
        for ( int i = 0; i < sources.Length; i++ )
        {
            GameObject sourceGO = new GameObject( "AudioSOurce_" + ( i + 1 ) );
            Transform sourceTransform = sourceGO.transform;

            sourceTransform.parent = TransformReference;

            sourceTransforms[i] = sourceTransform;
            sources[i] = sourceGO.AddComponent<AudioSource>( );
        }

        // Add a listener to the volume bus
        AppMaster.Instance.AudioControllerInstance.RegisterVolumeFadeListener( CorrectSourceVolumes );
    }

    /// <summary>
    /// Only the transforms array is reset; the sources array still holds the destroyed components.
    /// </summary>
    protected override void CleanUp( )
    {
        // Destroy the spawned audiosources
        foreach (Transform st in sourceTransforms)
        {
			if ( st != null ) {
				Destroy( st.gameObject );
			}
        }

        // Reset arrays
        sourceTransforms = new Transform[0];
    }

    /// <summary>
    /// The timer advances even while LastEnabled is false, so a disabled phase still uses up the
    /// interval rather than queuing a pulse.
    /// </summary>
    void Update ()
    {
        SceneController SC = SceneController.Instance;

        // Check if we are within range of T
        // Check if enough time has passed since the last pulse, if so add a new pulse
        if ( Vector3.Distance( SC.tController.transform.position, TransformReference.position ) < range.to && Time.time > nextPlayTime )
        {
            if (LastEnabled)
            {
                ProgressAudio();
            }

            // Add the next randomized time before we can pulse again
            nextPlayTime = Time.time + MathUtils.ConvertBetweenRanges( Random.value, 0f, 1f, minInterval, maxInterval );
        }
    }

    /// <summary>
    /// Squaring the random value skews pitch toward minPitch: 0.5 becomes 0.25, giving 0.9 + 0.25 *
    /// 0.2 = 0.95 with the defaults.
    /// </summary>
    void ProgressAudio ( )
    {
        // Get the random values
        float newPitch = MathUtils.ConvertBetweenRanges( Mathf.Pow( Random.value, 2f ), 0f, 1f, minPitch, maxPitch );
        float newVolume = Random.Range( minVolume, maxVolume );

        // Per-axis scaling shapes the spread; (1, 0, 1) keeps sounds on a flat disc around the
        // point, and a zero vector always plays at the centre.
        Vector3 newPos = TransformReference.position + Vector3.Scale( Random.insideUnitSphere, randomSpreadAxes );

        // Find the current source
        currentSourceIndex = ( currentSourceIndex + 1 ) % sources.Length;

        // The unscaled volume is stored so CorrectSourceVolumes can reapply it to any later bus
        // volume.
        sourceVolumes[currentSourceIndex] = newVolume;

        // Randomize index in the sound array
        int newIndex = Random.Range( 0, clips.Length );

        // Make sure its not the previous one
        if ( newIndex == currentClipIndex )
        {
            // Should ever introduce a bias to the higher numbers any further than rounding errors
            newIndex = ( currentClipIndex + 1 ) % clips.Length;
        }

        // Add the new setting to our index
        currentClipIndex = newIndex;

        // Get the new source reference
        AudioSource s = sources[currentSourceIndex];

        // Get the transform of the current source
        Transform t = sourceTransforms[currentSourceIndex];

        // Set the position of the audio source
        t.position = newPos;

        // Update the current source
        s.clip = clips[currentClipIndex];
        // The index is advanced before use, so the first pulse goes to source 1 and each source is
        // reused every fourth pulse. With one clip the repeat check gives index 0 again. An empty
        // clips array makes clips[0] throw.
        s.volume = newVolume * AppMaster.Instance.AudioControllerInstance.CurrentAtmosVolumeFaded;
        s.pitch = newPitch;
        // Linear rolloff reaches silence at twice the trigger range, so a sound spawned while the
        // player is just inside range.to stays audible.
        s.maxDistance = range.to * 2f;
        s.rolloffMode = AudioRolloffMode.Linear;

        // Play the new source
        s.Play( );
    }

    void OnDrawGizmosSelected ( )
    {
        foreach ( var st in sourceTransforms )
        {
			if ( st != null ) {
				Gizmos.DrawSphere( st.position, 1f );
			}
        }
    }
       
    /// <summary>
    /// Multiplies each stored base volume by the faded bus volume, e.g. 0.8 * 0.5 = 0.4.
    /// </summary>
    void CorrectSourceVolumes(float busVolume)
    {
        for (int i = 0; i < sources.Length; i++)
        {
            if ( sources[i] != null )
            {
                sources[i].volume = sourceVolumes[i] * busVolume;
            }
        }
    }
}
