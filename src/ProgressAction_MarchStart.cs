/*
 * Starts a march along the Path transforms with the given step length and speed, and uses the lead
 * variant when TLead is set.
 */
using UnityEngine;

public class ProgressAction_MarchStart : ProgressAction {

	public MarchMove MarchGame;
	public Transform[] Path;
	public float Speed;
	public float StepLength;
	public PlayMakerFSM playmakerObject;
	public string eventName;
	public bool TLead;

	public override void Perform ()
	{
		// The PlayMaker target and event for completion are registered before either start call,
		// so they are in place for the whole march.
		MarchGame.SetOnCompletePlaymaker (playmakerObject, eventName);
		if(TLead) {
			MarchGame.StartLeadMarchGame (Path, StepLength, Speed);
		} else {
			MarchGame.StartMarchGame(Path, StepLength, Speed);
		}
	
		base.Perform ();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_MarchStart pamarchin = base.GetCopy() as ProgressAction_MarchStart;
		
		pamarchin.MarchGame = MarchGame;
		pamarchin.Path = Path;
		pamarchin.Speed = Speed;
		pamarchin.StepLength = StepLength;
		pamarchin.playmakerObject = playmakerObject;
		pamarchin.eventName = eventName;
		pamarchin.TLead = TLead;

		
		return pamarchin;
	}
}
