/*
 * Builds a minimal level scene by hand (canvas, pop-up, menu bar, SceneController), opens the
 * settings view through the menu bar as the game does, drives its controls, and checks stored
 * prefs, AppMaster state, screen, cursor, audio and logged messages. BuildLevelScene must run
 * before OpenSettings, and it subscribes the shared log list that later assertions search.
 * NewStart simulates a restart that keeps the saves on disk, so tests can check that stored
 * choices are applied. Dispose puts back the global screen, cursor and language values the tests
 * change.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UI.Menu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The settings view (AppSettings.uiSettings) opened from a level scene's menu bar, and its pages.
public class SettingsTests : GameTest
{
	/// <summary>
	/// Collects every message Unity logs once BuildLevelScene has subscribed; tests search it for
	/// analytics events, OpenURL calls and failure notices.
	/// </summary>
	readonly List<string> log = new List<string>();

	/// <summary>
	/// Restores the globals tests change, so the next test again starts at 1920x1080 fullscreen
	/// (the resolution test expects that dropdown entry), with a free cursor and an English system
	/// language.
	/// </summary>
	public override void Dispose()
	{
		Screen.SetResolution(1920, 1080, true);
		Cursor.lockState = CursorLockMode.None;
		Application.systemLanguage = SystemLanguage.English;
		base.Dispose();
	}

	/// <summary>
	/// The RectTransform makes each object a UI element; parenting with worldPositionStays false
	/// keeps its local layout instead of its world position.
	/// </summary>
	static GameObject UiObject(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	static Button MenuButton(string name, Transform parent)
	{
		return UiObject(name, parent).AddComponent<Button>();
	}

	// What a level scene holds for its menu: the canvas with its holders and pop-up, the menu bar, the SceneController.
	SceneController BuildLevelScene()
	{
		// Each call adds a new handler; the lambda writes into this test instance's log.
		Application.logMessageReceived += (message, stack, type) => log.Add(message);

		GameObject canvasObject = UiObject("UiCanvas");
		UiCanvas canvas = canvasObject.AddComponent<UiCanvas>();
		canvas.abilitiesHolder = UiObject("AbilitiesHolder", canvasObject.transform).GetComponent<RectTransform>();
		canvas.subMenuHolder = UiObject("SubMenuHolder", canvasObject.transform).GetComponent<RectTransform>();
		canvas.menuCloser = UiObject("MenuCloser", canvasObject.transform).AddComponent<Ui_MenuCloser>();
		// The closer starts hidden, as the menu is closed when the scene starts.
		canvas.menuCloser.gameObject.SetActive(false);
		canvas.blackBorderTop = UiObject("BlackBorderTop", canvasObject.transform);
		canvas.blackBorderBottom = UiObject("BlackBorderBottom", canvasObject.transform);
		GameObject popup = UiObject("PopUp", canvasObject.transform);
		// The pop-up starts hidden; IsShowingPopUp is expected to turn true only once a quit
		// question is asked.
		popup.SetActive(false);
		UiPopupHandler handler = popup.AddComponent<UiPopupHandler>();
		handler.messageText = UiObject("Message", popup.transform).AddComponent<Text>();
		handler.positiveButton = MenuButton("Yes", popup.transform);
		handler.negativeButton = MenuButton("No", popup.transform);
		// The button labels sit on the button objects themselves.
		handler.positiveText = handler.positiveButton.gameObject.AddComponent<Text>();
		handler.negativeText = handler.negativeButton.gameObject.AddComponent<Text>();
		handler.overlay = popup.AddComponent<Image>();
		canvas.popupHandler = handler;

		GameObject barObject = UiObject("MenuBar", canvasObject.transform);
		MenuBar bar = barObject.AddComponent<MenuBar>();
		bar.settingsButton = MenuButton("SettingsButton", barObject.transform);
		bar.settingsText = UiObject("SettingsText", barObject.transform).AddComponent<Text>();
		bar.matrixButton = MenuButton("MatrixButton", barObject.transform);
		bar.eSectionButton = MenuButton("ESectionButton", barObject.transform);
		bar.eventLogButton = MenuButton("EventLogButton", barObject.transform);
		bar.mapButton = MenuButton("MapButton", barObject.transform);
		bar.worldMapButton = MenuButton("WorldMapButton", barObject.transform);
		bar.grenadeButton = MenuButton("GrenadeButton", barObject.transform);
		bar.glassesButton = MenuButton("GlassesButton", barObject.transform);
		bar.ferritCounter = UiObject("FerritCounter", barObject.transform);
		bar.topImage = UiObject("TopImage", barObject.transform);

		SceneController sc = new GameObject("SceneController").AddComponent<SceneController>();
		sc.uiMenu = bar;
		sc.uiCanvas = canvas;
		// The first level of the E-section data; the bug report later reports it as level 0 with
		// this level's name.
		sc.currentLevel = AppMaster.Instance.eSectionData.levelDataList[0];
		// One frame lets Start run on the components added above before a test acts on them.
		PlayerLoop.Frame();
		return sc;
	}

	// A new run of the game: a fresh player loop and AppMaster, the saves left on disk.
	void NewStart()
	{
		PlayerLoop.Reset();
		// Clears AppMaster's private static flag through reflection so the next AppMaster.Instance
		// access is treated as the first of a new run.
		typeof(AppMaster).GetField("appMasterFoundOnce", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
		// Points the prefs at the same data path, so values saved in the earlier run are read
		// back.
		FileBasedPrefs.SaveDataPath = dataPath;
	}

	// Opens the settings view as the game does and rolls the given page down.
	static UiView_Settings OpenSettings(SceneController sc, MenuViewType page)
	{
		sc.uiMenu.OpenSettings(page);
		// Forty frames give the view time to roll the page down before its controls are used.
		PlayerLoop.Frames(40);
		return sc.uiMenu.settingsView;
	}

	[Fact]
	public void LanguageButtonRelabelsTheSceneAndAnUnknownLanguageIsRefused()
	{
		SceneController sc = BuildLevelScene();
		// The object stays inactive until textID is set, so LocalizeText wakes with its key
		// already in place.
		GameObject labelObject = new GameObject("Label");
		labelObject.SetActive(false);
		Text label = labelObject.AddComponent<Text>();
		labelObject.AddComponent<LocalizeText>().textID = "Menu_MapButton";
		labelObject.SetActive(true);
		PlayerSecretText secret = new GameObject("Secret").AddComponent<PlayerSecretText>();
		secret.nameID = "LevelName_1";
		secret.secretID = "Level_1_Sign";
		Text secretText = secret.gameObject.AddComponent<Text>();
		UiCompass compass = new GameObject("Compass").AddComponent<UiCompass>();
		compass.quadrantText = compass.gameObject.AddComponent<Text>();
		compass.labelTextID = "Menu_MapButton";
		sc.uiCompass = compass;
		// The compass puts its localized label in front of the quadrant, so switching to DK turns
		// it into the Danish word followed by B 3.
		compass.SetQuadrantText("B 3");
		UiView_Menu_Settings settings = OpenSettings(sc, MenuViewType.SETTINGS).menuSettings;
		Assert.Equal("Map", label.text);
		Assert.Equal("Settings", sc.uiMenu.settingsText.text);

		// Index 0 is the DK button; clicking it stores the choice, sets the language and relabels
		// every live label, the menu bar and the compass.
		ButtonLanguage dk = settings.buttonLanguages[0];
		dk.button.onClick.Invoke();

		Assert.Equal("DK", FileBasedPrefs.GetString("language", ""));
		Assert.Equal("DK", AppMaster.Instance.Language);
		Assert.Equal("Kort", label.text);
		Assert.Equal("Navn\nHærens idrætstræning\n\nHemmelighed\nHærens idrætstræning", secretText.text);
		Assert.Equal("Indstillinger", sc.uiMenu.settingsText.text);
		Assert.Equal("Kort B 3", compass.quadrantText.text);
		Assert.True(dk.activeGFX.activeSelf);
		Assert.False(settings.buttonLanguages[1].activeGFX.activeSelf);

		// An unknown code, passed both through ChangeLanguage and the Language setter, changes
		// nothing: the stored pref, the language, the labels and the highlighted button stay on
		// DK.
		settings.ChangeLanguage("FR", settings.buttonLanguages[1]);
		AppMaster.Instance.Language = "FR";

		Assert.Equal("DK", FileBasedPrefs.GetString("language", ""));
		Assert.Equal("DK", AppMaster.Instance.Language);
		Assert.Equal("Kort", label.text);
		Assert.True(dk.activeGFX.activeSelf);
		Assert.False(settings.buttonLanguages[1].activeGFX.activeSelf);
	}

	[Fact]
	public void VolumeSlidersStoreTheVolumesAndPlayingSourcesFollow()
	{
		SceneController sc = BuildLevelScene();
		AppMaster aM = AppMaster.Instance;
		// Music starts through the controller and settles at full volume, as asserted below.
		aM.MusicControllerInstance.FadeToClip(AudioClip.Create("Theme", 44100 * 60, 1, 44100, false), 0.5f, 1f, false);
		AudioPlayer player = aM.AudioPlayerInstance;
		PlayerLoop.Frame();
		player.Play2DAudio(AudioClip.Create("Line", 44100 * 60, 1, 44100, false), 0.8f, AudioPriority.HIGH, true);
		// 120 frames let the music fade finish before volumes are read.
		PlayerLoop.Frames(120);
		AudioSource music = aM.MusicControllerInstance.AudioSource;
		// The player has several child sources; only the one playing the dialogue line is picked.
		AudioSource dialogue = System.Array.Find(player.GetComponentsInChildren<AudioSource>(), a => a.isPlaying);
		Assert.Equal(1f, music.volume, 3);
		Assert.Equal(0.8f, dialogue.volume, 3);
		UiView_Menu_Settings settings = OpenSettings(sc, MenuViewType.SETTINGS).menuSettings;

		// Moving the sliders stores each volume, shows it as a whole percent (0.4 gives 40) and
		// rescales what is playing: music goes to 0.4, and the dialogue played at 0.8 goes to 0.8
		// × 0.5 = 0.4.
		settings.musicVolumeSlider.value = 0.4f;
		settings.dialogueVolumeSlider.value = 0.5f;
		PlayerLoop.Frame();

		Assert.Equal(0.4f, FileBasedPrefs.GetFloat("musicVolume", 1f), 3);
		Assert.Equal(0.5f, FileBasedPrefs.GetFloat("dialogueVolume", 1f), 3);
		Assert.Equal("40", settings.musicVolume.text);
		Assert.Equal("50", settings.dialogVolume.text);
		Assert.Equal(0.4f, music.volume, 3);
		Assert.Equal(0.4f, dialogue.volume, 3);

		// The audio controller of the next start reads the stored volumes.
		Assert.Equal(0.4f, new AudioController().MasterMusicVolume, 3);
	}

	[Fact]
	public void ResolutionAndFullscreenAreSetStoredAndAppliedAtTheNextStart()
	{
		SceneController sc = BuildLevelScene();
		UiView_Menu_Settings settings = OpenSettings(sc, MenuViewType.SETTINGS).menuSettings;
		// On PC the desktop block is shown and the mobile scale block is hidden.
		Assert.True(settings.pcSettingsElement.activeSelf);
		Assert.False(settings.androidResolutionElement.activeSelf);
		// The dropdown starts on the entry matching the current screen.
		Assert.Equal("1920 x 1080 - (60Hz)", settings.resolutionDropdown.options[settings.resolutionDropdown.value].text);

		// Entry 0 is 1280 x 720; setting it and clearing the toggle apply at once and are saved.
		settings.resolutionDropdown.value = 0;
		settings.fullScreenToggle.isOn = false;

		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Screen.height);
		Assert.False(Screen.fullScreen);
		// The GUI scale follows the new height: 720 / 1536 = 0.46875.
		Assert.Equal(720f / 1536f, AppMaster.Instance.GUIScale.y, 4);
		// The resolution is stored as width, height and refresh rate joined by commas.
		Assert.Equal("1280,720,60", FileBasedPrefs.GetString("screenResolution", ""));
		// The fullscreen key is read under the name it is stored with; 0 means windowed.
		Assert.Equal(0, FileBasedPrefs.GetInt("screnFullscreen", 1));

		// The next start: the monitor's size, then AppMaster applies the stored values.
		NewStart();
		// The monitor reports its own size first; touching AppMaster.Instance then replaces it
		// with the stored 1280 windowed mode.
		Screen.SetResolution(1920, 1080, true);
		Assert.NotNull(AppMaster.Instance);
		Assert.Equal(1280, Screen.width);
		Assert.False(Screen.fullScreen);

		// Mobile: the scale button cycles 1 -> 0.75 -> 0.5 -> 1 of the size at the start.
		NewStart();
		Screen.SetResolution(1920, 1080, true);
		// Set before the scene is built, so the settings page lays itself out for mobile.
		Application.platform = RuntimePlatform.Android;
		settings = OpenSettings(BuildLevelScene(), MenuViewType.SETTINGS).menuSettings;
		Assert.False(settings.pcSettingsElement.activeSelf);
		// Each press steps the scale of the start size: 1920 × 0.75 = 1440 and 1080 × 0.75 = 810;
		// two more presses go to 0.5 and back to 1, giving 1920 again.
		settings.resolutionButton.onClick.Invoke();
		Assert.Equal("1440 x 810", settings.resolutionText.text);
		Assert.Equal(810, Screen.height);
		settings.resolutionButton.onClick.Invoke();
		settings.resolutionButton.onClick.Invoke();
		Assert.Equal(1920, Screen.width);
	}

	[Fact]
	public void CursorSnapIsStoredAndAppliedOnFocus()
	{
		SceneController sc = BuildLevelScene();
		UiView_Menu_Settings settings = OpenSettings(sc, MenuViewType.SETTINGS).menuSettings;

		// Turning snap on locks the cursor at once and stores the choice under mouseSnap.
		settings.snapCursorToggle.isOn = true;
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.True(FileBasedPrefs.GetBool("mouseSnap", false));
		// On focus AppMaster confines the snapped cursor rather than locking it.
		PlayerLoop.SendApplicationFocus(true);
		Assert.Equal(CursorLockMode.Confined, Cursor.lockState);

		settings.snapCursorToggle.isOn = false;
		Assert.False(FileBasedPrefs.GetBool("mouseSnap", true));
		// With snap off, the focus handler leaves the cursor free.
		PlayerLoop.SendApplicationFocus(true);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
	}

	[Fact]
	public void FlyingSensitivityIsStoredAndShownRounded()
	{
		SceneController sc = BuildLevelScene();
		UiView_Menu_Settings settings = OpenSettings(sc, MenuViewType.SETTINGS).menuSettings;
		// A slider value of 3 is shown without decimals.
		Assert.Equal(3f, settings.flyingSensitivitySlider.value);
		Assert.Equal("3", settings.flyingSensitivityText.text);

		// The raw value is stored and read back unrounded; only the label is rounded to two
		// places.
		settings.flyingSensitivitySlider.value = 1.234f;

		Assert.Equal(1.234f, FileBasedPrefs.GetFloat("flyingSensitivity", 0f), 4);
		Assert.Equal(1.234f, AppProgressionManager.GetFlyingSensitivity(), 4);
		// ToString keeps the comparison in the current culture's decimal separator.
		Assert.Equal((1.23f).ToString(), settings.flyingSensitivityText.text);
	}

	[Fact]
	public void BugReportSendsTheAnalyticsEventAndClearsTheDialog()
	{
		SceneController sc = BuildLevelScene();
		UiView_Menu_Settings settings = OpenSettings(sc, MenuViewType.SETTINGS).menuSettings;

		// The report button only opens the dialog; sending reads both fields.
		settings.bugReportButton.onClick.Invoke();
		Assert.True(settings.bugDialog.activeSelf);
		settings.bugMessageField.text = "The door does not open";
		settings.emailMessageField.text = "player@mail.example";
		// Sending logs a Bug Report analytics event with the message, email, level index and name,
		// and language, then closes the dialog and clears the message field.
		settings.sendBugbutton.onClick.Invoke();

		string sent = log.Find(l => l.StartsWith("Analytics event: Bug Report"));
		Assert.NotNull(sent);
		Assert.Contains("Message = The door does not open", sent);
		Assert.Contains("Email = player@mail.example", sent);
		Assert.Contains("Level = 0 - " + sc.currentLevel.name, sent);
		Assert.Contains("Language = EN", sent);
		Assert.False(settings.bugDialog.activeSelf);
		Assert.Equal("", settings.bugMessageField.text);

		// An empty message is sent all the same.
		log.Clear();
		settings.bugReportButton.onClick.Invoke();
		settings.sendBugbutton.onClick.Invoke();
		// An empty message leaves nothing between the field name and the following separator, and
		// the event is still logged.
		Assert.Contains(log, l => l.StartsWith("Analytics event: Bug Report") && l.Contains("Message =  |"));
	}

	[Fact]
	public void AchievementsAreNotReportedWithoutSignInAndTheSocialButtonsFollow()
	{
		SceneController sc = BuildLevelScene();
		// On each platform the register action must finish without a signed-in player, so the
		// state machine reaches Done within two frames.
		foreach (RuntimePlatform platform in new[] { RuntimePlatform.WindowsPlayer, RuntimePlatform.IPhonePlayer, RuntimePlatform.Android }) {
			Application.platform = platform;
			PlayMakerFSM pm = new GameObject("Achievement").AddComponent<PlayMakerFSM>();
			pm.Fsm.AddState("Register", new WELVANIX_RegisterAchievement { achievement = SocialManager.Achievement.TheEgg }).AddTransition("FINISHED", "Done");
			pm.Fsm.AddState("Done");
			PlayerLoop.Frames(2);
			Assert.Equal("Done", pm.Fsm.ActiveState.Name);
		}

		// The platform is still Android from the loop's last pass, so the social button stays
		// hidden and resetting only logs a failure.
		UiView_Menu_Settings settings = OpenSettings(sc, MenuViewType.SETTINGS).menuSettings;
		Assert.False(settings.showSocial.gameObject.activeSelf);
		settings.resetAchievements.onClick.Invoke();
		Assert.Contains("Reset achievements failed, not implemented for Android", log);
	}

	[Fact]
	public void ControlsPageShowsThePictogramsOfThePlatformAbilitiesAndLevel()
	{
		SceneController sc = BuildLevelScene();
		AppMaster aM = AppMaster.Instance;
		// Abilities and the highest level reached choose which pictograms show.
		aM.HasGrenade = true;
		aM.MaxLevelReached = 2;
		UiView_Menu_Controls controls = OpenSettings(sc, MenuViewType.SETTINGS).menuControls;
		// On PC only the PC pictograms show: the grenade because it is owned, jumping, shredding
		// and marching at level 2, but neither flying nor the glasses.
		Assert.True(controls.rollPC.activeSelf && controls.camPC.activeSelf && controls.grenadePC.activeSelf);
		Assert.True(controls.jumpPC.activeSelf && controls.shreddingPC.activeSelf && controls.marchingPC.activeSelf);
		Assert.False(controls.flyingPC.activeSelf || controls.glassesPC.activeSelf || controls.roll.activeSelf);

		// The menu is closed and allowed to roll up before reopening, so the page is rebuilt for
		// the new platform.
		sc.uiMenu.CloseMenu();
		PlayerLoop.Frames(40);
		Application.platform = RuntimePlatform.Android;
		aM.HasGlasses = true;
		aM.MaxLevelReached = 3;
		controls = OpenSettings(sc, MenuViewType.SETTINGS).menuControls;
		// On Android the touch pictograms replace the PC ones; level 3 adds flying and owning the
		// glasses adds theirs.
		Assert.True(controls.roll.activeSelf && controls.cam.activeSelf && controls.grenade.activeSelf && controls.glasses.activeSelf);
		Assert.True(controls.jump.activeSelf && controls.shredding.activeSelf && controls.marching.activeSelf && controls.flying.activeSelf);
		Assert.False(controls.rollPC.activeSelf);
	}

	[Fact]
	public void CreditsOpenTheirLinksAndLoadTheCharacterLineUp()
	{
		SceneController sc = BuildLevelScene();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		UiView_Menu_Credits credits = OpenSettings(sc, MenuViewType.CREDITS).menuCredits;
		Assert.True(credits.gameObject.activeSelf);

		// Link clicks reach Application.OpenURL, which is logged with the address here.
		CreditsLinks links = credits.GetComponent<CreditsLinks>();
		links.WebButton.onClick.Invoke();
		links.FacebookButton.onClick.Invoke();
		Assert.Contains("Application.OpenURL: http://www.game.example/en", log);
		Assert.Contains("Application.OpenURL: http://www.facebook.com/example-game", log);

		// The full credits view is a separate window from the credits page.
		sc.uiMenu.OpenCredits();
		PlayerLoop.Frames(2);
		UiView_Credits view = sc.uiMenu.creditsView;
		view.TwitterButton.onClick.Invoke();
		Assert.Contains("Application.OpenURL: " + view.TwitterURL, log);
		view.CloseButton.onClick.Invoke();
		PlayerLoop.Frames(40);
		// Unity's overloaded equality is needed: the closed view is destroyed, but the C#
		// reference is not null.
		Assert.True(view == null);

		// The line-up button loads the credits scene, which becomes active within five frames.
		credits.loadCharlineup.onClick.Invoke();
		PlayerLoop.Frames(5);
		Assert.Equal("70_0_Credits", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void LinkBoxesShowTheirTextAndOpenTheirLink()
	{
		BuildLevelScene();
		GameObject holder = UiObject("Description");
		UiLink uiLink = holder.AddComponent<UiLink>();
		// An empty textID makes the box show its link address; a textID shows that localized text
		// instead.
		LinkInfo web = new LinkInfo { textID = "", linkID = "Credits_WebLink" };
		LinkInfo named = new LinkInfo { textID = "Menu_MapButton", linkID = "Credits_TwitterLink" };

		// The boxes are built hidden and appear only after ShowLinks(true).
		uiLink.BuildUiLink(new[] { web, named }, holder.transform, AppMaster.Instance.settings.menuTextDatabase);
		Assert.Equal(2, uiLink.linkObjects.Count);
		Assert.False(uiLink.linkObjects[0].activeSelf);
		uiLink.ShowLinks(true);

		UiLinkBox first = uiLink.linkObjects[0].GetComponent<UiLinkBox>();
		UiLinkBox second = uiLink.linkObjects[1].GetComponent<UiLinkBox>();
		Assert.True(first.gameObject.activeSelf);
		Assert.Equal("http://www.game.example/en", first.text.text);
		Assert.Equal("Map", second.text.text);
		second.button.onClick.Invoke();
		Assert.Contains("Application.OpenURL: http://twitter.com/example_studio", log);
	}

	[Fact]
	public void QuitPopUpEndsTheLoopAndEscapeTogglesTheSettings()
	{
		SceneController sc = BuildLevelScene();
		// The key is held for one frame so the press is seen once; the 40 frames let the view roll
		// down.
		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Frame();
		Input.SetKey(KeyCode.Escape, false);
		PlayerLoop.Frames(40);
		UiView_Settings settings = sc.uiMenu.settingsView;
		Assert.NotNull(settings);
		// An open settings view pauses the game.
		Assert.Equal(0f, Time.timeScale);

		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Frame();
		Input.SetKey(KeyCode.Escape, false);
		PlayerLoop.Frames(40);
		Assert.True(sc.uiMenu.settingsView == null);
		Assert.Equal(1f, Time.timeScale);

		settings = OpenSettings(sc, MenuViewType.SETTINGS);
		// In a level the new-profile button is hidden.
		Assert.False(settings.newProfileButton.gameObject.activeSelf);
		settings.quitButton.onClick.Invoke();
		UiPopupHandler popup = sc.uiCanvas.popupHandler;
		Assert.True(sc.IsShowingPopUp());
		Assert.Equal("Do you want to quit?", popup.messageText.text);
		Assert.False(PlayerLoop.QuitRequested);

		// Confirming the quit question requests the player loop to end.
		popup.positiveButton.onClick.Invoke();
		Assert.True(PlayerLoop.QuitRequested);
	}

	// The scene's own dialogue sheet, as SceneController.dialogueTextDataBase holds it.
	static GoogleDataSheetWithKeysHolder DialogueSheet()
	{
		GoogleDataSheetWithKeysHolder sheet = ScriptableObject.CreateInstance<GoogleDataSheetWithKeysHolder>();
		// Laid out as the other sheets: a blank first row and column, a header row naming the key
		// and language columns, and one row per key.
		sheet.SetData(new string[,] {
			{ "", "", "", "" },
			{ "", "key", "DK", "EN" },
			{ "", "Coach_Hello_F", "Hej T", "Hello T" },
		});
		return sheet;
	}

	// A label as a prefab holds it: its text component and LocalizeText set up, then woken.
	static LocalizeText Label(LocalizeText.TextDatabaseType database, string id, System.Action<LocalizeText> setUp = null, bool textMesh = false)
	{
		// The object stays inactive while it is set up, so LocalizeText wakes with its database,
		// key and any extra settings already in place.
		GameObject go = new GameObject(id);
		go.SetActive(false);
		// TextMesh stands for a sign in the world; Text for a UI label.
		if (textMesh)
			go.AddComponent<TextMesh>();
		else
			go.AddComponent<Text>();
		LocalizeText label = go.AddComponent<LocalizeText>();
		label.textDatabaseType = database;
		label.textID = id;
		if (setUp != null)
			setUp(label);
		go.SetActive(true);
		return label;
	}

	[Fact]
	public void EachLabelReadsItsOwnTextDatabaseAndFollowsTheLanguageButNoneKeepsItsText()
	{
		SceneController sc = BuildLevelScene();
		sc.dialogueTextDataBase = DialogueSheet();
		Text collectable = Label(LocalizeText.TextDatabaseType.COLLECTABLES, "Collectable_Photo_Title").GetComponent<Text>();
		Text storySet = Label(LocalizeText.TextDatabaseType.STORYSETS, "StorySet_Army_Title").GetComponent<Text>();
		Text dialogue = Label(LocalizeText.TextDatabaseType.DIALOGUE, "Coach_Hello_F").GetComponent<Text>();
		TextMesh sign = Label(LocalizeText.TextDatabaseType.MENU, "Menu_MapButton", null, true).GetComponent<TextMesh>();
		Text title = Label(LocalizeText.TextDatabaseType.MENU, "Matrix_Title", l => {
			l.textCategory = LocalizeText.TextCategory.TITLE;
			l.useLocalColor = true;
			l.GetComponent<Text>().color = Color.red;
		}).GetComponent<Text>();
		// NONE reads no database, so the text set before waking stays, in English and Danish
		// alike.
		Text own = Label(LocalizeText.TextDatabaseType.NONE, "Menu_MapButton", l => l.GetComponent<Text>().text = "T").GetComponent<Text>();

		// Each label reads the database of its own type; the dialogue label uses the scene's sheet
		// set on the SceneController.
		Assert.Equal(new[] { "Photo", "The army", "Hello T", "Map", "T" }, new[] { collectable.text, storySet.text, dialogue.text, sign.text, own.text });
		// The title category takes its size and font from the settings, and useLocalColor keeps
		// the colour set on the component.
		Assert.Equal(AppMaster.Instance.settings.titleSize, title.fontSize);
		Assert.Same(AppMaster.Instance.settings.titleFont, title.font);
		Assert.Equal(Color.red, title.color);

		AppMaster.Instance.Language = "DK";

		Assert.Equal(new[] { "Foto", "Hæren", "Hej T", "Kort", "T" }, new[] { collectable.text, storySet.text, dialogue.text, sign.text, own.text });
	}

	[Fact]
	public void DialogueTextsComeFromTheSheetOfTheirTypeAndAMissingSceneSheetIsMarked()
	{
		SceneController sc = BuildLevelScene();
		AppSettings settings = AppMaster.Instance.settings;
		// With no scene sheet, a dialogue key comes back as the key behind two question marks.
		Assert.Equal("?? Coach_Hello_F", settings.GetDialogueText(AppSettings.TextReferenceType.DIALOGUE, "Coach_Hello_F"));

		sc.dialogueTextDataBase = DialogueSheet();
		Assert.Equal("Hello T", settings.GetDialogueText(AppSettings.TextReferenceType.DIALOGUE, "Coach_Hello_F"));
		// Each reference type reads its own sheet; the optional last argument picks the language
		// column.
		Assert.Equal("Matrix movie", settings.GetDialogueText(AppSettings.TextReferenceType.MATRIX_MOVIE, "MatrixMovie_0"));
		Assert.Equal("Film della sezione E", settings.GetDialogueText(AppSettings.TextReferenceType.ESECTION_MOVIE, "ESectionMovie_0", "IT"));
		Assert.Equal("Hello", settings.GetDialogueText(AppSettings.TextReferenceType.CROSS_LEVEL, "CrossLevel_Hello"));
		Assert.Equal("Kort", settings.GetDialogueText(AppSettings.TextReferenceType.MENU, "Menu_MapButton", "DK"));
		// a key of another sheet is not found
		Assert.Null(settings.GetDialogueText(AppSettings.TextReferenceType.MENU, "CrossLevel_Hello"));
	}

	[Fact]
	public void WithoutAStoredChoiceADanishSystemPlaysInDanishAndAChosenLanguageWinsAtTheNextStart()
	{
		// Set before the scene is built, so AppMaster sees a Danish system at its start.
		Application.systemLanguage = SystemLanguage.Danish;
		SceneController sc = BuildLevelScene();
		Assert.Equal("DK", AppMaster.Instance.Language);
		Assert.Equal("Indstillinger", sc.uiMenu.settingsText.text);
		// The system language picks DK without storing a choice.
		Assert.False(FileBasedPrefs.HasKey("language"));
		UiView_Menu_Settings settings = OpenSettings(sc, MenuViewType.SETTINGS).menuSettings;
		Assert.True(settings.buttonLanguages[0].activeGFX.activeSelf);

		// Index 2 is the IT button; the stored choice overrides the Danish system at the next
		// start.
		settings.buttonLanguages[2].button.onClick.Invoke();
		NewStart();

		Assert.Equal("IT", AppMaster.Instance.Language);
	}

	static void PressEscape()
	{
		Input.SetKey(KeyCode.Escape, true);
		PlayerLoop.Frame();
		Input.SetKey(KeyCode.Escape, false);
		PlayerLoop.Frames(40);
	}

	[Fact]
	public void EscapeWhileTheMenuIsLockedAsksToQuitWithTheGameStopped()
	{
		SceneController sc = BuildLevelScene();
		PlayMakerFSM pm = new GameObject("Cutscene").AddComponent<PlayMakerFSM>();
		// The action locks the menu, so Escape cannot open the settings.
		pm.Fsm.AddState("Lock", new WELVANIX_Ui_EnableMenuInteraction { enableMenu = false });
		PlayerLoop.Frame();
		UiPopupHandler popup = sc.uiCanvas.popupHandler;

		PressEscape();
		// With the menu locked, Escape asks the quit question instead and stops the game.
		Assert.True(sc.IsShowingPopUp());
		Assert.Equal("Do you want to quit?", popup.messageText.text);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(sc.uiMenu.settingsView == null);

		// Declining closes the pop-up and lets the game run again.
		popup.negativeButton.onClick.Invoke();
		Assert.False(sc.IsShowingPopUp());
		Assert.Equal(1f, Time.timeScale);
		Assert.False(PlayerLoop.QuitRequested);

		PressEscape();
		popup.positiveButton.onClick.Invoke();
		// Confirming also puts time back to normal before the loop ends.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(PlayerLoop.QuitRequested);
	}

	[Fact]
	public void OnAndroidEscapeQuitsTheTitleSceneAndInALevelOpensTheSettingsBeforeQuitting()
	{
		Application.platform = RuntimePlatform.Android;
		// In this scene Escape on Android quits at once, without opening the settings.
		SceneManager.LoadScene("0_50_Space");
		PlayerLoop.Frame();
		SceneController sc = BuildLevelScene();
		PressEscape();
		Assert.True(PlayerLoop.QuitRequested);
		Assert.True(sc.uiMenu.settingsView == null);

		NewStart();
		Application.platform = RuntimePlatform.Android;
		SceneManager.LoadScene("10_0_ArmySportsTraining");
		PlayerLoop.Frame();
		sc = BuildLevelScene();
		// In a level, the first Escape opens the settings and the second one quits.
		PressEscape();
		Assert.NotNull(sc.uiMenu.settingsView);
		Assert.False(PlayerLoop.QuitRequested);
		PressEscape();
		Assert.True(PlayerLoop.QuitRequested);
	}
}
