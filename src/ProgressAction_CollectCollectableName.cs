/*
 * Records a collectable asset by its name and saves. It then removes a scene object with that
 * name, but only if that object carries an InteractiveObject_Pickup component.
 */
using UnityEngine;

public class ProgressAction_CollectCollectableName : ProgressAction {

	public Collectable collectableItem;
	public override bool JumpOnly { get { return true; } }

	public override void Perform ()
	{
		if (collectableItem != null) {
			if (AppMaster.Instance != null) {
				AppMaster.Instance.AddCollectableWithName(collectableItem.name);
				AppProgressionManager.SaveCollectibles();
				// GameObject.Find matches an exact name among active objects; the component check
				// keeps same-named non-pickups from being destroyed.
				GameObject goFound = GameObject.Find(collectableItem.name);
				if(goFound != null && goFound.GetComponent<InteractiveObject_Pickup>() != null) {
					Destroy(goFound);
				}
			} else {
				Debug.Log ("Could not get the AppMaster Instance");
			}
		} else {
			Debug.LogError("no collectable set!");
		}
	
		base.Perform ();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_CollectCollectableName pacolect = base.GetCopy() as ProgressAction_CollectCollectableName;
		
		pacolect.collectableItem = collectableItem;
		
		return pacolect;
	}
}
