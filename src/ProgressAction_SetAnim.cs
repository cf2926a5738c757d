/*
 * Plays a body animation on one puppet's character animator, and picks the call by the runtime
 * subtype of the asset.
 */
using UnityEngine;

public class ProgressAction_SetAnim : ProgressAction
{
	public PuppetController targetPuppet;
	public WELVANIXAnimationBaseObject bodyAnimations;
	
	public override void Perform ()
	{
		// With no animation asset set, only base.Perform runs.
		if (bodyAnimations != null)
		{
			// A WELVANIXAnimation takes priority, with a fixed 0.2 blend value. Any other subtype is
			// ignored. targetPuppet must be set.
			WELVANIXAnimation welvanixAnim = bodyAnimations as WELVANIXAnimation;
			BodyAnimationSequence bodyAnim = bodyAnimations as BodyAnimationSequence;
			
			if(welvanixAnim != null) {
				targetPuppet.characterAnimator.PlayWELVANIXAnimation(welvanixAnim, 0.2f);
			} else if(bodyAnim != null) {
				// A sequence uses its own loop setting, not a value stored in this action.
				targetPuppet.characterAnimator.PlayBodyAnimationSequence(bodyAnim, bodyAnim.loop);
			}
			
		}
		base.Perform();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_SetAnim pahide = base.GetCopy() as ProgressAction_SetAnim;
		
		pahide.targetPuppet = targetPuppet;
		pahide.bodyAnimations = bodyAnimations;
		
		return pahide;
	}
}
