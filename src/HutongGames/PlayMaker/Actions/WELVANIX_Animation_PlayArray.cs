/*
 * Plays a list of WELVANIXAnimations on a TAnimator one after another, timing each step by the
 * clip's length. It finishes on the first update after the last clip's full length has passed.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Force T into crying and then into shread mode.")]
    public class WELVANIX_Animation_PlayArray : FsmStateAction
    {
        public WELVANIXAnimation[] animArray;
        [RequiredFieldAttribute]
        public TAnimator tAnimator;
        /// <summary>
        /// Index of the next entry to play. OnEnter sets it to 0, so re-entering the state replays
        /// the list from the start.
        /// </summary>
        private int currentTransistionAnimIndex = -1;
        private float nextStepTime;
        private UnityEngine.Animation substitutionModelAnimation;
        public WELVANIX_Animation_PlayArray()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            // Setting nextStepTime to now makes the first clip start on the first OnUpdate.
            this.nextStepTime = Time.time;
            this.currentTransistionAnimIndex = 0;
        }
        
        public override void OnUpdate()
        {
            if (Time.time >= this.nextStepTime)
            {
                if (this.currentTransistionAnimIndex < this.animArray.Length)
                {
                    WELVANIXAnimation tAnim = this.animArray[this.currentTransistionAnimIndex++];
                    this.tAnimator.PlayWELVANIXAnimation(tAnim, 1f, null, true);
                    // Example: clips of 1.5 s and 2 s start at t and t+1.5, and Finish is called
                    // on the first update at or after t+3.5.
                    this.nextStepTime = Time.time + tAnim.anim.length;
                }
                else
                {
                    this.Finish();
                }
            }
        }
    }
}
