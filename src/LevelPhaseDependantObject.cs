/*
 * Base for components that run only in the level phases picked in a bit mask, checked again
 * whenever the scene controller reports a phase change.
 */
using UnityEngine;

// level phase specific mask class
public class EnumFlagsAttribute : PropertyAttribute {
	public EnumFlagsAttribute() {
	}
}

public abstract class LevelPhaseDependantObject : MonoBehaviour {

	[SerializeField][EnumFlagsAttribute]
	public LevelPhase activePhasesMask = (LevelPhase)0x7FFFFFFF;
	// full mask = 2147483647

	private bool lastEnabled = false;
	public bool LastEnabled { get {return lastEnabled; } }

	protected abstract void Setup();
	protected abstract void CleanUp();

	private void AdatToPhase() {
		// Phase n passes when bit n of the mask is set; the default mask covers bits 0 to 30.
		bool currentlyValidPhase = ((1 << ((int)SceneController.Instance.CurrentLevelPhase)) & (int)activePhasesMask) != 0;

		// Setup runs only on the switch into a valid phase, but CleanUp runs on every invalid
		// check, even when already cleaned up.
		if (currentlyValidPhase) {
			if (!lastEnabled) {
				Setup();
				lastEnabled = true;
			}
		} else {
			CleanUp();
			lastEnabled = false;
		}
	}

	protected virtual void Start() {
		AdatToPhase();
		SceneController.Instance.RegisterLevelPhaseChangedListener(AdatToPhase);
	}
}
