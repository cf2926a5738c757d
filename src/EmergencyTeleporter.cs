/*
 * Watches the player object this is attached to and teleports it back to a safe point when it
 * drops below LowerBound or keeps flying longer than TFallTimeLimit. The teleport target comes
 * from SceneController: the last fixed position, or, when free position saving is on, whichever of
 * that position and the return points is closest.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmergencyTeleporter : MonoBehaviour
{
    /// <summary>
    /// Found lazily in the scene; an error is logged on every access while none exists, and null is
    /// returned.
    /// </summary>
    static EmergencyTeleporter instance = null;
    public static EmergencyTeleporter Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<EmergencyTeleporter>();
            }
            if (instance == null)
            {
                Debug.LogError("Cannot find Emergency Teleporter in scene!");
            }
            return instance;
        }
    }

    public float TFallTimeLimit = 10.0f;
    public float LowerBound;
    public List<Transform> ReturnTeleportPoints;

    SceneController sC;
    TController tController;
    /// <summary>
    /// Seconds spent in the flying control state; reset whenever another state is active.
    /// </summary>
    float tInFlyMode;

    void Start()
    {
        // sC is set here and Update reads it every frame, so SceneController.Instance must be
        // available by Start.
        sC = SceneController.Instance;
    }

    void Update()
    {
        if (transform.position.y < LowerBound)
        {
            Debug.LogWarning("T out of level, teleporting back!");
            TelePort();
        }
        if (tInFlyMode > TFallTimeLimit)
        {
            Debug.LogWarning("T falling forever, teleporting back!");
            TelePort();

            // Reset after teleporting so the time limit triggers only once per long fall.
            tInFlyMode = 0.0f;
        }

        if (sC.tController.CurrentControlsState is ControlState_TFlying)
        {
            tInFlyMode += Time.deltaTime;
        }
        else
        {
            tInFlyMode = 0.0f;
        }
    }

    public void ResetFallTimer()
    {
        tInFlyMode = 0.0f;
    }

    public void TelePort()
    {
        if (sC.FreePositionSave)
        {
            sC.tController.TeleportToPosition(FindNearestPoint());
        }
        else
        {
            sC.tController.TeleportToPosition(sC.LastFixedPosition);
        }
    }

    /// <summary>
    /// Starts from the last fixed position and replaces it with any return point that is strictly
    /// closer. For example, if the fixed position is 12 units away and a point is 5 away, the point
    /// is returned.
    /// </summary>
    Vector3 FindNearestPoint()
    {
        Vector3 minTP = sC.LastFixedPosition;
        float distToMin = Vector3.Distance(minTP, transform.position);

        foreach (var point in ReturnTeleportPoints)
        {
            if (point != null)
            {
                float distToPoint = Vector3.Distance(point.position, transform.position);
                if (distToPoint < distToMin)
                {
                    minTP = point.position;
                    distToMin = distToPoint;
                }
            }
            else
            {
                minTP = sC.LastFixedPosition;
            }
        }
        return minTP;
    }
}
