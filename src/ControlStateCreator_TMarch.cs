/*
 * Keeps the state machine, controller and path so that each CreateState call builds a new march
 * state from them.
 */
using UnityEngine;

public class ControlStateCreator_TMarch : ControlStateCreator<ControlState_TMarch> {

	Transform[] path;

	public ControlStateCreator_TMarch (ControlStateMachine cSM, TController tC, Transform[] path) : base(cSM, tC) {
		this.path = path;
	}

	public override ControlState_TMarch CreateState () {
		return new ControlState_TMarch(stateMachine, tCon, path);
	}
}
