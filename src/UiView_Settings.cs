/*
 * Hosts the main settings screen, building its profile, settings, credits and controls sub-views
 * together and letting UiDraging switch between them. BuildSettings must run before OnCloseView,
 * since it caches the AppMaster and SceneController instances that closing uses. On PC it offers
 * quitting and hides the new-profile button; on other platforms it does the reverse.
 */
using PlayerProgression;
using UnityEngine;
using UnityEngine.UI;
using UI;
using BackToMyself.Analytics;

public class UiView_Settings : UiView
{
    public UiDraging drag;
    public UiView_Menu_Profiles menuProfiles;
    public UiView_Menu_Settings menuSettings;
    public UiView_Menu_Credits menuCredits;
    public UiView_Menu_Controls menuControls;

    public UiChooseProfile chooseProfile;
    public Button newProfileButton;
    public Button quitButton;

    AppMaster aM;
    SceneController sC;

    protected override void OnBuildView()
    {
        BuildSettings();
    }

    public void BuildSettings()
    {
        aM = AppMaster.Instance;
        sC = SceneController.Instance;
        GoogleDataSheetWithKeysHolder menuTextDatabase = aM.settings.menuTextDatabase;

        // Black borders are hidden while this screen is open; OnCloseView shows them again if the
        // menu's flag is still set.
        if (sC.uiMenu.ShowingBlackBorders)
        {
            sC.uiMenu.ShowBlackBorders(false, false);
        }

        menuProfiles.BuildView(false);
        menuSettings.BuildView(false);
        menuCredits.BuildView(false);
        menuControls.BuildView(false);

       
        drag.BuildUiDragging();

        if (PlatformInfo.ActivePlatform == PlatformInfo.Platform.PC)
        {
            quitButton.onClick.AddListener(QuitApplication);
            newProfileButton.gameObject.SetActive(false);
        }
        else
        {
            newProfileButton.onClick.AddListener(CreateNewProfile);
            quitButton.gameObject.SetActive(false);
        }
    }

    protected override void OnCloseView()
    {
        if (sC.uiMenu.ShowingBlackBorders)
        {
            sC.uiMenu.ShowBlackBorders(true, true);
        }
        sC.uiMenu.settingsView = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Maps a menu type to a drag page: profiles 0, settings 1, credits 2; any other value does
    /// nothing.
    /// </summary>
    public void OpenMenu(MenuViewType type)
    {
        switch (type)
        {
            case MenuViewType.PROFILES:
                drag.OpenDragView(0);
                break;

            case MenuViewType.SETTINGS:
                drag.OpenDragView(1);
                break;

            case MenuViewType.CREDITS:
                drag.OpenDragView(2);
                break;
        }
    }

    private void CreateNewProfile()
    {
        // At 99 or more profiles a popup text is shown instead and no prompt or profile is
        // created.
        if (AppProgressionManager.GetProfilesForUi().Count >= 99)
        {
            SceneController.Instance.uiCanvas.popupHanderText.ShowPopUpText("Progression_PopUpText", 5f);
            return;
        }

        // The profile is only created when the user confirms the prompt; declining runs nothing.
        SceneController.Instance.uiCanvas.popupHandler.ShowPopUp("Settings_NewProfile_Prompt", () => chooseProfile.CreateNewProfile(), null, "Settings_NewProfile_Yes", "Settings_NewProfile_No", 0.5f);
    }

    private void QuitApplication()
    {
        // Quits only after confirmation, reusing the new-profile yes and no labels for the
        // buttons.
        sC.ShowPopUp("Settings_QuitConfirm", () => Application.Quit(), null, "Settings_NewProfile_Yes", "Settings_NewProfile_No", 0.5f);
    }
}
