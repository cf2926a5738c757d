/*
 * Scene component that links a scene object to a Collectable asset, either recording it as found
 * in AppMaster or copying the object's world position into the asset.
 */
using UnityEngine;

public class CollectableComponent : MonoBehaviour
{

    public Collectable collectable;

    public void Collect()
    {
        if (collectable == null)
        {
            Debug.LogWarning("No collectable assigned on: " + this.name);
        }
        else
        {
            AppMaster.Instance.collectablesFound.Add(this.collectable);
        }
    }

    public void AssignPositionToCollectable()
    {
        if (this.collectable == null)
        {
            Debug.LogWarning("Could not assign position, as collectable on " + name + " is null");
            return;
        }

        // This writes into the shared Collectable asset, so every user of that asset sees the new
        // position.
        this.collectable.positionInScene = this.transform.position;
    }
}
