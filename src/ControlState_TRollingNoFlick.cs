/*
 * Runs the folded T's rolling state. While the mouse button is held, each frame moves the T part
 * of the way toward the point found by GetCamRayAndHit. When the button is released, it hands over
 * to a flying state with a launch velocity built from recent mouse and movement history. UpdateA
 * resets the per-frame flags, works out the step, turns it along steep or non-climbable surfaces,
 * caps its speed, guards against edges and writes the new position. UpdateB runs after the
 * position has changed and cancels the roll if UpdateA's tunnelling flags or a sphere cast along
 * the frame's movement hit obstacles. It also periodically asks the camera to keep the T in view.
 */
using UnityEngine;
using TDataAccess;
using UnityEngine.SceneManagement;

public class ControlState_TRollingNoFlick : ControlState_TRolling {

	/// <summary>
	/// Reset to 0 at the start of every UpdateA. It is set to 1 when no roll target is found, or to
	/// the speed mapped over the start-tilt to full-tilt range, and is read through Blockedness.
	/// </summary>
	private float blockedness;
    /// <summary>
    /// Collider from the last successful camera cast. When a later cast finds nothing and this
    /// collider is in the scene's objectGlowHulstrimmelColliders, the state switches to flying.
    /// </summary>
    private Collider lastHitCol;

	/// <summary>
	/// Vector3.zero means no grounded position has been recorded yet, and every edge fallback below
	/// is skipped while it is zero.
	/// </summary>
	private Vector3 lastGroundedPosition;

	/// <summary>
	/// True when the previous end point had no ground within 1 unit below it. It is written at the
	/// end of UpdateA, so UpdateB sees this frame's value.
	/// </summary>
	private bool onEdgeLastFrame;

	public ControlState_TRollingNoFlick(ControlStateMachine cSM, TController tC) : base (cSM, tC) {
	}

	public override float Blockedness {
		get {return blockedness;}
	}

