/*
 * Passes one float to the chosen CharacterFace's ChangeFaceDephPosition when the state is entered,
 * then finishes at once.
 */
using System;
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Change the deph position of the FacialExpressionTransform (the parent holding the eyes, pupils and mouth)")]
    public class WELVANIX_ChangeFaceDephPosition : FsmStateAction
    {
        [TooltipAttribute("The CharacterFace to change the deph of")]
        [RequiredFieldAttribute]
        public CharacterFace characterFace;
        public FsmFloat newValue;
        public WELVANIX_ChangeFaceDephPosition()
            : base()
        {
        }
        
        public override void Reset()
        {
            // Reset makes 0 the value a freshly added action sends.
            this.newValue = (FsmFloat)0f;
        }
        
        public override void OnEnter()
        {
            // With no face assigned, only a log line is written. Finish still runs, so the FSM is
            // not held on this action.
            if (this.characterFace != null)
            {
                this.characterFace.ChangeFaceDephPosition(newValue.Value);
            }
            else
            {
                Debug.Log("No characterFace was set!");
            }
            this.Finish();
        }
    }
}
