/*
 * At start, logs a warning for each found mesh collider that is a trigger but not convex.
 */
using UnityEngine;

public class NPShapeErrorTest : MonoBehaviour {

	private MeshCollider[] mlist;
	// Use this for initialization
	void Start () {
		mlist = FindObjectsOfType<MeshCollider>();
		foreach (MeshCollider mesh in mlist) {
			if (mesh.isTrigger && !mesh.convex) {
				Debug.LogWarning("Found triggered mesh: "+mesh.name);
			}
		}
	}
	
}
