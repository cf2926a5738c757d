/*
 * On Android, shows a localized permission panel until a stored flag records that
 * read-external-storage access was granted, and only then activates the scene loader; on other
 * platforms the loader is activated at once. AskForPermission hides the panel and requests the
 * permission, and PermissionCallback either saves the flag and starts loading or shows the panel
 * again.
 */
using UnityEngine;
using Plugins.Android.PermissionPlease;
using UnityEngine.UI;

public class AndroidPermissionChecker : MonoBehaviour {


	public SceneLoader autoSceneLoader;

	public GameObject permissionInfoObject;
	public Text mainMessage;
	public Text followUpMessage;

	public Text permitText;
	public Text cancelText;

	// Danish
	public string message1DA;
	public string message2DA;
	// English
	public string message1EN;
	public string message2EN;


	/// <summary>
	/// Key under which the grant is kept in FileBasedPrefs, so later launches skip the panel.
	/// </summary>
	const string ANDROID_PERMISSION_GRANTED = "ANDROID_PERMISSION_GRANTED";


	void Start()
	{
		if (PlatformInfo.ActivePlatform == PlatformInfo.Platform.Android) {

			// Bool value is set to false by default
			if ( FileBasedPrefs.GetBool(ANDROID_PERMISSION_GRANTED, false) == false) {
				ShowPermissionInfo(true);
			}
			else {
				ShowPermissionInfo(false);
				autoSceneLoader.gameObject.SetActive(true);
			}
		} else {
			ShowPermissionInfo(false);
			autoSceneLoader.gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// Texts are filled in even when the panel is being hidden; any language code other than "DK"
	/// gets the English texts.
	/// </summary>
	void ShowPermissionInfo( bool show) {
		if ( AppProgressionManager.GetLanguage() == "DK") {
			mainMessage.text = message1DA;
			followUpMessage.text = message2DA;

			permitText.text = "Tillad";
			cancelText.text = "Afbryd";
		}
		else {
			mainMessage.text = message1EN;
			followUpMessage.text = message2EN;

			permitText.text = "Permit";
			cancelText.text = "Cancel";
		}

		permissionInfoObject.SetActive( show );
	}

	public void AskForPermission()
	{	
		ShowPermissionInfo(false);
		PermissionPlease.GrantPermission( PermissionPlease.AndroidPermission.READ_EXTERNAL_STORAGE, PermissionCallback, false);
	}

	public void QuitApp()
	{
		Application.Quit(); 
	}

	public void PermissionCallback( bool permissionGranted) {
		if ( permissionGranted) {
			autoSceneLoader.gameObject.SetActive(true);
			FileBasedPrefs.SetBool(ANDROID_PERMISSION_GRANTED, true);
			// Saved right away so the next Start reads true and goes straight to the loader.
			FileBasedPrefs.ManualySave();
		}
		else {
			ShowPermissionInfo(true);
			// On denial the panel returns with the follow-up message turned on.
			followUpMessage.enabled = true;
		}
	}

	void Update () {
		// The Cancel input quits from any state, including while the panel is shown.
		if (Input.GetButtonDown("Cancel")) {
			QuitApp();
		}
	}
}
