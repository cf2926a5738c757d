/*
 * Destroys the target object after delay seconds, where 0 means at the end of the current frame;
 * nothing happens when no target is set.
 */
using UnityEngine;

public class ProgressAction_DestroyObject : ProgressAction {

	public GameObject target;
	public float delay;
	public override void Perform ()
	{
		if (target != null) {
			Destroy (target, delay);
		}
		
		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_DestroyObject padestroy = base.GetCopy() as ProgressAction_DestroyObject;
		
		padestroy.target = target;
		padestroy.delay = delay;
		
		return padestroy;
	}
}
