/*
 * Builds and runs the settings panel. Each control's listener calls a handler that applies the
 * change at once, then passes it to AppProgressionManager or the audio controller. After wiring,
 * each control is seeded from the current screen, cursor or saved value. BuildMenuSettings must
 * run before any handler, since it fills languageButtons and hooks every listener. PC-only
 * controls are shown and wired only on the PC platform, and screen changes end with ResetGuiScale
 * so the UI follows the new size.
 */
using PlayerProgression;
using UnityEngine;
using UnityEngine.UI;
using UI.Menu;

public class UiView_Menu_Settings : UiView
{
    public ButtonLanguage[] buttonLanguages;

    /// <summary>
    /// Maps each ButtonLanguage's language code to its button; filled in BuildMenuSettings, where a
    /// duplicate code keeps the last button listed in buttonLanguages.
    /// </summary>
    System.Collections.Generic.Dictionary<string, ButtonLanguage> languageButtons = null;

    public Button resolutionButton;
    public GameObject debugButtonHolder;
    public Button debugButton;
    public Button restartButton;
    public Button bugReportButton;
    public Button showSocial;
    public Button resetAchievements;

    public Text resolutionText;
    public Slider musicVolumeSlider;
    public Text musicVolume;
    public Slider dialogueVolumeSlider;
    public Text dialogVolume;
    public GameObject androidResolutionElement;

    public GameObject pcSettingsElement;
    public Dropdown resolutionDropdown;
    public Toggle fullScreenToggle;
    public Toggle snapCursorToggle;
    public Slider flyingSensitivitySlider;
    public Text flyingSensitivityText;

    public GameObject bugDialog;
    public InputField bugMessageField;
    public InputField emailMessageField;
    public Button sendBugbutton;
    public Button cancelBugButton;

    /// <summary>
    /// Scale applied to AppMaster.startWidth and startHeight by the parameterless ChangeResolution;
    /// it cycles 1, 0.75, 0.5 and back to 1.
    /// </summary>
    float resolutionMod = 1f;

    protected override void OnBuildView()
    {
        BuildMenuSettings();
    }

    public void BuildMenuSettings()
    {
        GoogleDataSheetWithKeysHolder menuTextDatabase = AppMaster.Instance.settings.menuTextDatabase;

        languageButtons = new System.Collections.Generic.Dictionary<string, ButtonLanguage>();
        foreach (ButtonLanguage button in buttonLanguages)
        {
            languageButtons[button.language] = button;
        }

        string lang = AppMaster.Instance.Language;
        // The current language must have a matching button, or the dictionary lookup throws and
        // the rest of the build is skipped.
        ChangeLanguage(lang, languageButtons[lang]);

        if (resolutionButton != null)
        {
            resolutionButton.onClick.AddListener(ChangeResolution);
        }

        if (debugButton != null)
        {
            debugButton.onClick.AddListener(ToggleDebug);
        }

        if (restartButton != null)
        {
            restartButton.onClick.AddListener(RestartLevel);
        }

        if (debugButtonHolder != null)
        {
        }

        if (showSocial != null)
        {
            showSocial.onClick.AddListener(ShowSocial);
            // The achievements button is only visible while SocialManager reports an authenticated
            // user.
            showSocial.gameObject.SetActive(SocialManager.IsAuthenticated());
        }
        if (resetAchievements != null)
        {
            resetAchievements.onClick.AddListener(() => SocialManager.ResetAchievemtns());
        }
        if (resolutionText != null)
        {
            resolutionText.text = Screen.width + " x " + Screen.height;
        }

        // The listener is added before value is set, so when the saved volume differs from the
        // slider's current value the assignment fires ChangeDialogueVolume and the percentage
        // label is filled in as well.
        dialogueVolumeSlider.onValueChanged.AddListener(ChangeDialogueVolume);
        dialogueVolumeSlider.value = AppMaster.Instance.AudioControllerInstance.MasterDialogueVolume;
       
        musicVolumeSlider.onValueChanged.AddListener(ChangeMusicVolume);
        musicVolumeSlider.value = AppMaster.Instance.AudioControllerInstance.MasterMusicVolume;

        if(PlatformInfo.ActivePlatform == PlatformInfo.Platform.PC)
        {
            pcSettingsElement.SetActive(true);
            fullScreenToggle.onValueChanged.AddListener(SetFullScreen);
            fullScreenToggle.isOn = Screen.fullScreen;
            snapCursorToggle.onValueChanged.AddListener(LockCursor);
            snapCursorToggle.isOn = Cursor.lockState == CursorLockMode.Locked ? true : false;
            flyingSensitivitySlider.onValueChanged.AddListener(SetFlyingSensivity);
            flyingSensitivitySlider.value = AppProgressionManager.GetFlyingSensitivity();
            // Shows the sensitivity rounded to two decimals, e.g. 1.237 becomes 1.24, the same
            // format SetFlyingSensivity uses.
            flyingSensitivityText.text = ((Mathf.Round(flyingSensitivitySlider.value * 100f))/100f).ToString();

            int index = 0;
            System.Collections.Generic.List<Dropdown.OptionData> dropdown = new System.Collections.Generic.List<Dropdown.OptionData>();
            // Lists every supported resolution in order, so a dropdown index is also an index into
            // Screen.resolutions, which ChangeResolution(int) relies on. When several entries
            // share the current size with different refresh rates, the last one is selected.
            for (int i = 0; i < Screen.resolutions.Length; i++)
            {
                Resolution res = Screen.resolutions[i];
                dropdown.Add(new Dropdown.OptionData(res.width + " x " + res.height + " - (" + res.refreshRate + "Hz)"));

                if (res.width == Screen.width && res.height == Screen.height)
                {
                    index = i;
                }
            }

            resolutionDropdown.AddOptions(dropdown);
            resolutionDropdown.onValueChanged.AddListener(ChangeResolution);
            // Set after the listener, so if index differs from the dropdown's current value this
            // also calls ChangeResolution and reapplies that mode.
            resolutionDropdown.value = index;
        }
        else
        {
            pcSettingsElement.SetActive(false);
        }

        androidResolutionElement.SetActive(false);

        if(bugReportButton != null)
        {
            bugReportButton.onClick.AddListener(ToggleBugReportDialog);
        }
        if (sendBugbutton != null)
        {
            sendBugbutton.onClick.AddListener(SendBugReport);
        }
        if (cancelBugButton != null)
        {
            cancelBugButton.onClick.AddListener(ToggleBugReportDialog);
        }
    }

