using HutongGames.PlayMaker;
using UnityEngine;

public class ProgressAction_SetPlayMakerVar_Float : ProgressAction_SetPlayMakerVarGeneric<FsmFloat, float>
{
    public override FsmFloat[] AvailableVars
    {
        get
        {
            return PlayMakerGlobals.Instance.Variables.FloatVariables;
        }
    }

    public override void Perform()
    {
        playMakerVar = PlayMakerGlobals.Instance.Variables.GetFsmFloat(playMakerVar.Name);

        // Looks the variable up by name in the current PlayMaker globals, so the value goes to the
        // live global rather than to the reference stored on this action. The null check covers a
        // failed lookup.
        if (playMakerVar != null)
        {
            playMakerVar.Value = value;
        }

        base.Perform ();
    }

    public override ProgressAction GetCopy ()
    {
        // The cast relies on base.GetCopy returning this same type. The variable and value are set
        // on the copy here.
        ProgressAction_SetPlayMakerVar_Float copy = base.GetCopy () as ProgressAction_SetPlayMakerVar_Float;
        copy.playMakerVar = playMakerVar;
        copy.value = value;
        return copy;
    }
}
