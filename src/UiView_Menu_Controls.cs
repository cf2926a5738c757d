/*
 * Shows the control hints that fit the platform and the player's progress: PC uses the objects
 * ending in PC, other platforms the plain ones. Roll and camera hints always show, and grenade and
 * glasses follow the owned abilities. Jump and shredding unlock at max level 1, marching at 2 and
 * flying at 3.
 */
using UnityEngine;


public class UiView_Menu_Controls : UiView {
	public GameObject roll;
	public GameObject cam;
	public GameObject jump;
	public GameObject grenade;
	public GameObject shredding;
	public GameObject marching;
	public GameObject flying;
	public GameObject glasses;
	public GameObject rollPC;
	public GameObject camPC;
	public GameObject jumpPC;
	public GameObject grenadePC;
	public GameObject shreddingPC;
	public GameObject marchingPC;
	public GameObject flyingPC;
	public GameObject glassesPC;

	protected override void OnBuildView() {
		BuildMenuSettings();
	}
	//Build up the controls ui based on what abilities players has
	public void BuildMenuSettings() {
		AppMaster aM = AppMaster.Instance;
		var gsh = aM.settings.menuTextDatabase;
	
	
		PlatformInfo.Platform platform = PlatformInfo.ActivePlatform;
		if (platform == PlatformInfo.Platform.PC) {
			ActivateControl(rollPC, true);
			ActivateControl (camPC, true);
			// Passing false hides the hint when the ability is not owned.
			ActivateControl(grenadePC, aM.HasGrenade);	
			ActivateControl(glassesPC, aM.HasGlasses);
		} else {
			ActivateControl(roll, true);
			ActivateControl (cam, true);
			ActivateControl(grenade, aM.HasGrenade);	
			ActivateControl(glasses, aM.HasGlasses);
		}
		
		
		// Thresholds add up: with MaxLevelReached 2, jump, shredding and marching show but flying
		// does not. Below a threshold the hint is left in its prefab state rather than hidden.
		if (aM.MaxLevelReached >= 1) {
			if (platform == PlatformInfo.Platform.PC) {
				ActivateControl(jumpPC, true);
				ActivateControl(shreddingPC, true);
			} else {
				ActivateControl(jump, true);
				ActivateControl(shredding, true);
			}
		}
		if (aM.MaxLevelReached >= 2) {
			if (platform == PlatformInfo.Platform.PC) {
				ActivateControl(marchingPC, true);
			} else {
				ActivateControl(marching, true);
			}
		}
		if (aM.MaxLevelReached >= 3) {
			if (platform == PlatformInfo.Platform.PC) {
				ActivateControl(flyingPC, true);
			} else {
				ActivateControl(flying, true);
			}
		}
	}
	//Show and scale to size an ui element
	private void ActivateControl(GameObject go, bool active) {
		if (active) {
			go.SetActive(true);
			// The height fit runs only after the object is activated.
			LayoutElementImageOverride layoutOverride = go.GetComponentInChildren<LayoutElementImageOverride>();
			if (layoutOverride != null) {
				layoutOverride.FitHeight();
			}
		} else {
			go.SetActive(false);
		}
	}
	//Clean up and destroy the controls view
	protected override void OnCloseView() {
		// Clears the menu's settings view reference before destroying itself.
		SceneController.Instance.uiMenu.settingsView = null;
		Destroy(gameObject);
	}
}
