/*
 * Destroys the Rigidbody on the target GameObject, if one is present, when the state is entered,
 * then finishes.
 */
using System;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Remove a rigidbody")]
    public class WELVANIX_RemoveRigidBody : FsmStateAction
    {
        [RequiredFieldAttribute]
        public FsmOwnerDefault gameObject;
        public WELVANIX_RemoveRigidBody()
            : base()
        {
        }
        
        public override void OnEnter()
        {
            if (this.gameObject != null)
            {
                UnityEngine.GameObject gameObject = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
                if (gameObject != null)
                {
                    UnityEngine.Rigidbody component = gameObject.GetComponent<UnityEngine.Rigidbody>();
                    // With no Rigidbody on the target, nothing happens and the action still
                    // finishes.
                    if (component != null)
                    {
                        // Unity's Object.Destroy takes effect at the end of the current frame, so
                        // code later in the same frame can still find the component.
                        UnityEngine.Object.Destroy(component);
                    }
                }
            }
            this.Finish();
        }
    }
}
