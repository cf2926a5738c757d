/*
 * Temporarily swaps the T puppet for a spawned substitute model. On entry, it instantiates
 * substituteToObject at a local pose relative to substitutionParent, hides the listed renderers
 * and objects, and queues the given clips on the substitute's Animation. OnUpdate waits until
 * doneTime, which is the extra time plus the summed clip lengths, then restores the hidden parts,
 * destroys the substitute and finishes. The substitute is detached after placement, so it keeps
 * its world pose but does not follow the puppet afterwards.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory ( ActionCategory.GameObject )]
	[Tooltip("Force T into crying and then into shread mode.")]
	public class WELVANIX_SubstitutePuppet : FsmStateAction
	{
		[Tooltip("T's Mesh")]
		public Renderer [] renderersToDisable;

        [Tooltip("T's FacialExpressionsTransform")]
		public GameObject [] gameObjectsToDisable;

		//Character t instance
		[Tooltip("T puppet")]
		public Transform substitutionParent;
		
		//substituion variables
		const string tempAnimPostFix = "_Temp";
		public GameObject substituteToObject;
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localRotation = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public AnimationClip [] animsForSubstituteObject;
		public float extraTimeInSubsitutedMode;

		private GameObject substituteObjectInstantiated;
		private float doneTime;
		
		private Animation substitutionModelAnimation;
		
		public override void OnEnter()
		{
			// Starts the countdown; clip lengths are added further down. For example, an extra 1 s
			// with clips of 2 s and 1.5 s, entered at time 10, gives doneTime 14.5.
			doneTime = Time.time + extraTimeInSubsitutedMode;

            if ( substituteToObject != null )
			{
				//create substitute guy
				substituteObjectInstantiated = (GameObject)UnityEngine.Object.Instantiate( substituteToObject );
				// Parenting before setting the local values makes the pose relative to
				// substitutionParent. Unparenting afterwards keeps the resulting world transform.
				substituteObjectInstantiated.transform.parent = substitutionParent;
				substituteObjectInstantiated.transform.localPosition = localPosition;
				substituteObjectInstantiated.transform.localRotation = Quaternion.Euler ( localRotation );
				substituteObjectInstantiated.transform.localScale = localScale;
				substituteObjectInstantiated.transform.parent = null;
				
				foreach ( Renderer go in renderersToDisable )
				{
					go.enabled = false;
				}
				
				foreach ( GameObject go in gameObjectsToDisable )
				{
					go.SetActive ( false );
				}
				
				// Looks for an Animation on the root first, then in the children, and finally adds
				// a new one, so a component is always present by the next check.
				substitutionModelAnimation = substituteObjectInstantiated.GetComponent<Animation>();
				if ( substitutionModelAnimation == null )
					substitutionModelAnimation = substituteObjectInstantiated.GetComponentInChildren<Animation> ();
				if ( substitutionModelAnimation == null )
					substitutionModelAnimation = substituteObjectInstantiated.AddComponent<Animation> ();
				
				if ( substitutionModelAnimation != null )
				{
					foreach ( AnimationClip clip in animsForSubstituteObject )
					{
						// increase end time
						doneTime += clip.length;
						string tempClipSibstituteName = clip.name + tempAnimPostFix;
                        // Each clip is registered under its name plus the suffix and queued under
                        // that name. CompleteOthers starts each clip only after the earlier ones
                        // finish, so the clips play in array order with 0.1 s crossfades.
                        substitutionModelAnimation.AddClip(clip, tempClipSibstituteName);

						//replace anim
						substitutionModelAnimation.CrossFadeQueued (tempClipSibstituteName, 0.1f, QueueMode.CompleteOthers );
					}
				}
				
			}
		}

		public override void OnUpdate ()
		{
			// Time.time is scaled game time, so changing the time scale stretches or shortens the
			// wait.
			if(Time.time >= doneTime)
			{
                // Re-enables the same objects OnEnter hid. If substituteToObject was null, they
                // were never hidden but are still enabled here.
                foreach ( Renderer go in renderersToDisable )
				{
					go.enabled = true;
				}

				foreach ( GameObject go in gameObjectsToDisable )
				{
					go.SetActive ( true );
				}
				// destroy substitute after done time has been reached
				UnityEngine.Object.Destroy( substituteObjectInstantiated );
				
				
				Finish();
			}
		}
	}
}
