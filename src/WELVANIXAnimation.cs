/*
 * ScriptableObject assets for body animations. The abstract Duration lets
 * AvatarAction_WithDuration extend its continue time until an animation ends.
 */
using UnityEngine;

public abstract class WELVANIXAnimationBaseObject : ScriptableObject
{
    public abstract float Duration { get; }
}

public class WELVANIXAnimation : WELVANIXAnimationBaseObject
{
    [Header("Sound ")]
    public AudioClip[] audioClips;
    [Range(0, 1)]
    public float[] volumes;
    public AnimationClip anim;
    public AnimationAnchor animAnchor;
    public string tag;

    public override float Duration
    {
        // Zero when no AnimationClip is assigned.
        get { return anim != null ? anim.length : 0; }
    }

    /// <summary>
    /// Returns a random clip on each call, or null when there are none.
    /// </summary>
    public AudioClip GetClip()
    {
        if (audioClips != null && audioClips.Length > 0)
        {
            return audioClips[Random.Range(0, audioClips.Length)];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// The volume is drawn independently of GetClip's index, so it is not tied to a particular
    /// clip; with no volumes it returns 1.
    /// </summary>
    public float GetVolume()
    {
        if (volumes != null && volumes.Length > 0)
        {
            return volumes[Random.Range(0, volumes.Length)];
        }
        else
        { return 1f; }
    }
}
