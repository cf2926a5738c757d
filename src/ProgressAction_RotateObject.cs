/*
 * Sets a transform's rotation from Euler angles in degrees: local rotation by default, world
 * rotation otherwise. Nothing happens without a transform.
 */
using UnityEngine;

public class ProgressAction_RotateObject : ProgressAction {
	public Transform transToRotate;
	public Vector3 rotation;
	public bool setLocalRotaion = true;

	public override void Perform ()
	{
		if(transToRotate != null) {
			if(setLocalRotaion) {
				// This is relative to the parent: with the parent turned 90° on Y, local (0, 0, 0)
				// ends up at 90° in world space.
				transToRotate.localRotation = Quaternion.Euler(rotation);
			} else {
				transToRotate.rotation = Quaternion.Euler(rotation);
			}
		}

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_RotateObject parotate = base.GetCopy() as ProgressAction_RotateObject;
	
		parotate.transToRotate = transToRotate;
		parotate.rotation = rotation;
		parotate.setLocalRotaion = setLocalRotaion;
	
		return parotate;
	}
}
