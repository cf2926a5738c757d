/*
 * Sends a named PlayMaker event, either broadcast to all FSMs when broadcastAll is set or sent to
 * one target FSM. When neither applies, nothing is sent.
 */
using UnityEngine;

public class ProgressAction_SendFSMEvent : ProgressAction {

	public PlayMakerFSM fsmTarget;
	public bool broadcastAll;
	public string eventToSend;

	public override void Perform ()
	{
		if (broadcastAll) {
			PlayMakerFSM.BroadcastEvent (eventToSend);
		} else if(fsmTarget != null) {
			fsmTarget.SendEvent (eventToSend);
		}

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_SendFSMEvent pafsmevent = base.GetCopy() as ProgressAction_SendFSMEvent;
		
		pafsmevent.fsmTarget = fsmTarget;
		pafsmevent.broadcastAll = broadcastAll;
		pafsmevent.eventToSend = eventToSend;
	
		return pafsmevent;
	}
}
