/*
 * Turns emission of the target's ParticleSystem on or off. When affectAudio is set, it also plays
 * or stops an AudioSource to match, then finishes in the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory (ActionCategory.GameLogic)]
	[Tooltip ("Set emission on a particle system to true or false")]
	public class WELVANIX_Particle_Emission : FsmStateAction
	{
		[RequiredFieldAttribute ()]
		[Tooltip ("The GameObject with a particle system")]
		public FsmOwnerDefault gameObject;
		
		public bool targetEnableEmission = true;
		
		[Tooltip ("Will search for a child AudioSource and start it if emission is true or stop if emission is false")]
		public FsmBool affectAudio = false;
		
		public override void Reset ()
		{
		}
		
		public override void OnEnter ()
		{
			SetParticleEmission ();
			Finish ();
		}
		
		void SetParticleEmission ()
		{				
			GameObject go = Fsm.GetOwnerDefaultTarget (gameObject);
			ParticleSystem ps = go.GetComponent <ParticleSystem> ();
			
			if (affectAudio.Value) {
				// The target's own AudioSource is tried first, then one found through
				// GetComponentInChildren. If neither exists, audio is left alone.
				AudioSource audio = go.GetComponent <AudioSource> ();
				if (audio == null)
					audio = go.GetComponentInChildren <AudioSource> ();
				if (audio != null) {
					if (targetEnableEmission)
						audio.Play ();
					else
						audio.Stop ();
				}
				
			}
			
			
			// A target without a ParticleSystem is skipped here, though the audio change above has
			// already been applied.
			if (ps != null) {
				// EmissionModule is a struct that refers back to its system, so setting enabled on
				// this local copy changes the particle system itself.
				ParticleSystem.EmissionModule emission = ps.emission;
				emission.enabled = targetEnableEmission;
				
			}

			
		}
		
		
	}
}
