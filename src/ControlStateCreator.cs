using UnityEngine;

/// <summary>
/// Base class for objects that create control states of a given type.
/// </summary>
public abstract class ControlStateCreator<T> where T : ControlState
{
    protected ControlStateMachine stateMachine;
    protected TController tCon;

    /// <summary>
    /// Each call should return a new state; states read the time and build their histories in their
    /// constructors.
    /// </summary>
    public abstract T CreateState();

    public ControlStateCreator(ControlStateMachine cSM, TController tC)
    {
        this.stateMachine = cSM;
        this.tCon = tC;
    }
}