	//As long as you're holding the button, you can control direction with the camera
	//When the button is released, switches to flying state in the direction of 
	//travel
	public override void UpdateA(bool isUserControllable) {

        blockedness = 0f;

        // Shift the flag before clearing it, so the flick and steep-surface logic can react to a
        // touch recorded during the previous frame.
        touchedNonClimbableLastFram = touchedNonClimbableThisFram;
        touchedNonClimbableThisFram = false;

        // Cleared before any early return, so UpdateB never acts on tunnelling results left over
        // from an older frame.
        willPassThroughNonClimbableThisFrame = false;
        triesToWarpThroughAnyColliderThisFrame = false;

        base.UpdateA(isUserControllable);

        SceneController sC = SceneController.Instance;

        // Space jumps and ends the frame before any flick or roll work is done.
        if (Input.GetKeyDown(KeyCode.Space)) {
            tCon.KeyboardJump();
            return;
        }

        //If released mouse, flick.
        if (Input.GetMouseButtonUp(0)) {
            
            Vector3 meanVelocity = GetMeanVelocity();

            // A zero mean velocity later overrides every other choice with a straight-up launch at
            // the minimum flick speed.
            bool noMeanVelocity = meanVelocity == Vector3.zero;
            Vector3 minimallyAdaptedMeanVelocity = meanVelocity;

            //Make it take off towards the non-climbable thing you just touched.
            if (touchedNonClimbableLastFram) {
                // Mean velocity is clipped to unit length if it is longer than 1, then a unit
                // vector toward the touch point is added. For example, mean (3,0,0) becomes
                // (1,0,0), plus a direction of (0,0,1) gives (1,0,1).
                if (meanVelocity.sqrMagnitude > 1) {
                    minimallyAdaptedMeanVelocity = meanVelocity / meanVelocity.magnitude;
                }
                Vector3 towardsClimbable = (nonclimbableTouchPos - tCon.transform.position).normalized;
                minimallyAdaptedMeanVelocity += towardsClimbable;
            }

            // Normalise, add an upward component and renormalise, which tilts the launch upward.
            // With a horizontal (1,0,0) and addedAngleForFlick 1, the result is (1,1,0)
            // normalised, about 45 degrees up.
            minimallyAdaptedMeanVelocity = 
                (minimallyAdaptedMeanVelocity.normalized + Vector3.up * tCon.tSettings.addedAngleForFlick).normalized;

            //Flick velocity is a function of the mouse movement in the preceding frames, not 
			//the calculated mean velocity vector
            Vector3 MouseVelocity = MouseMeanVelocity;
            // Speed is (mouse speed × sensitivity) raised to the slope, then clamped. For example,
            // speed 2, sensitivity 3 and slope 2 give 36, before clamping to the min to max range.
            float squaredMouseVelocity = Mathf.Pow(MouseVelocity.magnitude 
                * tCon.tSettings.flickSensitivity_NewFlick, tCon.tSettings.flickPowerSlope_NewFlick);
            squaredMouseVelocity = Mathf.Clamp(squaredMouseVelocity, 
                tCon.tSettings.minFlickSpeed_NewFlick, tCon.tSettings.maxFlickSpeed_NewFlick);

            // Any downward mouse movement forces the minimum flick speed whatever its size.
            if (MouseVelocity.y < 0 ) {
                squaredMouseVelocity = tCon.tSettings.minFlickSpeed_NewFlick;
            }

            if (tCon.printDebugFlickData) {
                Debug.Log("Mean vel: " + meanVelocity.magnitude + " MouseVelocity: " + MouseVelocity.magnitude);
            }

            // First candidate: the tilted direction at mouse-derived speed, passed through
            // LimitVectorFromDirection along with the camera's backward direction scaled by
            // clampNegativeZVelocity.
            Vector3 squaredMinAdapt = MathUtils.LimitVectorFromDirection(minimallyAdaptedMeanVelocity * 
                squaredMouseVelocity, -sC.camControl.transform.forward * 
                tCon.tSettings.clampNegativeZVelocity);

            Vector3 longMeanVelocity = GetLongMeanVelocity();
            // Second candidate: the same direction at 1.5 times the long mean speed, limited
            // against the camera's backward direction in the same way.
            Vector3 longMeanVelocityZClamped = MathUtils.LimitVectorFromDirection(minimallyAdaptedMeanVelocity * 
                longMeanVelocity.magnitude * 1.5f, 
                -sC.camControl.transform.forward * 
                tCon.tSettings.clampNegativeZVelocity);

            //Add to choice for final flick velocity
            squaredMinAdapt.y = Mathf.Max(squaredMinAdapt.y, tCon.tSettings.minFlickSpeed_NewFlick);
            // Both candidates get a vertical component of at least the minimum flick speed.
            longMeanVelocityZClamped.y = Mathf.Max(longMeanVelocityZClamped.y, tCon.tSettings.minFlickSpeed_NewFlick);

            //The threshold for lazyjumping is lower on lower performance devices (the speed flicks will have in general)
            float lazyJumpSpeedThreshold = PlatformInfo.ActivePlatform == PlatformInfo.Platform.PC ? 
                (tCon.tSettings.minFlickSpeed_NewFlick + tCon.tSettings.maxFlickSpeed_NewFlick) / 4f 
                : (tCon.tSettings.minFlickSpeed_NewFlick + tCon.tSettings.maxFlickSpeed_NewFlick) / 3f;

            // The long candidate wins only when lazy jumping is enabled, the mouse speed beats the
            // threshold, and the candidate is longer than 3 and longer than the mouse candidate.
            // For example, with min 4 and max 20 the threshold is 6 on PC and 8 elsewhere.
            if (sC.TLazyjumping && squaredMouseVelocity > lazyJumpSpeedThreshold
                && longMeanVelocityZClamped.magnitude > 3f 
                && longMeanVelocityZClamped.sqrMagnitude > squaredMinAdapt.sqrMagnitude) {
                squaredMinAdapt = longMeanVelocityZClamped;
            } else if (squaredMouseVelocity < lazyJumpSpeedThreshold) {
                // A slow mouse flick uses the raw long mean velocity plus one unit up, not the
                // clamped candidate.
                squaredMinAdapt = GetLongMeanVelocity() + Vector3.up;
            }

            if (noMeanVelocity) {
                squaredMinAdapt = Vector3.up * tCon.tSettings.minFlickSpeed_NewFlick;
            }

            Vector3 initVel = squaredMinAdapt;
            // Hand over to flying and return, so no roll step runs on the release frame.
            ControlState_TFlying tF = new ControlState_TFlying(stateMachine, tCon, initVel, false);
            stateMachine.SetCurrentState(tF);
            return;
        }

        if (!isUserControllable) {
            ControlState_TStanding tS = new ControlState_TStanding(stateMachine, tCon, true);
            stateMachine.SetCurrentState(tS);
            return;
        }

        RaycastHit camHit;
        Ray camRay;
        //Maximum run distance if you hold the mouse way to the side
        bool foundRollTarget = GetCamRayAndHit(out camRay, out camHit, 10, 
            tCon.tSettings.noFlickMaxRollSpeed * Time.deltaTime);

        // No target means there is nowhere to roll this frame, so the T reports itself fully
        // blocked.
        if (!foundRollTarget) {
            blockedness = 1f;
			if (sC.objectGlowHulstrimmelColliders.Contains(lastHitCol)) {
				ControlState_TFlying tF = new ControlState_TFlying(stateMachine, tCon, stateMachine.CurrentState.GetMeanVelocity(), false);
				stateMachine.SetCurrentState(tF);
			}
		} else {

            //Remember touching non-climbable stuff
            if (camHit.collider.gameObject.layer == 10) {
                touchedNonClimbableThisFram = true;
                nonclimbableTouchPos = camRay.origin + camRay.direction * camHit.distance;
            }

			Vector3 camHitPoint = camRay.origin + camRay.direction * camHit.distance;

            // Before the lerp, the target is moved onto ground: a sphere the T's radius starts 0.5
            // above the hit point and travels at most 0.75 down. Its centre can therefore end up
            // between 0.5 above and 0.25 below the original point. Only camHit.point changes; the
            // normal stays as it was.
            if (!tCon.AfterCast && tCon.rollingRecast) {

                RaycastHit camHitPointProjection;
                bool hitGround = Physics.SphereCast(camHitPoint + Vector3.up * 0.5f, tCon.RadiusOfFoldedT, Vector3.down, 
                    out camHitPointProjection, 0.75f, ControlState.StandardMoveRayCastLayers);

                if (hitGround) {
                    camHitPoint = camHitPoint + Vector3.up * 0.5f + Vector3.down * camHitPointProjection.distance;
                    DebugExtension.DebugWireSphere(camHitPoint, Color.red, 
                        tCon.RadiusOfFoldedT, 0.25f, true);
                    camHit.point = camHitPointProjection.point;
                }
            }

			// Moves only StateFadeVal of the way per frame. For example, 0.2 with a target 5 units
			// away gives a 1 unit step.
			Vector3 TRollingEndVector = Vector3.Lerp (tCon.transform.position, camHitPoint, 
				StateFadeVal);
			Vector3 TRollingChangeVector = TRollingEndVector - tCon.transform.position;
			// Elevation of the step above horizontal: 0 for a level step, 90 for straight up,
			// negative for a downward step.
			float rollAngle = 90f - Vector3.Angle (Vector3.up, TRollingChangeVector);
			float surfaceAngle = Vector3.Angle (camHit.normal, Vector3.up);
            lastHitCol = camHit.collider;

            //In case of a too steep surface, roll along it rather than down it.
            if (rollAngle > tCon.tSettings.maxClimbAngle || surfaceAngle > tCon.tSettings.maxClimbAngle || 
                touchedNonClimbableLastFram) {

				//This only works if the surface is pretty static/flat (not curvy or with a bumpy surface)
				Vector3 projToAlongSurfaceVector = Vector3.Cross (camHit.normal, Vector3.Cross (camHit.normal, Vector3.up));
				// The origin is offset from the surface by the T's radius, so the ray runs
				// parallel to the surface at the T's centre.
				Ray secondaryRollRay = new Ray (camHitPoint + camHit.normal*tCon.RadiusOfFoldedT, projToAlongSurfaceVector);
				RaycastHit hitSecondRay;
				bool hitSomethingElseAlso = Physics.Raycast (secondaryRollRay, out hitSecondRay, 20f, ControlState.StandardMoveRayCastLayers);

				if (hitSomethingElseAlso) {
					// Stop one radius short of whatever the ray hits, so the T's centre does not
					// enter it; with no hit, use a fixed 10 units.
					Vector3 lowerRollEndpoint = secondaryRollRay.origin + secondaryRollRay.direction * (hitSecondRay.distance - tCon.RadiusOfFoldedT);
					TRollingChangeVector = lowerRollEndpoint - tCon.transform.position;
                    TRollingEndVector = lowerRollEndpoint;
				} else {
					Vector3 lowerRollEndpoint = secondaryRollRay.origin + secondaryRollRay.direction * 10f;
					TRollingChangeVector = lowerRollEndpoint - tCon.transform.position;
                    TRollingEndVector = lowerRollEndpoint;
				}

				rollAngle = 90f - Vector3.Angle (Vector3.up, TRollingChangeVector);
				surfaceAngle = Vector3.Angle (hitSecondRay.normal, Vector3.up);
                Debug.DrawRay(secondaryRollRay.origin, projToAlongSurfaceVector);
			} 

			// Speed is the step length over the frame time. A 0.5 step at 0.02 s gives 25 units
			// per second.
			float currentVelocity = TRollingChangeVector.magnitude / 
				Time.deltaTime;
			float distMoved = TRollingChangeVector.magnitude;

            if (currentVelocity > tCon.tSettings.noFlickStartTiltSpeed) {

                if (currentVelocity > tCon.tSettings.noFlickMaxRollSpeed) {
                    // Scales the step by (max / speed) raised to noFlickSlowDown. With max 10,
                    // speed 20 and slowDown 1 the step is halved; with slowDown 2 it is quartered.
                    TRollingChangeVector *= Mathf.Pow((tCon.tSettings.noFlickMaxRollSpeed / currentVelocity), tCon.tSettings.noFlickSlowDown);
                }

                blockedness = MathUtils.ConvertBetweenRanges (currentVelocity,
					tCon.tSettings.noFlickStartTiltSpeed, tCon.tSettings.noFlickFullTiltSpeed, 0f, 1f);
                currentVelocity = Mathf.Clamp (currentVelocity, 0f, 
					tCon.tSettings.noFlickMaxRollSpeed);
                // Recompute the distance and end point from the scaled step, so the rotation and
                // the position agree.
                distMoved = TRollingChangeVector.magnitude;
                TRollingEndVector = tCon.transform.position + TRollingChangeVector;
            }

            //This second spherecast ensures that when changing directions when you're folded, you roll in a way
            //that puts your center inbetween the intended destination and the actual point you're rolling on
            if (tCon.AfterCast && tCon.rollingRecast) {

                RaycastHit camHitPointProjection;
                // After-cast variant: the same 0.5-up, 0.75-down window, applied to the end point
                // rather than the target.
                bool hitGround = MultiSphereCast(new Ray(TRollingEndVector + Vector3.up * 0.5f, Vector3.down), out camHitPointProjection, 
                    0.75f, TRollingEndVector + Vector3.up * 0.5f);

                if (hitGround) {
                    TRollingEndVector = TRollingEndVector + Vector3.up * 0.5f + Vector3.down * camHitPointProjection.distance;
                    DebugExtension.DebugWireSphere(TRollingEndVector, Color.red, 
                        tCon.RadiusOfFoldedT, 0.25f, true);
                    camHit.point = camHitPointProjection.point;
                }
            }

            // The axis is perpendicular to both the surface normal and the step, so the Rotate
            // below turns the T as a wheel rolling along the surface.
            Vector3 toRotateAround = Vector3.Cross(camHit.normal, TRollingChangeVector.normalized).normalized;

            //Edge detection
            RaycastHit predictFallHit;
            // Probes only 1 unit straight down from the end point itself, not from a raised
            // origin.
            bool nothingBelow = !Physics.Raycast(TRollingEndVector, Vector3.down, out predictFallHit, 1f, ControlState.StandardMoveRayCastLayers);

            // A grounded position is stored only when there is ground below and the previous frame
            // was not on an edge. Otherwise, probes rotated ±45° about the T nudge the stored
            // position halfway toward whichever probe finds ground first, trying +45° first.
            if (!nothingBelow && !onEdgeLastFrame) {
                lastGroundedPosition = tCon.transform.position;
            } else if (lastGroundedPosition != Vector3.zero) {

                Vector3 rotatedEndingPos = VectorUtils.RotateY(TRollingEndVector, 45f, tCon.transform.position);
                Vector3 rotatedEndingPosOtherWay = VectorUtils.RotateY(TRollingEndVector, -45f, tCon.transform.position);
                if (Physics.Raycast(rotatedEndingPos + new Vector3(0, 0.5f, 0), Vector3.down, out predictFallHit, 1f, ControlState.StandardMoveRayCastLayers)) {

                    lastGroundedPosition = Vector3.Lerp(lastGroundedPosition, rotatedEndingPos, 0.5f);

                } else if (Physics.Raycast(rotatedEndingPosOtherWay + new Vector3(0, 0.5f, 0), Vector3.down, out predictFallHit, 1f, ControlState.StandardMoveRayCastLayers)) {
                    lastGroundedPosition = Vector3.Lerp(lastGroundedPosition, rotatedEndingPosOtherWay, 0.5f);
                }
            }

            // The direction's ×10 is normalised away by Ray, so the cast length is just the step
            // length, starting 0.5 above the T.
            Ray standardJumpTroughColliderCastRay = new Ray(tCon.transform.position + new Vector3(0, 0.5f, 0), TRollingChangeVector * 10f);
            willPassThroughNonClimbableThisFrame = Physics.Raycast(standardJumpTroughColliderCastRay, TRollingChangeVector.magnitude, 
                LayerManager.GetLayerMask(CustomLayers.STATIC_OBSTACLES_NON_CLIMBABLE));

            triesToWarpThroughAnyColliderThisFrame = Physics.Raycast(standardJumpTroughColliderCastRay, TRollingChangeVector.magnitude, 
            LayerManager.GetLayerMask(CustomLayers.STATIC_OBSTACLES_CLIMBABLE, CustomLayers.STATIC_OBSTACLES_NON_CLIMBABLE, CustomLayers.TERRAIN));

            //Roll only if there's not a skip tunneling going on
            if (tCon.FoldLevel > 0.5f && !triesToWarpThroughAnyColliderThisFrame) {
                if (!tCon.EdgeDetection || !onEdgeLastFrame) {
                    tCon.transform.Rotate (toRotateAround, distMoved * Mathf.Rad2Deg 
                            / tCon.RadiusOfFoldedT, Space.World);
                }
            }

            // With edge detection on and no ground below the end point, the T snaps back to the
            // stored grounded position instead of stepping off. This happens only when a position
            // is recorded and TouchDistFromT() is under 125.
            if (tCon.EdgeDetection && nothingBelow && lastGroundedPosition != Vector3.zero && TouchDistFromT() < 125) {
                tCon.transform.position = lastGroundedPosition;
            } else {
            tCon.transform.position = TRollingEndVector;
            }

            if (nothingBelow) { onEdgeLastFrame = true; } else { onEdgeLastFrame = false; }
            
        }
    }

