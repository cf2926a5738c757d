using UnityEngine;

/// <summary>
/// Ui menu closer.
/// Use this to close menus, just set it up to OnClick event and you're done.
/// </summary>
public class Ui_MenuCloser : MonoBehaviour
{
	public void CloseMenus()
	{
		MenuBar uiMenu = SceneController.Instance.uiMenu;
		// Closing is skipped while the debug menu shows or the menu bar is mid-animation.
		if (uiMenu != null && !SceneController.Instance.DebugMenuInstance.ShowingDebug && !uiMenu.IsAnimatingView)
		{
			uiMenu.CloseMenu();
		}
	}
}
