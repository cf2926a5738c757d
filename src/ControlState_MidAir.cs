/// <summary>
/// Mid-air control state that reacts to ongoing contact: every contact sets braking, Default-layer
/// contact sets pushingFromInsideCol to 2, and once the body has nearly stopped moving and rotating
/// it settles onto the surface below and hands the state machine a standing state; leaving a
/// trigger clears braking.
/// </summary>
public abstract class ControlState_MidAir : ControlState_Collidable {
    protected bool braking;
    protected float pushingFromInsideCol;

    public ControlState_MidAir(ControlStateMachine cSM, TController tC) : base(cSM, tC) { }

    public override void OnCollisionStay(UnityEngine.Collision collisionInfo) {
        base.OnCollisionStay(collisionInfo);
        braking = true;
        if (collisionInfo.gameObject.layer == UnityEngine.LayerMask.NameToLayer("Default")) {
            pushingFromInsideCol = 2.0f;
        }
        // A squared speed under 0.01 means under 0.1 units per second, and rotation must also be
        // that slow.
        if (myRigidBody.velocity.sqrMagnitude < 0.01f) {
            if (myRigidBody.angularVelocity.sqrMagnitude < 0.01f) {
                float num = 1.5f;
                UnityEngine.Vector3 origin = tCon.transform.position + UnityEngine.Vector3.up * num;
                UnityEngine.Ray ray = new UnityEngine.Ray(origin, UnityEngine.Vector3.down);
                UnityEngine.RaycastHit hit;
                // Casting down from 1.5 units above covers exactly 1.5 units, so the sweep ends at
                // the current position.
                if (UnityEngine.Physics.SphereCast(ray, tCon.RadiusOfFoldedT * 0.5f, out hit, num, StandardMoveRayCastLayers)) {
                    // Only upward-facing hits reposition the body, which sits half the folded
                    // radius above the hit point.
                    if (hit.normal.y > 0.0f) {
                        tCon.transform.position = hit.point + UnityEngine.Vector3.up * tCon.RadiusOfFoldedT * 0.5f;
                    }
                }
                // The switch to standing happens even when the cast misses or hits a
                // downward-facing surface.
                ControlState_TStanding next = new ControlState_TStanding(stateMachine, tCon, true);
                stateMachine.SetCurrentState(next);
            }
        }
    }

    public override void OnTriggerExit(UnityEngine.Collider other) {
        base.OnTriggerExit(other);
        braking = false;
    }

    public override void OnTriggerEnter(UnityEngine.Collider other) {
        base.OnTriggerEnter(other);
    }
}
