/*
 * Sets the start size of the target GameObject's ParticleSystem to particleSize and finishes. A
 * target without a ParticleSystem is left unchanged.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Set the start size of the Particle System")]
	public class WELVANIX_Particle_Size : FsmStateAction
	{
		
		[RequiredFieldAttribute ()]
		[Tooltip ("The GameObject with a particle system")]
		public FsmOwnerDefault gameObject;
		public float particleSize = 1;
		
		public override void Reset ()
		{
		}
		
		public override void OnEnter ()
		{
			SetParticleStartSize ();
			Finish ();
		}
		
		void SetParticleStartSize ()
		{
			
			GameObject go = Fsm.GetOwnerDefaultTarget (gameObject);
			ParticleSystem ps = go.GetComponent <ParticleSystem> ();
			if (ps != null) {
				
				// Writes through the startSize property, which gives the system a constant start
				// size, for example 1 by default.
				ps.startSize = particleSize;
				
				
			}
		}
		
		
	}
}
