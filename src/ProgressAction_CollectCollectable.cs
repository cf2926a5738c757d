/*
 * Adds a pickup's linked collectable to the player's collection by name and saves collectibles. It
 * can also destroy the pickup object. A missing pickup, link or AppMaster stops the step with a
 * warning instead.
 */
using UnityEngine;

public class ProgressAction_CollectCollectable : ProgressAction {

	public InteractiveObject_Pickup collectable;

	public override bool JumpOnly { get { return true; } }

	public override void Perform ()
	{
		if (collectable != null) {
			if (collectable.collectableLink != null) {

				if (AppMaster.Instance != null) {
					AppMaster.Instance.AddCollectableWithName (collectable.collectableLink.name);
					AppProgressionManager.SaveCollectibles();
					// Only pickups flagged destroyOnActivation are removed; the collectable is
					// already recorded and saved either way.
					if(collectable.destroyOnActivation) Destroy (collectable.gameObject);
				} else {
					Debug.LogWarning ("Could not get the AppMaster Instance");
				}

			} else {
				Debug.LogWarning ("no collectable link on: " + collectable.name);
			}

		} else {
			Debug.LogWarning ("no collectable ref set!");
		}

		base.Perform ();
	}

	public override ProgressAction GetCopy ()
	{
		ProgressAction_CollectCollectable pacolect = base.GetCopy() as ProgressAction_CollectCollectable;
		
		pacolect.collectable = collectable;
		
		return pacolect;
	}


}
