using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's trigger zones, keyed by their collider. The player's collidable control states
/// look up every collider they touch here and tell the trigger found.
/// </summary>
public class ObjectDatabase {
	private Dictionary<Collider, TTrigger> tTriggers = new Dictionary<Collider, TTrigger>();

	public Dictionary<Collider, TTrigger> TTriggers {
		get { return tTriggers; }
	}

	/// <summary>
	/// Registering again replaces the entry, so a collider always leads to one trigger. A trigger
	/// without a collider can never be touched and is not kept.
	/// </summary>
	public void RegisterTrigger(TTrigger trigger) {
		Collider col = trigger.MyCollider;
		if (col != null) {
			tTriggers[col] = trigger;
		}
	}
}