    protected override void OnCloseView()
    {
        // Clears the menu's reference to this view before destroying it, so the menu does not keep
        // pointing at a destroyed object.
        SceneController.Instance.uiMenu.settingsView = null;
        Destroy(this.gameObject);
    }

    public void ChangeLanguage(string language, ButtonLanguage bL)
    {
        // Only DK, EN and IT are accepted; any other code leaves the buttons and
        // AppMaster.Language unchanged and just logs an error.
        if(language == "DK" || language == "EN" || language == "IT")
        {
            // Marks the chosen button active and every other button inactive, then stores the
            // language and refreshes the menu text.
            bL.Active();
            foreach (ButtonLanguage button in buttonLanguages)
            {
                if (button != bL)
                {
                    button.InActive();
                }
            }

            AppMaster.Instance.Language = language;
            SceneController.Instance.uiMenu.UpdateLanguageForMenu();
        }
        else
        {
            Debug.LogError("Language is not DK, EN or IT!");
        }
    }

    public void ChangeResolution(int resIndex)
    {

        // resIndex comes from the dropdown and must lie within Screen.resolutions; the fullscreen
        // toggle's current state is kept when applying it.
        Resolution res = Screen.resolutions[resIndex];

        Screen.SetResolution(res.width, res.height, fullScreenToggle.isOn, res.refreshRate);
        AppProgressionManager.SetScreenResolution(res.width, res.height, res.refreshRate);
        AppMaster.Instance.ResetGuiScale();
    }

    public void SetFullScreen(bool fullscreen)
    {
        Screen.fullScreen = fullscreen;
        AppProgressionManager.SetScreeFullscreen(fullscreen);
        AppMaster.Instance.ResetGuiScale();
    }

    public void SetFlyingSensivity(float sensitivity)
    {
        AppProgressionManager.SetFlyingSensitivity(sensitivity);

        if(flyingSensitivityText != null)
        {
            flyingSensitivityText.text = ((Mathf.Round(sensitivity * 100f)) / 100f).ToString();
        }
    }

    public void LockCursor(bool locked)
    {
        Cursor.lockState = locked ? CursorLockMode.Locked : CursorLockMode.None;
        AppProgressionManager.SetMouseSnapped(locked);
    }

    public void RestartLevel()
    {
        AppMaster.Instance.ClearProgress();
        AppProgressionManager.InitializeRestartLoad();
    }

    public void ShowSocial()
    {
        SocialManager.ShowAchievements();
    }

    public void ChangeMusicVolume(float vol)
    {
        AppMaster.Instance.AudioControllerInstance.SetMusicVolume(vol);

        if (musicVolume != null)
        {
            // The cast truncates rather than rounds: 0.756 shows as 75.
            musicVolume.text = ((int)(vol * 100f)).ToString();
        }
    }

    public void ChangeDialogueVolume(float vol)
    {
        AppMaster.Instance.AudioControllerInstance.SetDialogueVolume(vol);

        if(dialogVolume != null)
        {
            dialogVolume.text = ((int)(vol * 100f)).ToString();
        }
    }

    public void ToggleDebug()
    {
        SceneController.Instance.DebugMenuInstance.ToggleDrawDebug();
    }

    public void ToggleBugReportDialog()
    {
        // Both fields are cleared on every toggle, so the dialog always opens empty, whether it
        // was last closed by cancel or by send.
        bugMessageField.text = string.Empty;
        emailMessageField.text = string.Empty;
        bugDialog.SetActive(!bugDialog.activeSelf);
    }

    public void SendBugReport()
    {
        // The text is read before ToggleBugReportDialog clears both fields; swapping these two
        // calls would upload empty strings.
        AppMaster.Instance.UploadBugReportToAnalytics(bugMessageField.text, emailMessageField.text);
        ToggleBugReportDialog();
    }

    public void ChangeResolution()
    {
        // Trace: 1 becomes 0.75, then 0.5; at 0.5 the test fails and it wraps to 1. With a start
        // width of 1920 the widths are 1440, 960, then 1920 again.
        if(resolutionMod > 0.5f)
        {
            resolutionMod -= 0.25f;
        }
        else
        {
            resolutionMod = 1f;
        }

        // Always requests fullscreen, whereas the dropdown path follows the toggle; the (int) cast
        // drops any fraction of a pixel.
        Screen.SetResolution((int) (AppMaster.startWidth * resolutionMod), (int) (AppMaster.startHeight * resolutionMod), true);
        resolutionText.text = ((int) (AppMaster.startWidth * resolutionMod)) + " x " + ((int) (AppMaster.startHeight * resolutionMod));
        AppMaster.Instance.ResetGuiScale();
    }
}
