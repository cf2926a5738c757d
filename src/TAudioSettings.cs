/*
 * Clips and tuning numbers set in the Inspector. TAudioController picks from the list fields by
 * random index, so any list it uses must hold at least one clip. The volume fields are levels
 * passed to loop sources or scheduled clips. The speed factors scale measured speeds into the t
 * value used for loop volume and pitch. The min and max pairs give the ranges that shred speed and
 * camera distance are mapped into.
 */
using UnityEngine;
using System.Collections.Generic;

public class TAudioSettings : MonoBehaviour {
	public List<AudioClip> foldClips;
	public List<AudioClip> unfoldClips;
	public List<AudioClip> collisionClipsSoft;
	public List<AudioClip> collisionClipsHard;
	public List<AudioClip> airplaneTurnClips;
	public List<AudioClip> airplaneUpClips;
	public AudioClip shreadClip;
	public AudioClip shreadSnapClip;
	public AudioClip shreadsGatheredClip;
	public AudioClip rollLoop;
	public AudioClip moveShreadLoop;
	public AudioClip moveShreadLoop2;
	public AudioClip windLoop;
	public List<AudioClip> enterFlyModeClips;
	public AudioClip grenadeWindupClip;
	public AudioClip grenadeThrowClip;
	public AudioClip grenadeThrowSmokeClip;
	public List<AudioClip> waterCollisionClips;
	public List<AudioClip> invisibleWallCollideClips;
	
	public float airplaneTurnVolume = 0.5f;
	public float airplaneUpVolume = 0.5f;
	public float shreadClipVOlume = 0.5f;
	public float shreadSnapVolume = 0.5f;
	public float shreadsGatheredVolume = 0.5f;
	/// <summary>
	/// Used for the rolling loops and also for the enter-fly clip's volume.
	/// </summary>
	public float tRollSpeedFactor = 0.1f;
	public float foldUnfoldVolume = 0.5f;
	public float autoTurnFoldUnfoldVolume = 0.1f;
	public float rollLoopPitchSensitivity = 0.3f;
	public float rollLoopVolume = 0.5f;
	/// <summary>
	/// Used only while flying, where the resulting t is clamped to 0..1.
	/// </summary>
	public float tFlySpeedFactor = 1f;
	public float windLoopPitchSensitivityRolling = 0.1f;
	public float windLoopVolumeRolling = 0.3f;
	public float shreadMaxSpeed = 2f;
	public float shreadVolumeMin = 0.05f;
	public float shreadVolumeMax = 0.2f;
	/// <summary>
	/// Pitch limits for the shred paper loop, chosen from the touched shred's speed.
	/// </summary>
	public float shreadPitchMin = 2f;
	public float shreadPitchMax = 2.3f;
	public float moveShreadLoop2MaxVol = 0.3f;
	public float moveShreadLoop2MinVol = 0.3f;
	/// <summary>
	/// Camera distance limits for the second shred loop's volume.
	/// </summary>
	public float moveShreadLoop2CamDistMax = 10f;
	public float moveShreadLoop2camDistMin = 1f;
	public float windLoopPitchSensitivityFlying = 0.5f;
	public float windLoopVolumeFlying = 0.6f;
	/// <summary>
	/// Relative impact speed above which OnCollisionEnter picks collisionClipsHard.
	/// </summary>
	public float haldCollisionThreshold = 1f;
	public float collisionVolume = 0.5f;
	public float enterFlyModeVolume = 0.5f;
	public float waterCollisionVolume = 1f;
	public float invisibleWallCollideVolume = 1f;
	
}
