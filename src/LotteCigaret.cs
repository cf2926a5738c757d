using UnityEngine;

/// <summary>
/// Turns the assigned cigarette object on or off, and on at Awake.
/// </summary>
public class LotteCigaret : MonoBehaviour {

	public GameObject cigaret;

	void Awake() {
		cigaret.SetActive(true);
	}

	public void StartSmoking() {
		cigaret.SetActive(true);
	}

	public void StopSmoking() {
		cigaret.SetActive(false);
	}
}
