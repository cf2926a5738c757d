/*
 * Plays the march game's idle animation, and when stopMarchingGame is set it also ends the march
 * afterwards; MarchGame must be assigned.
 */
using UnityEngine;

public class ProgressAction_MarchIdle : ProgressAction {

	public MarchMove MarchGame;
	public bool stopMarchingGame;
	
	public override void Perform ()
	{
		MarchGame.DoIdleAnimation ();

		if (stopMarchingGame) {
			MarchGame.EndMarch();
		}

		base.Perform ();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_MarchIdle pamarchin = base.GetCopy() as ProgressAction_MarchIdle;
		
		pamarchin.MarchGame = MarchGame;
		pamarchin.stopMarchingGame = stopMarchingGame;
		
		return pamarchin;
	}
}
