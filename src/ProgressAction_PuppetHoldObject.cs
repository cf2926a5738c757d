/*
 * Makes a holder attach an object to a body part with an offset and a rotation. It can keep the
 * object's position and its local scale.
 */
using UnityEngine;

public class ProgressAction_PuppetHoldObject : ProgressAction
{
	public Transform objectToPickup;
	public Vector3 offset = Vector3.zero;
	public Vector3 objectRotation = Vector3.zero;
	public bool keepPosition = false;
	public bool keepScale = false;
	
	private Vector3 scale;
	
	public BodyPart parentBodypart;
	public HoldObjectBehaviour holder;
	
	public override void Perform ()
	{
		if (objectToPickup != null) {
			// Scale is read before HoldObject and written back after it, so any change made by the
			// attach is undone; the private field only carries the value between these lines.
			if(keepScale) scale = objectToPickup.transform.localScale;
			holder.HoldObject (objectToPickup, offset, Quaternion.Euler (objectRotation), keepPosition, parentBodypart);
			if(keepScale) objectToPickup.localScale = scale;
		} else {
			Debug.LogWarning ("Object to pickup is null");
		}
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_PuppetHoldObject pahold = base.GetCopy() as ProgressAction_PuppetHoldObject;

		pahold.objectToPickup = objectToPickup;
		pahold.offset = offset;
		pahold.objectRotation = objectRotation;
		pahold.keepPosition = keepPosition;
		pahold.keepScale = keepScale;
		pahold.parentBodypart = parentBodypart;
		pahold.holder = holder;
		
		return pahold;
	}
}
