using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

/// <summary>
/// Click-the-target minigame: children named Kryds01, Kryds02 and so on are checkpoints, and one is
/// the target per run.
/// </summary>
public class Minigame : MonoBehaviour
{
	public GameObject background;
	public GameObject kryds;
	public GameObject tang;

	public AudioClip correctClickAudio;
	public float correctClickVolume;

	private int lastKryds;

	// status
	private WELVANIX_MiniGame_Play caller;
	private System.Action doneCallback;
	private int currentCheckpoint; // 1-indexed corresponding to the Kryds index

	/// <summary>
	/// A checkpoint past the last Kryds ends the game at once through doneCallback, while the tang
	/// and background are still set up.
	/// </summary>
	public void StartMinigame (WELVANIX_MiniGame_Play caller, System.Action doneCallback)
	{
		this.caller = caller;
		this.doneCallback = doneCallback;

		lastKryds = GetLastKryds();

		// Get current state of progress or create a new one
		if (caller.storeProgressInVariable.IsNone) {
			// Non-recoverable minigame, always starts at the beginning
			currentCheckpoint = 1;
		} else {
			// Recoverable minigame
			currentCheckpoint = caller.storeProgressInVariable.Value;
		}


		/* Check for progress impossibility due to missing locations:

		   This only means that if the progress checkpoint isn't set 
		   properly and it reaches the end (beyond the last Kryds), then
		   the minigame become impossible to win. A simple check to detect
		   this state and warn the user so that we can correct the error.

		   Example:
		   	 Last kryds = 7
		   	 Progress checkpoint: 8
		*/
		if (currentCheckpoint > lastKryds) {
			// We SHOULD exit properly after the minigame (pressing back)
			Debug.LogError(
				"Unable to play minigame because LastKryds is Kryds" + lastKryds.ToString("D2") +
				" and we are at checkpoint " + currentCheckpoint +
				". To fix, please make some more Kryds (and update the " + GetType() + ".LastKryds constant)!",
				gameObject
			);
			// Called synchronously, so the caller's done handling runs before StartMinigame
			// returns.
			doneCallback();
		} else {
			// Show all kryds before the current checkpoint
			ShowKryds(show: true, target: false, first: 1, last: currentCheckpoint - 1);

			// Show the target Kryd
			ShowKryds(show: false, target: true, first: currentCheckpoint, last: currentCheckpoint);

			// Hide all kryds after the target
			ShowKryds(show: false, target: false, first: currentCheckpoint + 1, last: lastKryds);

		}

		// Setup the tang
		var tangActor = tang.GetComponent<MinigameTang>();
		tangActor.tangTexture = caller.tangTexture.Value as Texture2D;

		// Setup the background image
		background.GetComponent<Renderer>().material.mainTexture = caller.backgroundTexture.Value as Texture2D;
	}

	/// <summary>
	/// Stops at the first missing child, so any later indices in the range are left untouched.
	/// </summary>
	private void ShowKryds(bool show, bool target, int first, int last)
	{
		// For each Krds index, look up the GameObject and setup both renderer (for visibility)
		// and MinigameKryds (for interaction) attributes if the Kryds exist.
		for (int i = first; i <= last; i++) {
			var name = "Kryds" + i.ToString("D2");
			var krydsTransform = kryds.transform.Find(name);
			if (krydsTransform != null) {
				krydsTransform.GetComponent<Renderer>().enabled = show;

				var old = krydsTransform.GetComponent<MinigameKryds>();
				old.isTarget = target;
				old.targetClickedCallback = TargetClicked;

				// Apply new textures
				old.clickHereTexture = caller.clickHereTexture.Value as Texture2D;
				old.clickedTexture = caller.clickedTexture.Value as Texture2D;

				// Players must know beforehand that they have to save something
				if (target) {
					// Redundant with show when show is true; it makes the target visible even
					// though show is false for it.
					old.GetComponent<Renderer>().enabled = true;
				}
			} else {
				Debug.LogWarning("Unable to find child named " + name + " - aborting");
				return;
			}
		}
	}

	// Count Kryds starting from 1 until there is a gap
	private int GetLastKryds()
	{
		int i = 1;
		Transform t = null;
		do {
			var name = "Kryds" + i.ToString("D2");
			t = kryds.transform.Find(name);
			i++;
		} while (t != null);
		return i - 2;
	}

	private void TargetClicked()
	{
		// Play successful click sound (hardcoded except volume)
		if (correctClickAudio != null) {
			SceneController.Instance.AudioPlayerInstance.Play2DAudio(correctClickAudio, correctClickVolume);
		}
		StartCoroutine(DelayDoneCallback());
	}

	/// <summary>
	/// The waiting time comes from the FSM action; progress is written only after the delay, so
	/// leaving early keeps the old checkpoint.
	/// </summary>
	private IEnumerator DelayDoneCallback()
	{
		yield return new WaitForSeconds(caller.secondsToWaitWhenDone.Value);

		// Store progress
		if (!caller.storeProgressInVariable.IsNone) {
			// Stores the checkpoint after the one that was played, so the next run moves on.
			caller.storeProgressInVariable.Value = currentCheckpoint + 1;
		}

		doneCallback ();
	}
}
