/*
 * Spawns a copy of the assigned prefab into the scene when one is set; GetCopy shares the prefab
 * reference.
 */
using UnityEngine;

public class ProgressAction_AddToScene : ProgressAction {

	public GameObject music;

	public override void Perform ()
	{
		if (music != null) {
			Instantiate(music);
		}
		
		base.Perform ();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_AddToScene pamusic = base.GetCopy() as ProgressAction_AddToScene;
		
		pamusic.music = music;
			
		return pamusic;
	}
}
