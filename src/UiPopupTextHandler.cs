/*
 * Shows a localized message that fades in, stays up, and fades out within the given number of
 * seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UiPopupTextHandler : MonoBehaviour {

	public Text messageText;
	private Coroutine cr;

	public void ShowPopUpText(string messageID, float time)
	{
		GoogleDataSheetWithKeysHolder database = AppMaster.Instance.settings.menuTextDatabase;
		string mLanguage = AppMaster.Instance.Language;
		messageText.text = database.GetData (messageID, mLanguage);

		// The earlier coroutine is stopped so its timer cannot hide the new message early.
		if (cr != null)
			StopCoroutine (cr);
		cr = StartCoroutine (ShowText (time));
	}

	IEnumerator ShowText(float time)
	{
		messageText.gameObject.SetActive (true);
		messageText.CrossFadeAlpha (1, 0.2f, true);
		// Fading out starts 0.2 s before the end; for example, a time of 2 waits 1.8 s.
		yield return new WaitForSeconds (time - 0.2f);
		messageText.CrossFadeAlpha (0, 0.2f, true);
		yield return new WaitForSeconds (0.2f);
		messageText.gameObject.SetActive (false);

	}
}
