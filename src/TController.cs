using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;

public class TController : MonoBehaviour
{
    /// <summary>
    /// Replaced by GoToMarchMode and ExitMarchMode. foldSpeed, flyingSpeedLimit and
    /// noFlickMaxRollSpeed are read from whichever settings object is current.
    /// </summary>
    public TControllerSettings tSettings;
    [HideInInspector]
    public TAudioController audioController;
    public CharacterFace myFace;
    public ShreadController shreadController;
    public Transform facialElementsTransform;
    public ShadowPlane shadow;
    public TAnimator tAnimator;
    private Transform torsoShreadTransform;

    public Transform TorsoShreadTransform { get { return torsoShreadTransform; } }


    /// <summary>
    /// One shared token for cutscenes. Since the preventions are kept in a set, entering a cutscene
    /// twice still registers it once, and a single ExitFromCutScene releases it.
    /// </summary>
    BlockingObject puppetStateOrCutSceneInteractionPrevention = new BlockingObject("Puppet Or Cut Scene");

    private ControlStateMachine controlSM = new ControlStateMachine();

    /// <summary>
    /// Recomputed each Update as the magnitude of the current state's mean velocity. Nothing in
    /// this class reads it back.
    /// </summary>
    public float VEL;

    /// <summary>
    /// Exact comparison with -1, so any other x scale, including a partial flip, counts as facing
    /// right.
    /// </summary>
    public bool LookingLeft { get { return tAnimator.transform.localScale.x == -1; } }

    public bool EdgeDetection;
    bool indirectCast;

    public bool AfterCast
    {
        set { afterCast = value; }
        get { return afterCast; }
    }

    public bool IndirectCast
    {
        set { indirectCast = value; }
        get { return indirectCast; }
    }


    /// <summary>
    /// A set, so duplicate registrations collapse, and a single deregistration clears a token
    /// regardless of how often it was added.
    /// </summary>
    HashSet<BlockingObject> tMoveInteractionPreventions = new HashSet<BlockingObject>();

    /// <summary>
    /// T can move only when no local prevention is registered and SceneController reports no
    /// scene-wide block.
    /// </summary>
    public bool TIsMoveable { get { return tMoveInteractionPreventions.Count == 0 && !SceneController.Instance.SceneInteractionBlocked; } }
    public void RegisterTInteractionPrevention(BlockingObject o)
    {
        tMoveInteractionPreventions.Add(o);
    }
    /// <summary>
    /// Removing a token that was never registered does nothing.
    /// </summary>
    public void DeregisterTInteractionPrevention(BlockingObject o)
    {
        if (tMoveInteractionPreventions.Contains(o))
            tMoveInteractionPreventions.Remove(o);
    }

    /// <summary>
    /// Maps each concrete control-state class to its enum value. Both rolling variants report
    /// ROLLING. A state class missing from this table makes TState throw KeyNotFoundException.
    /// </summary>
    static public Dictionary<Type, TStateType> controlStateTypesToEnum = new Dictionary<Type, TStateType>()
    {
        {typeof(ControlState_TFlying), TStateType.FLYING},
        {typeof(ControlState_TRolling), TStateType.ROLLING},
        {typeof(ControlState_TRollingNoFlick), TStateType.ROLLING},
        {typeof(ControlState_TShreaded), TStateType.SHREADED},
        {typeof(ControlState_TStanding), TStateType.STANDING},
        {typeof(ControlState_TMidAirSteering), TStateType.MID_AIR_STEERING},
        {typeof(ControlState_TTurnToLookAtPos), TStateType.TURN_TO_FACE_CAM},
        {typeof(ControlState_Throw2), TStateType.THROWING},
        {typeof(ControlState_MusvaageStand), TStateType.MUSVAAGE},
        {typeof(ControlState_TPushed), TStateType.PUSHED},
        {typeof(ControlState_TMarch), TStateType.MARCH},
        {typeof(ControlState_TAirplaneFlying), TStateType.PLANE_FLY},
        {typeof(ControlState_TAirplaneSteering), TStateType.PLANE_STEER},
        {typeof(ControlState_TAirplaneCruising), TStateType.PLANE_CRUISE},
        {typeof(ControlState_TAirplanePaused), TStateType.PLANE_PAUSED}
    };

