/*
 * Carries an Inspector-assigned particle effect and object; it has no behaviour of its own.
 */
using UnityEngine;

public class GrenadeSignalEffect : MonoBehaviour {

	#region Variables and references
	public ParticleSystem effect;
	public GameObject obj;
	#endregion
}
