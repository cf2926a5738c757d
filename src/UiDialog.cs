using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// Ui dialog.
/// This gives the UiDialogAudioPlayer a reference to the PlayMaker FSM that has the text and audio.
/// It also adds the UiDialogAudio script to the object to manage the audio. This is used with the
/// main hints.
/// </summary>
public class UiDialog : MonoBehaviour
{	
	// PlayerMakerFSM for the dialog
    [Tooltip("The PlayerMakerFSM for the dialog")]
	public PlayMakerFSM					playMakerFSM;
	private WELVANIX_Character_PuppetState_Set	cPS;

	public WELVANIX_Character_PuppetState_Set	CPS
	{
		get { return cPS; }
	}

	// Get the playMakerFSM events (WELVANIX_Character_PuppetState_Set) required for the events
	public void Build ()
	{
		// Hint state
		FsmState hintState = playMakerFSM.Fsm.GetState("Hint");
		
		if (hintState != null)
		{
			foreach (FsmStateAction stateAction in hintState.Actions)
			{
				if (stateAction is WELVANIX_Character_PuppetState_Set)
				{
					cPS = stateAction as WELVANIX_Character_PuppetState_Set;
					break;
				}
			}
		}
	}

	// Call a dialog to start on the PlayMakerFSM and provide specific text
	public void StartDialog (string textID)
	{
		CPS.textID = textID;
		playMakerFSM.SendEvent("ACTIVE");
	}
}
