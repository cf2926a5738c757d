using System;
namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// Adds a new Rigidbody on every enter, then applies the settings below to that new component.
    /// </summary>
    [ActionCategoryAttribute((ActionCategory)27)]
    [TooltipAttribute("Add a rigidbody to a gameobject")]
    public class WELVANIX_AddRigidBody : FsmStateAction
    {
        [RequiredFieldAttribute]
        public FsmOwnerDefault gameObject;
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
                if ((UnityEngine.Object)gameObject != (UnityEngine.Object)null)
                {
                    // AddComponent is called without first checking for an existing Rigidbody.
                    UnityEngine.Rigidbody rigidbody = gameObject.AddComponent<UnityEngine.Rigidbody>();
                    rigidbody.mass = this.mass;
                    rigidbody.drag = this.drag;
                    rigidbody.angularDrag = this.angularDrag;
                    rigidbody.useGravity = this.gravity;
                    rigidbody.isKinematic = this.kinematic;
                }
            }
            this.Finish();
        }
    }
}
