using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker.Actions;
using HutongGames.PlayMaker;



/// <summary>
/// Base class all minigames should inherit from. It has the basic minigame status structure 
/// to interact with the FSM. 
/// 
/// To get callback functionality, please write your overridden OnMiniGameStart and OnMiniGameEnd
/// methods.
/// </summary>
public abstract class MiniGameView : UiView {

	// Set to true after we receive the callback for starting a minigame
	public bool isGameRunning;

	#region Cached Fsm states
	/// <summary>
	/// Set by StartGame; DelayDoneCallback reads it, so StopGame(true) requires StartGame to have
	/// run.
	/// </summary>
	protected WELVANIX_MiniGameView_Start caller;
	System.Action fsmDoneCallback;
	System.Action fsmDoneCallbackWrong;
	#endregion

	#region GameStart callbacks
	/// <summary>
	/// Override this to handle the start of the game. It is called when the FSM starts the game.
	/// </summary>
	public abstract void OnMiniGameStart();
	#endregion

	#region GameStop callbacks
	/// <summary>
	/// Override this to handle the end of a game.
	/// This occurs after the caller's wait time once the user has won.
	/// </summary>
	public abstract void OnMiniGameEnd();
	#endregion

	// Called by the FSM
	public void StartGame(WELVANIX_MiniGameView_Start caller, System.Action fsmDoneCallback, System.Action fsmDoneCallbackWrong)
	{
		this.caller = caller;
		this.fsmDoneCallback = fsmDoneCallback;
		this.fsmDoneCallbackWrong = fsmDoneCallbackWrong;
		
		// The subclass sees isGameRunning still false inside OnMiniGameStart.
		OnMiniGameStart();
		
		isGameRunning = true;
	}
	
	// Called by the minigame when its gamestate changes
	public void StopGame(bool correct)
	{
		// A correct result stops the game and reports after a delay; a wrong one reports at once
		// and leaves the game running.
		if (correct) {
			isGameRunning = false;
			StartCoroutine(DelayDoneCallback(correct));
		} else {
			if (fsmDoneCallbackWrong != null) {
				fsmDoneCallbackWrong();
			}
		}
	}
	
	/// <summary>
	/// The FSM is notified only after OnMiniGameEnd has run.
	/// </summary>
	private IEnumerator DelayDoneCallback(bool correct)
	{
		yield return new WaitForSeconds(caller.secondsToWaitWhenDone.Value);
		
		OnMiniGameEnd();

		if (fsmDoneCallback != null) {
			fsmDoneCallback();
		}
	}
		
	public virtual string GetHint()
	{
		return ("None");
	}

}
