/*
 * Sets a bool both on a named local variable of one FSM and on a global PlayMaker variable, and
 * writes each only if it is found.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ProgressAction_SetPlayMakerVar_Bool : ProgressAction_SetPlayMakerVarGeneric<FsmBool, bool>
{
	[Tooltip("Use this for setting local variable")]
	public PlayMakerFSM fsmTarget;
	[Tooltip("name of the local variable")]
	public string variableName;

	public override FsmBool[] AvailableVars { 
		get {return PlayMakerGlobals.Instance.Variables.BoolVariables;}
	}

	public override void Perform ()
	{

		FsmBool localBool = fsmTarget.FsmVariables.FindFsmBool(variableName);
		if (localBool != null) {
			localBool.Value = value;
		}

		// The inherited variable is fetched again by name from the globals before the write, so
		// the value lands on the live global; playMakerVar must be non-null here for .Name.
		playMakerVar = PlayMakerGlobals.Instance.Variables.GetFsmBool(playMakerVar.Name);
		if (playMakerVar != null) {
			playMakerVar.Value = value;
		}

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_SetPlayMakerVar_Bool pavar = base.GetCopy() as ProgressAction_SetPlayMakerVar_Bool;

		pavar.fsmTarget = fsmTarget;
		pavar.variableName = variableName;
		pavar.playMakerVar = playMakerVar;
		pavar.value = value;

		return pavar;
	}
}
