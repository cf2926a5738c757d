/*
 * Splits the character into shreds that scatter from one point, then lets the player drag them
 * back together onto a torso shred. The constructor hides the character's meshes and gives every
 * shred a falling-leaf motion. Once the longest fall has ended, UpdateA grabs the shred nearest
 * the touch ray, moves it toward terrain and snaps it to the torso when aimed closely. While
 * nothing is held, UpdateB refreshes the shreds' center and spread and keeps the controller at
 * that center. Once every shred is the torso or its child, UpdateB rebuilds the character and
 * switches to flying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ControlState_TShreaded : ControlState{

	ShreadData shreadData;

	/// <summary>
	/// Largest distance between any two shreds, and the shreds' average position. These are
	/// recomputed in UpdateB only while no shred is held, so the values set here apply until the
	/// first recompute.
	/// </summary>
	private float largestShreadDistance = 1f;
	private Vector3 shreadsCenterPoint = Vector3.zero;
	/// <summary>
	/// Records whether the held shred was in snap position on the previous UpdateA, so the snap
	/// sound plays only on the first snapping frame.
	/// </summary>
	private bool wasSnapped = false;
	/// <summary>
	/// Once set, this stays true, because the completion check runs only while it is false.
	/// </summary>
	private bool shreaddingDone = false;

	// when dragging a shread, this is the shread and the index in the array of the shread-transforms[this.shreadCon.shreads]
	int currentTouchedShreadIndex = -1;
	Transform currentTouchedShread = null;
	/// <summary>
	/// Upper bound on how far from the shreds' center a dragged shred may be placed.
	/// </summary>
	const float MaxShreadDist = 5f;

	ShreadController shreadCon;
	/// <summary>
	/// Position history of the held shred: a new one is created on each grab and cleared on
	/// release.
	/// </summary>
	VectorHistory currentShreadVelocityHistory;

	/// <summary>
	/// First holds the longest per-leaf MoveTime, then is shifted into absolute game time at the
	/// end of the constructor.
	/// </summary>
	float leavesDoneFallingTime;


	public ControlState_TShreaded(ControlStateMachine cSM, TController tC, ShreadData sD, Vector3 shreadFrom) : base(cSM, tC){
		this.shreadCon = tCon.shreadController;
		this.shreadCon.transform.parent = null;

		// deactivate own mesh
		tCon.mySkinnedMeshRenderer.enabled = false;
		tCon.foldedMeshRenderer.enabled = false;
		tCon.DeactivateFacialElements();
		tCon.DeactivateShadow();


		foreach (Transform shread in (shreadCon.shreads)) {
			shread.gameObject.SetActive(true);
		}

		// init variables
		shreadData = sD;
		// These cross products work out to xAxis = (0,0,1) and zAxis = (-1,0,0), the two
		// horizontal world axes used to tilt each fall direction.
		Vector3 xAxis = Vector3.Cross(Vector3.down, Vector3.right);
		Vector3 zAxis = Vector3.Cross(Vector3.down, xAxis);

		// fall down, unstain
		foreach (Transform shread in shreadCon.shreads) {

			GameObject go = shread.gameObject;
			shread.position = shreadFrom;

			// calc swirly direction
			Vector3 fallingDir = Vector3.down + zAxis * (UnityEngine.Random.value - 0.5f) * sD.shreadSpread + xAxis * (UnityEngine.Random.value - 0.5f) * sD.shreadSpread;
			fallingDir.Normalize();


			// give random falling velocity and swirl form
			FallingLeaf falling = go.GetComponent<FallingLeaf>();
			// A FallingLeaf is added only once per shred, and later entries into this state reuse
			// it. Only the newly added leaf is recorded in this instance's collider map, which
			// already exists because field initializers run before the constructor body.
			if (falling == null) {
				falling = go.AddComponent<FallingLeaf>();
				SphereCollider sCol = go.GetComponent<SphereCollider>();
				fallingLeafsForColliders[sCol] = falling;
			}

			// The controller's soft-collision audio method is passed to the leaf as a delegate.
			falling.SetVars(shreadData.startVelocity, shreadData.velocityFadeTime, fallingDir, shreadData.shreadSpeed,
				shreadData.swingFrequency, shreadData.swingSize, tCon.audioController.PlaySoftCollisionAudio);

			// save the time when the last leave has finished falling
			leavesDoneFallingTime = Mathf.Max(leavesDoneFallingTime, falling.MoveTime);
		}


		// Example: leaf move times of 1.2 and 2.5 at Time.time 10 give 12.5, after which
		// LeavesDoneFalling turns true.
		leavesDoneFallingTime += Time.time;
	}


	public override float Blockedness {
		get {
			return 0f;
		}
	}


	public float LargestShreadDistance {
		get {
			return this.largestShreadDistance;
		}
	}

	public Vector3 ShreadsCenterPoint {
		get {
			return this.shreadsCenterPoint;
		}
	}

	public Transform CurrentTouchedShread {
		get {
			return this.currentTouchedShread;
		}
	}

	/// <summary>
	/// Zero when no shred is held; otherwise the length of the held shred's history mean vector.
	/// </summary>
	public float CurrentTouchedShreadVeloccity {
		get {
			return (this.CurrentTouchedShread != null) ? this.currentShreadVelocityHistory.GetMeanVector(Vector3.zero).magnitude : 0f;
		}
	}


	protected override float stateFadeInTime {
		get {
			return 0f;
		}
	}

	private bool LeavesDoneFalling {
		get {
			return Time.time > this.leavesDoneFallingTime;
		}
	}


	public override void UpdateA(bool isUserControllable){

		base.UpdateA(isUserControllable);

		// No shred is grabbed or moved until every leaf has finished falling.
		if (isUserControllable && LeavesDoneFalling) {

			SceneController sC = SceneController.Instance;
			// Camera-to-center distance; doubled below, it sets the range of the terrain
			// sphere-cast.
			float currentMaxCamDistance = Vector3.Distance(sC.camControl.camTransMaxDistance.position, this.shreadsCenterPoint);
			Ray touchRay = sC.camControl.cam.ScreenPointToRay(Input.mousePosition);

			// if we touch and down, try to select the nearest shread and start dragging it
			if (this.currentTouchedShread == null) {
				if (Input.GetMouseButtonDown (0)) {

					int shreadIndex;
					float dot;
					Transform closestTrans;
					// The exclude argument is null here, so only shreds already attached to the
					// torso are skipped.
					this.GetClosestShread (touchRay, out closestTrans, out dot, out shreadIndex, currentTouchedShread);

					// If nothing lines up closely enough, the selection stays cleared and no grab
					// sound plays.
					if (closestTrans != null && dot > grabThreshold) {
						this.currentTouchedShread = closestTrans;
						this.currentTouchedShreadIndex = shreadIndex;
						this.tCon.audioController.PlaySoftCollisionAudio (0f);
						currentShreadVelocityHistory = new VectorHistory (0.1f);
					} else {
						this.currentTouchedShread = null;
						this.currentTouchedShreadIndex = -1;
					}
				}
			}


			// if we are touching, try to move it towards us
			if (this.currentTouchedShread != null) {

				Transform torsoShread = this.shreadCon.torsoShread;


				// if there is no wall between the camera and the center of the shreads, get the distance to the first wall
				// and try to sphere-cast towards the leave.

				LayerMask shreadPassingMask = new LayerMask();
				shreadPassingMask = LayerManager.GetLayerMask(CustomLayers.TERRAIN);

				RaycastHit terrainHit;
				// A sphere of radius 0.15 is cast along the touch ray to find terrain. Without a
				// hit, the shred is not moved this frame, but the snap checks below still run.
				if (Physics.SphereCast(touchRay, 0.15f, out terrainHit, currentMaxCamDistance * 2f, shreadPassingMask)) {

					LayerMask colMask = LayerManager.GetLayerMask(CustomLayers.STATIC_OBSTACLES_NON_CLIMBABLE);

					// The target lies 0.2 short of the terrain hit along the ray; for example, a
					// hit at distance 6 puts it 5.8 from the camera.
					Vector3 wannaShreadPos = touchRay.origin + touchRay.direction * (terrainHit.distance - 0.2f);
					// The target is rejected if a sphere of radius shreadPassageHeight around it
					// overlaps a non-climbable obstacle.
					bool hittNonClimbables = Physics.CheckSphere(wannaShreadPos, tCon.tSettings.shreadPassageHeight, colMask);
					if(!hittNonClimbables){

						Vector3 shreadWillMoveRayDir = wannaShreadPos - this.currentTouchedShread.transform.position;
						Ray shreadWillMoveRay = new Ray(this.currentTouchedShread.transform.position, shreadWillMoveRayDir);
						// A ray from the shred's current position to the target must also be clear
						// of non-climbable obstacles, so the shred cannot jump through one.
						bool shreadWouldTouch = Physics.Raycast (shreadWillMoveRay, shreadWillMoveRayDir.magnitude, colMask);

						// The center used here is the one computed before the grab, because
						// UpdateB does not refresh it while a shred is held.
						if (!shreadWouldTouch && Vector3.Distance(wannaShreadPos, shreadsCenterPoint) < MaxShreadDist) {
							// try to move the shread forward, but don't let them go wherever they want, most special focus: distance traveled towards camera
							this.currentTouchedShread.transform.position = wannaShreadPos;
							// The history only gains entries on frames where the shred actually
							// moved.
							currentShreadVelocityHistory.UpdateVelocityHistory(currentTouchedShread.transform.position);
						}
					}
				}

				bool shreadWantsToSnap = false;
				Vector3 snapPos = Vector3.zero;
				Quaternion snapRota = Quaternion.identity;
				Transform otherShread = null;

				// torso
				if (this.currentTouchedShread == torsoShread) {

					// try to snap to somewhere, the closes seems best
					int closestIndex;
					float closest;
					Transform closestTrans;
					this.GetClosestMatchForTorso(touchRay, out closestTrans, out closest, out closestIndex);

					if (closest > snapThreshold) {
						shreadWantsToSnap = true;
						Vector3 bodyPartOffset = this.shreadCon.bodyPartsOffset[closestIndex];
						// Places the torso so that its attachment point for that part lands on the
						// part. For example, with the part at (2,0,0) and the attachment point
						// (0.5,0,0) from the torso origin in world space, the torso goes to
						// (1.5,0,0).
						snapPos = closestTrans.position - (torsoShread.TransformPoint(bodyPartOffset) - torsoShread.position);
						// Because a part's pose is the torso rotation times its stored offset, the
						// torso's target rotation is the part's rotation times the inverse offset.
						snapRota = closestTrans.rotation * Quaternion.Inverse(this.shreadCon.bodyPartsrotaOffsets[closestIndex]);
						otherShread = closestTrans;
					}
				} else {

					// For any other shred, the test is whether the touch ray points at that
					// shred's own attachment point on the torso.
					Vector3 torsoPointToTouchedDir = (torsoShread.TransformPoint(this.shreadCon.bodyPartsOffset[currentTouchedShreadIndex]) - touchRay.origin).normalized;

					if (Vector3.Dot(torsoPointToTouchedDir, touchRay.direction) > snapThreshold) {
						shreadWantsToSnap = true;
						snapPos = torsoShread.TransformPoint(this.shreadCon.bodyPartsOffset[currentTouchedShreadIndex]);
						snapRota = torsoShread.rotation * this.shreadCon.bodyPartsrotaOffsets[currentTouchedShreadIndex];
						otherShread = currentTouchedShread;
					}
				}


				// snap to right position
				if(shreadWantsToSnap){
					currentTouchedShread.position = snapPos;
					// Position jumps straight to the snap point, but rotation only moves a
					// Time.deltaTime fraction of the way each frame, about 1/60 of the remaining
					// angle at 60 fps.
					currentTouchedShread.rotation = Quaternion.Slerp(currentTouchedShread.rotation, snapRota, Time.deltaTime);

					if (!this.wasSnapped) {
                            sC.AudioPlayerInstance.Play2DAudio(this.tCon.audioController.audioSettings.shreadSnapClip,
								this.tCon.audioController.audioSettings.shreadSnapVolume);
					}
				}


				// on release, snap
				if (Input.GetMouseButtonUp(0)){
					this.tCon.audioController.PlaySoftCollisionAudio(0f);
					// When the torso itself was dragged, it is the matched part that becomes the
					// torso's child, not the torso.
					if (shreadWantsToSnap) {
						otherShread.parent = torsoShread;
					}
					this.currentTouchedShread = null;

					currentShreadVelocityHistory = null;
				}

				this.wasSnapped = shreadWantsToSnap;
			}

		}
	}

	public override void UpdateB(bool isUserControllable){
		base.UpdateB(isUserControllable);

		if(isUserControllable){

			// Spread and center are recomputed, and completion is checked, only while no shred is
			// held.
			if (this.currentTouchedShread == null) {
				CalcLargestShreadDistanceAndCenter ();

				if (!this.shreaddingDone) {
					// The check passes when every shred is either the torso or a direct child of
					// it; the first loose shred ends it.
					bool thisShreadsDone = true;
					foreach (Transform shread in this.shreadCon.shreads) {
						if (shread != this.shreadCon.torsoShread && shread.parent != this.shreadCon.torsoShread) {
							thisShreadsDone = false;
							break;
						}
					}

                    this.shreaddingDone = thisShreadsDone;
				}
			}



			// http://answers.unity3d.com/questions/237929/jittering-when-parenting.html
			this.tCon.transform.position = shreadsCenterPoint;


			// stop when done shredding
			if (shreaddingDone) {
				
				// Reassembly puts the shred controller back under the character and shows the
				// folded mesh. It then deactivates every shred, folds the character, restores its
				// shadow and switches to a flying state launched upward.
				this.tCon.shreadController.transform.parent = this.tCon.transform;

				this.tCon.foldedMeshRenderer.enabled = true;

				// deactivate kids
                foreach (Transform shread in this.shreadCon.shreads)
                {
                    shread.gameObject.SetActive(false);
                    // Moving each shred back under the shred controller undoes this round's torso
                    // parenting, so a later entry into this state starts with loose shreds.
                    shread.parent = shreadCon.transform;
                }

				this.tCon.StartFolding();


				// enable awesome folded up shadow
				this.tCon.ReactivateShadow();

				ControlState_TFlying cSFlying = new ControlState_TFlying (base.stateMachine, this.tCon, Vector3.up, false);
				stateMachine.SetCurrentState (cSFlying);
			}

			
		}
	}


	/// <summary>
	/// Averages all shred positions and checks each unordered pair once for the largest distance;
	/// with 6 shreds that is 15 distance checks.
	/// </summary>
	private void CalcLargestShreadDistanceAndCenter(){
		
		// save largest distance to define most comfortable way of playing
		largestShreadDistance = 0f;
		shreadsCenterPoint = Vector3.zero;
		float tempDist;
		for (int i = 0; i < tCon.shreadController.shreads.Length; i++) { 

			shreadsCenterPoint += tCon.shreadController.shreads[i].position;

			for (int j = i + 1; j < tCon.shreadController.shreads.Length; j++) {
				tempDist = Vector3.Distance (tCon.shreadController.shreads [i].position, tCon.shreadController.shreads [j].position);
				if (tempDist > largestShreadDistance) {
					largestShreadDistance = tempDist;
				}
			}
		}
		shreadsCenterPoint /= (float)tCon.shreadController.shreads.Length;
    }


	// hot path
	private void GetClosestShread(Ray touchRay, out Transform closestTrans, out float closestDot, out int closestIndex, Transform excludeThisTrans){
		
		// Picks the shred with the largest cosine between the touch ray and the direction from the
		// ray origin to that shred. Shreds that are excluded or attached to the torso are skipped,
		// but the torso itself can be chosen. With no candidate, the outputs stay null, -1 and -1.
		closestTrans = null;
		closestDot = -1f;
		closestIndex = -1;

        for (int i = 0; i < shreadCon.shreads.Length; i++){
			Transform shread = shreadCon.shreads[i];

			if (shread == excludeThisTrans || shread.parent == shreadCon.torsoShread) {
				continue;
			}

			Vector3 enemyToShreadDir = (shread.position - touchRay.origin).normalized;
			float dot = Vector3.Dot (enemyToShreadDir, touchRay.direction);
			if (dot > closestDot) {
				closestDot = dot;
				closestIndex = i;
				closestTrans = shread;
			}
        }
	}

	// hot path
	private void GetClosestMatchForTorso(Ray touchRay, out Transform closestTrans, out float closestDot, out int closestIndex){
		// Scores each loose non-torso shred by how closely its direction from the ray origin
		// matches the direction to its own torso attachment point. Only the ray's origin is used
		// here, not its direction.
		closestTrans = null;
		closestDot = -1f;
		closestIndex = -1;

		Transform torsoShread = this.shreadCon.torsoShread;

		for (int i = 0; i < this.shreadCon.shreads.Length; i++){
			Transform shread = this.shreadCon.shreads[i];

			if (shread == torsoShread || shread.parent == torsoShread)
				continue;

			Vector3 torsoPointToTouchedDir = (torsoShread.TransformPoint(this.shreadCon.bodyPartsOffset[i]) - touchRay.origin).normalized;

			Vector3 enemyToShreadDir = (shread.position - touchRay.origin).normalized;
			float dot = Vector3.Dot (enemyToShreadDir, torsoPointToTouchedDir);

			if (dot > closestDot) {
				closestDot = dot;
				closestIndex = i;
				closestTrans = shread;
			}
		}
	}


	/// <summary>
	/// Both thresholds are cosines of angles: 0.998 is about 3.6 degrees for snapping, and 0.99 is
	/// about 8.1 degrees for grabbing.
	/// </summary>
	const float snapThreshold = 0.998f;
	const float grabThreshold = 0.99f;

	/// <summary>
	/// Returns one distance per shred, in the same order as the shreds array.
	/// </summary>
	private float[] GetDistancesToShreads(Vector3 position) {
		
		float[] distances = new float[(tCon.shreadController.shreads.Length)];
		for (int i = 0; i < distances.Length; i++){
			distances [i] = Vector3.Distance (position, (tCon.shreadController.shreads[i].position));
		}
		return distances;
	}




	public override void AfterEnterState(ControlState previousState) {
		// Interaction with other objects stays blocked while this state is current. The block
		// object is static, so every instance shares it.
		SceneController.Instance.InteractiveObjectManagerInstance.SetInteractionBlock(objectInteractionBlock);
	}

	public override void AfterExitState(ControlState nextState) {
		SceneController.Instance.InteractiveObjectManagerInstance.RemoveInteractionBlock(objectInteractionBlock);
	}



	/// <summary>
	/// Maps each shred's sphere collider to the FallingLeaf added to it in this instance's
	/// constructor.
	/// </summary>
	Dictionary<SphereCollider, FallingLeaf> fallingLeafsForColliders = new Dictionary<SphereCollider, FallingLeaf>();
	static BlockingObject objectInteractionBlock = new BlockingObject("T shreaded controlstate");
}
