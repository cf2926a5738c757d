/*
 * Drives a follow camera rig around the T controller object. The rig's own transform is a pivot
 * that eases toward T, camTransMaxDistance holds the desired camera offset from that pivot, and
 * camTransActual is pulled in from there when MoveCloseToAvoidOcclude finds geometry in the way.
 * Each tick runs in LateUpdate when T's rigidbody is kinematic and in FixedUpdate otherwise, then
 * goes to PcUpdate or TouchUpdate. camMode picks between manual drag rotation and automatic
 * framing chosen by T's control state. Automatic framing writes a goal pose into camTransTarget,
 * which camTransMaxDistance slerps toward. Leaving two-finger control starts a yaw search for an
 * unobstructed view, and the rig eases to that result over the next ticks.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CamControlParented : MonoBehaviour {

    /// <summary>
    /// Picks the update branch: FULL_CONTROL allows manual drag, NO_LOOK runs only automatic
    /// framing, and NO_CONTROL skips both, so only the camTransActual easing still runs.
    /// </summary>
    private WELVANIXCamMode camMode = WELVANIXCamMode.FULL_CONTROL;

    private int tempCamSetting;
	/// <summary>
	/// Setting a value applies one of three presets to camSettings. Other values are stored but
	/// change nothing. Only preset 0 writes speedBackupRolling, so going from 0 to 1 keeps its 9.0.
	/// </summary>
	public int TempCamHeightSetting {
		get {
			return this.tempCamSetting;
		}
		set {
			this.tempCamSetting = value;
			switch (this.tempCamSetting) {
				case 0: //small radius look ahead
					camSettings.cameraLookAhead = 6.0f;
					camSettings.speedBackupRolling = 9.0f;
					camSettings.camHeight = 2.0f;
					break;
				case 1: // big radius look ahead
					camSettings.cameraLookAhead = 10.0f;
					camSettings.camHeight = 1.75f;
					break;
				case 2: // no radius look ahead and no move in to T
					camSettings.cameraLookAhead = 15.0f;
					camSettings.camHeight = 1.5f;
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// When set, HandleAutomaticCamera aims camTransTarget at this transform instead of using
	/// state-specific framing. Every mode method except SetAlternateTarget clears it.
	/// </summary>
	private Transform AlternativeTarget = null;
    /// <summary>
    /// Helper transform created in Awake as a child of the rig. The automatic handlers write the
    /// goal local pose here, and camTransMaxDistance eases toward it each tick.
    /// </summary>
    private Transform camTransTarget;
    public CamControlParentedSettings camSettings;
    WideScreenBarDrawer wideScreenBarDrawer;
    public Camera cam;
    /// <summary>
    /// Holds the previous tick's thisIsDoubleTouch, so TouchUpdate can detect entering or leaving
    /// manual control.
    /// </summary>
    bool lastTouchWasDouble = false;
    public bool moveClose = false;
    public bool onlyCollideWTerrain = false;
	public bool pcControls = false;

    public void ExitCutScene () {
        this.AlternativeTarget = null;
        this.camMode = WELVANIXCamMode.FULL_CONTROL;
		if (this.wideScreenBarDrawer != null) {
			this.wideScreenBarDrawer.Exit();
		}
    }

    public void EnterCutScene () {
        this.AlternativeTarget = null;
        this.camMode = WELVANIXCamMode.NO_CONTROL;
    }

    public void EnableNoLookMode () {
        this.AlternativeTarget = null;
        this.camMode = WELVANIXCamMode.NO_LOOK;
    }

    public void ExitFromLerpMode () {
        this.AlternativeTarget = null;
        this.camMode = WELVANIXCamMode.FULL_CONTROL;
    }

    public void DisableAutoCamControl () {
        this.AlternativeTarget = null;
        this.camMode = WELVANIXCamMode.NO_CONTROL;
    }

    public void EnableAutoCamControl () {
        this.AlternativeTarget = null;
        this.camMode = WELVANIXCamMode.FULL_CONTROL;
    }

    /// <summary>
    /// Switches to NO_LOOK so the automatic branch runs and manual drag is ignored. Passing null
    /// gives NO_LOOK with normal state framing.
    /// </summary>
    public void SetAlternateTarget(Transform newTarget) {
        this.AlternativeTarget = newTarget;
        this.camMode = WELVANIXCamMode.NO_LOOK;
    }

    
    /// <summary>
    /// The first call fetches the drawer instance. Later calls cancel a pending exit instead. The
    /// reference is kept after RemoveBorders and ExitCutScene, so a later AddBorders takes the
    /// CancelExit path.
    /// </summary>
    public void AddBorders() {
		if (this.wideScreenBarDrawer != null) {
			wideScreenBarDrawer.CancelExit();
		} else {
			this.wideScreenBarDrawer = WideScreenBarDrawer.GetInstance();
		}
    }

    public void RemoveBorders() {
		if (this.wideScreenBarDrawer != null) {
			wideScreenBarDrawer.Exit();
		}
    }

    private TController tConScript;
    /// <summary>
    /// Unobstructed camera offset from the rig. Manual control rotates it and scales its length,
    /// and automatic framing slerps it toward camTransTarget.
    /// </summary>
    public Transform camTransMaxDistance;
    /// <summary>
    /// Its localPosition eases toward camTransActualLocalTargetPos, which MoveCloseToAvoidOcclude
    /// computes in camTransMaxDistance's local space.
    /// </summary>
    public Transform camTransActual;
    /// <summary>
    /// Recording of the latest occlusion search. Each Find method rebuilds it, and Update draws it
    /// in the editor.
    /// </summary>
    private SpatialDebugViewRecorder lastCamPositionProces;
	[HideInInspector]
    public bool thisIsDoubleTouch = false;
    /// <summary>
    /// Pending eased rotations from the occlusion searches. They are applied only in TouchUpdate's
    /// automatic branch, and they are discarded when manual drag starts or whenever PcUpdate runs.
    /// </summary>
    private AdaptRotationRequest rotationAdaptRequestVertical = null;
    private AdaptRotationRequest rotationAdaptRequestHorizontal = null;

    /// <summary>
    /// A target rotation plus a rate. t grows by speed·dt per step, and TouchUpdate drops the
    /// request once t reaches 5/speed. With speed 3 the limit is about 1.67, reached after about
    /// 0.56 s of stepping.
    /// </summary>
    private class AdaptRotationRequest {
        private Quaternion targetRotation;
        public float speed;
        public float t;

        public AdaptRotationRequest (Quaternion targetRotationQuat, float adaptSpeed) {
            this.speed = adaptSpeed;
            this.targetRotation = targetRotationQuat;
        }

        /// <summary>
        /// Each call moves lerpFrom a fraction speed·dt of the way to the target, for example
        /// 3·0.02 = 6% per fixed step, so the approach slows as it nears. t only counts the
        /// request's lifetime.
        /// </summary>
        public Quaternion GetLerped (Quaternion lerpFrom) {
            this.t += this.speed * Time.deltaTime;
            return Quaternion.Lerp(lerpFrom, this.targetRotation,this.speed * Time.deltaTime);
            
        }
    }
    
    /// <summary>
    /// Snaps the rig onto T and places camTransMaxDistance at the standard offset facing T.
    /// SceneController.Instance with its tController and camSettings must already be set, since
    /// StandardLocalCamPos reads camSettings.
    /// </summary>
    private void Awake () {
        this.camTransTarget = new GameObject("camTrans Target").transform;
        this.camTransTarget.parent = transform;
        this.tConScript = SceneController.Instance.tController;
        this.transform.position = this.tConScript.transform.position;
        this.camTransMaxDistance.localPosition = this.StandardLocalCamPos;
        this.camTransMaxDistance.LookAt(SceneController.Instance.tController.transform.position);
    }

    /// <summary>
    /// Casts from one unit past transformToSee toward camTransMaxDistance, over the gap minus one
    /// unit but at least 0.5. On a hit it writes a point 0.5 short of the hit into newPos and
    /// returns true. Otherwise newPos is left untouched. Example: with the camera 6 away, the ray
    /// starts 1 out and is 5 long.
    /// </summary>
    private bool CheckIfOccluded(Transform transformToSee, ref Vector3 newPos) {
        Vector3 endPos = transformToSee.position;
        Vector3 direction = camTransMaxDistance.position - endPos;
        RaycastHit resultHit;
        Ray ray = new Ray(transformToSee.position + direction.normalized, direction.normalized);
        if(Physics.Raycast(ray, out resultHit, Mathf.Max((direction.magnitude - 1.0f), 0.5f), ControlState.StandardCamObstructRayCastLayers)) {
            Vector3 resultingPos = ray.origin + (ray.direction * Mathf.Max(resultHit.distance - 0.5f, 0.0f));
            newPos = resultingPos;
            return true;
        } else {
            return false;
        }
    }

    private Vector2 lastDoubleTouchPos = Vector2.zero;
    /// <summary>
    /// Fed the rig position every tick, and MeanVelocity returns its mean vector.
    /// </summary>
    private VectorHistory groundVelocityHistory = new VectorHistory(0.3f);

    public Vector3 MeanVelocity {
        get {
            return this.groundVelocityHistory.GetMeanVector(Vector3.zero);
        }
    }

    private Vector3 lerpedSurfaceUp = Vector3.up;
    private Quaternion lerpTargetRota;
    private Vector3 lerpTargetPos;
    /// <summary>
    /// Registered with T while two-finger control is active, so T interactions are held back during
    /// a camera drag. TouchUpdate deregisters it when the drag ends.
    /// </summary>
    private BlockingObject preventTInteractionDueToCamControl = new BlockingObject("Cam Control");
    
    void Update() {
        // Editor-only drawing of the last recorded occlusion search.
        if (Application.isEditor && this.lastCamPositionProces != null && Application.isEditor) {
            this.lastCamPositionProces.DrawCurrentSnapshot();
        }
    }
    

    /// <summary>
    /// Runs the camera only while T's rigidbody is kinematic. FixedUpdate covers the other case, so
    /// each tick happens exactly once in step with how T moves.
    /// </summary>
    private void LateUpdate () {
		if (this.tConScript.MyRigidBody.isKinematic) {
			if (this.pcControls) {
				PcUpdate();
			} else {
				TouchUpdate();
			}
		}
    }

	void FixedUpdate () {
		if (!this.tConScript.MyRigidBody.isKinematic) {
			if (this.pcControls) {
				PcUpdate();
			} else {
				TouchUpdate();
			}
		}
	}

	/// <summary>
	/// Mouse variant of the tick. In FULL_CONTROL the camera is always manual, and pending rotation
	/// requests are cleared every tick, so they never apply here.
	/// </summary>
	void PcUpdate() {
        this.camTransActualLocalTargetPos = Vector3.zero;
		this.groundVelocityHistory.UpdateVelocityHistory(this.transform.position);
        this.rotationAdaptRequestVertical = null;
        this.rotationAdaptRequestHorizontal = null;

        if (this.camMode == WELVANIXCamMode.FULL_CONTROL) {
            // lastDoubleTouchPos is zero only after HandleAutomaticCamera has reset it. The
            // distance to T is therefore captured when manual control begins and then held.
            if (this.lastDoubleTouchPos == Vector2.zero) {
                this.manualCameraDistToT = Vector3.Distance(camTransMaxDistance.position, this.tConScript.Trans.position);
            }
            HandleParentNaviCam(false, false, true);
            HandleManualCamera();
            if (this.moveClose) { 
                MoveCloseToAvoidOcclude();
            }
        } else if (this.camMode == WELVANIXCamMode.NO_LOOK) {
            HandleAutomaticCamera();
        }
        // Eases at rate 5·dt. Because the target is reset to zero each tick, camTransActual drifts
        // back onto camTransMaxDistance unless MoveCloseToAvoidOcclude set a target.
        this.camTransActual.localPosition = Vector3.Lerp(this.camTransActual.localPosition, camTransActualLocalTargetPos, Time.deltaTime*5f);
	}

    /// <summary>
    /// Touch and desktop tick. Manual control needs two or more touches, the right mouse button or
    /// left Control, and only applies in FULL_CONTROL. Otherwise pending rotation requests ease the
    /// rig, and automatic framing runs.
    /// </summary>
    void TouchUpdate () {
        this.camTransActualLocalTargetPos = Vector3.zero;
        this.thisIsDoubleTouch = false;

        this.groundVelocityHistory.UpdateVelocityHistory(this.transform.position);
        if (this.camMode == WELVANIXCamMode.FULL_CONTROL || this.camMode == WELVANIXCamMode.NO_LOOK) {
            // two finger look around
            if ((Input.touchCount >= 2 || Input.GetMouseButton(1) || Input.GetKey(KeyCode.LeftControl)) && this.camMode != WELVANIXCamMode.NO_LOOK) {
                // adapters are irrelevant in this mode
                this.rotationAdaptRequestVertical = null;
                this.rotationAdaptRequestHorizontal = null;
                
                //adjust parent nav cam compensatingly
                HandleParentNaviCam(false, false, true);
                HandleManualCamera();
                this.thisIsDoubleTouch = true;
                if (this.moveClose) {
                    MoveCloseToAvoidOcclude();
                }
            } else {

                // lerp to non occluding position
                if (this.rotationAdaptRequestHorizontal != null) {
                    this.transform.rotation = this.rotationAdaptRequestHorizontal.GetLerped(this.transform.rotation);
                    // Drops the request once its lifetime reaches 5/speed, so a target that is
                    // never quite reached stops steering the rig.
                    if (this.rotationAdaptRequestHorizontal.t >= 5f / this.rotationAdaptRequestHorizontal.speed) {
                        this.rotationAdaptRequestHorizontal = null;
                    }
                }
                if (this.rotationAdaptRequestVertical != null) {
                    this.transform.rotation = this.rotationAdaptRequestVertical.GetLerped(this.transform.rotation);
                    if (this.rotationAdaptRequestVertical.t >= 5f / this.rotationAdaptRequestVertical.speed) {
                        this.rotationAdaptRequestVertical = null;
                    }
                }
                HandleAutomaticCamera();
            } 
        }
        
        // check whether double touch mode has been entered or exited
        if (this.thisIsDoubleTouch != lastTouchWasDouble) {
            // initial request to adjust to positions that don't occlude the cam
            if (this.thisIsDoubleTouch) {
                this.manualCameraDistToT = Vector3.Distance(camTransMaxDistance.position, this.tConScript.Trans.position);
                SceneController.Instance.tController.RegisterTInteractionPrevention(this.preventTInteractionDueToCamControl);
            } else {
                SceneController.Instance.tController.DeregisterTInteractionPrevention(this.preventTInteractionDueToCamControl);       
                RequestEnsureVisibilityHorizontal();  
            }
        }
        lastTouchWasDouble = thisIsDoubleTouch;
        this.camTransActual.localPosition = Vector3.Lerp(this.camTransActual.localPosition, camTransActualLocalTargetPos, Time.deltaTime*5f);
        
	}

    /// <summary>
    /// Sphere-casts with radius 0.3 from T's facial elements toward camTransMaxDistance. On a hit
    /// the target is 0.3 short of it along the ray, for example a hit at 3.2 gives 2.9 from the
    /// face. The mask is Terrain only, or the standard obstruct layers plus Terrain.
    /// </summary>
    void MoveCloseToAvoidOcclude() {
        Vector3 directionTargetToCam = this.camTransMaxDistance.position - this.tConScript.facialElementsTransform.position;
        Ray ray = new Ray(this.tConScript.facialElementsTransform.position, directionTargetToCam.normalized);
        int mask = onlyCollideWTerrain ? LayerMask.GetMask("Terrain") : ControlState.StandardCamObstructRayCastLayers | LayerMask.GetMask("Terrain");
        RaycastHit hit;
        Vector3 endPos = this.camTransMaxDistance.position;
        if (Physics.SphereCast(ray, 0.3f, out hit  , directionTargetToCam.magnitude, mask)) {
            endPos = ray.origin + ray.direction * (hit.distance-0.3f);
        }
        this.camTransActualLocalTargetPos = this.camTransMaxDistance.InverseTransformPoint(endPos);
    }

    /// <summary>
    /// Offset above and behind the rig: camHeight up and groundDist back along −z. The defaults
    /// give (0, 2, −4).
    /// </summary>
    public Vector3 StandardLocalCamPos {
        get {
            return new Vector3(0.0f, this.camSettings.camHeight, -this.camSettings.groundDist);
        }
    }

    /// <summary>
    /// Far end of the blockedness lerp in HandleBreakingByTiltingCameraLook.
    /// </summary>
    public Vector3 CompensatingLocalCamPos {
        get {
            return new Vector3(0.0f, this.camSettings.camHeightCompensating, -this.camSettings.groundDistCompensating);
        }
    }

    /// <summary>
    /// Creates a request at speed 3 only when the search found occlusion. Otherwise any existing
    /// request stays.
    /// </summary>
    public void RequestEnsureVisibilityVertical () {
        Quaternion result;
        if (this.FindNonOccludingRotaVertical(out result)) {
            this.rotationAdaptRequestVertical = new AdaptRotationRequest(result, 3f);
        }
    }

    public void RequestEnsureVisibilityHorizontal () {
        Quaternion result;
        if (this.FindNonOccludingRota(out result)) {
            this.rotationAdaptRequestHorizontal = new AdaptRotationRequest(result, 3f);
        } 
    }

    /// <summary>
    /// Casts from T's face toward a point 1.5 below the camera. If that ray is blocked within
    /// groundDist, it turns the ray by 12° (180/15) about the rig's right axis, up to 15 times,
    /// stopping at the first free direction. The result looks along the reverse of that ray. If the
    /// ray is blocked but no free direction turns up, it returns true with the original direction.
    /// </summary>
    bool FindNonOccludingRotaVertical (out Quaternion result) {
        bool hasModified = false;
        Vector3 origin = this.camTransMaxDistance.position - new Vector3(0f, 1.5f,0f);
        Vector3 hitPos = this.tConScript.facialElementsTransform.position;
        Vector3 normalVec = (origin-hitPos).normalized;
        Debug.DrawRay (origin, hitPos, Color.red, 0.25f);
        int testcountMax = 15;
        float rotaStepAngle = 180 / testcountMax;
        Quaternion quaRight = Quaternion.AngleAxis(rotaStepAngle, this.transform.right);
        Vector3 rayDirRight = normalVec;
        Vector3 finalResult = -normalVec;

        this.lastCamPositionProces = new SpatialDebugViewRecorder();

        if (Physics.Raycast(hitPos, rayDirRight, this.camSettings.groundDist, ControlState.StandardCamObstructRayCastLayers)) {
            hasModified = true;
            for (int i = 0; i < testcountMax; i ++) {
                SpatialDebugView snapshot = new SpatialDebugView();
                rayDirRight = quaRight * rayDirRight;
                // check whether right direction is unobstructed
                if (!Physics.Raycast (hitPos, rayDirRight, this.camSettings.groundDist, ControlState.StandardCamObstructRayCastLayers)) {
                    finalResult = -rayDirRight;
                    break;
                }
                snapshot.MakeDebugArrow (Color.red, hitPos, hitPos + rayDirRight * this.camSettings.groundDist);
                this.lastCamPositionProces.AddSnapshot(snapshot);
            }
        }

        SpatialDebugView finalSnapshot = new SpatialDebugView();
        finalSnapshot.MakeDebugArrow (Color.green, hitPos, hitPos - finalResult * this.camSettings.groundDist);
        this.lastCamPositionProces.AddSnapshot(finalSnapshot);

        result = Quaternion.LookRotation(finalResult, Vector3.up);
        return hasModified;
    }

    /// <summary>
    /// Yaw search around world up. From the blocked direction it tries 18° steps (180/10), right
    /// before left at each step, so it covers up to 180° per side. It returns true whenever the
    /// first ray was blocked, even if no free direction was found, in which case the target keeps
    /// the original direction.
    /// </summary>
    bool FindNonOccludingRota (out Quaternion result) {
        bool hasModified = false;
        Vector3 hitPos = this.tConScript.facialElementsTransform.position;
        Vector3 normalVec = (camTransMaxDistance.position-hitPos).normalized;
        // determine how many iterations to perform as a trade off between computational cost and probability check for unobstructed view
        int testcountMax = 10;
        // angle of the raycast offset angle
        float rotaStepAngle = 180 / testcountMax;
        // offset quaternion
		Quaternion quaRight = Quaternion.AngleAxis(rotaStepAngle, Vector3.up);
		Quaternion quaLeft = Quaternion.AngleAxis(-rotaStepAngle, Vector3.up);
		Vector3 rayDirRight = normalVec;
        Vector3 rayDirLeft = normalVec;
        Vector3 finalDir = -normalVec;

        // create proces visualization objects
        this.lastCamPositionProces = new SpatialDebugViewRecorder();

        // check for occlusion
        if (Physics.Raycast(hitPos, rayDirRight, this.camSettings.groundDist, ControlState.StandardCamObstructRayCastLayers)){
            hasModified = true;
            for (int i = 0; i < testcountMax; i++) {
                SpatialDebugView snapshot = new SpatialDebugView();
				rayDirRight = quaRight * (rayDirRight);
				rayDirLeft = quaLeft * (rayDirLeft);

                // check whether right direction is unobstructed
                if (!Physics.Raycast(hitPos, rayDirRight, this.camSettings.groundDist, ControlState.StandardCamObstructRayCastLayers)){
                    finalDir = -rayDirRight;
                    break;
                }
                // check whether left direction is unobstructed
                if (!Physics.Raycast(hitPos, rayDirLeft, this.camSettings.groundDist, ControlState.StandardCamObstructRayCastLayers)){
                    finalDir = -rayDirLeft;
                    break;
                }

                snapshot.MakeDebugArrow(Color.red, hitPos, hitPos + rayDirRight * this.camSettings.groundDist);
                snapshot.MakeDebugArrow(Color.blue, hitPos, hitPos + rayDirLeft * this.camSettings.groundDist);
                this.lastCamPositionProces.AddSnapshot(snapshot);
            }
        }
        SpatialDebugView finalSnapshot = new SpatialDebugView();
        // adjust one coordinate with reference to the own look direction
        finalSnapshot.MakeDebugArrow(Color.green, hitPos, hitPos - finalDir * this.camSettings.groundDist);
        this.lastCamPositionProces.AddSnapshot(finalSnapshot);
        // Taking the rig's forward y keeps the current pitch, so only the yaw changes.
        finalDir.y = this.transform.forward.y;
        result = Quaternion.LookRotation(finalDir, Vector3.up);
        return hasModified;
    }

    /// <summary>
    /// Length kept for camTransMaxDistance during manual control. It is captured when manual
    /// control begins.
    /// </summary>
    float manualCameraDistToT = 1.0f;

    /// <summary>
    /// Uses the mouse position when the right button, Control or pcControls applies, and otherwise
    /// the midpoint of the first two touches. Touch drag is divided by screen width, and PC mouse
    /// axes are scaled by 40/1600 = 0.025. Example: a drag of 0.1 screen widths at manualRotaSpeed
    /// 100 turns 10°. Horizontal drag yaws the rig around world up. Vertical drag orbits
    /// camTransMaxDistance about the rig's −right axis. The length then eases toward
    /// manualCameraDistToT.
    /// </summary>
    void HandleManualCamera () {
        Vector2 currentPos;
        if (Input.GetMouseButton(1) || Input.GetKey(KeyCode.LeftControl) || this.pcControls) {
            currentPos = Input.mousePosition;
        } else {
            currentPos = (Input.touches[0].position + Input.touches[1].position) * 0.5f;
        }

        // Zero marks a fresh start, so the first manual tick yields no drag instead of a jump from
        // a stale position.
        if (lastDoubleTouchPos == Vector2.zero) {
            lastDoubleTouchPos = currentPos;
        }
        Vector2 relativeDragPos = (currentPos - lastDoubleTouchPos) / Screen.width;
		if (this.pcControls) {
			relativeDragPos = new Vector2 (Input.GetAxis ("Mouse X"), Input.GetAxis ("Mouse Y")) * 40f/1600f;	
		}
        lastDoubleTouchPos = currentPos;

        this.transform.RotateAround(this.transform.position, Vector3.up, relativeDragPos.x * this.camSettings.manualRotaSpeed);
        this.camTransMaxDistance.RotateAround(this.transform.position, -this.transform.right, relativeDragPos.y * this.camSettings.manualRotaSpeed);
        
        Vector3 targetPos = this.camTransMaxDistance.localPosition.normalized * this.manualCameraDistToT;

        this.camTransMaxDistance.localPosition = Vector3.Lerp(this.camTransMaxDistance.localPosition, targetPos, Time.deltaTime * this.camSettings.speedForwardFlying);
    }

    /// <summary>
    /// Chooses framing by T's current control state. The first matching is-check wins, so a state
    /// deriving from a later-listed type gets the earlier branch. A state with no branch leaves
    /// camTransTarget as last set. Afterwards the offset slerps toward camTransTarget at rate dt,
    /// lastDoubleTouchPos is reset, and the field of view eases toward its setting.
    /// </summary>
    void HandleAutomaticCamera () {
        ControlState controlState = this.tConScript.CurrentControlsState;
        // Falling means mean vertical velocity below −5. While falling in mid-air the rig neither
        // turns nor tilts to the surface.
        bool isFalling = this.tConScript.GetMeanVelocity().y < -5f;
        if (this.AlternativeTarget != null) {
            this.camTransTarget.localPosition = this.StandardLocalCamPos;
            this.camTransTarget.LookAt(this.AlternativeTarget);
            HandleParentNaviCam (true, false, true);
        } else if (controlState is ControlState_TRolling) {
            HandleParentNaviCam (true, false, true);
            HandleBreakingByTiltingCameraLook(this.tConScript.CurrentControlsState.Blockedness);
        } else if (controlState is ControlState_TAirplaneCruising) {
            ControlState_TAirplaneCruising controlState2 = controlState as ControlState_TAirplaneCruising;
            this.camTransTarget.LookAt(controlState2.cameraTarget.transform);
            // Puts the camera at −camHeight, below the rig, keeping its x and z.
            this.camTransTarget.localPosition = new Vector3(this.camTransTarget.localPosition.x,
                                                            -this.StandardLocalCamPos.y,
                                                            this.camTransTarget.localPosition.z);
            HandleParentNaviCam (true, false, true);
        } else if (controlState is ControlState_TAirplaneBase) {
            this.camTransTarget.LookAt(this.tConScript.transform.position + (this.tConScript.transform.forward * 2.0f));
            this.camTransTarget.localPosition = StandardLocalCamPos;
            HandleParentNaviCam (true, false, false);
        } else if (controlState is ControlState_MidAir) {
            HandleParentNaviCam(!isFalling, false, !isFalling);
            HandleStandardCameraLook(this.tConScript.CurrentControlsState.Blockedness);
        } else if (controlState is ControlState_TStanding) {
            HandleParentNaviCam (false, false, true);
            HandleStandardCameraLook(this.tConScript.CurrentControlsState.Blockedness);
        } else if (controlState is ControlState_TShreaded) {
            HandleParentNaviCam (false, false, true);
            HandleShreadCamLook();
        } else if (controlState is ControlState_Throw2) {
            HandleThrowCamMoveAndLook();
        } else if (controlState is ControlState_TMarch) {
            HandleParentNaviCam (true, true, true);
            HandleStandardCameraLook(this.tConScript.CurrentControlsState.Blockedness);
        }
        this.camTransMaxDistance.localPosition = Vector3.Slerp(this.camTransMaxDistance.localPosition, this.camTransTarget.localPosition, Time.deltaTime);
        this.camTransMaxDistance.localRotation = Quaternion.Slerp(this.camTransMaxDistance.localRotation, this.camTransTarget.localRotation , Time.deltaTime);
        lastDoubleTouchPos = Vector2.zero;

        if (cam.fieldOfView != this.camSettings.fieldOFView) {
                cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, this.camSettings.fieldOFView, this.camSettings.fieldOFViewZoomSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// The rig eases toward T's position and rotation at rate dt, without HandleParentNaviCam. The
    /// camera sits at a fixed offset, pitched about x by throwCamOTilt (default −10°).
    /// </summary>
    void HandleThrowCamMoveAndLook() {
        this.transform.position = Vector3.Lerp(this.transform.position, this.tConScript.transform.position, Time.deltaTime);
        this.transform.rotation = Quaternion.Slerp(this.transform.rotation, this.tConScript.transform.rotation, Time.deltaTime);

        camTransTarget.localPosition = new Vector3(0f,
                                                   this.camSettings.throwCamOffsety,
                                                   this.camSettings.throwCamOffsetZ);

		camTransTarget.localRotation = Quaternion.AngleAxis(camSettings.throwCamOTilt, Vector3.right);
    }

    /// <summary>
    /// Places the camera along a direction shreadCameraAngle above the backward axis: 70° gives
    /// about (0, 0.94, −0.34). The distance is radius·0.5 / sin(fov/2) · 1.5, at least
    /// shreadMinDistance. Example: radius 4 with fov 60 gives 4·0.5/0.5·1.5 = 6. The look uses the
    /// current offset, not the target.
    /// </summary>
    void HandleShreadCamLook() {
        Vector3 directionVec = new Vector3(0.0f, Mathf.Sin(this.camSettings.shreadCameraAngle*Mathf.Deg2Rad), -Mathf.Cos(this.camSettings.shreadCameraAngle*Mathf.Deg2Rad));
        
        float maxRadius = 1f;
        ControlState_TShreaded currentControlState = this.tConScript.CurrentControlsState as ControlState_TShreaded;
        if (currentControlState != null) {
            maxRadius = currentControlState.LargestShreadDistance;
        }
        float useDistance = Mathf.Max(maxRadius*0.5f / Mathf.Sin(cam.fieldOfView*0.5f * Mathf.Deg2Rad)*1.5f, this.camSettings.shreadMinDistance);
        camTransTarget.localPosition = directionVec * useDistance;
        Quaternion lookRota = Quaternion.LookRotation (-camTransMaxDistance.localPosition, Vector3.up);
        camTransTarget.localRotation = lookRota;
    }

    /// <summary>
    /// Looks from the standard offset toward a point cameraLookAhead ahead of the rig. With preset
    /// 0, (0, 2, −4) looks along (0, −2, 10), toward local (0, 0, 6).
    /// </summary>
    void HandleStandardCameraLook (float blockedNess) {
        Quaternion lookRota = Quaternion.LookRotation( -this.StandardLocalCamPos + new Vector3(0f, 0f, this.camSettings.cameraLookAhead), Vector3.up);
        camTransTarget.localPosition = this.StandardLocalCamPos;
        camTransTarget.localRotation = lookRota;
    }

    /// <summary>
    /// Moves the offset from standard to compensating as blockedness rises. It then turns the
    /// target so that the ray through the mouse point swings toward T by
    /// angle·blockedness·tUnderFingerCompensation. At blockedness 0 there is no extra turn.
    /// </summary>
    void HandleBreakingByTiltingCameraLook (float blockedness) {
        Vector3 newCamPos = Vector3.Lerp(this.StandardLocalCamPos, this.CompensatingLocalCamPos, blockedness);
        camTransTarget.localPosition = newCamPos;
        Quaternion lookRota = Quaternion.LookRotation(-new Vector3(0.0f, camTransTarget.localPosition.y, camTransTarget.localPosition.z) + new Vector3(0, 0, this.camSettings.cameraLookAhead), Vector3.up);
        camTransTarget.localRotation = lookRota;
        Vector3 comingDirection = cam.ScreenPointToRay(Input.mousePosition).direction;
        Vector3 desiredDirection = (this.tConScript.transform.position - camTransTarget.position).normalized;
        Vector3 rotateAroundAxis = Vector3.Cross(comingDirection, desiredDirection);
        float rotateAroundAngle = Vector3.Angle(comingDirection, desiredDirection);
        camTransTarget.RotateAround(camTransTarget.position, rotateAroundAxis, rotateAroundAngle * blockedness * this.camSettings.tUnderFingerCompensation);
    }

    /// <summary>
    /// Moves the rig toward T by a lerp fraction of speed·dt. While T is rolling, the speed is
    /// |z|·speedForwardRolling plus blockedness·additionalBlockedSpeed when T is ahead of the rig
    /// plane, or |z|·speedBackupRolling when behind. In other states it is the distance times
    /// speedForwardRolling. Example: T 2 ahead at speed setting 1, dt 0.02 gives 4% per step.
    /// Height follows at rate dt.
    /// </summary>
    void HandleParentNaviCam (bool applyRotation, bool lookInTsDirection = false, bool tiltToSurface = true) {
        float deltaTimeUsed = this.tConScript.MyRigidBody.isKinematic ? Time.deltaTime : Time.fixedDeltaTime;
        Vector3 camTargetWorldPos = this.transform.TransformPoint(StandardLocalCamPos);
        // calc the desired look direction (only considering floor)
        Vector3 lookUpdateDirection = lookInTsDirection ? -new Vector3(this.tConScript.transform.forward.x, 0, this.tConScript.transform.forward.z) : Vector3.Scale(this.tConScript.transform.position - camTargetWorldPos, new Vector3(1f, 0f, 1f)).normalized;
        Vector3 trotPosInCamSpace = this.transform.InverseTransformPoint(this.tConScript.transform.position);
        Vector3 TrotPosInCamSpaceFlat = new Vector3(trotPosInCamSpace.x, 0, trotPosInCamSpace.z);
        Vector3 trotDirInCamSpaceFlat = TrotPosInCamSpaceFlat.normalized;
        float camMoveSpeed = 0.0f;
        if (this.tConScript.TState == TStateType.ROLLING) {
            if (TrotPosInCamSpaceFlat.z > 0) {
                // t forward of camera plane
                camMoveSpeed = (Mathf.Abs(TrotPosInCamSpaceFlat.z) * this.camSettings.speedForwardRolling + this.tConScript.CurrentControlsState.Blockedness* this.camSettings.additionalBlockedSpeed);
            } else {
                // t backwards of camera plane
                camMoveSpeed = (Mathf.Abs(TrotPosInCamSpaceFlat.z) * this.camSettings.speedBackupRolling);
            }
            
        } else {
            camMoveSpeed = trotPosInCamSpace.magnitude * this.camSettings.speedForwardRolling;
        }
        float leftLookButRightMoveCorr = this.tConScript.TState == TStateType.ROLLING ? camMoveSpeed * deltaTimeUsed : camMoveSpeed * deltaTimeUsed;
        // smoothly adjust my position to maintain an equal distance to camera in order to avoid clipping
        float adaptHorFactPerSec = deltaTimeUsed * 1f;
        this.transform.position = Vector3.Lerp(this.transform.position, this.tConScript.transform.position, leftLookButRightMoveCorr);

        this.transform.position = Vector3.Lerp(this.transform.position, new Vector3(this.transform.position.x, tConScript.transform.position.y, this.transform.position.z), adaptHorFactPerSec);
        if (applyRotation) {
            Quaternion lookRota = Quaternion.LookRotation(lookUpdateDirection, Vector3.up);
            // Yaw rate grows with T's sideways offset and with move speed, so the rig turns faster
            // when T drifts aside or moves quickly.
            float adaptFact = (Mathf.Abs(trotDirInCamSpaceFlat.x) + camMoveSpeed * this.camSettings.preRollRotationDepOnMoveSpeed) * this.camSettings.preRollRotationSpeed * deltaTimeUsed;
            if (!float.IsNaN(adaptFact)) {
				Quaternion targetRota = Quaternion.Slerp(this.transform.rotation, lookRota, adaptFact);
                this.transform.rotation = targetRota;
            } 
        }

        if (applyRotation || tiltToSurface) {
            if (this.camSettings.tiltCamRigToSurface) {

                // determine the ground normal that directly influences the vertical rota of my rig
                Vector3 groundNormalWorld = this.tConScript.CurrentControlsState.LastGroundNormal;

                    // transform normal to own space such that a proper object local adaptation can be performed
                Vector3 groundNormalLocal = this.transform.InverseTransformDirection(groundNormalWorld);
                    // set x value to zero as I don't want to introduce an own rotation as that can lead to issues with look rotations orientation keeping
                groundNormalLocal.x = 0.0f;
                groundNormalLocal.Normalize();

                // lerp these normals with hard lerp as they can switch very much in less than a second and so are reflecting spikes rather than the laws
                this.lerpedSurfaceUp = Vector3.Slerp(this.lerpedSurfaceUp, groundNormalLocal, this.camSettings.tiltToSurfaceSlerp);
                // determine the angle between the investigated plane's normal and the up vector
                float targetAngle = Vector3.Angle(Vector3.up, lerpedSurfaceUp);

                // check whether adaption must be sensed up- or downwards
                if (Vector3.Dot(lerpedSurfaceUp, Vector3.forward) < 0.0f) {
                    targetAngle = targetAngle * -1f;
                }

                    // determine lower cam boundary to not be below terrain
                List<Terrain> terrainsInRange = new List<Terrain>();

                // Keeps terrains whose origin lies within their own size of the rig on x and z, in
                // either direction.
                foreach (Terrain terrain in Terrain.activeTerrains) {
                    Vector3 distToT = (this.transform.position - terrain.GetPosition());
                    Vector3 terrainSize = terrain.terrainData.size;
                    if (Mathf.Abs(distToT.x) < Mathf.Abs(terrainSize.x) && Mathf.Abs(distToT.z) < Mathf.Abs(terrainSize.z)) {
                        terrainsInRange.Add(terrain);
                    }
                }

                if (terrainsInRange.Count != 0) {
                    // determine the highest terrain point
                    float currentMaxHeight = float.MinValue;
                    foreach (Terrain terrain in terrainsInRange) {
                        // Highest needed camera height: terrain height at the standard camera spot
                        // plus 2 units of clearance, relative to the rig.
                        currentMaxHeight = Mathf.Max(terrain.SampleHeight(camTargetWorldPos) + terrain.GetPosition().y + 2.0f - this.transform.position.y, currentMaxHeight);
                    }

                    // Pitch that lifts the standard offset to that height, from asin of (camHeight
                    // − needed) / |offset|. Example: offset (0, 2, −4) with 3 needed gives
                    // asin(−1/4.47), negated to about 12.9°. The larger of this and the surface
                    // angle wins. This tilt only applies when some terrain is in range.
                    float angleDistDifference = -Mathf.Asin(Mathf.Clamp((StandardLocalCamPos.y - currentMaxHeight) / StandardLocalCamPos.magnitude, -1.0f, 1.0f)) * Mathf.Rad2Deg;
                    // apply the rotations
                    Quaternion pitchToSurfaceRequest = Quaternion.AngleAxis(Mathf.Max(targetAngle, angleDistDifference), Vector3.right);
                    Quaternion verticalAdaptation = Quaternion.Euler(
                        0.0f,
                        this.transform.eulerAngles.y,
                        this.transform.eulerAngles.z);
                    // Keeps yaw and roll and replaces the pitch, eased at dt·tiltToSurfaceDegree.
                    this.transform.rotation = Quaternion.Slerp(this.transform.rotation, verticalAdaptation * pitchToSurfaceRequest, deltaTimeUsed * this.camSettings.tiltToSurfaceDegree);
                }
            }
        }
    }

	/// <summary>
	/// Per-tick target for camTransActual. Both ticks reset it to zero first, and only
	/// MoveCloseToAvoidOcclude overwrites it.
	/// </summary>
	private Vector3 camTransActualLocalTargetPos = Vector3.zero;
}
