/*
 * Progress action that sets a GameObject active or inactive to match targetState, then runs the
 * base Perform. An unassigned target is skipped without error, and base Perform still runs.
 */
using UnityEngine;

public class ProgressAction_ToggleEnable : ProgressAction
{
    public GameObject target;
    public bool targetState;

    public override void Perform ()
    {
        if(target != null)
        {
            target.SetActive( targetState );
        }
        base.Perform ();
    }

    public override ProgressAction GetCopy ()
    {
        ProgressAction_ToggleEnable copy = base.GetCopy () as ProgressAction_ToggleEnable;
        copy.target = target;
        copy.targetState = targetState;
        return copy;
    }
}
