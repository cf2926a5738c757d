using System;
using UnityEngine;

/// <summary>
/// Defaults of one scene, set on its SceneController.
/// </summary>
[Serializable]
public class SceneSettings {
	[Tooltip("Squared distance from T within which interactive objects activate, unless an object uses its own")]
	public float activationRadiusSquared = 50f;
}
