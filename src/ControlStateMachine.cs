using UnityEngine;
using System.Collections.Generic;


public class ControlStateMachine  {
	private ControlState currentState;
	
	HashSet<ControlStateMethod> stateChangeDelegates = new HashSet<ControlStateMethod>();
	
	
	public ControlStateMachine(){}

	public ControlState CurrentState{
		get{return currentState;}
	}
	
	/// <summary>
	/// Expects a current state; calling before SetCurrentState throws.
	/// </summary>
	public void UpdateStateMachine(bool isUnderUserControl){
		// this is expected to call an Update() once for every Unity-based Update()
		
		ControlState preUpdateState = currentState;
		
		// UpdateA may switch states; UpdateB runs only if it did not, so a new state never gets
		// UpdateB in the frame it was entered.
		currentState.UpdateA(isUnderUserControl);  	// This is the call for possibly changing the state
		if (currentState == preUpdateState) {			// only if the state didn't change...
			currentState.UpdateB(isUnderUserControl);  	// This is the call for making consequent changes i.e. accelaration
		}
	}
	
	public void FixedUpdateStateMachine(bool isUnderUserControl){
		currentState.UpdateFixed(isUnderUserControl);
	}
	
	/// <summary>
	/// The current state is swapped first, so exit and enter callbacks, and listeners, already see
	/// the new state as current.
	/// </summary>
	public void SetCurrentState(ControlState newState){
		SceneController sceneController = SceneController.Instance;
		TController tC = sceneController.tController;
		
		ControlState prevState = currentState;
		
		currentState = newState;
		
		if(prevState != null){
			prevState.AfterExitState(newState);
		}
		newState.AfterEnterState(prevState);
		

		// Listeners get null as the previous type on the first state; a HashSet keeps one entry
		// per delegate.
		foreach(ControlStateMethod csM in stateChangeDelegates){
			// Let all our subscribers know
			csM((prevState == null) ? null : prevState.GetType(), newState.GetType());
			

		}
	}


	// used to forward events to the ques pass, also to gather some info to decide
	// what next state to go to, if appropriate
	public void ForwardOnCollisionStay(Collision collisionInfo){
		// Only states that are ControlState_Collidable get collision and trigger events; others
		// ignore them.
		if(currentState is ControlState_Collidable){
			((ControlState_Collidable)currentState).OnCollisionStay(collisionInfo);
		}
	}
	
	public void ForwardOnTriggerEnter(Collider other){
		if(currentState is ControlState_Collidable){
			((ControlState_Collidable)currentState).OnTriggerEnter(other);
		}
	}
	
	public void ForwardOnTriggerExit(Collider other){
		if(currentState is ControlState_Collidable){
			((ControlState_Collidable)currentState).OnTriggerExit(other);
		}
	}
	
	public void ForwardOnTriggerStay(Collider other){
		if(currentState is ControlState_Collidable){
			((ControlState_Collidable)currentState).OnTriggerStay(other);
		}
	}
	
	
	public void RegisterStateChangeCallback(ControlStateMethod cSM){
		stateChangeDelegates.Add(cSM);
	}

}
