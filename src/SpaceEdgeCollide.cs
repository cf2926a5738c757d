/*
 * When the player collides with this edge, pushes the player's rigidbody toward the moon and draws
 * a debug arrow along that direction.
 */
using UnityEngine;

public class SpaceEdgeCollide : MonoBehaviour {

	public Transform moon;
	
	void Start () {
	
	}
	
	void Update () {
	
	}

    private void OnCollisionEnter(Collision collision)
    {
		if (collision.collider.tag == "Player") {
			
			TController tController = SceneController.Instance.tController;
			
			Vector3 dir = moon.position - tController.transform.position;

			// Normalizing keeps the push at 1000 whatever the distance to the moon.
			tController.MyRigidBody.AddForce(dir.normalized * 1000);			DebugExtension.DebugArrow(tController.transform.position, dir, Color.red, 1, true);

			
		}

    }
}
