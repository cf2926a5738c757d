/*
 * Base for progress actions that set a PlayMaker variable to a configured value.
 */
using UnityEngine;

public abstract class ProgressAction_SetPlayMakerVarGeneric<TpmVar, Tval> : ProgressAction
{
    public TpmVar playMakerVar;
    public Tval value;

    public abstract TpmVar[] AvailableVars
    {
        get;
    }
}
