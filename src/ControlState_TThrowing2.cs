/*
 * Lets the player throw an object held in the character's hand by dragging the mouse. The
 * constructor gives the object physics and parents it to the throwing hand, and entering the state
 * freezes the animator and shows a separate throwing arm. While the button is held, a downward
 * drag lowers the arm angle and a horizontal drag turns the character; releasing after a large
 * enough downward drag launches the object. A collision callback or a five-second timeout then
 * leads through a turn state to standing, and exiting restores animation and destroys the object.
 */
using UnityEngine;

public class ControlState_Throw2 : ControlState{

    Transform objectToThrow;
	bool objectIsThrown;

	float lookAngleOrigin;

	Rigidbody throwBody;

	// camera
	SceneController sC;

	/// <summary>
	/// Starts at float.MaxValue, so the timeout check in UpdateB cannot pass before a throw stamps
	/// the real time.
	/// </summary>
	float throwTimeSTamp = float.MaxValue;

	AudioClip windupAudio, throwAudio;

	/// <summary>
	/// Seconds after the throw before the state moves on even if no collision occurred.
	/// </summary>
	float inAirTime = 5f;

	Vector3 touchOrigin = Vector3.zero;




	public ControlState_Throw2 (ControlStateMachine cSM, TController tC, Transform throwThisObject) : base(cSM, tC) {

		// sounds
		this.sC = SceneController.Instance;
		this.windupAudio = tC.audioController.audioSettings.grenadeWindupClip;
		this.throwAudio = tC.audioController.audioSettings.grenadeThrowClip;



		objectToThrow = throwThisObject;


		// A rigidbody, and a sphere collider if no collider exists, are added so the object can
		// fly and hit things once released.
		throwBody = objectToThrow.GetComponent<Rigidbody> ();
		if (throwBody == null) {
			throwBody = objectToThrow.gameObject.AddComponent<Rigidbody> ();
		}

        if (objectToThrow.GetComponent<Collider>() == null) {
            objectToThrow.gameObject.AddComponent<SphereCollider>();
        }

		// The object stays kinematic while held. SetParent with false keeps its local position and
		// rotation values, so it sits at that offset from the hand.
		throwBody.isKinematic = true;
		objectToThrow.SetParent(tC.throwingHand, false);
	}

	public override float Blockedness {
		get {
			return 0;
		}
	}

    protected override float stateFadeInTime
    {
        get
        {
			return 3f;
        }
    }

    public override void UpdateA(bool isUserControllable){
        base.UpdateA(isUserControllable);

		// process swiping mouse
		float touchDeltaY = touchOrigin.y - Input.mousePosition.y;
		float touchDeltaX = touchOrigin.x - Input.mousePosition.x;

		if (Input.GetMouseButtonDown(0)) {
			this.touchOrigin = Input.mousePosition;

			this.lookAngleOrigin = this.tCon.transform.eulerAngles.y;

			if (!this.objectIsThrown && this.windupAudio != null) {
				sC.AudioPlayerInstance.Play2DAudio(this.windupAudio, 1f);
			}
		}

		if (Input.GetMouseButton(0) && !this.objectIsThrown) {

			// convert screen movement deltaY to arm rotation (screen up -> arm extends upwards)
			float armAngleFactor = this.tCon.tSettings.throwMaxArmAngle / (Screen.height / 2);
			// Example: with a screen height of 1000 and throwMaxArmAngle 90, the arm moves 0.18
			// degrees per pixel. A 250-pixel downward drag gives -45, drags past 500 pixels stop
			// at -90, and upward drags give 0.
			float currentArmAngle = armAngleFactor * Mathf.Clamp (-touchDeltaY, -Screen.height / 2, 0);

			this.tCon.throwingArm.localEulerAngles = new Vector3 (currentArmAngle, 0, 0);

			// convert screen movement deltaX to cahr rotation (screen right -> character turns right)
			float lookAngleFactor = this.tCon.tSettings.turnMaxAimAngle / Screen.width;
			// Example: turnMaxAimAngle 60 on a 1200-pixel-wide screen gives 0.05 degrees per
			// pixel, so a 300-pixel drag adds 15 degrees to the yaw recorded at press. This turn
			// is not clamped.
			float currentLookAngle = lookAngleFactor * touchDeltaX;

			this.tCon.transform.localEulerAngles = new Vector3 (this.tCon.transform.localEulerAngles.x, currentLookAngle + this.lookAngleOrigin, this.tCon.transform.localEulerAngles.z);
		}

		// The release only throws after a large enough downward drag; on a 1080-pixel screen it
		// must exceed 72 pixels.
		if (Input.GetMouseButtonUp(0) && !this.objectIsThrown && touchDeltaY > Screen.height / 15) {
			Throw ();
		}
    }

	public override void UpdateB(bool isUserControllable){
		base.UpdateB (isUserControllable);

		if (this.objectIsThrown && Time.time > this.throwTimeSTamp + this.inAirTime) {
			EnterStandingState ();
		}
	}


