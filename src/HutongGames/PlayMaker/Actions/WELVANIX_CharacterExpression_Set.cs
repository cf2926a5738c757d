/*
 * Applies one FacialExpression to a CharacterFace in a single call, then finishes immediately. The
 * face comes from targetFaceObject's CharacterFace component when that variable holds an object,
 * and from targetFace otherwise. ErrorCheck reports a targetFaceObject whose object has no
 * CharacterFace.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Apply character Expression")]
    public class WELVANIX_CharacterExpression_Set : FsmStateAction
    {
        [TooltipAttribute("The object with the CharacterFace on - use instead of targetFace, to set it as a variable that only needs to be set in the start of the FSM")]
        public FsmGameObject targetFaceObject;
        public CharacterFace targetFace;
        public FacialExpression expression;
        public bool preventBlinking;
        public bool preventLookingAtTalker;
        public WELVANIX_CharacterExpression_Set()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            // When targetFaceObject holds an object without a CharacterFace, targetFace is not
            // tried and nothing is applied.
            if (this.targetFaceObject.Value != null)
            {
                CharacterFace component = this.targetFaceObject.Value.GetComponent<CharacterFace>();
                if (component != null)
                {
                    component.SetExpressionExternally(this.expression, this.preventBlinking, this.preventLookingAtTalker);
                }
            }
            else if (this.targetFace != null)
            {
                this.targetFace.SetExpressionExternally(this.expression, this.preventBlinking, this.preventLookingAtTalker);
            }
            // Finish runs even when no face was found.
            this.Finish();
        }
        
        /// <summary>
        /// Returns the error text only for a set targetFaceObject lacking the component, and null
        /// otherwise.
        /// </summary>
        public override string ErrorCheck()
        {
            if (this.targetFaceObject.Value != null && this.targetFaceObject.Value.GetComponent<CharacterFace>() == null)
            {
                return "targetFaceObject must have CharacterFace a component!";
            }
            return null;
        }
    }
}
