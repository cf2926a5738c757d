/*
 * Plays sound for the TController's control states. Awake registers TStateChanged with the
 * controller. It also builds, on one child object, two looping sources (paper and wind) and a
 * ScheduledAudioPolyPlayer for one-shot clips. TStateChanged records the new state type, swaps
 * loop clips and schedules one-shots on specific transitions. Each frame, Update then shapes the
 * loops' volume and pitch from speed or shred data for the recorded state. Collisions and the
 * public methods schedule further one-shots through the same player.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class TAudioController: MonoBehaviour
{
    /// <summary>
    /// Type objects, compared against the types passed to TStateChanged.
    /// </summary>
    private static Type state_Type_Flying = typeof(ControlState_TFlying);
    private static Type state_Type_Standing = typeof(ControlState_TStanding);
    private static Type state_Type_Rolling = typeof(ControlState_TRolling);
    private static Type state_Type_RollingNoFlick = typeof(ControlState_TRollingNoFlick);
    private static Type state_Type_Shreaded = typeof(ControlState_TShreaded);
    private static Type state_Type_TurnToCam = typeof(ControlState_TTurnToLookAtPos);
    private static Type state_Type_AirplaneFlying = typeof(ControlState_TAirplaneFlying);
	
    private TController tCon;
    public TAudioSettings audioSettings;
    private AudioSource paperLoopSource;
    private AudioSource windLoopSource;
    private ScheduledAudioPolyPlayer audioPlayer;
    /// <summary>
    /// Set only by TStateChanged. It is null until the first state change, so Update matches no
    /// branch before then.
    /// </summary>
    private Type currentControlStateType;

    void Awake()
    {
        SceneController sc = SceneController.Instance;
        tCon = sc.tController;
        tCon.audioController = this;
        tCon.RegisterStateChangeCallback(TStateChanged);
		
        GameObject audioHolder = new GameObject("Audio");
        audioHolder.transform.parent = this.transform;
        // Both loop sources sit on the same child GameObject, since Unity allows several
        // AudioSource components on one object.
        paperLoopSource = audioHolder.AddComponent<AudioSource>();
        paperLoopSource.loop = true;
        windLoopSource = audioHolder.AddComponent<AudioSource>();
        windLoopSource.loop = true;
		
        audioPlayer = audioHolder.AddComponent<ScheduledAudioPolyPlayer>();
    }

    void Update()
    {
        if (currentControlStateType == state_Type_Flying) {
            // Camera mean speed times tFlySpeedFactor, clamped to 0..1. Pitch centres on 1: with
            // sensitivity 0.5 it runs from 0.75 at t 0 to 1.25 at t 1.
            float t = SceneController.Instance.camControl.MeanVelocity.magnitude * audioSettings.tFlySpeedFactor;
            t = Mathf.Clamp(t, 0f, 1f);
            windLoopSource.volume = t * audioSettings.windLoopVolumeFlying;
            windLoopSource.pitch = 1f - (audioSettings.windLoopPitchSensitivityFlying * 0.5f) + (audioSettings.windLoopPitchSensitivityFlying * t);
        } else
        if (currentControlStateType == state_Type_RollingNoFlick) {
            // t is not clamped here. Example: speed 5 with factor 0.1 gives t 0.5, so the roll
            // loop volume is 0.25 at the default 0.5. Its pitch is 1 - 0.15 + 0.15 = 1 at the
            // default sensitivity 0.3.
            float t = tCon.GetMeanVelocity().magnitude * audioSettings.tRollSpeedFactor;
            paperLoopSource.volume = t * audioSettings.rollLoopVolume;
            paperLoopSource.pitch = 1f - (audioSettings.rollLoopPitchSensitivity * 0.5f) + (audioSettings.rollLoopPitchSensitivity * t);
            windLoopSource.volume = t * audioSettings.windLoopVolumeRolling;
            windLoopSource.pitch = 1f - (audioSettings.windLoopPitchSensitivityRolling * 0.5f) + (audioSettings.windLoopPitchSensitivityRolling * t);
        } else
        if (currentControlStateType == state_Type_Shreaded) {
            ControlState_TShreaded shreadedCs = tCon.CurrentControlsState as ControlState_TShreaded;
            // The paper loop plays only while a shred is being touched.
            if (shreadedCs != null && shreadedCs.CurrentTouchedShread != null) {
                if (!paperLoopSource.isPlaying) {
                    paperLoopSource.Play();
                }
            } else {
                if (paperLoopSource.isPlaying) {
                    paperLoopSource.Stop();
                }
            }
            // Volume and pitch are derived from the touched shred's speed. The input range is 0 to
            // shreadMaxSpeed, and the shred volume and pitch limits are the targets.
            float volume = MathUtils.ConvertBetweenRanges(shreadedCs.CurrentTouchedShreadVeloccity, 0f, audioSettings.shreadMaxSpeed,
                                                  audioSettings.shreadVolumeMin, audioSettings.shreadVolumeMax, true);
            float pitch = MathUtils.ConvertBetweenRanges(shreadedCs.CurrentTouchedShreadVeloccity, 0f, audioSettings.shreadMaxSpeed,
                                                  audioSettings.shreadPitchMin, audioSettings.shreadPitchMax, true);
            paperLoopSource.volume = volume;
            paperLoopSource.pitch = pitch;
			
            // Distance from the shred centre to the camera transform. The near limit is paired
            // with MaxVol and the far limit with MinVol.
            float camDist = Vector3.Distance(shreadedCs.ShreadsCenterPoint, SceneController.Instance.camControl.camTransMaxDistance.position);
            windLoopSource.volume = MathUtils.ConvertBetweenRanges(camDist, audioSettings.moveShreadLoop2camDistMin, audioSettings.moveShreadLoop2CamDistMax,
                                                                   audioSettings.moveShreadLoop2MaxVol, audioSettings.moveShreadLoop2MinVol, false);
        } else if (currentControlStateType == state_Type_AirplaneFlying) {
            
        }
    }
	
    /// <summary>
    /// The checks run one after another, so one change can trigger several blocks. Example:
    /// entering Standing from Flying stops the wind loop, plays an unfold clip and sets the paper
    /// loop volume to 0.
    /// </summary>
    private void TStateChanged(Type cSOld, Type cSNew) {
        currentControlStateType = cSNew;
        if (cSNew == state_Type_RollingNoFlick && 
               cSOld == state_Type_Standing)
        {
            // Integer Random.Range excludes its upper bound, so every index can be picked.
            // foldClips must not be empty.
            AudioClip clip = audioSettings.foldClips[UnityEngine.Random.Range(0, audioSettings.foldClips.Count)];
            audioPlayer.ScheduleAudio(new ScheduledAudioClip(clip, 0, audioSettings.foldUnfoldVolume, true, true));

			
            paperLoopSource.clip = audioSettings.rollLoop;
            paperLoopSource.volume = audioSettings.rollLoopVolume;
            paperLoopSource.Play();
            // The wind loop's volume and pitch are left to Update's rolling branch.
            windLoopSource.clip = audioSettings.windLoop;
            windLoopSource.Play();
        }

        if (cSNew == state_Type_Standing) {
            windLoopSource.Stop();
        }

        if (cSNew == state_Type_Standing &&
               cSOld == state_Type_Flying)
        {
            AudioClip unfoldClip = audioSettings.unfoldClips[UnityEngine.Random.Range(0, audioSettings.unfoldClips.Count)];
            audioPlayer.ScheduleAudio(new ScheduledAudioClip(unfoldClip, 0, audioSettings.foldUnfoldVolume, true, true));
        }

        // Sets the paper loop volume to 0 without stopping it, so OnCollisionStay can make it
        // audible again while flying. This block runs before the Shreaded block, which replaces
        // the clip with the shred loop.
        if (cSNew != state_Type_RollingNoFlick)
        {
            paperLoopSource.clip = audioSettings.rollLoop;
            paperLoopSource.volume = 0f;
        }
		
        if (cSNew == state_Type_Flying)
        {
            AudioClip enterFlyAudio = audioSettings.enterFlyModeClips[UnityEngine.Random.Range(0, audioSettings.enterFlyModeClips.Count)];
            // Volume scales with the rigidbody's squared speed. Speed 3 gives 9 × 0.1 × 0.5 = 0.45
            // with the defaults.
            audioPlayer.ScheduleAudio(new ScheduledAudioClip(enterFlyAudio, 0, (tCon.MyRigidBody.velocity.sqrMagnitude * audioSettings.tRollSpeedFactor) * audioSettings.enterFlyModeVolume, true, true));
        }
        if (cSNew == state_Type_Shreaded) {
            paperLoopSource.clip = audioSettings.moveShreadLoop;
            windLoopSource.clip = audioSettings.moveShreadLoop2;
            windLoopSource.Play();
            // Starts at volume 0. Update sets it from camera distance on the following frames.
            windLoopSource.volume = 0f;
			
            audioPlayer.ScheduleAudio(new ScheduledAudioClip(audioSettings.shreadClip, 0,
                                                             audioSettings.shreadClipVOlume, true, true));
        }
        // Leaving Shreaded plays the gathered clip, whatever the new state is.
        if (cSOld == state_Type_Shreaded) {
            audioPlayer.ScheduleAudio(new ScheduledAudioClip(audioSettings.shreadsGatheredClip, 0,
                                                             audioSettings.shreadsGatheredVolume, true, true));
        }
        if (cSNew == state_Type_TurnToCam) {
            AudioClip foldUnfoldClip = audioSettings.foldClips[UnityEngine.Random.Range(0, audioSettings.foldClips.Count)];
            audioPlayer.ScheduleAudio(new ScheduledAudioClip(foldUnfoldClip, 0, audioSettings.autoTurnFoldUnfoldVolume, true, true));
        }
        if (cSNew == state_Type_AirplaneFlying) {
            // Reads turning from the current controls state to choose between the turn and up clip
            // sets.
            ControlState_TAirplaneFlying airplaneState = tCon.CurrentControlsState as ControlState_TAirplaneFlying;
            if (airplaneState.turning) {
                AudioClip airplaneTurnClip = audioSettings.airplaneTurnClips[UnityEngine.Random.Range(0, audioSettings.airplaneTurnClips.Count)];
                audioPlayer.ScheduleAudio(new ScheduledAudioClip(airplaneTurnClip, 0, audioSettings.airplaneTurnVolume, true, true));
            } else {
                AudioClip airplaneUpclip = audioSettings.airplaneUpClips[UnityEngine.Random.Range(0, audioSettings.airplaneUpClips.Count)];
                audioPlayer.ScheduleAudio(new ScheduledAudioClip(airplaneUpclip, 0, audioSettings.airplaneUpVolume, true, true));
            }
        }
    }
	
    private void OnCollisionEnter(Collision colInfo)
    {
        if (currentControlStateType != state_Type_Shreaded) {
            // Impacts faster than haldCollisionThreshold pick a hard clip, and slower ones a soft
            // clip. No collision clip plays while shredded.
            List<AudioClip> collisionClips = colInfo.relativeVelocity.magnitude > audioSettings.haldCollisionThreshold ? audioSettings.collisionClipsHard : audioSettings.collisionClipsSoft;
            AudioClip clip = collisionClips [UnityEngine.Random.Range(0, collisionClips.Count)];
            audioPlayer.ScheduleAudio(new ScheduledAudioClip(clip, 0, audioSettings.collisionVolume, true, true));
        }
    }

    private void OnCollisionStay(Collision collisionInfo)
    {
        if (currentControlStateType == state_Type_Flying) {
            // While flying, contact makes the paper loop audible at a fixed 0.5, and
            // OnCollisionExit sets it back to 0.
            paperLoopSource.volume = 0.5f;
        }
    }

    private void OnCollisionExit(Collision collisionInfo)
    {
        if (currentControlStateType == state_Type_Flying) {
            paperLoopSource.volume = 0f;
        }
    }
		
    public void PlaySoftCollisionAudio(float hitGroundDelay) {
        AudioClip clip = audioSettings.collisionClipsSoft[UnityEngine.Random.Range(0, audioSettings.collisionClipsSoft.Count)];
        // Volume is collisionVolume × 0.2 plus a random 0 to 0.5. With the default 0.5 it falls
        // between 0.1 and 0.6, and playback is delayed by hitGroundDelay.
        audioPlayer.ScheduleAudio(new ScheduledAudioClip(clip, hitGroundDelay, (audioSettings.collisionVolume * 0.2f) + (UnityEngine.Random.value * 0.5f), true, true));
    }
		
    /// <summary>
    /// Lets other code send a prepared clip through the same one-shot player.
    /// </summary>
    public void PlayScheduledAudio(ScheduledAudioClip sAC) {
        audioPlayer.ScheduleAudio(sAC);
    }
}
