/*
 * Rebuilds a list of clickable link boxes under a parent from LinkInfo entries, using database
 * text in the current language. Each box opens its link's text as a URL when clicked. All boxes
 * start hidden until ShowLinks shows them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class UiLink : MonoBehaviour {

	[HideInInspector]
	public List<GameObject> linkObjects = new List<GameObject>();

	public void BuildUiLink(LinkInfo[] links, Transform parent, GoogleDataSheetWithKeysHolder database)
	{
		AppMaster aM = AppMaster.Instance;
		AppSettings aS = aM.settings;
		string mLanguage = aM.Language;

		// The collectable view is reused, so the boxes of the last collectable are removed first.
		foreach (GameObject old in linkObjects)
		{
			Destroy (old);
		}
		linkObjects.Clear ();

		foreach (LinkInfo l in links)
		{
			// Links with no text for the current language get no box.
			if (database.GetData(l.linkID, mLanguage) != string.Empty)
			{
				GameObject linkBox = Instantiate(aS.uiLinkBox);
				linkObjects.Add (linkBox);
				RectTransform rectTrans = linkBox.GetComponent<RectTransform> ();
				rectTrans.SetParent (parent);
				rectTrans.localScale = Vector3.one;
				UiLinkBox uiLB = linkBox.GetComponent<UiLinkBox> ();

				// The label uses the textID entry when it has text, and otherwise shows the link
				// itself.
				if (l.textID != string.Empty && database.GetData(l.textID, mLanguage) != string.Empty)
					uiLB.text.text = database.GetData (l.textID, mLanguage);
				else
					uiLB.text.text = database.GetData (l.linkID, mLanguage);
				
				string link = database.GetData (l.linkID, mLanguage);
				// link is declared inside the loop, so each listener captures its own URL.
				uiLB.button.onClick.AddListener (() => Application.OpenURL (link));
			}
		}
		ShowLinks (false);
	}

	public void ShowLinks(bool state)
	{
		if (linkObjects != null && linkObjects.Count > 0)
		{
			foreach (GameObject go in linkObjects)
			{
				go.SetActive (state);
			}
		}
	}
}
