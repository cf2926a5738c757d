/*
 * Wires up to three optional credit buttons so that each one opens a URL looked up by ID in a
 * localized text database. Start picks the dialogue or menu database from the enum field and reads
 * the current language. Each click listener then fetches the link for its own ID in that language.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsLinks : MonoBehaviour {

	public Button WebButton;
	public Button TwitterButton;
	public Button FacebookButton;

	public string WebsiteID;
	public string TwitterID;
	public string FacebookID;

	public enum TextDatabaseType
	{
		MENU,
		DIALOGUE
	}
	public TextDatabaseType textDatabaseType = TextDatabaseType.DIALOGUE;

	// Use this for initialization
	void Start () {
		GoogleDataSheetWithKeysHolder textDataBase = null;
		switch (textDatabaseType)
		{
			case TextDatabaseType.DIALOGUE:
				textDataBase = SceneController.Instance.dialogueTextDataBase;
				break;
			case TextDatabaseType.MENU:
				textDataBase = AppMaster.Instance.settings.menuTextDatabase;
				break;
		}

		// The language is captured once, so switching language after Start does not change which
		// localized link a click opens.
		var currentLanguage = AppMaster.Instance.Language;

		// subscribe to button click
		if (WebButton != null)
		{
			WebButton.onClick.AddListener(() => {
				Application.OpenURL( textDataBase.GetData( WebsiteID, currentLanguage ) );
			});
		}
		
		if (TwitterButton != null)
		{
			TwitterButton.onClick.AddListener(() => {
				Application.OpenURL( textDataBase.GetData( TwitterID, currentLanguage ) );
			});
		}

		if (FacebookButton != null)
		{
			FacebookButton.onClick.AddListener(() => {
				Application.OpenURL( textDataBase.GetData( FacebookID, currentLanguage ) );
			});
		}
	}
}
