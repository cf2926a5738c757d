using HutongGames.PlayMaker;
using UnityEngine;

public class ProgressAction_SetPlayMakerVar_GameObject : ProgressAction_SetPlayMakerVarGeneric<FsmGameObject, GameObject>
{
    public override FsmGameObject[] AvailableVars
    {
        get
        {
            return PlayMakerGlobals.Instance.Variables.GameObjectVariables;
        }
    }
    
    public override void Perform()
    {
        // Looks the variable up by name in the current globals, so the live global gets the
        // object. A failed lookup leaves it unset and stores null in playMakerVar.
        playMakerVar = PlayMakerGlobals.Instance.Variables.GetFsmGameObject(playMakerVar.Name);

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
        ProgressAction_SetPlayMakerVar_GameObject copy = base.GetCopy () as ProgressAction_SetPlayMakerVar_GameObject;
        copy.playMakerVar = playMakerVar;
        copy.value = value;
        return copy;
    }
}
