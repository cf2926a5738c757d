using UnityEngine;
using UnityEngine.UI;

public class UiView_Menu_Profiles : UiView {
	public Text title;
	public Text titleLanguage;

	protected override void OnBuildView() {
		BuildMenuProfiles();
	}
	//Build up the profiles ui view using google doc the values
	public void BuildMenuProfiles() {
		var gsh = AppMaster.Instance.settings.menuTextDatabase;
		var lang = AppMaster.Instance.Language;
	}
	//Closes and destroys the profiles view
	protected override void OnCloseView() {
		SceneController.Instance.uiMenu.settingsView = null;
		Destroy(gameObject);
	}
}