    public TStateType TState { get { return controlStateTypesToEnum[CurrentControlsState.GetType()]; } }
    public ControlState CurrentControlsState { get { return controlSM.CurrentState; } }

    [HideInInspector]
    public bool rollingRecast = true;
    bool afterCast = true;

    public SkinnedMeshRenderer mySkinnedMeshRenderer;
    public Animation myAnimation;
    public MeshRenderer foldedMeshRenderer;
    public MeshFilter foldedMeshFilter;
    /// <summary>
    /// Per-instance copy of the skinned mesh. UpdateMesh overwrites its vertices and assigns it to
    /// the folded mesh filter.
    /// </summary>
    private Mesh manipulatedMesh;
    private Mesh sharedSkinnedMesh;
    /// <summary>
    /// Taken from the shared skinned mesh. UpdateMesh indexes both vertex arrays up to this count,
    /// so foldMesh and the baked mesh need at least this many vertices.
    /// </summary>
    int vertCount;

    public Mesh foldMesh;

    private FoldingState currentFoldState = FoldingState.UNFOLDING;
    public FoldingState CurrentFoldState { get { return currentFoldState; } }

    /// <summary>
    /// Interpolation weight between the baked pose (0) and foldMesh (1). It is clamped to that
    /// range only by UpdateFoldState.
    /// </summary>
    private float foldLevel = 0.0f; // 0 unfolded; 1 folded

    public float FoldLevel { get { return foldLevel; } }

    /// <summary>
    /// Computed once in Awake: with a lossy y scale of 2, the radius is 0.6. Later scale changes
    /// are not reflected.
    /// </summary>
    private float radiusOfFoldedT;
    

    public float RadiusOfFoldedT { get { return radiusOfFoldedT; } }

    Vector3[] foldedMeshVertices;
    Vector3[] unfoldedMeshVertices;

    /// <summary>
    /// Set by EnterIntoCutScene and consumed by ExitFromCutScene, which restores flight with
    /// velocityBeforeCutScene.
    /// </summary>
    bool mustReturnToFlyingAfterCutScene = false;
    Vector3 velocityBeforeCutScene;

    public BoxCollider standingTouchCollider;
    public SphereCollider rollingTouchCollider;

    public Collider physicsRollCollider;
    public BoxCollider feetCollider;

    private Rigidbody myRigidBody;
    public Rigidbody MyRigidBody { get { return myRigidBody; } }
    public Transform Trans { get { return transform; } }

    public Transform throwPlane;
    public Transform throwingArm;
    public Transform throwingHand;

    public bool printDebugVelocity;
    public bool printDebugFlickData;
    public bool drawRayCasts;
    
    // AIRPLANE #########################################################
    Vector3 pauseSavedVelocity = Vector3.zero;
    
    public bool PcFlyingControls = true;
    [HideInInspector]
    public Vector3 PcInputMoveVector = Vector3.zero;
    Vector3 facialElementsPosition = Vector3.zero;

    /// <summary>
    /// Multiplier on the gravity force added in FixedUpdate; 1 gives the acceleration of
    /// Physics.gravity.
    /// </summary>
    public float GravityScale = 1.0f;

    [Serializable]
    public class TControlMode
    {
        public GameObject altModelPrefab;
        public TControllerSettings controllerSettings;
        public CamControlParentedSettings cameraSettings;
    }

    public TControlMode TNormal;
    public TControlMode TAsAirplaneMode;
    public TControlMode TAsAirplaneModeFast;
    public TControlMode TMarchingMode;
    public TControlMode TMarchingLeadMode;

    GameObject tAirPlane;
    public GameObject TAirPlane { get { return tAirPlane; }}

    public GameObject glasses;

    public Renderer[] TRenderers;

