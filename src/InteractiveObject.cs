/*
 * Makes a scene object clickable once the player comes close to it. Awake caches the shared
 * settings, registers the object with the scene's interactive object manager, and builds a ring
 * effect that has its own click collider. RegisterEnteredRadius and RegisterExitedRadius show or
 * hide the ring. Update turns a left click on that collider into the ClickHitCheck coroutine.
 * ClickHitCheck holds the shared acceptedClick slot, plays a sound and a UI click effect, waits
 * clickTime, turns the controlled character toward the object, and then calls ActivationAction,
 * which subclasses override. Activate and OnEnable keep the ring in step with isActive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Base class defining behaviours for interactable objects, including character interactions 
/// </summary>
public class InteractiveObject : MonoBehaviour {
    /// <summary>
    /// When false, Awake overwrites activationRadiusSquared with the scene settings value, so the
    /// inspector value counts only when this is set.
    /// </summary>
    public bool useLocalActivationRadius;
    [Tooltip("Use local settings for the interact feature?")] public bool useLocalInteractEffect;
    [HideInInspector][Tooltip("Spawn point and parent for the interact effect")] public Transform interactSpawn;
    /// <summary>
    /// The local ring values are read only when useLocalInteractEffect is set. A value of zero left
    /// here falls back to the per-type default in SpawnInteractEffect.
    /// </summary>
    [HideInInspector][Tooltip("Size of the circle of the interact effect")] public float interactScale;
    [HideInInspector][Tooltip("Size of the lines, should only be changed if the object to click on is far away")] public float interactLineScale;
    [HideInInspector][Tooltip("Set a specific amount of lines to be drawn")] public int interactLineAmount;
    /// <summary>
    /// Ring instance spawned from the settings prefab. It stays null when useOutlines is false, so
    /// every use of it checks for null.
    /// </summary>
    protected GameObject interactEffect;
    /// <summary>
    /// Empty parent created for the ring and placed at the spawn point, the character, the
    /// attention transform or the collider center. ClearInteractEffect destroys it together with
    /// the ring.
    /// </summary>
    protected GameObject interactHolder;

    /// <summary>
    /// This is static, so it is shared by every interactive object. While any one click coroutine
    /// runs, no other object accepts a click. It holds the clicked object, which releases it when
    /// it is disabled or destroyed before its coroutine ends.
    /// </summary>
    private static InteractiveObject acceptedClick = null;

    // Renderers are used to check for visibility...
    public List<Renderer> renderersToSubstitute;

    /// <summary>
    /// The object's own collider. It sizes the ring for plain objects, places the holder at its
    /// bounds center, and is the hit that keeps the ring visible in the blockRaycast check in
    /// Update.
    /// </summary>
    public Collider colliderToClickOn;
    /// <summary>
    /// The collider on the ring instance. Mouse rays must hit this collider, not colliderToClickOn,
    /// for a click to count.
    /// </summary>
    private Collider clickCollider;
    /// <summary>
    /// Seconds that ClickHitCheck waits before hiding the ring and activating. Copied from the
    /// settings in Awake.
    /// </summary>
    float clickTimeAmount;

    /// <summary>
    /// Also used as the minimum distance of the can-click sound, with twice its value as the
    /// maximum distance.
    /// </summary>
    public float activationRadiusSquared = 50f;
    /// <summary>
    /// Maximum length of both the visibility ray and the click ray in Update.
    /// </summary>
    public float raycastLength = 100f;
    /// <summary>
    /// Set by the radius handlers, or forced true by SpawnInteractEffect when
    /// activeEvenIfPlayerIsNotClose is set. Clicks need it to be true.
    /// </summary>
    private bool isInsideRadius;
    public bool IsInsideRadius
    {
        get { return isInsideRadius; }
    }

    [Tooltip("should the object use outlines/interactEffect")] public bool useOutlines = true;
    /// <summary>
    /// When set, ClickHitCheck unregisters the object at the start of the click, before the delay
    /// and before ActivationAction.
    /// </summary>
    public bool unregisterOnActivation = true;
    protected GameObject pickupEffect;
    [Tooltip("Only used at startup")]
    public bool useAttractorEffect = true;
    /// <summary>
    /// Change this through Activate so the ring follows. A plain assignment leaves the ring as it
    /// was.
    /// </summary>
    public bool isActive = true;
    /// <summary>
    /// When set, radius enter and exit events are ignored, and the ring shows whenever isActive and
    /// useOutlines are true.
    /// </summary>
    public bool activeEvenIfPlayerIsNotClose;
    /// <summary>
    /// Needed for clicks in Update and for RegisterEnteredRadius to mark the player as inside.
    /// </summary>
    public bool canClick = true;
    /// <summary>
    /// True if any renderer in renderersToSubstitute was visible on the last check. It starts true,
    /// so the object reads as visible before the first Update.
    /// </summary>
    private bool hasVisibleRenderers = true;
    public bool HasVisibleRenderers
    {
        get { return hasVisibleRenderers; }
    }
    /// <summary>
    /// When set, ClickHitCheck puts a flying character on the ground and turns it to face this
    /// object before activation.
    /// </summary>
    public bool TLooksAt = true;

    [Tooltip("If no localClickSound is set, it will use the clickSound set on the SceneSettings prefab")]
    public AudioClip localClickSound;
    [Tooltip("Will only be used if the localClickSound is set"), Range(0, 1)]
    public float localClickSoundVolume = 0.5f;

    /// <summary>
    /// One blocker instance shared by every object and handed to the manager's temporary block when
    /// blocksWhenActivated is set.
    /// </summary>
    private static BlockingObject TempBlockingObject = new BlockingObject("Temp blocking object");
    [Tooltip("Obejct blocks interaction with others for a short duration.")]
    public bool blocksWhenActivated = true;

    /// <summary>
    /// Volume choices for the can-click sound. One is picked at random on each radius entry.
    /// </summary>
    private float[] volumes = new float[] { 1f, 0.7f, 0.5f };

    // Cached references...
    protected AppMaster aM;
    protected AppSettings aS;
    protected SceneController sC;

    protected Transform trans;

    public Transform Trans {
        get { return trans; }
    }

    /// <summary>
    /// Stays false until the first Update, so RegisterEnteredRadius calls made before then show the
    /// ring without playing the can-click sound.
    /// </summary>
    protected bool updateStartet = false;

    [Tooltip("Should the pickup use the objective effect or the optional effect?")] public bool objectiveObject;
    [Tooltip("Should the raycast when clicking be blocked by other objects?")] public bool blockRaycast;

    /// <summary>
    /// First active child ShadowPlane, or null if there is none.
    /// </summary>
    protected ShadowPlane shadow;

    /// <summary>
    /// Awake runs before Start, so subclass Start code can rely on the cached references, the
    /// registration and the ring already existing. AppMaster and SceneController instances must
    /// already be set up, or the first lines throw.
    /// </summary>
    public virtual void Awake()
	{
        // Setup cache refs...
        aM = AppMaster.Instance;
        aS = aM.settings;
        sC = SceneController.Instance;
        trans = transform;

        sC.InteractiveObjectManagerInstance.RegisterInteractiveObject(this);

        // The scene-wide radius replaces the serialized one unless a local radius is chosen.
        if(!useLocalActivationRadius) {
            activationRadiusSquared = sC.sceneSettings.activationRadiusSquared;
        }

        clickTimeAmount = aS.clickTime;

        // Passing false skips inactive children.
        shadow = GetComponentInChildren<ShadowPlane>(false);

        SpawnInteractEffect(aS);

        // A glow component is added only when the object has none and a ring was spawned. Its
        // spawn point is the ring's parent, which is the holder made in SpawnInteractEffect.
        if (GetComponent<InteractiveObject_Glow>() == null) {
            if(interactEffect != null) {
                InteractiveObject_Glow iog = this.gameObject.AddComponent<InteractiveObject_Glow>();
                iog.glowEffectSpawn = interactEffect.transform.parent;
            }
        }
    }

    /// <summary>
    /// Creates the ring and its click collider. When useOutlines is false nothing is spawned, so
    /// interactEffect and clickCollider stay null, and Update then neither casts for the ring nor
    /// takes clicks.
    /// </summary>
    public void SpawnInteractEffect(AppSettings aS, bool startState = false, bool fromEditor = false) {
        // startState is the ring's initial active state. activeEvenIfPlayerIsNotClose together
        // with isActive can still switch the ring on afterwards.
        if (useOutlines) {

            // trans is normally set in Awake. This check covers calls made before Awake has run.
            if (trans == null) {
                trans = this.transform;
            }

            interactEffect = (GameObject)GameObject.Instantiate(aS.interactLineEffect);
            InteractFeature tempInterFeatEffect = interactEffect.GetComponent<InteractFeature>() as InteractFeature;
            Transform interactEffectTransform = interactEffect.transform;
            interactEffectTransform.localScale = Vector3.one;

            // Zero means unset. Local values of zero fall through to the type defaults below.
            float effectSize = 0;
            float lineScale = 0;
            int lineAmount = 0;
            if (useLocalInteractEffect) {
                effectSize = interactScale;
                lineScale = interactLineScale;
                lineAmount = interactLineAmount;
            }

            // Specific sizes based on object types, characters look good at 0.8f, pickups and posts are a bit smaller.
            if (effectSize == 0) {
                if (this is InteractiveObject_Character) {
                    effectSize = 0.825f;
                } else if (this is InteractiveObject_Pickup) {
                    effectSize = 0.75f;
                } else if (this is InteractiveObject_Post) {
                    effectSize = 0.9f;
                } else {
                    if (colliderToClickOn != null) {
                        // Trying to match the size of the collider instead...
                        float tempScale = colliderToClickOn.bounds.extents.magnitude;
                        if (tempScale < 0.7f) {
                            tempScale = 0.7f;
                        } else if (tempScale > 2f) {
                            tempScale = 2f;
                        }
                        tempScale = (tempScale * 0.75f);
                        effectSize = tempScale;
                    } else {
                        effectSize = 0.75f;
                    }
                }
            }

            // A positive lineAmount chooses the overload with a fixed line count. Otherwise only
            // the line scale is passed, and it defaults to 1 when unset.
            if(lineAmount > 0) {
                tempInterFeatEffect.PopulateCircle(effectSize, lineAmount, lineScale > 0 ? lineScale : 1f, 0f);
            } else if(lineScale > 0) {
                tempInterFeatEffect.PopulateCircle(effectSize, lineScale, 0f);
            } else {
                tempInterFeatEffect.PopulateCircle(effectSize, 1f, 0f);
            }

            // The holder is positioned and parented on its own, while the ring keeps a zero local
            // offset inside it.
            interactHolder = new GameObject("InteractEffect_Holder");
            Transform holderTransform = interactHolder.transform;
            // The local spawn point is used only when both the flag and the transform are set. A
            // character gets the ring 1.2 units above its pivot, in local space.
            if (useLocalInteractEffect && interactSpawn != null) {
                holderTransform.rotation = interactSpawn.rotation;
                holderTransform.SetParent(interactSpawn, true);
                holderTransform.localPosition = Vector3.zero;
                interactEffectTransform.SetParent(holderTransform);
                interactEffectTransform.localPosition = Vector3.zero;
            } else if (this is InteractiveObject_Character) {
                holderTransform.rotation = this.trans.rotation;
                holderTransform.SetParent(this.trans, true);
                holderTransform.localPosition = Vector3.zero + Vector3.up * (1.2f);
                interactEffectTransform.SetParent(holderTransform, true);
                interactEffectTransform.localPosition = Vector3.zero;
            } else {
                // Pickups and posts anchor the ring at their attentionTransform. A null
                // attentionTransform throws here.
                if (this is InteractiveObject_Pickup) {
                    Transform tempTransLook = GetComponent<InteractiveObject_Pickup>().attentionTransform;
                    holderTransform.rotation = tempTransLook.rotation;
                    holderTransform.SetParent(tempTransLook, true);
                    holderTransform.localPosition = Vector3.zero;
                    interactEffectTransform.SetParent(holderTransform, true);
                } else if (this is InteractiveObject_Post) {
                    Transform tempTransLook = GetComponent<InteractiveObject_Post>().attentionTransform;
                    holderTransform.rotation = tempTransLook.rotation;
                    holderTransform.SetParent(tempTransLook, true);
                    holderTransform.localPosition = Vector3.zero;
                    interactEffectTransform.SetParent(holderTransform, true);
                } else {
                    holderTransform.rotation = this.trans.rotation;
                    holderTransform.SetParent(this.trans, true);
                    holderTransform.localPosition = Vector3.zero;
                    interactEffectTransform.SetParent(holderTransform, true);
                }
                interactEffectTransform.localPosition = Vector3.zero;
                // After parenting, an assigned click collider moves the holder to its world bounds
                // center. This overrides the zero local position set above.
                if(colliderToClickOn != null) {
                    holderTransform.position = colliderToClickOn.bounds.center;
                } else {
                    holderTransform.localPosition = Vector3.zero;
                }
            }
            // The click collider is scaled by twice the ring size. For example, a 0.75 ring makes
            // it 1.5 times its prefab scale.
            tempInterFeatEffect.clickCollider.transform.localScale = tempInterFeatEffect.clickCollider.transform.localScale * effectSize * 2f;
            this.clickCollider = tempInterFeatEffect.clickCollider;
            interactEffectTransform.localRotation = Quaternion.identity;
            // With the default startState the ring starts hidden, and radius entry or Activate
            // shows it.
            interactEffect.SetActive(startState);

            // Objects that are active regardless of distance count as inside at once, so clicks
            // work without any radius event.
            if(activeEvenIfPlayerIsNotClose) {
                isInsideRadius = true;
                if(isActive) {
                    interactEffect.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// DestroyImmediate removes both objects at once. Unity's null check then treats the fields as
    /// null, so FakeInteractEffect respawns the ring on its next call.
    /// </summary>
    public void ClearInteractEffect() {
        if(interactEffect != null) {
            GameObject.DestroyImmediate(interactEffect);
        }

        if(interactHolder != null) {
            GameObject.DestroyImmediate(interactHolder);
        }
    }

    // Use this for initialization
    public virtual void Start()
	{
		
	}
    
	// Update is called once per frame
	public virtual void Update()
	{
        // Each frame, a ray from the main camera toward the collider's center shows the ring when
        // the first hit on the block mask is colliderToClickOn, and hides it when something else
        // is hit first. If nothing is hit, the ring keeps its state.
        if (blockRaycast && isActive && isInsideRadius && clickCollider != null) {
            Vector3 direction = Camera.main.transform.position;
            Ray ray = new Ray(direction, (colliderToClickOn.bounds.center - direction));
            // The ring's own click collider is turned off during the cast, so it cannot be the
            // first hit.
            clickCollider.enabled = false;
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, raycastLength, aS.blockRayCastLayerMask)) {
                if (hit.collider == this.colliderToClickOn) {
                    interactEffect.SetActive(true);
                } else {
                    interactEffect.SetActive(false);
                }
            }
            clickCollider.enabled = true;
        }

        // Every condition must hold: no click in progress on any object (the implicit Unity bool
        // on acceptedClick), no manager or scene block, the pointer not over UI, inside the
        // radius, active, clickable, and a left press this frame.
        if(!acceptedClick && !sC.InteractiveObjectManagerInstance.InteractionBlocked && !EventSystem.current.IsPointerOverGameObject() && IsInsideRadius && isActive && canClick && Input.GetMouseButtonDown(0) && !sC.SceneInteractionBlocked) {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // With blockRaycast, the ring's click collider must be the first hit on the block
            // mask, so geometry in front of it stops the click. Otherwise only the click collider
            // itself is tested.
            if (blockRaycast) {
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, raycastLength, aS.blockRayCastLayerMask) && hit.collider == this.clickCollider) {
                    StartCoroutine(ClickHitCheck(clickTimeAmount));
                }

            } else {
                RaycastHit hit;
                if (clickCollider != null && clickCollider.Raycast(ray, out hit, raycastLength)) {
                    StartCoroutine(ClickHitCheck(clickTimeAmount));
                }
            }
        }

        FindAndSetVisibleRenderers();

        updateStartet = true;
	}

    /// <summary>
    /// Reapplies isActive so the ring matches the radius state after re-enabling. Inside the
    /// radius, after the first Update, this also replays the can-click sound.
    /// </summary>
    public virtual void OnEnable() {
        // probably not the best, but should solve most issues...
        Activate(isActive);
    }

    /// <summary>
    /// A click's coroutine stops with its object, so the click it accepted is released here.
    /// </summary>
    public virtual void OnDisable() {
        if (acceptedClick == this) {
            acceptedClick = null;
        }
    }

    /// <summary>
    /// Stops at the first visible renderer. An empty list gives false.
    /// </summary>
    protected void FindAndSetVisibleRenderers() {
        foreach(Renderer tempRend in renderersToSubstitute) {
            if (tempRend.isVisible) {
                hasVisibleRenderers = true;
                return;
            }
        }
        hasVisibleRenderers = false;
    }

    /// <summary>
    /// Needs distance mode and canClick. The ring and the sound also need isActive, useOutlines and
    /// an enabled component.
    /// </summary>
    public virtual void RegisterEnteredRadius() {
        if(!activeEvenIfPlayerIsNotClose && canClick) {
            isInsideRadius = true;
            if (isActive && useOutlines) {
                if(this.isActiveAndEnabled) {
                    if(interactEffect != null) {
                        interactEffect.SetActive(true);
                    }
                    if(updateStartet) {
                        int rndIndex = UnityEngine.Random.Range(0, volumes.Length);
                        sC.AudioPlayerInstance.PlayAudio(aS.canClickObjectSound.clip, volumes[rndIndex], gameObject, 1f, AudioRolloffMode.Logarithmic, activationRadiusSquared, activationRadiusSquared * 2f, AudioPriority.NONE, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Unlike entry, exit does not check canClick, so a non-clickable object still hides its ring
    /// on leaving.
    /// </summary>
    public virtual void RegisterExitedRadius() {
        if (!activeEvenIfPlayerIsNotClose) {
            isInsideRadius = false;
            if (isActive && useOutlines) {
                if(interactEffect != null) {
                    interactEffect.SetActive(false);
                }
            }
        }
    }

    public virtual void UpdateInsideRadius()
	{
		
	}

    /// <summary>
    /// The shared slot is claimed first, so no other object takes a click during the delay. The
    /// finally block releases it even if ActivationAction throws. If the object is disabled while
    /// waiting, the coroutine stops and OnDisable releases the slot instead.
    /// </summary>
    IEnumerator ClickHitCheck(float timeDelay) {
        acceptedClick = this;

        InteractiveObjectManager objMan = sC.InteractiveObjectManagerInstance;
        if (blocksWhenActivated) {
            objMan.SetTempInteractionBlock(TempBlockingObject);
        }
        if (unregisterOnActivation) {
            objMan.UnregisterInteractiveObject(this);
        }

        // The sound, the UI effect and the clickTime wait happen only with outlines. Without them,
        // activation runs in the same frame as the click.
        if (useOutlines) {
            if (interactEffect != null) {
                interactEffect.SetActive(true);
            }
            if (localClickSound != null) {
                sC.AudioPlayerInstance.Play2DAudio(localClickSound, localClickSoundVolume);
            } else {
                sC.AudioPlayerInstance.Play2DAudio(aS.clickSound);
            }
            GameObject effectInstance = (GameObject)Instantiate(aS.clickEffectPrefab);
            RectTransform effectTransf = effectInstance.GetComponent<RectTransform>() as RectTransform;
            effectTransf.SetParent(sC.uiCanvas.transform);
            effectTransf.localScale = Vector3.one;
            effectTransf.localRotation = Quaternion.identity;
            Vector2 effectTargetPos;
            // The mouse position is turned into a point local to the canvas. A null camera suits a
            // screen-space overlay canvas.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(sC.uiCanvas.GetComponent<RectTransform>() as RectTransform, Input.mousePosition, null, out effectTargetPos);
            effectTransf.anchoredPosition = effectTargetPos;
            yield return new WaitForSeconds(timeDelay);

            if (interactEffect != null) {
                interactEffect.SetActive(false);
            }
        }

        TController tCon = sC.tController;
        // A character in throw mode only leaves that mode. Otherwise, with TLooksAt, a flying or
        // mid-air steering character is first put on the ground and then turned toward the object.
        if (tCon != null && tCon.CurrentControlsState is ControlState_Throw2) {
            tCon.ExitFromThrowMode();
        } else if (TLooksAt && tCon != null) {
            if (tCon.CurrentControlsState is ControlState_TFlying || tCon.CurrentControlsState is ControlState_TMidAirSteering) {
                tCon.PlaceOnGround();
            }
            tCon.FlipToLookAtTarget(trans.position, false, false, true);
        }

        try {
            ActivationAction();
        } finally {
            acceptedClick = null;
        }
    }

    public virtual void ActivationAction() {

    }

    public virtual void OnDestroy()
    {
        // Checks sC and its manager first, so destruction does not throw when either one is
        // missing.
        if (sC != null && sC.InteractiveObjectManagerInstance != null)
        {
            this.sC.InteractiveObjectManagerInstance.UnregisterInteractiveObject(this);
        }
    }

    /// <summary>
    /// In distance mode, the enter and exit handlers rebuild the ring state. A deactivate call then
    /// hides the ring explicitly, because those handlers skip the ring when isActive is false.
    /// Otherwise the ring simply follows isActive and useOutlines.
    /// </summary>
    public virtual void Activate(bool activate) {
        isActive = activate;
        if (!activeEvenIfPlayerIsNotClose) {
            if (isInsideRadius) {
                RegisterEnteredRadius();
            } else {
                RegisterExitedRadius();
            }
            if (!activate && useOutlines && interactEffect != null) {
                this.interactEffect.SetActive(false);
            }
        } else {
            if(isActive && useOutlines) {
                if(interactEffect != null) {
                    interactEffect.SetActive(true);
                }
            } else if(interactEffect != null) {
                interactEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Spawns the effect on first use. If the subclass creates no effect, only the flag changes.
    /// </summary>
    public virtual void UsePickupEffect(bool state) {
        this.useAttractorEffect = state;
        if (pickupEffect != null) {
            pickupEffect.SetActive(state);
        } else {
            SpawnPickupEffect();
            if (pickupEffect != null) {
                pickupEffect.SetActive(state);
            }
        }
    }

    public virtual void SpawnPickupEffect() {

    }

    /// <summary>
    /// Shows or hides the ring and turns its collider on or off without regard to radius or active
    /// state, spawning the ring first when needed. With useOutlines false nothing spawns, so the
    /// call has no effect.
    /// </summary>
    public void FakeInteractEffect(bool effectState, bool colliderState) {
        if(interactEffect == null) {
            SpawnInteractEffect(aS);
        }

        if (interactEffect != null) {
            interactEffect.SetActive(effectState);
            // The collider is looked up on the ring's root first, then in its children.
            Collider tempCol = interactEffect.GetComponent<Collider>() as Collider;
            if (tempCol == null) {
                tempCol = interactEffect.GetComponentInChildren<Collider>() as Collider;
            }
            if (tempCol != null) {
                tempCol.enabled = colliderState;
            }
        }
    }
}
