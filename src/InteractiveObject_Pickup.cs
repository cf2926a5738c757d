/*
 * Handles a collectable pickup that bobs, spins or faces the camera while active and shows an
 * attractor effect, using the matrix prefab for MATRIX pickups. On activation it records the
 * linked collectable, saves progress and starts CelebrationPopup, which flies the object toward
 * its type's menu button while shrinking it. Depending on type and flags, the popup then opens a
 * collectable, matrix, E-section or map view, counts a red owl, or plays a completion sound, and
 * finally destroys the object. CheckMatrixCompleted and CheckStorySetCompleted compare found
 * collectables against the level's matrix and the linked story set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteractiveObject_Pickup : InteractiveObject
{
    //Set In Editor
    public Transform attentionTransform;
    /// <summary>
    /// Rest position captured in Awake; the bob offset is always added to it, never accumulated.
    /// </summary>
    private Vector3 attentionTranLocalStartPos;
    public Transform pickupEffectSpawnPoint;
    private ParticleSystem pickupEffectParticleSystem;
    public string eventToSend = "NEXT"; //event to send to this object's playmakerbehevior
    public PlayMakerFSM playMakerBehavior;
    public Collectable collectableLink;
    [Tooltip("If set to true it will open the collectable view")]
    public bool openCollectable = true;
    [Tooltip("If set to false it will not open the matrix if its a matrix object")]
    public bool openIfMatrixCollectable = true;
    [Tooltip("If true it will open the UiView for the pickup type selected if there is no collectableLink")]
    public bool openIfNoCollectableLink = true;
    [Tooltip("Where does the pickup belong? and where in the menu should it go to")]
    public PickupType pickupType;
    public bool animate = true; //should it animate or not
    public Vector3 rotateAround = Vector3.up; //animation rotation axis
    /// <summary>
    /// With speed 2 and magnitude 0.08 the bob swings ±0.08 units with a period of π ≈ 3.14 s.
    /// </summary>
    private float upDownSpeed = 2.0f;
    private float upDownMagnitude = 0.08f;
    private float rotationSpeed = 90;
    [Tooltip("Should the pickup check if the storyset or matrix it belongs to have been completed, even if the pickup has been set not to open any menu, and then play the celebration sound?")]
    public bool playCelebrationIfCompletedAndNoMenuIsOpened = false;
    /// <summary>
    /// Multiplies the popup timer; at 1.5 the flight lasts about 1 / 1.5 ≈ 0.67 s.
    /// </summary>
    public float popUpSpeedOut = 1.5f; //speed to "fly" away after being picked up
    public bool destroyOnActivation = true;

    public enum PickupType
    {
        ESECTION,
        MAP,
        MATRIX,
        NONE,
        REDOWL
    }

    private Transform camTrans;


    public override void Awake()
    {
        base.Awake();
        attentionTranLocalStartPos = attentionTransform.localPosition;
    }

    public override void Start()
    {
        base.Start();
        SpawnPickupEffect();
        if (playMakerBehavior == null)
        {
            playMakerBehavior = GetComponent<PlayMakerFSM>();
        }
        // Update reads camTrans, so it relies on Start having run first.
        camTrans = sC.camControl.camTransMaxDistance;
    }

    public override void SpawnPickupEffect()
    {
        base.SpawnPickupEffect();
        if (pickupEffect != null) return;
        GameObject effect = null;
        // MATRIX pickups always use the matrix prefab, whatever objectiveObject says.
        if (pickupType == PickupType.MATRIX)
        {
            effect = aS.matrixAttractorEffect;
        }
        else
        {
            if (objectiveObject)
            {
                effect = aS.objectiveAttractorEffect;
            }
            else
            {
                effect = aS.optionalAttractorEffect;
            }
        }
        if (effect != null)
        {
            if (pickupEffectSpawnPoint != null && useAttractorEffect)
            {
                pickupEffect = Instantiate(effect, pickupEffectSpawnPoint.position, pickupEffectSpawnPoint.rotation) as GameObject;
                pickupEffect.transform.SetParent(pickupEffectSpawnPoint);
                pickupEffectParticleSystem = pickupEffect.GetComponent<ParticleSystem>();
                // Silenced at spawn; Update plays it while the player is outside the radius.
                if (pickupEffectParticleSystem.isPlaying)
                {
                    pickupEffectParticleSystem.Stop(true);
                    pickupEffectParticleSystem.Clear(true);
                }
            }
        }
    }

    public override void Update()
    {
        base.Update();

        if (isActive)
        {
            // While no renderer is visible, all animation and effect switching pause and the
            // effect keeps its last state.
            if (HasVisibleRenderers){
				if(IsInsideRadius){
					if (animate)
					{
						//always face towards player
						Vector3 direction = new Vector3(camTrans.position.x, attentionTransform.position.y, camTrans.position.z);
						// The target keeps the attention transform's own height, so the object
						// faces the camera horizontally, with rotateAround as the up hint.
						attentionTransform.LookAt(direction, rotateAround);
					}
					if (pickupEffectParticleSystem != null)
					{

						if (aS.turnOffAttractorsWhenClose)
						{
							if (pickupEffectParticleSystem.isPlaying)
							{
								pickupEffectParticleSystem.Stop(true);
								pickupEffectParticleSystem.Clear(true);
							}
						}
						else
						{
							// An effect that may stay on near the player is restarted if it was
							// stopped.
							if (pickupEffectParticleSystem.isStopped)
							{
								pickupEffectParticleSystem.Play(true);
							}
						}
					}
				}else{
					if (animate)
					{
						
						// Spins about rotateAround in the transform's own space at 90 degrees per
						// second.
						attentionTransform.Rotate(rotateAround * Time.deltaTime * rotationSpeed);
					}
					if (pickupEffectParticleSystem != null)
					{
						if (pickupEffectParticleSystem.isStopped)
						{
							pickupEffectParticleSystem.Play(true);
						}
					}
				}

				if (animate)
				{

					// Example: at Time.time π/4, sin(π/2) = 1, so the offset is the full 0.08
					// units up.
					attentionTransform.localPosition = attentionTranLocalStartPos + Vector3.up * upDownMagnitude * Mathf.Sin(Time.time * upDownSpeed);
				}
			}
        }
        else if (pickupEffectParticleSystem != null && pickupEffectParticleSystem.isPlaying)
        {
            pickupEffectParticleSystem.Stop(true);
            pickupEffectParticleSystem.Clear(true);
        }
    }


    public override void RegisterExitedRadius()
    {
        base.RegisterExitedRadius();
    }

    //react to player performing a long touch on this object
    public override void ActivationAction()
    {
        base.ActivationAction();
        // Hidden here and again when the popup ends.
        sC.uiCanvas.menuCloser.gameObject.SetActive(false);
        // Cleared first so Update stops the effect and the pickup is no longer handled as active
        // during the popup.
        isActive = false;
        // Red owls take their own popup branch whether or not a collectable is linked.
        if (pickupType == PickupType.REDOWL)
        {
            StartCoroutine(CelebrationPopup(PickupType.REDOWL, true));
        }
        else if(collectableLink != null)
        {

	        aM.AddCollectableWithName(collectableLink.name, false);
			// Marks the linked story set as having something new.
			aM.StorySetHasNewThings.Add(collectableLink.partOfStorySet);

            // A collectable listed in the current level's matrix elements is handled as a matrix
            // piece.
            if (sC.currentLevel.matrixElements.Contains(collectableLink))
            {
                if (openIfMatrixCollectable)
                {
                    
                        // Passes open as false; whether a view opens is decided inside the popup
                        // by openCollectable.
                        StartCoroutine(CelebrationPopup(PickupType.MATRIX, false));
                        // When no collectable view will open, the new-in-matrix marker is set at
                        // once instead.
                        if (!openCollectable)
                        {
                            sC.uiMenu.NewInMatrix(true);
                        }
                    }
                    else
                    {
                        // With matrix opening off, this only marks the matrix as new and removes
                        // the object after 0.2 s, with no flight.
                        sC.uiMenu.NewInMatrix(true);
                        if (destroyOnActivation)
                        {
                            Destroy(this.gameObject, 0.2f);
                        }
                    }
                    
            }
            else
            {
                StartCoroutine(CelebrationPopup(PickupType.ESECTION, false));
                if (!openCollectable)
                {
                    sC.uiMenu.NewInESection(true);
                }
            }
            // Saved for every linked collectable, before the popup has finished.
            AppProgressionManager.SaveGameProgress(true);
            
        }
        else
        {
            // No linked collectable: the popup flies to the button for pickupType and, with open
            // true, may open that view.
            switch(pickupType)
            {
                case PickupType.ESECTION:
                    StartCoroutine(CelebrationPopup(PickupType.ESECTION, true));
                break;
                case PickupType.MAP:
                    StartCoroutine(CelebrationPopup(PickupType.MAP, true));
                    break;
                case PickupType.MATRIX:
                    StartCoroutine(CelebrationPopup(PickupType.MATRIX, true));

                    break;
                case PickupType.NONE:
                    if (destroyOnActivation)
                    {
                        Destroy(this.gameObject, 0.2f);
                    }
                    break;
                case PickupType.REDOWL:
                    StartCoroutine(CelebrationPopup(PickupType.REDOWL, true));
                    break;
                default:
                    break;
            }
            
        }
        if (playMakerBehavior != null)
        {
            // StartCoroutine has already run the popup up to its first yield, so this event
            // follows the first flight step.
            playMakerBehavior.Fsm.Event(eventToSend); //send chosen event

        }
    }

    IEnumerator CelebrationPopup(PickupType type, bool open)
    {
        bool onOff = true;
        float mTime = 0;
        Vector3 startPos = this.transform.position;
        // Stays on this transform for NONE or any other type, so the flight target is the object
        // itself.
        Transform menuFlyTo = this.transform;
        switch (type)
        {
            case PickupType.ESECTION:
                menuFlyTo = sC.uiMenu.eSectionButton.transform;
                break;
            case PickupType.MAP:
                menuFlyTo = sC.uiMenu.mapButton.transform;
                break;
            case PickupType.MATRIX:
                menuFlyTo = sC.uiMenu.matrixButton.transform;
                break;
            case PickupType.REDOWL:
                menuFlyTo = sC.uiMenu.ferritCounter.transform;
                break;
            default:
                break;
        }
        sC.AudioPlayerInstance.Play2DAudio(aS.flyToMenuSound);
        Vector3 startScale = this.transform.localScale;

        if (shadow != null)
        {
            shadow.follow = true;
        }
        while (onOff)
        {
            // mTime runs from 0 to 1 in 1 / popUpSpeedOut seconds, with one step per fixed-update
            // wait.
            mTime += Time.deltaTime * popUpSpeedOut;
            if (mTime < 1)
            {
                // With destroyOnActivation off the object stays put and the timer only delays what
                // follows.
                if (destroyOnActivation)
                {
                    // The button's position is used as a screen point, moved 1.5 down in y and
                    // placed one unit in front of the main camera; it is recomputed every step, so
                    // the target follows the camera.
                    Vector3 targ = Camera.main.ScreenToWorldPoint(new Vector3(menuFlyTo.position.x, menuFlyTo.position.y - 1.5f, 1));
                    this.transform.position = Vector3.Lerp(startPos, targ, Mathf.SmoothStep(0, 1, mTime));
                    this.transform.localScale = Vector3.Lerp(startScale, new Vector3(0, 0, 0), Mathf.SmoothStep(0, 1, mTime));
                }

            }
            else if (mTime > 1)
            {
                onOff = false;
             
                if(type == PickupType.REDOWL)
                {
                    // Records the owl under the active scene's name and this object's name.
                    aM.AddRedOwl(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, name, collectableLink);
                    // The collectable view opens only for the first owl found.
                    if (aM.RedOwlsFoundNames.Count == 1)
                    {
                        sC.uiMenu.OpenCollectable(collectableLink, false, false);
                    }
                    // When the found count reaches the total, this plays the story-set sound if
                    // one is set and opens the E-section for the linked story set.
                    if (aM.RedOwlsFoundNames.Count >= aM.eSectionData.GetTotalRedOwls())
                    {
                        if (aS.completedStorySetCelebration != null)
                        {
                            sC.AudioPlayerInstance.Play2DAudio(aS.completedStorySetCelebration);
                        }

                        sC.uiMenu.OpenESection(collectableLink.partOfStorySet);
                    }

                    AppProgressionManager.SaveGameProgress(true);
                }
                else if (openCollectable && collectableLink != null)
                {
                    if (type == PickupType.MATRIX)
                    {
                        // The 0.1 s wait comes before the completion checks and opening the view.
                        yield return new WaitForSeconds(0.1f);
                        bool MatrixC = CheckMatrixCompleted();
                        bool StorySetC = CheckStorySetCompleted();

                        if (MatrixC)
                        {
                            sC.uiMenu.NewInMatrix(true);
                        }
                        if (StorySetC)
                        {
                            sC.uiMenu.NewInESection(true);
                        }
                        sC.uiMenu.OpenCollectable(collectableLink, MatrixC, StorySetC,false,false);
                    }
                    else if (type == PickupType.ESECTION)
                    {
                        yield return new WaitForSeconds(0.1f);
                        bool StorySetC = CheckStorySetCompleted();
                        if (StorySetC)
                        {
                            sC.uiMenu.NewInESection(true);
                        }
                        sC.uiMenu.OpenCollectable(collectableLink, false, StorySetC, false, false);
                    }
                }
                else if (open && openIfNoCollectableLink)
                {
                    // Reached only when there is no linked collectable to open; each type waits
                    // 0.1 s and then opens its own menu.
                    if (type == PickupType.MATRIX)
                    {
                        yield return new WaitForSeconds(0.1f);
                        sC.uiMenu.OpenMatrix();
                    }
                    if (type == PickupType.ESECTION)
                    {
                        yield return new WaitForSeconds(0.1f);
                        sC.uiMenu.OpenESection(null);
                    }
                    if (type == PickupType.MAP)
                    {
                        yield return new WaitForSeconds(0.1f);
                        sC.uiMenu.OpenMap();
                    }
                }
                else if (playCelebrationIfCompletedAndNoMenuIsOpened)
                {
                    
                    // Reached only when no view opens: marks completion and plays a sound without
                    // opening any menu.
                    if (type == PickupType.MATRIX)
                    {
                        yield return new WaitForSeconds(0.1f);
                        bool MatrixC = CheckMatrixCompleted();
                        bool StorySetC = CheckStorySetCompleted();
                        
                        if (MatrixC)
                        {
                            sC.uiMenu.NewInMatrix(true);
                            if (aS.completedMatrixCelebration != null)
                            {
                                sC.AudioPlayerInstance.Play2DAudio(aS.completedMatrixCelebration);
                            }
                        }
                        if (StorySetC)
                        {
                            sC.uiMenu.NewInESection(true);
                            // At most one sound plays: the story-set sound only when the matrix
                            // sound did not.
                            if (!MatrixC)
                            {
                                if (aS.completedStorySetCelebration != null)
                                {
                                    sC.AudioPlayerInstance.Play2DAudio(aS.completedStorySetCelebration);
                                }
                            }
                        }
                    }
                    else if (type == PickupType.ESECTION)
                    {
                        yield return new WaitForSeconds(0.1f);
                        bool StorySetC = CheckStorySetCompleted();
                        if (StorySetC)
                        {
                            sC.uiMenu.NewInESection(true);
                            if (aS.completedStorySetCelebration != null)
                            {
                                sC.AudioPlayerInstance.Play2DAudio(aS.completedStorySetCelebration);
                            }
                        }
                    }
                }
                // Removed 0.2 s after the flight and any view it opened.
                if (destroyOnActivation)
                {
                    Destroy(this.gameObject, 0.2f);
                }
                
                sC.uiCanvas.menuCloser.gameObject.SetActive(false);
                yield break;
            }
            yield return new WaitForFixedUpdate();
        }
        yield return null;
    }

    bool CheckMatrixCompleted()
    {
        // Gathers the found, non-null matrix elements of the level the collectable was found in,
        // indexed by foundInLevelNumber.
        List<Collectable> cl = new List<Collectable>();
        for (int i = 0; i < aM.eSectionData.levelDataList[collectableLink.foundInLevelNumber].matrixElements.Count; i++)
        {
            if (aM.eSectionData.levelDataList[collectableLink.foundInLevelNumber].matrixElements[i] != null)
            {
                if (aM.collectablesFound.Contains(aM.eSectionData.levelDataList[collectableLink.foundInLevelNumber].matrixElements[i]))
                {
                    cl.Add(aM.eSectionData.levelDataList[collectableLink.foundInLevelNumber].matrixElements[i]);
                }
            }
        }
        // Null entries are skipped when counting but still count toward the total, so any null
        // entry keeps this false. An empty list gives 0 == 0 and returns true. Example: 4 elements
        // with 3 found gives false.
        if (cl.Count == aM.eSectionData.levelDataList[collectableLink.foundInLevelNumber].matrixElements.Count)
        {
            return true;
        }
        return false;
    }

    bool CheckStorySetCompleted()
    {

        var ss = collectableLink.partOfStorySet;
        // Only NORMAL story sets can be complete; every other type returns false.
        if (ss.storySetType == StorySetType.NORMAL)
        {
            int found = 0;
            foreach (Collectable c in ss.collectables)
            {
                if (aM.collectablesFound.Contains(c))
                {
                    found += 1;
                }
            }
            // An empty collectables list counts as complete, and a collectable listed twice is
            // counted twice.
            if (found == ss.collectables.Count)
            {
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    public override void Activate(bool activate)
    {
        base.Activate(activate);
        // Restarts a stopped effect; Update may stop it again on the next frame.
        if (pickupEffectParticleSystem != null && pickupEffectParticleSystem.isStopped)
        {
            pickupEffectParticleSystem.Play(true);
        }
    }

}
