/*
 * Plays a body animation on a TAnimator, choosing the play call by anim's runtime type: a
 * sequence, a single WELVANIXAnimation, or a group. The animator comes from targetAnimatorObject,
 * using its own component or else one in its children. animatorTarget is used only when that
 * object is empty. The action finishes at once, or, with adaptFinishToAnim, after anim.Duration
 * seconds counted in OnUpdate.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory ( ActionCategory.GameObject )]
    [Tooltip ( "Apply new T Animation" )]
    public class WELVANIX_T_BodyAnimation_Set : FsmStateAction
    {
        [Tooltip("The object with the target TAnimator on - use instead of animatorTarget, to set it as a variable that only needs to be set in the start of the FSM")]
        public FsmGameObject targetAnimatorObject;
        public WELVANIXAnimationBaseObject anim;
        /// <summary>
        /// Used only by the single-animation call, which receives it together with fadeLength.
        /// </summary>
        public WELVANIXAnimation nextAnim = null;
        public TAnimator animatorTarget;
        public bool loopIfSequence;
        public bool adaptFinishToAnim;

        [Tooltip("Which layers to override")]
        public PlayMode playMode;

        [Tooltip("Only applies to WELVANIXAnimation, not to groups or sequences")]
        public float fadeLength = 0.5f;

        [Tooltip("Should the animation play animation sounds?")]
        public bool playSound = true;

        /// <summary>
        /// These persist between entries. finishTime starts at float.MaxValue and is assigned only
        /// when adaptFinishToAnim applies.
        /// </summary>
        bool waitingToFinnish = false;
        float finishTime = float.MaxValue;

        public override void Reset ()
        {
            waitingToFinnish = false;
        }

        public override void OnEnter ()
        {
            // Each cast gives null when anim is null or not of that type, and the null checks
            // below pick the play call.
            BodyAnimationGroup group = anim as BodyAnimationGroup;
            BodyAnimationSequence sequence = anim as BodyAnimationSequence;
            WELVANIXAnimation ctsanim = anim as WELVANIXAnimation;

            if ( targetAnimatorObject.Value != null )
            {
                TAnimator targetAnimator = targetAnimatorObject.Value.GetComponent <TAnimator> ();
                if ( targetAnimator == null ) targetAnimator = targetAnimatorObject.Value.GetComponentInChildren <TAnimator> ();

                if ( targetAnimator != null )
                {
                    // Sequence is tested first, then a single animation, then a group. An anim
                    // matching none of them plays nothing, but the finish logic below still runs.
                    if ( sequence != null )
                    {
                        targetAnimator.PlayBodyAnimationSequence ( sequence, loopIfSequence, playSound, playMode );
                    }
                    else if ( ctsanim != null )
                    {
                        targetAnimator.PlayWELVANIXAnimation ( ctsanim, fadeLength, nextAnim, playSound, playMode );
                    }
                    else if ( group != null )
                    {
                        targetAnimator.PlayBodyAnimationGroup ( group, playSound, playMode );
                    }
                }
                else
                {
                    // A set object with no TAnimator only logs its name. The finish logic still
                    // runs, so an adaptFinishToAnim wait happens even though nothing played.
                    Debug.Log ( "No TAnimator component could be found on the targetAnimatorObject: " + targetAnimatorObject.Value.name );
                }
            }
            else if ( animatorTarget != null )
            {
                if ( sequence != null )
                {
                    animatorTarget.PlayBodyAnimationSequence ( sequence, loopIfSequence, playSound, playMode );
                }
                else if ( ctsanim != null )
                {
                    animatorTarget.PlayWELVANIXAnimation ( ctsanim, fadeLength, nextAnim, playSound, playMode );
                }
                else if ( group != null )
                {
                    animatorTarget.PlayBodyAnimationGroup ( group, playSound, playMode );
                }
            }

            // For example, anim.Duration 2.5 at Time.time 10 gives finishTime 12.5.
            if ( adaptFinishToAnim && anim != null )
            {
                waitingToFinnish = true;
                finishTime = Time.time + anim.Duration;
            }
            else
                Finish ();
        }

        public override void OnGUI ()
        {

        }

        public override void OnUpdate ()
        {
            // The strict comparison finishes on the first frame after finishTime, not on a frame
            // exactly at it.
            if ( waitingToFinnish && Time.time > finishTime )
            {
                Finish ();
            }
        }


        #region ErrorCheck

        public override string ErrorCheck ()
        {
            // Mirrors OnEnter's lookup order, checking the object itself, then its children;
            // animatorTarget is not validated.
            if (targetAnimatorObject.Value != null)
            {
                TAnimator animator = targetAnimatorObject.Value.GetComponent <TAnimator>();
                if ( animator == null )
                {
                    animator = targetAnimatorObject.Value.GetComponentInChildren <TAnimator>();
                    if (animator == null)
                        return "targetAnimatorObject must have a TAnimator component!";
                }
            }

            return null;
        }

        #endregion
    }
}