    public override void UpdateB(bool isUserControllable) {

        base.UpdateB(isUserControllable);

        SceneController sC = SceneController.Instance;

        //FROM HERE: Location has been updated
        if (isUserControllable) {
            // Movement made this frame, measured from the position recorded before UpdateA ran.
            Vector3 movement = tCon.transform.position - TPosAtFrameStart;

            //Only cancel if you run into something you REALLY shouldn't run into
            if (triesToWarpThroughAnyColliderThisFrame || willPassThroughNonClimbableThisFrame) {
                CancelRoll();
                return;
            }

            Ray crashTerrainRay = new Ray(TPosAtFrameStart, movement);
            RaycastHit crashTerrainRayHit;
            // Sweeps a sphere the T's radius along the movement against non-climbable obstacles. A
            // hit cancels the roll unless the end point from UpdateA had nothing below it.
            bool tunnelTerrain = Physics.SphereCast(crashTerrainRay, tCon.RadiusOfFoldedT, out crashTerrainRayHit, 
                movement.magnitude, LayerManager.GetLayerMask(CustomLayers.STATIC_OBSTACLES_NON_CLIMBABLE));

            if (tunnelTerrain && !onEdgeLastFrame) {
                CancelRoll();
                return;
            }

            // Every tenth frame the T counts as falling when its mean vertical velocity is below
            // −5. The camera is then asked to keep it visible vertically rather than horizontally.
            if (Time.frameCount % 10 == 0) {
                bool falling = tCon.GetMeanVelocity().y < -5;
                if (falling) {
                    sC.camControl.RequestEnsureVisibilityVertical();
                } else {
                    sC.camControl.RequestEnsureVisibilityHorizontal();
                }
            }
        }
    }
}
