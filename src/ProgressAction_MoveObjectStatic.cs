/*
 * Places an object at a fixed position and Euler rotation stored in the asset, with position and
 * rotation switched separately. isLocal picks local or world space. The object is resolved by
 * reference or by name, as in ProgressAction_MoveObject, and the found transform stays cached.
 */
using UnityEngine;

public class ProgressAction_MoveObjectStatic : ProgressAction 
{
	public string transformToMoveName;
	public Transform transToMove;
	public Vector3 targetPosition;
	public Vector3 targetRotation;
	public bool useRotation = true;
	public bool usePosition = true;
	public bool isLocal = true;

	public override void Perform ()
	{
		if (transToMove == null) {
			GameObject goFound = GameObject.Find (transformToMoveName);
			
			if(goFound != null)
			{
				transToMove = goFound.transform;
			}
		}

		if (transToMove != null) {
			if(usePosition) {
				if(isLocal) {
					transToMove.localPosition = targetPosition;
				} else {
					transToMove.position = targetPosition;
				}
			} 
			if(useRotation){ 
				if(isLocal) {
					// Angles are in degrees, so (0, 90, 0) turns the object a quarter turn around
					// Y; local values are relative to the parent.
					transToMove.localEulerAngles = targetRotation;
				} else {
					transToMove.eulerAngles = targetRotation;
				}
			}
		}
		
		base.Perform ();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_MoveObjectStatic pamove = base.GetCopy() as ProgressAction_MoveObjectStatic;
		
		pamove.transformToMoveName = transformToMoveName;
		pamove.transToMove = transToMove;
		pamove.targetPosition = targetPosition;
		pamove.targetRotation = targetRotation;
		pamove.useRotation = useRotation;
		pamove.usePosition = usePosition;
		pamove.isLocal = isLocal;
		
		return pamove;
	}
}
