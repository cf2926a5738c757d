using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The compass on the HUD: shows the map quadrant T is in (e.g. "B 3"), after a label from the
/// menu text database in the current language. The menu bar moves it in and out with its buttons.
/// </summary>
public class UiCompass : MonoBehaviour {
	public Text quadrantText;
	[Tooltip("Menu text key of the label shown before the quadrant; empty shows the quadrant alone")]
	public string labelTextID = string.Empty;

	private string quadrantName = string.Empty;

	public void SetQuadrantText(string quadrantName) {
		this.quadrantName = quadrantName;
		UpdateLanguage();
	}

	/// <summary>
	/// With a menu bar the compass slides in or out at its anchor like the menu buttons; without
	/// one it is just switched on or off.
	/// </summary>
	public void ShowCompass(bool show) {
		MenuBar uiMenu = SceneController.Instance.uiMenu;
		if (uiMenu != null) {
			uiMenu.ShowMenuButton(MenuButtonType.COMPASS, show, false, true);
		} else {
			gameObject.SetActive(show);
		}
	}

	public void UpdateLanguage() {
		if (quadrantText == null) {
			return;
		}
		string label = null;
		if (!string.IsNullOrEmpty(labelTextID)) {
			AppMaster aM = AppMaster.Instance;
			label = aM.settings.menuTextDatabase.GetData(labelTextID, aM.Language);
		}
		quadrantText.text = string.IsNullOrEmpty(label) ? quadrantName : label + " " + quadrantName;
	}
}
