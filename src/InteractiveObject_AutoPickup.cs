/*
 * Collects an object automatically, with no click, once the player is inside its radius. Update
 * spins attentionTransform while the player is away. It calls ActivationAction when the player is
 * inside and a renderer is visible. ActivationAction deactivates the object, plays the click
 * sound, records a ferrite core in AppMaster and starts Swoop, which flies the object to the
 * character and then destroys it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class InteractiveObject_AutoPickup : InteractiveObject {
	
	public Transform attentionTransform;
	/// <summary>
	/// Degrees per second around the up axis.
	/// </summary>
	private float rotationSpeed = 90f; 

	public enum AutoPickupType {
		FERRITCORE,
	}
	public AutoPickupType autoPickupType;
	
	// Play Maker receiver if needed...
	public PlayMakerFSM playMakerBehavior;
	public string eventToSend = "NEXT";
	
	public override void Start ()
	{
		base.Start();
		
		if(playMakerBehavior == null) {
			playMakerBehavior = GetComponent<PlayMakerFSM>();
		}
	}
	
	public override void SpawnPickupEffect() {
		base.SpawnPickupEffect();
	}
	
	/// <summary>
	/// Does not call base.Update, so no click handling or ring raycast runs. Setting isActive to
	/// false in ActivationAction stops repeat collection.
	/// </summary>
	public override void Update ()
	{
		if (isActive && HasVisibleRenderers) {
			if(IsInsideRadius) {
				ActivationAction();
			} else {
				attentionTransform.Rotate(Vector3.up * Time.deltaTime * rotationSpeed);
			}
		}

        FindAndSetVisibleRenderers();

        updateStartet = true;
    }

    public override void RegisterExitedRadius ()
	{
		base.RegisterExitedRadius();
	}

    public override void ActivationAction() {
        this.isActive = false;
        if (unregisterOnActivation) {
            sC.InteractiveObjectManagerInstance.UnregisterInteractiveObject(this);
        }
        if (playMakerBehavior != null) {
            playMakerBehavior.Fsm.Event(eventToSend);
        }
        if (localClickSound != null) {
            sC.AudioPlayerInstance.Play2DAudio(localClickSound, localClickSoundVolume);
        } else {
            sC.AudioPlayerInstance.Play2DAudio(aS.clickSound);
        }
        if (autoPickupType == AutoPickupType.FERRITCORE) {
            // Records the core under the active scene's name and this object's name.
            aM.AddFerriteCore(SceneManager.GetActiveScene().name, this.name, true);
        }

        StartCoroutine(Swoop());
    }

    IEnumerator Swoop() {
        bool onOff = true;
        float mTime = 0f;
        TController tCon = sC.tController;
        Vector3 startPos = this.transform.position;
        Vector3 startScale = this.transform.localScale;
        if(shadow != null) {
            shadow.follow = true;
        }

        while (onOff) {
            // Doubling deltaTime makes the flight last half a second. At 60 fps, mTime grows by
            // about 0.033 per frame.
            mTime += Time.deltaTime * 2f;
            if (mTime < 1f) {
                // SmoothStep interpolants...
                transform.position = new Vector3(Mathf.SmoothStep(startPos.x, tCon.transform.position.x, mTime), Mathf.SmoothStep(startPos.y, tCon.transform.position.y - 0.5f, mTime), Mathf.SmoothStep(startPos.z, tCon.transform.position.z, mTime));
                this.transform.localScale = Vector3.Lerp(startScale, startScale * 0.25f, mTime);
            } else {
                // Checked on the first frame that mTime reaches 1, just before the destroy. The
                // celebration and the story set open only when exactly 256 names are recorded.
                if (aM.FerriteCoresFoundNames.Count == 256) {
                    if (aS.completedStorySetCelebration != null) {
                        sC.AudioPlayerInstance.Play2DAudio(aS.completedStorySetCelebration);
                    }
                    StorySet tStorySet = aM.eSectionData.GetStorySet("StorySet_Bits");
                    sC.uiMenu.OpenESection(tStorySet);
                }
                // Destroy takes effect at the end of the frame. The coroutine then ends with the
                // object.
                GameObject.Destroy(this.gameObject);
            }
            yield return null;
        }
    }
}
