/*
 * Plays a FacialElementSequence on a CharacterFace. The face is found either through
 * targetFaceObject's component or through the characterFace field. With finnishOnlyWhenDone set,
 * the face receives RegisterSequenceDone as a callback, and the action stays active until the face
 * reports the end. Otherwise it finishes as soon as the sequence is started.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Apply character Expression Sequence")]
    public class WELVANIX_CharacterExpressionSequence_Set : FsmStateAction
    {
        [TooltipAttribute("The object with the CharacterFace on")]
        public FsmGameObject targetFaceObject;
        public CharacterFace characterFace;
        public FacialElementSequence sequence;
        public bool loop;
        public bool finnishOnlyWhenDone;
        public bool preventBlinking;
        public bool preventLookingAtTalker;
        public WELVANIX_CharacterExpressionSequence_Set()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            // A null callback is passed when the action does not wait for the sequence.
            Action callBack = null;
            if (this.finnishOnlyWhenDone)
            {
                callBack = new Action(this.RegisterSequenceDone);
            }
            // targetFaceObject takes priority. characterFace is used only when that variable holds
            // no GameObject.
            if (this.targetFaceObject.Value != null)
            {
                CharacterFace component = this.targetFaceObject.Value.GetComponent<CharacterFace>();
                if (component != null)
                {
                    component.PlaySequence(this.sequence, this.loop, callBack, this.preventBlinking, this.preventLookingAtTalker);
                }
            }
            else if (this.characterFace != null)
            {
                this.characterFace.PlaySequence(this.sequence, this.loop, callBack, this.preventBlinking, this.preventLookingAtTalker);
            }
            else
            {
                // With neither face source set, nothing is played and the action finishes here so
                // the FSM can move on.
                Debug.Log("Either targetFaceObject or targetFace must be set!");
                this.Finish();
            }
            // This is the path for actions that do not wait. The waiting path relies on
            // RegisterSequenceDone.
            if (!this.finnishOnlyWhenDone)
            {
                this.Finish();
            }
        }
        
        private void RegisterSequenceDone()
        {
            this.Finish();
        }
        
        /// <summary>
        /// Returns a message when targetFaceObject holds an object with no CharacterFace, and null
        /// otherwise.
        /// </summary>
        public override string ErrorCheck()
        {
            if (this.targetFaceObject.Value != null && this.targetFaceObject.Value.GetComponent<CharacterFace>() == null)
            {
                return "targetFaceObject must have a CharacterFace component!";
            }
            return null;
        }
    }
}
