using HutongGames.PlayMaker;
using UnityEngine;

public class ProgressAction_SetPlayMakerVar_Int : ProgressAction_SetPlayMakerVarGeneric<FsmInt, int>
{
    public override FsmInt[] AvailableVars
    {
        get
        {
            return PlayMakerGlobals.Instance.Variables.IntVariables;
        }
    }

    public override void Perform()
    {
        // Looks the variable up by name in the current globals, so the live global gets the value.
        // A failed lookup leaves it unset.
        playMakerVar = PlayMakerGlobals.Instance.Variables.GetFsmInt(playMakerVar.Name);

        if (playMakerVar != null)
        {
            playMakerVar.Value = value;
        }

        base.Perform ();
    }

    public override ProgressAction GetCopy ()
    {
        // The variable and value are set on the copy here; the cast relies on base.GetCopy
        // returning this same type.
        ProgressAction_SetPlayMakerVar_Int copy = base.GetCopy () as ProgressAction_SetPlayMakerVar_Int;
        copy.playMakerVar = playMakerVar;
        copy.value = value;
        return copy;
    }
}
