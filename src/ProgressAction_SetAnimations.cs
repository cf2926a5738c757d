/*
 * Plays the same body animation on each puppet in the array, and picks the call by the asset's
 * subtype, as ProgressAction_SetAnim does.
 */
using UnityEngine;

public class ProgressAction_SetAnimations : ProgressAction
{
	public PuppetController[] targetPuppets;
	public WELVANIXAnimationBaseObject bodyAnimations;
	
	public override void Perform ()
	{
		if (bodyAnimations != null)
		{
			// Both casts happen once before the loop. A WELVANIXAnimation wins with a 0.2 blend;
			// otherwise a sequence plays with its own loop flag.
			WELVANIXAnimation welvanixAnim = bodyAnimations as WELVANIXAnimation;
			BodyAnimationSequence bodyAnim = bodyAnimations as BodyAnimationSequence;
			
			foreach(PuppetController targetPuppet in targetPuppets) 
			{
				if(welvanixAnim != null) {
					targetPuppet.characterAnimator.PlayWELVANIXAnimation(welvanixAnim, 0.2f);
				} else if(bodyAnim != null) {
					targetPuppet.characterAnimator.PlayBodyAnimationSequence(bodyAnim, bodyAnim.loop);
				}
			}
		}
		base.Perform();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_SetAnimations pahide = base.GetCopy() as ProgressAction_SetAnimations;
		
		pahide.targetPuppets = targetPuppets;
		pahide.bodyAnimations = bodyAnimations;
		
		return pahide;
	}
}
