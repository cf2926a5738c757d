/*
 * Adjusts an existing Rigidbody on the target GameObject: its kinematic flag and one of four
 * constraint sets chosen from two flags. A missing target or Rigidbody changes nothing, and the
 * action still finishes. No Rigidbody is added here; WELVANIX_AddRigidBody does that.
 */
using System;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Set Rigidbody settings")]
    public class WELVANIX_RigidBodySettings : FsmStateAction
    {
        [RequiredFieldAttribute]
        public FsmOwnerDefault gameObject;
        public FsmBool isKinematic = (FsmBool)false;
        public FsmBool freezeXZ = (FsmBool)false;
        /// <summary>
        /// With the defaults, false and true, an entry sets the body non-kinematic and freezes
        /// rotation only.
        /// </summary>
        public FsmBool freezeRotation = (FsmBool)true;
        public WELVANIX_RigidBodySettings()
            : base()
        {
        }
        
        public override void Reset()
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
                    if (component != null)
                    {
                        if (this.isKinematic != null)
                        {
                            component.isKinematic = this.isKinematic.Value;
                        }
                        // The two flags select among four cases. Both on freezes X and Z position
                        // and all rotation. freezeXZ alone freezes X and Z position.
                        // freezeRotation alone freezes rotation. Neither clears everything. Y
                        // position is never frozen.
                        if (this.freezeXZ.Value && this.freezeRotation.Value)
                        {
                            // constraints is replaced as a whole, so any constraint set elsewhere,
                            // such as a frozen Y position, is cleared by this action.
                            component.constraints = UnityEngine.RigidbodyConstraints.FreezePositionX | UnityEngine.RigidbodyConstraints.FreezePositionZ | UnityEngine.RigidbodyConstraints.FreezeRotation;
                        }
                        else if (this.freezeXZ.Value && !this.freezeRotation.Value)
                        {
                            component.constraints = UnityEngine.RigidbodyConstraints.FreezePositionX | UnityEngine.RigidbodyConstraints.FreezePositionZ;
                        }
                        else if (!this.freezeXZ.Value && this.freezeRotation.Value)
                        {
                            component.constraints = UnityEngine.RigidbodyConstraints.FreezeRotation;
                        }
                        else
                        {
                            component.constraints = UnityEngine.RigidbodyConstraints.None;
                        }
                    }
                }
            }
            this.Finish();
        }
    }
}
