/*
 * Destroys a scene object given by reference or, if none is given, found by name. The found object
 * stays in the field for later runs and copies.
 */
using UnityEngine;

public class ProgressAction_RemoveFromScene : ProgressAction {

	public GameObject sceneObject;
	public string sceneObjectName;

	public override void Perform ()
	{
		if (sceneObject == null) {
			sceneObject = GameObject.Find(sceneObjectName);
		}

		if(sceneObject != null) {
			Destroy (sceneObject);
		}

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_RemoveFromScene parfs = base.GetCopy() as ProgressAction_RemoveFromScene;

		parfs.sceneObject = sceneObject;
		parfs.sceneObjectName = sceneObjectName;


		return parfs;
	}


}
