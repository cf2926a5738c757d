using UnityEngine;

/// <summary>
/// Control state where the player unfolds and stands facing the camera.
/// </summary>
public class ControlState_MusvaageStand : ControlState
{
    /// <summary>
    /// Gets the blockedness amount.
    /// </summary>
    /// <value>The blockedness.</value>
    public override float Blockedness
    {
        get
        {
            return 0.0f;
        }
    }

    protected override float stateFadeInTime
    {
        get
        {
            return 0.0f;
        }
    }

    public ControlState_MusvaageStand(ControlStateMachine cSM, TController tC) : base(cSM, tC)
    {
        SceneController sc = SceneController.Instance;
        // Standing orients right away: the look target takes the player's own height, so the
        // character turns only around the vertical axis towards the camera.
        tCon.StartUnfolding();

        Vector3 pos = sc.camControl.camTransMaxDistance.position;
        pos.y = this.tCon.transform.position.y;
        this.tCon.transform.LookAt(pos, Vector3.up);
    }
}