	public override void AfterEnterState (ControlState previousState) {
        
		this.tCon.tAnimator.PlayWELVANIXAnimation (this.tCon.tAnimator.startAnimation, 0f, null, true, PlayMode.StopSameLayer);

		// activate throwing arm and deactivate shoulder animation
		this.tCon.tAnimator.StopAnimatingTransform (this.tCon.tAnimator.startAnimation.name, this.tCon.tAnimator.shoulderRightBone);
		// A zero scale hides the left shoulder while the throwing arm is shown.
		this.tCon.tAnimator.shoulderLeftBone.localScale = Vector3.zero;
		this.tCon.throwingArm.localRotation = Quaternion.identity;
		this.tCon.throwingArm.gameObject.SetActive (true);

		// don't let the animator override our throwing pose
		this.tCon.tAnimator.PlayWELVANIXAnimation (this.tCon.tAnimator.startAnimation, 0f, null, true, PlayMode.StopSameLayer);
		this.tCon.tAnimator.enabled = false;
        
	}

	public override void AfterExitState (ControlState nextState) {
		this.tCon.tAnimator.enabled = true;
		// This runs on every exit, so the object is destroyed whether or not it was thrown.
		this.CancelThrowing ();
	}


	private void Throw(){

		this.objectToThrow.SetParent(null);


		if(this.throwAudio != null)
			sC.AudioPlayerInstance.Play2DAudio(this.throwAudio, 1f);

		this.throwBody.isKinematic = false;
		// The downward drag in pixels scales the launch. For example, throwMaxVelocity 20 on a
		// 1000-pixel screen gives 0.04 per pixel, and a 200-pixel drag gives 8 along forward plus
		// up, a length of about 11.3. Anything above 20 is scaled back to 20.
		float dragInPercent = this.touchOrigin.y - Input.mousePosition.y;
		float throwMaxVelocityFactor = this.tCon.tSettings.throwMaxVelocity / (Screen.height / 2);

		Vector3 throwDirection = this.tCon.transform.forward + this.tCon.transform.up;
		Vector3 force = throwDirection * (throwMaxVelocityFactor * dragInPercent);
		if (force.magnitude > this.tCon.tSettings.throwMaxVelocity) {
			force = force.normalized * this.tCon.tSettings.throwMaxVelocity;
		}

		// VelocityChange applies the vector directly as a velocity change, regardless of the
		// body's mass.
		this.throwBody.AddForce (force, ForceMode.VelocityChange);
		// Continuous collision detection keeps the fast object from skipping through thin
		// colliders; CancelThrowing sets it back to discrete.
		this.throwBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		this.objectIsThrown = true;

		this.throwTimeSTamp = Time.time;

		ThrownObject to = this.objectToThrow.gameObject.AddComponent<ThrownObject> ();
		// The ThrownObject's callback and the timeout in UpdateB both lead to EnterStandingState.
		to.RegisterCollisionCallback(this.EnterStandingState);

		// reset arms
		this.tCon.throwingArm.localEulerAngles = new Vector3 (this.tCon.throwingArm.localEulerAngles.x, 0, 0);
		// Eases the throwing arm to a local X angle of 35 over half a second.
		iTween.RotateTo (this.tCon.throwingArm.gameObject, iTween.Hash ("x", 35f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuart));


	}

	public void CancelThrowing(){
		
		this.throwBody.collisionDetectionMode = CollisionDetectionMode.Discrete;

		// re-enable shoulder animation
		this.tCon.tAnimator.ResumeAnimatingTransform (this.tCon.tAnimator.startAnimation.name, this.tCon.tAnimator.shoulderRightBone);
		this.tCon.tAnimator.shoulderLeftBone.localScale = Vector3.one;
		this.tCon.throwingArm.gameObject.SetActive (false);

		if (this.objectToThrow != null){
			GameObject.Destroy (this.objectToThrow.gameObject);
		}
   
    }



	public void EnterStandingState(){
		// This check stops a late collision callback or the timeout from replacing a state that is
		// no longer current, and makes a second call do nothing.
		if (this.stateMachine.CurrentState == this) {
			ControlStateCreator_TStanding csc = new ControlStateCreator_TStanding(this.stateMachine, this.tCon, true);
			// Passes a point one unit behind the character, along with the standing creator's
			// CreateState as a delegate.
			ControlState_TTurnToLookAtPos cs = new ControlState_TTurnToLookAtPos(this.stateMachine, this.tCon,
				this.tCon.transform.position - this.tCon.transform.forward, csc.CreateState, true);
			stateMachine.SetCurrentState (cs);
		}
	}
}


public class ControlStateCreator_Throwing2 : ControlStateCreator<ControlState_Throw2>{

	public GameObject throwObject;

	public ControlStateCreator_Throwing2(ControlStateMachine cSM, TController tC, GameObject throwThisObject) : base(cSM, tC) {
		this.throwObject = throwThisObject;
	}

	/// <summary>
	/// Each call builds a new throw state from the stored object's transform.
	/// </summary>
	public override ControlState_Throw2 CreateState () {
		return new ControlState_Throw2(stateMachine, tCon, throwObject.transform);
	}
}
