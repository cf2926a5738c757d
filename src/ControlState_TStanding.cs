/*
 * Defines the T character's standing state and two short turning states, which hand control back
 * and forth through the state machine. Standing makes the rigidbody kinematic, starts unfolding
 * and can yaw toward the camera. Each frame it handles a jump, a click on the T that switches to
 * rolling, or, after an idle spell while facing away, a turn state. The turn states fold, re-aim
 * once the fold time has passed, and switch on when the unfold completes. The look-at turn builds
 * its follow-up through a creator delegate, so the same turn can end in any state.
 */
using UnityEngine;

public class ControlState_TStanding : ControlState {
	float lastTouchTime;
	bool turnTofaceCamera = true;

	public ControlState_TStanding( ControlStateMachine cSM, TController tC, bool faceCamera = true) : base ( cSM, tC) {
		// Right now, put this at the top, to reduce jitter
		lastTouchTime = Time.time;
		
		turnTofaceCamera = faceCamera;
		SceneController sC = SceneController.Instance;
		
		// Kinematic so that physics forces stop moving the body while it stands.
		tCon.MyRigidBody.isKinematic = true;
		tCon.StartUnfolding();
		if(faceCamera){
			// Turn him back towards the camera
			
			Vector3 towardsCamVector = sC.camControl.camTransMaxDistance.position;
			
			// but only in the horizontal sense, for now
			towardsCamVector.y = tCon.transform.position.y;
			// The target's height was set to the T's own, so LookAt changes only the yaw and the T
			// stays upright.
			tCon.transform.LookAt(towardsCamVector, Vector3.up);
		}else{
			// keep the rotation up vector
			tC.transform.localRotation = Quaternion.Euler(0, tC.transform.localRotation.eulerAngles.y, tC.transform.localRotation.eulerAngles.z);
		}
		
		// Bring the camera back towards a centered pos, too
		sC.camControl.RequestEnsureVisibilityHorizontal();
	}

	public override float Blockedness {
		get{return 0;}
	}

	protected override float stateFadeInTime {
		get {return 0;}
	}

	public bool TurnToFaceCamera{
		get{return turnTofaceCamera;}
	}
	
	/// <summary>
	/// The else-if chain gives a jump priority over a roll in the same frame, and the auto-turn
	/// runs only when neither fires.
	/// </summary>
	public override void UpdateA(bool isUserControllable){
		base.UpdateA(isUserControllable);

		if(Input.GetMouseButton(0) || Input.GetMouseButton(1)){
			// Holding either mouse button keeps refreshing this time, which postpones the
			// auto-turn. For example, the last hold at t=10 allows a turn from t=11.5 on.
			lastTouchTime = Time.time;
		}
		
		
		if(Input.GetKeyDown(KeyCode.Space) && isUserControllable){
			tCon.KeyboardJump();

		} else if(isUserControllable && Input.GetMouseButtonDown(0) && CheckForTouchDownOnT(false)){
			ControlState_TRolling newState = new ControlState_TRollingNoFlick( stateMachine, tCon);
			stateMachine.SetCurrentState( newState);

		} else if(turnTofaceCamera && Time.time - lastTouchTime > 1.5f && Vector3.Angle(tCon.transform.forward, 
				 - (SceneController.Instance.camControl.transform.forward)) > 60 ){

			// After a certain amount of delay,
			// Turn to face the camera.
			// but only if the T isn't looking the same way as the camera...
			
			ControlStateCreator_TStanding newState = new ControlStateCreator_TStanding( stateMachine, tCon, true);

			// The turn gets the creator's CreateState as its follow-up, so a fresh standing state
			// that faces the camera is built only when the turn finishes.
			stateMachine.SetCurrentState( new ControlState_TTurnToLookAtPos( stateMachine, tCon, SceneController.Instance.ActiveCamera.transform.position, 
			                                                                 newState.CreateState, true));
		}
	}

	public bool PcCanRoll(){
		// True only when the pointer is not over a UI element, interaction is not blocked and no
		// speech bubble was clicked this frame.
		return !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && !SceneController.Instance.InteractiveObjectManagerInstance.InteractionBlocked 
				&& !AppMaster.Instance.SpeechBubbleClickedThisFrame;
	}

	public override void AfterEnterState(ControlState previousState){
		SceneController sc = SceneController.Instance;
		// Shows the glasses to match the menu's GlassesOn setting, but only when both the menu and
		// the glasses exist.
		if(sc.uiMenu != null && tCon.glasses != null){
			Renderer mr = tCon.glasses.GetComponent<Renderer>();
			mr.enabled = sc.uiMenu.GlassesLogic.GlassesOn;

		}
	}

	/// <summary>
	/// Checks glasses for null, like AfterEnterState.
	/// </summary>
	public override void AfterExitState(ControlState nextState){
		// On exit the glasses are hidden whatever the menu says.
		if(tCon.glasses != null){
			Renderer mr = tCon.glasses.GetComponent<Renderer>();
			mr.enabled = false;
		}
		
	}
}

/// <summary>
/// Keeps the machine, the controller and the facing flag, so a standing state can be built later
/// through a delegate.
/// </summary>
public class ControlStateCreator_TStanding : ControlStateCreator<ControlState_TStanding>{
	bool turnToFaceCam = true;
	
