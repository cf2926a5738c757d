/*
 * Registers an owl's close-range AudioSource with the interactive object manager and, as a
 * low-priority managed source, with the audio player. DayEffect shrinks or restores its audible
 * range. OnDestroy undoes both registrations.
 */
using UnityEngine;

public class RedOwlAudio : MonoBehaviour
{
    public AudioSource closeSource;

    float nightCloseMaxDistance;

    AppMaster aM;
    SceneController sC;
    ManagedAudioSource managedAudio;

    void Awake()
    {
        aM = AppMaster.Instance;
        sC = SceneController.Instance;
        sC.InteractiveObjectManagerInstance.RegisterRedOwlAudio( this );

        // The wrapper records the volume set on the source at startup.
        managedAudio = new ManagedAudioSource(closeSource, closeSource.volume, false );
        aM.AudioPlayerInstance.RegisterPrioritizedAudioSource( managedAudio, AudioPriority.LOW );

        // The starting maxDistance is kept as the night range that DayEffect scales from.
        nightCloseMaxDistance = closeSource.maxDistance;
    }

    public void DayEffect(bool day)
    {
        if (day)
        {
            // Always scales the stored night value, so repeated day calls never compound.
            closeSource.maxDistance = nightCloseMaxDistance * aM.settings.redOwlAudioDayScale;
        }
        else
        {
            closeSource.maxDistance = nightCloseMaxDistance;
        }
    }

    void OnDestroy()
    {
        // Each unregister runs only if the controller and its manager still exist at destroy time.
        if( sC != null && sC.InteractiveObjectManagerInstance != null)
        {
            sC.InteractiveObjectManagerInstance.UnregisterRedOwlAudio(this);
        }

        if(aM != null && aM.AudioPlayerInstance != null)
        {
            aM.AudioPlayerInstance.UnregisterPrioritizedAudioSource(managedAudio, true);
        }
    }
}
