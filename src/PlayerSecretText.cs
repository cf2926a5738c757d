/*
 * Fills a Text, or else a TextMesh, on the same object with a localized name-and-secret card. The
 * card comes either from the current profile or from the menu text database by nameID and
 * secretID. The component registers with the scene controller on Start, fills the text once, and
 * unregisters on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
public class PlayerSecretText : MonoBehaviour {
	[Tooltip("If true it will ignore ID's and get data from the active profile")]
	public bool player;
	public string nameID;
	public string secretID;

	[Tooltip("The gameObject that will be disabled if the nameID returns null or empty")]
	public GameObject parent;
	Text textElement;
	TextMesh textMeshElement;
	SceneController sC;
	AppMaster aM;
	GoogleDataSheetWithKeysHolder menuDataBase;
	
	void Start () {
		sC = SceneController.Instance;
		aM = AppMaster.Instance;
		menuDataBase = aM.settings.menuTextDatabase;
		sC.RegisterPlayerSecretText(this);
		textElement = GetComponent<Text>();
		textMeshElement = GetComponent<TextMesh>();
		SetText();
	}
	public void SetText() {
		AppProgressionManager.ProfileView currentProfile = AppProgressionManager.GetProfileViewFor(AppProgressionManager.CurrentProfileIndex);
		string name;
		if (player) {
			name = menuDataBase.GetData("PlayerSecret_Name", aM.Language)+"\n"+currentProfile.displayName+"\n\n"+menuDataBase.GetData("PlayerSecret_Secret", aM.Language)+"\n"+currentProfile.secret;
		}
		else {
			string nameFromID = menuDataBase.GetData(nameID, aM.Language);
            // An empty or missing name hides the parent object and leaves the text untouched.
            if (string.IsNullOrEmpty(nameFromID)) {
                parent.SetActive(false);
                return;
            }
			name = menuDataBase.GetData("PlayerSecret_Name", aM.Language)+"\n"+nameFromID+"\n\n"+menuDataBase.GetData("PlayerSecret_Secret", aM.Language)+"\n"+menuDataBase.GetData(secretID, aM.Language);
		}
		// When both components exist, only the Text is written.
		if (textElement != null)
			textElement.text = name;
		else if (textMeshElement != null)
			textMeshElement.text = name;
	}
	void OnDestroy () {
		if (sC != null)
			sC.UnregisterPlayerSecretText(this);
	}
}
