/*
 * Shows a localized message popup with positive and negative buttons over an overlay of the given
 * alpha. Either button runs its action and then hides the popup. Escape does the same as the
 * negative button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UiPopupHandler : MonoBehaviour
{
	public Text messageText;
	public Button positiveButton;
	public Button negativeButton;
	public Text positiveText;
	public Text negativeText;

	public Image overlay;

	private Action lastNegativeAction;

	public void ShowPopUp(string messageID, Action positiveAction, Action negativeAction, string positiveStringID, string negativeStringID, float overlayAlpha)
	{
		GoogleDataSheetWithKeysHolder database = AppMaster.Instance.settings.menuTextDatabase;
		string mLanguage = AppMaster.Instance.Language;
		//Text
		messageText.text = database.GetData (messageID, mLanguage);
		positiveText.text = database.GetData (positiveStringID, mLanguage);
		negativeText.text = database.GetData (negativeStringID, mLanguage);
		//overlay
		overlay.color = new Color (overlay.color.r, overlay.color.g, overlay.color.b, overlayAlpha);

		lastNegativeAction = negativeAction;

		// Old listeners are removed first, so actions from an earlier popup do not fire as well.
		positiveButton.onClick.RemoveAllListeners();
		positiveButton.onClick.AddListener (() =>
			{
				if (positiveAction != null)
					positiveAction();
				gameObject.SetActive(false);
			});
		negativeButton.onClick.RemoveAllListeners();
		negativeButton.onClick.AddListener (() =>
			{
				if(negativeAction != null)
					negativeAction();
				gameObject.SetActive(false);
			});

		// With no negative action, only the positive button is shown.
		negativeButton.gameObject.SetActive (negativeAction != null);
		gameObject.SetActive (true);
	}

	public void Update()
	{
		// Update runs only while the popup is active, so Escape acts only while it is shown and
		// runs the last negative action, if any.
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if(lastNegativeAction != null)
				lastNegativeAction();
			gameObject.SetActive(false);
		}
	}
}
