using System;
using UnityEngine;

/// <summary>
/// The in-game debug menu of a scene, made by its SceneController. ToggleDrawDebug (the secret
/// hold button, the settings page) shows or hides it. While it shows it draws the three quick-log
/// slots that WELVANIXDebug.QuickLog1..3 fill, the log console below them and the tweak sliders
/// of T's and the camera's settings.
/// </summary>
public class DebugMenu : MonoBehaviour {
	private const int QUICK_LOG_SLOTS = 3;
	private const float QUICK_LOG_HEIGHT = 50f;
	private const float MARGIN = 20f;

	private bool showingDebug = false;
	private bool slidersAdded = false;

	private string[] quickLogMessages = new string[QUICK_LOG_SLOTS];
	private Action[] quickLogActions = new Action[QUICK_LOG_SLOTS];

	private DebugConsole console;
	private WELVANIXTweakSliders tweakSliders;

	public bool ShowingDebug {
		get { return showingDebug; }
	}

	void Awake() {
		// The console listens to the log from here on, so it also holds what came before the menu
		// was first opened.
		console = new DebugConsole();
		tweakSliders = new WELVANIXTweakSliders();
	}

	/// <summary>
	/// The sliders are added the first time the menu opens, when the scene's player and camera
	/// are set up.
	/// </summary>
	public void ToggleDrawDebug() {
		showingDebug = !showingDebug;

		if (showingDebug && !slidersAdded) {
			SceneController sC = SceneController.Instance;
			if (sC.tController != null && sC.tController.tSettings != null) {
				tweakSliders.AddAllAttributedVars(sC.tController.tSettings);
			}
			if (sC.camControl != null && sC.camControl.camSettings != null) {
				tweakSliders.AddAllAttributedVars(sC.camControl.camSettings);
			}
			slidersAdded = true;
		}
	}

	/// <summary>
	/// Fills quick-log slot 1, 2 or 3. With an action the slot becomes a button that runs it.
	/// </summary>
	public void setQLog(int slot, string message, Action action) {
		quickLogMessages[slot - 1] = message;
		quickLogActions[slot - 1] = action;
	}

	void OnGUI() {
		if (!showingDebug) {
			return;
		}

		AppMaster.Instance.PrepareOnGUI();

		for (int i = 0; i < QUICK_LOG_SLOTS; i++) {
			Rect slotRect = new Rect(MARGIN, MARGIN + i * QUICK_LOG_HEIGHT, 1200f, QUICK_LOG_HEIGHT - 10f);
			string text = "Q" + (i + 1) + ": " + quickLogMessages[i];
			if (quickLogActions[i] != null) {
				if (ManagedGUI.Button(slotRect, text, true)) {
					quickLogActions[i]();
				}
			} else {
				ManagedGUI.Label(slotRect, text, true);
			}
		}

		console.Draw(MARGIN + QUICK_LOG_SLOTS * QUICK_LOG_HEIGHT);
		tweakSliders.ForwardOnGUI();

		AppMaster.Instance.CleanUpAfterGUI();
	}
}