	public ControlStateCreator_TStanding( ControlStateMachine cSM, TController tC, bool turnToFaceCam = true) : base ( cSM, tC) {
		this.turnToFaceCam = turnToFaceCam;
	}

	public override ControlState_TStanding CreateState(){
		return new ControlState_TStanding( stateMachine, tCon, turnToFaceCam);
	}
}


/// <summary>
/// Folds on creation, then re-aims at the camera and unfolds after foldTime, and finally hands over
/// to a standing state that faces the camera.
/// </summary>
public class ControlState_TTurnToFaceCam : ControlState {
	float startTime;
	float foldTime = 0.13f;
	bool pastReface = false;
	
	public ControlState_TTurnToFaceCam( ControlStateMachine cSM, TController tC) : base ( cSM, tC) {
		startTime = Time.time;
		tCon.StartFolding();
	}

	public override float Blockedness {
		get{return 0;}
	}

	protected override float stateFadeInTime {
		get {return 0;}
	}
	
	public override void UpdateA(bool isUserControllable){
		
		// pastReface makes the re-aim and unfold run only once.
		if(Time.time > startTime + foldTime && !pastReface){
			// Reface the camera
			pastReface = true;
			tCon.StartUnfolding();
			
			Vector3 towardsCamVector = SceneController.Instance.camControl.camTransMaxDistance.position;
			
			// but only in the horizontal sense, for now
			towardsCamVector.y = tCon.transform.position.y;
			tCon.transform.LookAt(towardsCamVector, Vector3.up);
			
		}
		
		// The check waits for pastReface, so the switch happens at the end of the unfold that
		// follows the re-aim.
		if(pastReface && tCon.FoldLevel <= 0){
			
			stateMachine.SetCurrentState( new ControlState_TStanding( stateMachine, tCon, true));
		}
	}
}


public class ControlState_TTurnToLookAtPos : ControlState_WithDuration {
	float startTime;
	float foldTime = 0.13f;
	bool pastReface = false;
	bool lookLeft = true;
	Vector3 lookAtPos = Vector3.zero;
	
	public ControlState_TTurnToLookAtPos( ControlStateMachine cSM, TController tC, Vector3 lookAtThisPos, ControlStateCreateMethod cSCM, bool lookleft = true) : base ( cSM, tC, cSCM) {
		startTime = Time.time;
		// Flattening the target to the T's height keeps the later LookAt to a yaw only.
		lookAtThisPos.y = tCon.transform.position.y;
		lookAtPos = lookAtThisPos;
		lookLeft = lookleft;
		
		// The folded mesh is mirrored on z according to the current facing before folding starts.
		if(!tCon.LookingLeft){
			tCon.foldedMeshRenderer.transform.localScale = new Vector3(1, 1, 1);
		}else{
			tCon.foldedMeshRenderer.transform.localScale = new Vector3(1, 1, -1);
		}
		
		tCon.StartFolding();
	}

	public override float Blockedness {
		get{return 0;}
	}

	protected override float stateFadeInTime {
		get {return 0;}
	}

	bool swapLookDirection{
		// True when the requested side differs from the T's current LookingLeft. For example,
		// lookLeft true with LookingLeft false swaps.
		get{return !(lookLeft == tCon.LookingLeft);}
	}
	
	public override void UpdateA(bool isUserControllable){
		
		if(Time.time > startTime + foldTime && !pastReface){
			// Reface the camera
			pastReface = true;
			tCon.StartUnfolding();
			
			tCon.transform.LookAt(lookAtPos, Vector3.up);
			
			// On a swap the animator and the folded mesh are mirrored on x to show the other side.
			if(swapLookDirection){
				if(lookLeft){
					tCon.tAnimator.transform.localScale = new Vector3(-1, 1, 1);
					tCon.foldedMeshRenderer.transform.localScale = new Vector3(-1, 1, 1);
				}else{
					tCon.tAnimator.transform.localScale = new Vector3(1, 1, 1);
					tCon.foldedMeshRenderer.transform.localScale = new Vector3(-1, 1, -1);
				}
			}
		}
		
		// After the unfold, the folded mesh's z scale is set for the new side before moving on.
		if(pastReface && tCon.FoldLevel <= 0){
			
			if(lookLeft){
				tCon.foldedMeshRenderer.transform.localScale = new Vector3(1, 1, -1);
			}else{
				tCon.foldedMeshRenderer.transform.localScale = new Vector3(1, 1, 1);
			}
			
			
			ProgressToNextState();
		}
	}
}

public abstract class ControlState_WithDuration : ControlState {
	// This should be the delegate for creating a new state
	ControlStateCreateMethod doneDelegate;
	
	public ControlState_WithDuration( ControlStateMachine cSM, TController tC, ControlStateCreateMethod successiveStateDelegate) : base ( cSM, tC) {
		doneDelegate = successiveStateDelegate;
	}
	
	/// <summary>
	/// Each call invokes the delegate, so a new state object is created and made current.
	/// </summary>
	protected void ProgressToNextState(){
		stateMachine.SetCurrentState(doneDelegate());
	}
}
