/*
 * A trigger volume that reports when a TController is inside it to a shared PushPlayerManager. It
 * registers itself with the scene's object database. Enter and stay events mark it inside and hand
 * it to the manager; exit and Deactivate mark it outside and ask the manager to recheck. In the
 * editor it draws two rays spreading its push direction by the field of view.
 */
using UnityEngine;

public class PushPlayer : MonoBehaviour, TTrigger
{
    [HideInInspector]
    public PushPlayerManager manager;
    [HideInInspector]
    public bool inside;

    public Vector3 direction;

    Vector3 leftRayDirection;
    Vector3 rightRayDirection;

    SceneController sC;

    float totalFOV = 70;
    float rayRange = 10;
    bool isActive = true;

    /// <summary>
    /// Deactivate sets this to false and nothing in this class sets it back.
    /// </summary>
    public bool IsActive { get => isActive; set => isActive = value; }

    void Start()
    {
        sC = SceneController.Instance;
        sC.ObjectDatabaseInstance.RegisterTrigger(this);
    }

    public Collider MyCollider => GetComponent<Collider>();

    public void ActOnTEnter(TController tCon)
    {
        inside = true;
        manager.EnterTriggerCheck(this);
    }

    public void ActOnTExit(TController tCon)
    {
        inside = false;
        manager.ExitTriggerCheck();
    }

    public void ActOnTStay(TController tCon)
    {
        inside = true;
        manager.EnterTriggerCheck(this);
    }

    private void OnDrawGizmos()
    {
        // With totalFOV 70 the rays sit 35 degrees either side of direction, rotated about world
        // up, each 10 units long.
        float halfFOV = totalFOV / 2.0f;
        Quaternion leftRayRotation = Quaternion.AngleAxis(-halfFOV, Vector3.up);
        Quaternion rightRayRotation = Quaternion.AngleAxis(halfFOV, Vector3.up);

        leftRayDirection = leftRayRotation * direction;
        rightRayDirection = rightRayRotation * direction;

        Gizmos.DrawRay(transform.position, leftRayDirection * rayRange);
        Gizmos.DrawRay(transform.position, rightRayDirection * rayRange);
    }

    /// <summary>
    /// The collider is disabled as well, so no further enter or stay events reach the manager.
    /// </summary>
    public void Deactivate()
    {
        GetComponent<Collider>().enabled = false;
        isActive = false;
        inside = false;
        manager.ExitTriggerCheck();
    }
}
