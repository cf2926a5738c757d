/*
 * Makes sure the target GameObject has a Rigidbody and writes five physics values onto it in one
 * OnEnter. The target comes from an FsmOwnerDefault, so it is either the FSM's owner or a chosen
 * object. When it resolves to null, nothing is changed but the action still finishes. Running it
 * again on the same object overwrites the values on the existing body.
 */
using System;
namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Adds a Rigidbody on enter if none exists, then applies the settings below to that component.
    /// </summary>
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Add a rigidbody to a gameobject")]
    public class WELVANIX_AddRigidBody : FsmStateAction
    {
        [RequiredFieldAttribute]
        public FsmOwnerDefault gameObject;
        /// <summary>
        /// These defaults match Unity's own Rigidbody defaults, so an untouched action leaves a new
        /// body as AddComponent created it.
        /// </summary>
        public float drag = 0f;
        public bool kinematic = false;
        public float mass = 1f;
        public float angularDrag = 0.05f;
        public bool gravity = true;
        public WELVANIX_AddRigidBody()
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
                    // An existing Rigidbody is reused; otherwise a new one is added.
                    UnityEngine.Rigidbody rigidbody = gameObject.GetComponent<UnityEngine.Rigidbody>();
                    if (rigidbody == null)
                    {
                        rigidbody = gameObject.AddComponent<UnityEngine.Rigidbody>();
                    }
                    rigidbody.mass = this.mass;
                    rigidbody.drag = this.drag;
                    rigidbody.angularDrag = this.angularDrag;
                    rigidbody.useGravity = this.gravity;
                    rigidbody.isKinematic = this.kinematic;
                }
            }
            // Finish runs whether or not a target was found.
            this.Finish();
        }
    }
}
