/*
 * Gives control states a rigidbody cached from the controller, and routes trigger enter, exit and
 * stay events to the TTrigger registered for the touched collider in the scene's object database,
 * passing the controller along. Colliders without an entry are ignored.
 */
using UnityEngine;

/// <summary>
/// Subclass of controlState for states where the TController should check for collisions.
/// </summary>
public abstract class ControlState_Collidable : ControlState
{
    /// <summary>
    /// Read once from the controller at construction; subclasses drive their physics through this
    /// reference.
    /// </summary>
    protected Rigidbody myRigidBody;

    public ControlState_Collidable(ControlStateMachine cSM, TController tC) : base(cSM, tC)
    {
        this.myRigidBody = tC.MyRigidBody;
    }


    public virtual void OnCollisionStay(Collision collisionInfo) { }

    #region TTriggers
    public virtual void OnTriggerEnter(Collider other)
    {
        TTrigger tT = null;
        // TryGetValue leaves tT null when the collider has no registered trigger, so such
        // colliders skip the call below.
        SceneController.Instance.ObjectDatabaseInstance.TTriggers.TryGetValue(other, out tT);
        if (tT != null)
        {
            tT.ActOnTEnter(this.tCon);
        }


    }

    public virtual void OnTriggerExit(Collider other)
    {

        TTrigger tT = null;
        SceneController.Instance.ObjectDatabaseInstance.TTriggers.TryGetValue(other, out tT);
        if (tT != null)
        {
            tT.ActOnTExit(this.tCon);
        }
    }

    public virtual void OnTriggerStay(Collider other)
    {

        TTrigger tT = null;
        SceneController.Instance.ObjectDatabaseInstance.TTriggers.TryGetValue(other, out tT);
        if (tT != null)
        {
            tT.ActOnTStay(this.tCon);
        }
    }
    #endregion /*TTriggers*/
}
