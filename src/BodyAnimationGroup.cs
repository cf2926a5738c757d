/*
 * An animation asset that groups several animations. Each has a loop flag and a weight for random
 * picks, and the group has settings for phase length and fading. UpdateToNewAnim moves entries
 * from the older animations list into groupAnimations, and GetWightedRandomIndex picks an index by
 * weight.
 */
using UnityEngine;
using System.Collections.Generic;

public class BodyAnimationGroup : WELVANIXAnimationBaseObject
{
    public List<WELVANIXAnimation> animations;	//	deprecated
	[HideInInspector]
    public List<GroupAnimation> groupAnimations = new List<GroupAnimation>();
	
    public float maxTimeInPhase = 7f;
    public float minTimeInPhase = 2f;
	
    public bool randomOrder = true;
    public float fadeTime = 1f;
	
	/// <summary>
	/// Always zero: the group has no length of its own.
	/// </summary>
	public override float Duration {
		get {
			return 0f;
		}
	}
	
	/// <summary>
	/// Turns each old entry into a looping group entry with weight 1, then nulls the old list so
	/// this runs only once. A null or empty old list leaves groupAnimations unchanged.
	/// </summary>
	public void UpdateToNewAnim() {
		if (animations != null && animations.Count > 0) {
			groupAnimations = new List<GroupAnimation>();
			foreach (WELVANIXAnimation anim in animations) {
				GroupAnimation gA = new GroupAnimation();
				gA.animation = anim;
				gA.dontLoop = false;
				gA.randomWeight = 1;
				groupAnimations.Add(gA);
			}
			
			animations = null;
		}
	}
	
    public int GetWightedRandomIndex() {
	int weightSum = 0;
        foreach (GroupAnimation gA in groupAnimations) {
            weightSum += gA.randomWeight;
        }
	
        // Integer Random.Range excludes its upper bound, so rndIdx runs from 0 to weightSum.
        // Example with weights 2 and 1: the sum is 3. rndIdx 0 or 1 picks index 0, 2 picks index
        // 1, and 3 matches nothing and falls through to the last index.
        int rndIdx = Random.Range(0, weightSum+1);
        int jointWeightSum = 0;
        for (int i=0; i<groupAnimations.Count; i++) {
            jointWeightSum += groupAnimations[i].randomWeight;
            if (jointWeightSum > rndIdx) {
                return i;
            }
        }
	
        // An empty list also reaches this line and returns -1.
        return groupAnimations.Count - 1;
    }
	
    [System.Serializable]
    public class GroupAnimation {
        public WELVANIXAnimation animation;
        public bool dontLoop;
        [Range(1,10)]
        public int randomWeight = 1;
    }
}