    void Awake()
    {
        myRigidBody = GetComponent<Rigidbody>();

        // RENDER T AS FOLDED: MAKE FOLD MESH FOR T
        sharedSkinnedMesh = mySkinnedMeshRenderer.sharedMesh;

        // A copy, so the vertex writes in UpdateMesh never modify the shared mesh asset.
        manipulatedMesh = Instantiate(sharedSkinnedMesh) as Mesh;

        TRenderers = tAnimator.gameObject.GetComponentsInChildren<Renderer>();

        // Starts as an empty mesh that StartFolding bakes the current pose into.
        foldedMeshFilter.sharedMesh = new Mesh();

        foldedMeshRenderer.enabled = false;
        vertCount = sharedSkinnedMesh.vertices.Length;
        foldedMeshVertices = foldMesh.vertices;
        // Initial unfolded vertices from the rest mesh. StartFolding replaces them with the baked
        // current pose.
        unfoldedMeshVertices = sharedSkinnedMesh.vertices;

        radiusOfFoldedT = 0.3f * transform.lossyScale.y;

        // T starts in the flying state with zero velocity, so TState and CurrentControlsState have
        // a value from the first frame.
        controlSM.SetCurrentState(new ControlState_TFlying(controlSM, this, Vector3.zero));

        foreach (Transform shreadTransform in shreadController.shreads)
            shreadTransform.gameObject.SetActive(false);

        // Saved so ReactivateFacialElements can restore the face after DeactivateFacialElements
        // moved it to the rolling collider.
        facialElementsPosition = facialElementsTransform.localPosition;
    }

    void Update()
    {
        // The debug entry and the P key toggle the same flag.
        WELVANIXDebug.QuickLog1("Pc Flying: " + PcFlyingControls, () => PcFlyingControls = !PcFlyingControls);
        if(Input.GetKeyDown(KeyCode.P))
        {
            PcFlyingControls = !PcFlyingControls;
        }

        // The state machine ticks before the fold update, so a fold started by a state change this
        // frame advances in the same frame.
        controlSM.UpdateStateMachine(TIsMoveable);

        UpdateFoldState();

        VEL = CurrentControlsState.GetMeanVelocity().magnitude;
    }

    void FixedUpdate()
    {
        // Extra gravity force is applied only below flyingSpeedLimit. With a limit of 45 and a
        // speed of 50, no gravity force is added this step. Multiplying by mass makes the
        // resulting acceleration independent of mass.
        if (myRigidBody.velocity.magnitude < tSettings.flyingSpeedLimit)
            myRigidBody.AddForce(GravityScale * Physics.gravity * myRigidBody.mass);

        controlSM.FixedUpdateStateMachine(TIsMoveable);
    }




    /// <summary>
    /// Collision and trigger callbacks are forwarded unchanged to the state machine, which passes
    /// them to the current state.
    /// </summary>
    void OnCollisionStay(Collision collisionInfo)
    {
        controlSM.ForwardOnCollisionStay(collisionInfo);
    }

    void OnTriggerEnter(Collider other)
    {
        controlSM.ForwardOnTriggerEnter(other);
    }

    void OnTriggerExit(Collider other)
    {
        controlSM.ForwardOnTriggerExit(other);
    }

    void OnTriggerStay(Collider other)
    {
        controlSM.ForwardOnTriggerStay(other);
    }

    public void PauseMovement()
    {
        if (pauseSavedVelocity == Vector3.zero)
        {
            pauseSavedVelocity = myRigidBody.velocity;
            myRigidBody.isKinematic = true;
        }
    }

    /// <summary>
    /// Called without a prior pause, it sets the velocity to the stored zero. WakeUp after leaving
    /// kinematic mode lets the restored velocity take effect at once.
    /// </summary>
    public void ResumeMovement()
    {
        myRigidBody.isKinematic = false;
        myRigidBody.WakeUp();
        myRigidBody.velocity = pauseSavedVelocity;
        pauseSavedVelocity = Vector3.zero;
    }


    /// <summary>
    /// Blocks movement, then optionally forces a standing pose. A shredded T is never forced to
    /// stand.
    /// </summary>
    public void EnterIntoCutScene(bool forceTStandPose)
    {
        RegisterTInteractionPrevention(puppetStateOrCutSceneInteractionPrevention);
        forceTStandPose = forceTStandPose && !(this.TState == TStateType.SHREADED);
        // Flight is remembered only when standing is forced while flying or mid-air steering, so T
        // can be put back in the air afterwards.
        mustReturnToFlyingAfterCutScene = forceTStandPose && ((TState == TStateType.FLYING) || (TState == TStateType.MID_AIR_STEERING));

        if (mustReturnToFlyingAfterCutScene && myRigidBody != null)
        {
            velocityBeforeCutScene = myRigidBody.velocity;
        }

        if (forceTStandPose)
            EnterStandingState(true);
    }

