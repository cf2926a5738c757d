/*
 * Runs the credits screen. A button loads the credits scene, and redactions are redone when the
 * language changed while the view was inactive. An optional coroutine waits initialWaitTime in
 * unscaled time, then keeps pushing the scroll view down until it reaches the bottom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiView_Menu_Credits : UiView {
	public bool autoScroll;
	public float initialWaitTime;
	public float scrollSpeed;
	public ScrollRect sRect;
	public Button loadCharlineup;

	private bool bottomReaced;
	private Coroutine coroutine;
	private List<RedactAll> redactAlls = new List<RedactAll>();
	private string language;

	private void Awake() {
		redactAlls.AddRange(GetComponentsInChildren<RedactAll>(true));
		language = AppMaster.Instance.Language;
	}
	protected override void OnBuildView() {
		BuildMenuCredits();
	}
	//Build up the credits ui 
	public void BuildMenuCredits() {
		if (loadCharlineup != null) {
			loadCharlineup.onClick.AddListener(delegate() {
				AppMaster.Instance.LoadScene("70_0_Credits");
			});
		}
	}
	//Resets redactions on language change and auto scroll if autoscroll is set
	private void OnEnable() {
		// language is null only before Awake; comparing it with the stored value means redactions
		// are reset only after a real language change, not on every enable.
		if (language != null && language != AppMaster.Instance.Language) {
			language = AppMaster.Instance.Language;
			foreach (RedactAll ra in redactAlls) {
				ra.ResetRedaction();
				ra.DoStart();
			}
		}
		if (autoScroll && isActiveAndEnabled) {
			coroutine = StartCoroutine(AutoScroll());
		}
	}
	//Stops scrolling if active
	private void OnDisable() {
		if (coroutine != null) {
			StopCoroutine(coroutine);
		}
	}
	//Slowly scrolls down the credits
	private IEnumerator AutoScroll() {
		float waitCounter = 0.0f;
		while (waitCounter < initialWaitTime) {
			// Unscaled time lets the wait run even when the time scale is zero.
			waitCounter += Time.unscaledDeltaTime;
			yield return null;
		}
		while (!bottomReaced) {
			if (autoScroll && sRect != null) {
				// A normalized position of 0 is the bottom; velocity is set every frame to keep
				// scrolling at scrollSpeed. bottomReaced is never reset, so once the bottom is
				// reached, later enables do not scroll again.
				if (sRect.verticalNormalizedPosition > 0.0f) {
					sRect.velocity = new Vector2(0, scrollSpeed);
				} else {
					bottomReaced = true;
				}
			}
			yield return null;
		}
	}
	//Stops and destroys the credits view
	protected override void OnCloseView() {
		// Stops the scroll so the coroutine does not outlive the destroyed view.
		if (coroutine != null) {
			StopCoroutine(coroutine);
		}
		SceneController.Instance.uiMenu.settingsView = null;
		Destroy(gameObject);
	}
}
