/*
 * Emits emitCount particles from the assigned system on the first collision only, and later
 * collisions do nothing.
 */
using UnityEngine;

public class CollisionParticle : MonoBehaviour {
	
	public ParticleSystem particle;
	
	private bool fired;
	public int emitCount = 50;
	
	void Start () {
		
		
		
	}
	
	void OnCollisionEnter(Collision collision){
		if(!fired){
			particle.Emit(emitCount);
			fired = true;
		}
	}
	
}
