/*
 * Stores a fixed position on the scene controller, taken from a transform when one is set and from
 * the raw vector otherwise. The position is saved only when AppProgressionManager.CanSave(true)
 * allows it.
 */
using UnityEngine;

public class ProgressAction_SetLastFixedPosition : ProgressAction {

	[Tooltip("Use a transform and use it's position")]
	public Transform FixedPositionTransform;
	public Vector3 FixedPosition;
	
	public override void Perform ()
	{
		SceneController.Instance.LastFixedPosition = FixedPositionTransform != null ? FixedPositionTransform.position : FixedPosition;
		if( AppProgressionManager.CanSave(true) ) AppProgressionManager.SavePosition();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_SetLastFixedPosition paplayer = base.GetCopy() as ProgressAction_SetLastFixedPosition;

		paplayer.FixedPositionTransform = FixedPositionTransform;
		paplayer.FixedPosition = FixedPosition;

		return paplayer;
	}
}
