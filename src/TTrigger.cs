using UnityEngine;

/// <summary>
/// A trigger zone that reacts to the player. It registers its collider in the scene's object
/// database, and the player's collidable control states call it when they touch that collider.
/// </summary>
public interface TTrigger {
	Collider MyCollider { get; }
	void ActOnTEnter(TController tCon);
	void ActOnTExit(TController tCon);
	void ActOnTStay(TController tCon);
}
