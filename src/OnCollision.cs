using UnityEngine;

/// <summary>
/// This is a script you can add to objects, that will alert you when they collide!
/// </summary>
public class OnCollision : MonoBehaviour {

	/// <summary>
	/// Latches on the first collision; nothing in this class resets it.
	/// </summary>
	public bool itCollided;
	bool didItCollide;
	void OnCollisionEnter(Collision collision) {
		if (!didItCollide) {
			itCollided = true;
			didItCollide = true;
		}
	}

}