    /// <summary>
    /// Releases the cutscene block. If flight was interrupted, it refolds T when needed and
    /// recreates the flying state with the saved velocity.
    /// </summary>
    public void ExitFromCutScene()
    {
        DeregisterTInteractionPrevention(puppetStateOrCutSceneInteractionPrevention);
        if (mustReturnToFlyingAfterCutScene)
        {
            if(CurrentFoldState != FoldingState.FULLY_FOLDED)
            { 
                StartFolding();
            }
            controlSM.SetCurrentState(new ControlState_TFlying(controlSM, this, velocityBeforeCutScene));
            mustReturnToFlyingAfterCutScene = false;
        }
    }


    /// <summary>
    /// Casts straight down from one unit above T against the Terrain and climbable static obstacle
    /// layers. Distance is bounded by the maxDistance argument, and a hit places T 0.15 units above
    /// the ground.
    /// </summary>
    public void PlaceOnGround()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up, -Vector3.up * 100.0f, out hit, float.MaxValue, LayerMask.GetMask("Terrain", "Scene Static Obstacles Climbable")))
        {
            transform.position = new Vector3(hit.point.x, hit.point.y + 0.15f, hit.point.z);
        }
    }



    /// <summary>
    /// The next state is standing; it turns to face the camera only when not facing the target and
    /// not already standing with turn-to-camera off. Example: faceTarget false while standing with
    /// TurnToFaceCamera true gives needToTurnManually false, so the new standing state turns to the
    /// camera.
    /// </summary>
    public void FlipToLookAtTarget(Vector3 lookTarget, bool alwaysFold = false, bool faceTarget = false, bool ifTargetLookLeft = true)
    {
        bool needToTurnManually = false;
        if(CurrentControlsState is ControlState_TStanding)
        {
            needToTurnManually = !((ControlState_TStanding)CurrentControlsState).TurnToFaceCamera;
        }

        FlipToLookAtTarget(lookTarget, faceTarget, ifTargetLookLeft, new ControlStateCreateMethod(new ControlStateCreator_TStanding(controlSM, this, !faceTarget && !needToTurnManually).CreateState), alwaysFold);
    }

    /// <summary>
    /// With faceTarget, it goes straight to the turn state aimed at lookTarget. Otherwise it
    /// decides the side from the camera view, and FlipToLookAtDirection receives the camera
    /// position, not lookTarget.
    /// </summary>
    public void FlipToLookAtTarget(Vector3 lookTarget, bool faceTarget, bool ifTargetLookLeft, ControlStateCreateMethod nextStateMethod, bool alwaysFold)
    {
        if (faceTarget)
        {
            controlSM.SetCurrentState(new ControlState_TTurnToLookAtPos(controlSM, this, lookTarget, nextStateMethod, ifTargetLookLeft));
            return;
        }
        else
        { // turn the other way
            Transform camTrans = SceneController.Instance.camControl.cam.transform;
            Vector3 lookDirection = lookTarget - camTrans.position;
            
            // The sign of the cross product's up component tells which side of the camera's view
            // the target lies on. With a camera forward of +z and a target toward +x, the cross is
            // +y, so lookLeft is false.
            Vector3 cross = Vector3.Cross(camTrans.forward, lookDirection);
            DebugExtension.DebugArrow(transform.position, cross, Color.red, 3);
            bool lookLeft = Vector3.Dot(cross, Vector3.up) < 0;

            FlipToLookAtDirection(lookLeft, SceneController.Instance.ActiveCamera.transform.position, nextStateMethod, alwaysFold);
        }
    }

    public void FlipToLookAtDirection(bool turnLeft, bool alwaysFold = false)
    {
        FlipToLookAtDirection(turnLeft, SceneController.Instance.ActiveCamera.transform.position, new ControlStateCreateMethod(new ControlStateCreator_TStanding(controlSM, this, true).CreateState), alwaysFold);
    }

    public void FlipToLookAtDirection(bool turnLeft, Vector3 target, ControlStateCreateMethod nextStateMethod, bool alwaysFold)
    {
        // A turn state is inserted only when the facing must change or alwaysFold is set;
        // otherwise the next state is created immediately.
        if (LookingLeft != turnLeft || alwaysFold)
        {
            controlSM.SetCurrentState(new ControlState_TTurnToLookAtPos (controlSM, this, target, nextStateMethod, turnLeft));
        } else
        {
            controlSM.SetCurrentState(nextStateMethod());
        }
    }

    public void GotoAirplaneMode(Vector3 startVelocity)
    {
        // The airplane model is instantiated on first use and reused on later entries.
        if (tAirPlane == null)
            tAirPlane = Instantiate(TAsAirplaneMode.altModelPrefab) as GameObject;

        ControlState_TAirplaneFlying flying = new ControlState_TAirplaneFlying(controlSM, this, startVelocity);
        controlSM.SetCurrentState(flying);
    }

    public void ExitAirplaneMode()
    {
        // Leaves airplane mode at half the current velocity and starts folding T into the flying
        // form.
        ControlState_TFlying flying = new ControlState_TFlying(controlSM, this, myRigidBody.velocity * 0.5f);
        controlSM.SetCurrentState(flying);

        StartFolding();
    }

    public void GotoAirplaneCruiseMode(GameObject cruiseCamTarget)
    {
        SceneController.Instance.camControl.EnableNoLookMode();

        ControlState_TAirplaneCruising cruise = new ControlState_TAirplaneCruising(controlSM, this, cruiseCamTarget);
        controlSM.SetCurrentState(cruise);
    }

    public void GoToMarchMode(bool leading, Transform[] path)
    {
        // Both null checks look at TMarchingMode only. When its fields are set, a leading march
        // takes TMarchingLeadMode's settings instead.
        if (TMarchingMode.controllerSettings != null)
        { // use other settings
            tSettings = leading? TMarchingLeadMode.controllerSettings : TMarchingMode.controllerSettings;
        }
        if (TMarchingMode.cameraSettings != null)
        { // use other cam settings
            SceneController.Instance.camControl.camSettings = leading ? TMarchingLeadMode.cameraSettings : TMarchingMode.cameraSettings;
        }

        ControlStateCreator_TMarch march = new ControlStateCreator_TMarch(controlSM, this, path);
        // T first turns to look left toward the camera, and the march state is created afterwards
        // by the turn's next-state method.
        FlipToLookAtDirection(true, SceneController.Instance.ActiveCamera.transform.position, new ControlStateCreateMethod(march.CreateState), false);
    }

    public void ExitMarchMode()
    {
        ControlState_TStanding standing = new ControlState_TStanding(controlSM, this, true);
        controlSM.SetCurrentState(standing);

        // Restores the normal controller and camera settings unconditionally, whichever settings
        // were active before.
        tSettings = TNormal.controllerSettings;
        SceneController.Instance.camControl.camSettings = TNormal.cameraSettings;
    }

    public void GoToMusvaageMode()
    {
        ControlState_MusvaageStand musvaage = new ControlState_MusvaageStand(controlSM, this);
        controlSM.SetCurrentState(musvaage);

        if (tAnimator.startAnimation != null)
            tAnimator.PlayWELVANIXAnimation(tAnimator.startAnimation, 0, null, true, PlayMode.StopSameLayer);
    }

    public void ExitMusvaageMode(Vector3 pushDirection)
    {
        ControlState_TPushed pushed = new ControlState_TPushed(controlSM, this, pushDirection);
        controlSM.SetCurrentState(pushed);

        if (tAnimator.startAnimation != null)
            tAnimator.PlayWELVANIXAnimation(tAnimator.startAnimation, 0, null, true, PlayMode.StopSameLayer);
    }



    public void GoToShreadMode(ShreadData sD)
    {
        // Uses T's current position as the shred origin. The other overload takes an explicit
        // origin.
        ControlState_TShreaded shreaded = new ControlState_TShreaded(controlSM, this, sD, transform.position);
        controlSM.SetCurrentState(shreaded);
    }

    public void GoToShreadMode(ShreadData sD, Vector3 shreadFrom)
    {
        ControlState_TShreaded shreaded = new ControlState_TShreaded(controlSM, this, sD, shreadFrom);
        controlSM.SetCurrentState(shreaded);
    }

    public void ExitFromShreadMode()
    {
        // Resumes flying with an upward velocity of one unit per second.
        ControlState_TFlying flying = new ControlState_TFlying(controlSM, this, Vector3.up);
        controlSM.SetCurrentState(flying);
    }
    
    public void GoToThrowState(GameObject objectToThrow, Vector3 throwDirection)
    {
        ControlStateCreator_Throwing2 throwing2 = new ControlStateCreator_Throwing2(controlSM, this, objectToThrow);
        // T turns toward a point one throw-direction away from itself, and the throwing state is
        // created once the turn finishes.
        ControlState_TTurnToLookAtPos turnToLookAtState = new ControlState_TTurnToLookAtPos(controlSM, this, transform.position + throwDirection, new ControlStateCreateMethod(throwing2.CreateState), true);
        controlSM.SetCurrentState(turnToLookAtState);
    }

    public void ExitFromThrowMode()
    {
        // Has an effect only while the throw state is current; it then asks that state to move to
        // standing.
        if (CurrentControlsState is ControlState_Throw2)
        {
            ControlState_Throw2 throw2 = (ControlState_Throw2)CurrentControlsState;
            throw2.EnterStandingState();
        }
    }


    /// <summary>
    /// Jumps only when the ground cast with distance 1.0 hits. Example: a flattened camera forward
    /// of (1,0,0) plus (0,1.25,0) gives (1,1.25,0), times a noFlickMaxRollSpeed of 5 gives
    /// (5,6.25,0).
    /// </summary>
    public void KeyboardJump()
    {
        if (CurrentControlsState.SimpleGroundCast(1.0f))
        {
            Vector3 jumpVector = SceneController.Instance.camControl.cam.transform.forward;
            jumpVector.y = 0;
            jumpVector.Normalize();
            jumpVector += new Vector3(0, 1.25f, 0);
            jumpVector *= tSettings.noFlickMaxRollSpeed;
            
            ControlState_TFlying flying = new ControlState_TFlying(controlSM, this, jumpVector, true);
            // The fall timer is reset before switching to flying, so the jump's airtime starts
            // from a fresh timer.
            EmergencyTeleporter.Instance.ResetFallTimer();
            controlSM.SetCurrentState(flying);

            StartFolding();
        }
    }

    public void CancelJump()
    {
        // The whole velocity, horizontal part included, is halved only while T is still rising.
        if (MyRigidBody.velocity.y > 0)
            MyRigidBody.velocity *= 0.5f;
    }

    /// <summary>
    /// Moving the transform directly, then folding and flying at zero velocity, lets T fall from
    /// the new spot.
    /// </summary>
    public void TeleportToPosition(Vector3 pos)
    {
        transform.position = pos;
        StartFolding();
        controlSM.SetCurrentState(new ControlState_TFlying(controlSM, this, Vector3.zero));
    }

    public void GoToFallState()
    {
        StartFolding();
        controlSM.SetCurrentState(new ControlState_TFlying(controlSM, this, Vector3.zero));
    }


    public void EnterStandingState(bool turnToFaceCam)
    {
        ControlState_TStanding standing = new ControlState_TStanding(controlSM, this, turnToFaceCam);
        controlSM.SetCurrentState(standing);

        if (tAnimator.startAnimation != null)
            tAnimator.PlayWELVANIXAnimation(tAnimator.startAnimation, 0, null, true, PlayMode.StopSameLayer);
    }

    //------------------------------------------------------------------   END INITS

    private void UpdateFoldState()
    {
        // Advances foldLevel by deltaTime·foldSpeed and clamps it at the ends. With a foldSpeed of
        // 3 at 60 fps, a full fold or unfold takes about a third of a second. FULLY_FOLDED and
        // FULLY_UNFOLDED leave the level unchanged.
        float oldFoldLevel = foldLevel;

        if (currentFoldState == FoldingState.FOLDING)
        {
            foldLevel += Time.deltaTime * tSettings.foldSpeed;

            if (foldLevel >= 1.0f)
            {
                foldLevel = 1.0f;
                currentFoldState = FoldingState.FULLY_FOLDED;
            }
        }
        else if (currentFoldState == FoldingState.UNFOLDING)
        {
            foldLevel -= Time.deltaTime * tSettings.foldSpeed;


            if (foldLevel <= 0.0f)
            {
                foldLevel = 0.0f;
                currentFoldState = FoldingState.FULLY_UNFOLDED;
                
                
                // Only once fully unfolded are the skinned renderer and animation restored, so the
                // lerped static mesh is shown for the whole unfold.
                mySkinnedMeshRenderer.enabled = true;
                foldedMeshRenderer.enabled = false;

                tAnimator.PauseAnimation(false);
            }
        }

        // The mesh is rebuilt only on frames where the level changed, so settled states cost no
        // vertex work.
        if (oldFoldLevel != foldLevel)
        {
            UpdateMesh();

            // The face is shown only at exactly zero fold; any fold above zero hides it. The
            // toggle fires only when visibility disagrees with that rule.
            if((foldLevel == 0) != facialElementsTransform.gameObject.activeSelf)
            { // folding and Face hidden or unfolding and face visible -> toggle!
                if (foldLevel == 0)
                    ReactivateFacialElements();
                else
                    DeactivateFacialElements();
            }
        }
    }

    public void DeactivateFacialElements()
    {
        // The face is moved to the rolling collider's position before it is hidden.
        facialElementsTransform.position = rollingTouchCollider.transform.position;
        facialElementsTransform.gameObject.SetActive(false);
    }

    public void ReactivateFacialElements()
    {
        // A zero saved position is treated as "never captured" and leaves the current local
        // position in place.
        if (facialElementsPosition != Vector3.zero)
            facialElementsTransform.localPosition = facialElementsPosition;
        facialElementsTransform.gameObject.SetActive(true);
    }

    public void DeactivateShadow()
    {
        if (shadow != null)
        {
            shadow.HideShadow();
        }
    }

    public void ReactivateShadow()
    {
        if (shadow != null)
        {
            shadow.UnhideShadow();
        }
    }

    /// <summary>
    /// Allocates a fresh array each call and lerps every vertex. At a foldLevel of 0.25, each
    /// vertex sits a quarter of the way from the baked pose to foldMesh.
    /// </summary>
    private void UpdateMesh()
    {
        Vector3[] usingVertices = new Vector3[vertCount];

        for (int i = 0; i < vertCount; i++)
        {
            usingVertices[i] = Vector3.Lerp(unfoldedMeshVertices[i], foldedMeshVertices[i], foldLevel);
        }

        manipulatedMesh.vertices = usingVertices;
        foldedMeshFilter.sharedMesh = manipulatedMesh;
    }

    /// <summary>
    /// Freezes the animation and bakes the current pose into the mesh held by the folded filter.
    /// The baked vertices are offset by the skinned renderer's position in the filter's local space
    /// so they line up with the filter. foldLevel is not reset, so folding continues from the
    /// current level.
    /// </summary>
    public void StartFolding()
    {
        tAnimator.PauseAnimation(true);

        mySkinnedMeshRenderer.BakeMesh(foldedMeshFilter.sharedMesh);
        unfoldedMeshVertices = foldedMeshFilter.sharedMesh.vertices;

        Vector3 localPos = foldedMeshFilter.transform.InverseTransformPoint(mySkinnedMeshRenderer.transform.position);
     
        for (int i = 0; i < unfoldedMeshVertices.Length; i++)
        {
            unfoldedMeshVertices[i] += localPos;
        }
        
        mySkinnedMeshRenderer.enabled = false;
        foldedMeshRenderer.enabled = true;

        currentFoldState = FoldingState.FOLDING;

        // Called immediately so the folded renderer shows the baked pose in the same frame it is
        // enabled.
        UpdateMesh();
    }

    public void StartUnfolding()
    {
        // Only changes the state. Renderer swapping and the animation resume happen in
        // UpdateFoldState once the level reaches zero.
        currentFoldState = FoldingState.UNFOLDING;
    }

    public void RegisterStateChangeCallback(ControlStateMethod cSM)
    {
        controlSM.RegisterStateChangeCallback(cSM);
    }

    /// <summary>
    /// Delegates to the current control state, so the result changes meaning whenever the state is
    /// replaced.
    /// </summary>
    public Vector3 GetMeanVelocity()
    {
        return controlSM.CurrentState.GetMeanVelocity();
    }
}
