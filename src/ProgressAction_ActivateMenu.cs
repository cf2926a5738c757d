/*
 * Shows or hides one menu button through the scene's UI menu, and skips the call when the scene
 * has no menu; the last argument passed to ShowMenuButton is always true.
 */
using UnityEngine;

public class ProgressAction_ActivateMenu : ProgressAction {
	public MenuButtonType menuButton;
	public bool active;
	public bool instant;

	public override void Perform ()
	{
		if (SceneController.Instance.uiMenu != null) {
			SceneController.Instance.uiMenu.ShowMenuButton(menuButton, active, instant, true);
		}
		
		base.Perform ();
	}
	
	public override ProgressAction GetCopy ()
	{
		ProgressAction_ActivateMenu pam = base.GetCopy() as ProgressAction_ActivateMenu;
		
		pam.menuButton = menuButton;
		pam.active = active;
		pam.instant = instant;
		
		return pam;
	}
}
