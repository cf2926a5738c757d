/*
 * Snaps an object to a target transform's position and/or rotation, with each part switched
 * separately. The object comes from a direct reference or, failing that, a lookup by name.
 */
using UnityEngine;

public class ProgressAction_MoveObject : ProgressAction 
{
	public string transformToMoveName;
	public Transform transToMove;
	public Transform target;
	public bool useRotation = true;
	public bool usePosition = true;

	public override void Perform ()
	{
		if (transToMove == null) {
			GameObject goFound = GameObject.Find (transformToMoveName);

			if(goFound != null)
			{
				// The found transform is cached in the field, so later runs and copies made
				// afterwards reuse it without searching by name again.
				transToMove = goFound.transform;
			}
		}
				
		if (transToMove != null && target != null) {
			if(usePosition) transToMove.position = target.position;
			if(useRotation) transToMove.rotation = target.rotation;
		}
		
		base.Perform ();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_MoveObject pamove = base.GetCopy() as ProgressAction_MoveObject;
		
		pamove.transformToMoveName = transformToMoveName;
		pamove.transToMove = transToMove;
		pamove.target = target;
		pamove.useRotation = useRotation;
		pamove.usePosition = usePosition;
		
		return pamove;
	}
}
