/*
 * An animation asset that plays a list of elements in order. Its length is the sum of the
 * elements' durations. Each element uses its own delay, or its animation's length when the delay
 * is -1.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyAnimationSequence : WELVANIXAnimationBaseObject
{
	public float sequenceDelay;
	public List<BodyAnimationSequenceElement> animations;
	public bool loop;
	
	public override float Duration {
		get {
			float res = 0f;
			foreach (BodyAnimationSequenceElement anim in animations) {
				res += anim.Duration;
			}
			return res;
		}
	}
}

[System.Serializable]
public class BodyAnimationSequenceElement {
	public WELVANIXAnimation welvanixAnim;
	[Tooltip("value '-1' means that the delay is the same as the animation length")]
	public float elementDelay = -1;
	public float elementFade = 0.2f;
	
	public float Duration {
		get {
			// Exact comparison with -1. Example: delay -1 on a 1.5 s animation gives 1.5, and
			// delay 0.8 gives 0.8.
			return (elementDelay == -1) ? welvanixAnim.Duration : elementDelay;
		}
	}
}
