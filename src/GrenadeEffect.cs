using UnityEngine;

/// <summary>
/// Thrown grenade: on first non-player impact it triggers nearby explodables, plays a hit sound,
/// marks the landing and spawns an effect.
/// </summary>
public class GrenadeEffect : MonoBehaviour
{
	#region Variables and references
	public GameObject effect; // the effect that should spawn
	[Tooltip("The ParticleSystem trail if there is any")]
	public ParticleSystem system; // the ParticleSystem (if there is one)
	public GameObject smokeType;
	#endregion

	#region Initialization

	// Start
	void Start ()
	{
		aS = AppMaster.Instance.settings;
		sC = SceneController.Instance;
		tCon = sC.tController;
		gL = sC.uiMenu.GrenadeLogic;
	}
	#endregion

	#region Public methods

	public bool forNPC;
	private bool used;

	private AppSettings aS;
	private SceneController sC;
	private TController tCon;
	private GrenadeLogic gL;

	#region Collision

	// If the grenade collides with something
	void OnCollisionEnter(Collision col)
	{
		// Check to see if we hit the player
		if (col.collider.CompareTag ("Player"))
		{
			// Contact with the player is ignored so a grenade can leave the thrower without going
			// off.
			return;
		}

		// Collisions after the first detonation are ignored.
		if (!used)
		{
			#region Grenade interactions with player/npc, scene objects
			// Within sphere
			if (!forNPC)
			{
				// Animating objects
				bool checkSound = false;
				// Everything within radius of the impact point is affected, not only the collider
				// that was hit.
				Collider[] hitColliders = Physics.OverlapSphere (transform.position, radius);
				for(int i = 0; i < hitColliders.Length; i++)
				{
					// Animations
					if (hitColliders[i].CompareTag ("Explodable") )
					{	
						// Objects with Animator
						if(hitColliders[i].GetComponent<Animator>() != null)
						{
							hitColliders[i].GetComponent<Animator> ().SetTrigger ("play");
						}
						// Objects with GrenadeTippingObject
						if(hitColliders[i].GetComponent<GrenadeTippingObject>() != null)
						{
							hitColliders[i].GetComponent<GrenadeTippingObject>().Tipping();
						}
					}
					// One time sounds
					if(!checkSound)
					{
						if(hitColliders[i].CompareTag ("Player"))
						{
							checkSound = true;
							sC.AudioPlayerInstance.Play2DAudio(aS.hitPlayerSounds[Random.Range(0,aS.hitPlayerSounds.Length)]);
						}
						else if(hitColliders[i].CompareTag ("NPC"))
						{
							checkSound = true;
							sC.AudioPlayerInstance.Play2DAudio(aS.hitNPCSounds[Random.Range(0,aS.hitNPCSounds.Length)]);
						}
					}
				}
				// Spawn smoke signal for grenade and play sound
				gL.GrenadeLand (transform.position, smokeType);
			}
			#endregion

			Vector3 distractionDirection = (tCon.transform.position - transform.position);

			#region spawn effect
			// Spawn the effect
			Quaternion tempQ = Quaternion.LookRotation (-distractionDirection);
			Instantiate (effect, transform.position, tempQ);
			#endregion

			// Used now
			used = true;

			#region Particle system
			// Didable emission for paricle system
			if (!forNPC)
			{
				if (system != null)
				{
					ParticleSystem.EmissionModule swoosh = system.emission;
					swoosh.enabled = false;
					// The trail is unparented so its remaining particles persist after the grenade
					// is deactivated.
					system.transform.SetParent (null);
				}
				gameObject.SetActive (false);
			}
			else 
			{
				Destroy (gameObject, 0.2f);

			}
			#endregion
		}
	}
	#endregion

	#region Gizmos

	public float radius = 5f;
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere (transform.position, radius);
	}
	#endregion
	#endregion
}
