/*
 * Adds the clip to the legacy Animation component under the clip's own name, then plays it and
 * stops all other clips; nothing happens unless both are set.
 */
using UnityEngine;

public class ProgressAction_PlayAnimation : ProgressAction {
	public Animation animation;
	public AnimationClip animationClip;

	public override void Perform ()
	{
		if (animation != null && animationClip != null) {
			animation.AddClip (animationClip, animationClip.name);
			animation.Play (animationClip.name, PlayMode.StopAll);
		}
		
		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_PlayAnimation paanim = base.GetCopy() as ProgressAction_PlayAnimation;
		
		paanim.animation = animation;
		paanim.animationClip = animationClip;
		
		return paanim;
	}
}
