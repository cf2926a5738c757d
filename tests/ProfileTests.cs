/*
 * These tests drive the profile screens and AppProgressionManager through a stepped frame loop.
 * Each test builds the objects a scene would hold, feeds input or button clicks, advances
 * PlayerLoop, then checks the prefs store, the signature files, the FSM state and the loaded
 * scene. The helpers run in a set order: SaveProfileIn seeds earlier profiles through OpenScene,
 * and views such as the chooser are built only after that, so their start-up code finds the saved
 * data. Setting FileBasedPrefs.SaveDataPath back to the base class's dataPath makes the prefs file
 * be read again, so the assertions check what reached disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Create, choose and resume, delete a profile, share the profile's secret.
public class ProfileTests : GameTest
{
	// A scene as it holds the profile views: a camera, the SceneController with its UI canvas (pop-ups) and the
	// menu bar that SceneController.Start builds.
	SceneController OpenScene(string sceneName, int level)
	{
		// A scene load takes effect only on the next frame, so the frame step comes before
		// anything is created; objects made earlier would belong to the outgoing scene.
		SceneManager.LoadScene(sceneName);
		PlayerLoop.Frame();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		SceneController sc = new GameObject("SceneController").AddComponent<SceneController>();
		// The level index picks the matching entry of levelDataList, and callers pair it with the
		// scene they load, for example 1 with the army training scene.
		sc.currentLevel = AppMaster.Instance.eSectionData.levelDataList[level];
		// Holders, the closer and the borders are bare RectTransform objects, while the two pop-up
		// handlers below come from Resources prefabs because the tests read their message text and
		// press their buttons.
		sc.uiCanvas = new GameObject("UiCanvas", typeof(RectTransform)).AddComponent<UiCanvas>();
		sc.uiCanvas.abilitiesHolder = Ui("Abilities").GetComponent<RectTransform>();
		sc.uiCanvas.subMenuHolder = Ui("SubMenus").GetComponent<RectTransform>();
		sc.uiCanvas.menuCloser = Ui("MenuCloser").AddComponent<Ui_MenuCloser>();
		sc.uiCanvas.menuCloser.gameObject.SetActive(false);
		sc.uiCanvas.blackBorderTop = Ui("BlackBorderTop");
		sc.uiCanvas.blackBorderBottom = Ui("BlackBorderBottom");
		sc.uiCanvas.popupHandler = Spawn("UiPopUp").GetComponent<UiPopupHandler>();
		sc.uiCanvas.popupHanderText = Spawn("UiPopUpText").GetComponent<UiPopupTextHandler>();
		sc.uiMenu = Ui("MenuBar").AddComponent<MenuBar>();
		sc.uiMenu.gameObject.AddComponent<GlassesLogic>();
		sc.uiMenu.settingsButton = Ui("Settings").AddComponent<Button>();
		sc.uiMenu.matrixButton = Ui("Matrix").AddComponent<Button>();
		sc.uiMenu.eSectionButton = Ui("ESection").AddComponent<Button>();
		sc.uiMenu.eventLogButton = Ui("EventLog").AddComponent<Button>();
		sc.uiMenu.mapButton = Ui("Map").AddComponent<Button>();
		sc.uiMenu.worldMapButton = Ui("WorldMap").AddComponent<Button>();
		sc.uiMenu.grenadeButton = Ui("Grenade").AddComponent<Button>();
		sc.uiMenu.glassesButton = Ui("Glasses").AddComponent<Button>();
		sc.uiMenu.topImage = Ui("Top");
		sc.uiMenu.ferritCounter = Ui("FerritCounter");
		// Two frames let the new components run their start-up code before the caller uses the
		// controller.
		PlayerLoop.Frames(2);
		return sc;
	}

	static GameObject Ui(string name)
	{
		return new GameObject(name, typeof(RectTransform));
	}

	static GameObject Spawn(string prefab)
	{
		// If the resource is missing, the cast yields null and the Instantiate call fails, so a
		// misnamed prefab stops the test here.
		return UnityEngine.Object.Instantiate(Resources.Load(prefab) as GameObject);
	}

	/// <summary>
	/// PNG bytes of a 1024-by-256 texture, encoded once and reused by every SaveProfileIn call; the
	/// chooser test checks that 1024 width on the card's sprite.
	/// </summary>
	static byte[] blankSignature;

	// A player who made a profile in a level on an earlier day; the game saved it, with a signature.
	void SaveProfileIn(string sceneName, int level, string name, string secret, DateTime playedOn)
	{
		OpenScene(sceneName, level);
		// On a fresh store the calls fill slots 0, 1, 2 in order, and the tests' indices depend on
		// this: the third SaveProfileIn writes slot 2.
		int index = AppProgressionManager.GetFirstFreeProfileIndex();
		AppProgressionManager.CreateNewProfile(index, name, "mail", secret);
		// The last-played value is keyed by slot and decides card order: with playedOn on days 1,
		// 3 and 2 for slots 0, 1, 2, the chooser lists slot 1, then 2, then 0.
		FileBasedPrefs.SetString(index + "Profile_lastPlayed", playedOn.ToString());
		// Writing to disk here is what lets a later re-read of SaveDataPath see the seeded
		// profile.
		FileBasedPrefs.ManualySave();
		if (blankSignature == null)
			blankSignature = new Texture2D(1024, 256).EncodeToPNG();
		// For slot 0 this path is 0Profile.png under dataPath, the file the signature test reads
		// directly.
		File.WriteAllBytes(AppProgressionManager.ProfileSignaturePath(index), blankSignature);
	}

	// The profile chooser of the title scene, its list holding the new-game item.
	UiChooseProfile BuildChooser()
	{
		UiChooseProfile chooser = new GameObject("ProfileChooser").AddComponent<UiChooseProfile>();
		// The new-game item is placed in the list before the chooser's two start-up frames, and
		// one test checks that it is still the first child after the profile cards are added.
		chooser.parentList = new GameObject("List").AddComponent<RectTransform>();
		chooser.parentList.SetParent(chooser.transform, false);
		chooser.newGameItem = new GameObject("NewGame");
		chooser.newGameItem.transform.SetParent(chooser.parentList, false);
		chooser.newGameButton = chooser.newGameItem.AddComponent<Button>();
		chooser.ListItemPrefab = Resources.Load("ProfileItem") as GameObject;
		PlayerLoop.Frames(2);
		return chooser;
	}

	static List<ProfileItem> Items(UiChooseProfile chooser)
	{
		List<ProfileItem> items = new List<ProfileItem>();
		// Only children carrying a ProfileItem are kept, so the new-game item is skipped and the
		// result keeps the on-screen card order.
		foreach (Transform child in chooser.parentList) {
			ProfileItem item = child.GetComponent<ProfileItem>();
			if (item != null)
				items.Add(item);
		}
		return items;
	}

	// The title scene's FSM that waits for the new profile, then goes on.
	static PlayMakerFSM ProfileFlow()
	{
		PlayMakerFSM pm = new GameObject("ProfileFlow").AddComponent<PlayMakerFSM>();
		// NewProfile, added first, is the state the FSM starts in; a test that saves nothing finds
		// it still active, and a finished profile sends NEXT to move to Intro.
		pm.Fsm.AddState("NewProfile").AddTransition("NEXT", "Intro");
		pm.Fsm.AddState("Intro");
		return pm;
	}

	UiNewProfile OpenNewProfileView(PlayMakerFSM flow)
	{
		UiNewProfile view = Spawn("UiNewProfile").GetComponent<UiNewProfile>();
		// The FSM is handed over before the view's start-up frames, so the view can send its event
		// when it closes.
		view.fsm = flow;
		PlayerLoop.Frames(2);
		return view;
	}

	// The pointer enters the signature pad and draws a stroke with the mouse held down.
	static void Sign(UiNewProfile view)
	{
		// The pointer enters before the button goes down, then 30 frames move it 10 px right each
		// while y steps through 0, 8, 16, 24, 32; for example i = 7 gives (570, 116). The release
		// comes before PointerExit.
		view.signature.PointerEnter();
		Input.mousePosition = new Vector3(500, 100, 0);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		for (int i = 1; i <= 30; i++) {
			Input.mousePosition = new Vector3(500 + i * 10, 100 + (i % 5) * 8, 0);
			PlayerLoop.Frame();
		}
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
		view.signature.PointerExit();
	}

	[Fact]
	public void NewProfileSavesNameSecretAndSignature()
	{
		// No profile exists yet, so the new one takes slot 0, which the later key and file checks
		// use.
		OpenScene("0_50_Space", 0);
		PlayMakerFSM flow = ProfileFlow();
		UiNewProfile view = OpenNewProfileView(flow);

		view.inputName.text = "Anna";
		view.inputMail.text = "anna@example.com";
		view.inputSecret.text = "I am afraid of moths";
		Sign(view);

		// A stroke dragged out of the pad and back in with the button held gets no more points.
		LineRenderer stroke = null;
		int points = 0;
		// The button stays down throughout: at frame 30 the pointer leaves and the latest stroke's
		// point count is recorded, at frame 60 it comes back, and the count must still match after
		// the release.
		view.signature.PointerEnter();
		Input.SetMouseButton(0, true);
		for (int i = 0; i < 90; i++) {
			if (i == 30) {
				view.signature.PointerExit();
				LineRenderer[] strokes = view.signature.GetComponentsInChildren<LineRenderer>();
				stroke = strokes[strokes.Length - 1];
				points = stroke.positionCount;
			} else if (i == 60) {
				view.signature.PointerEnter();
			}
			Input.mousePosition = new Vector3(400 + i * 5, 200, 0);
			PlayerLoop.Frame();
		}
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
		Assert.Equal(points, stroke.positionCount);
		// Closing the view with a name, secret and signature present saves the profile and moves
		// the flow on.
		view.closeButton.onClick.Invoke();
		PlayerLoop.Frames(2);

		Assert.Equal("Intro", flow.Fsm.ActiveState.Name);
		// The reload ensures that the name, the secret and the latest-profile id are read from the
		// file on disk.
		FileBasedPrefs.SaveDataPath = dataPath; // read the prefs file again

		Assert.Equal("Anna", FileBasedPrefs.GetString("0Profile_displayName"));
		Assert.Equal("I am afraid of moths", FileBasedPrefs.GetString("0Profile_secret"));
		Assert.Equal(0, AppProgressionManager.GetLatestLoadedProfileId());
		Texture2D signature = new Texture2D(2, 2);
		Assert.True(signature.LoadImage(File.ReadAllBytes(Path.Combine(dataPath, "0Profile.png"))));
		// The saved signature PNG is as wide as the screen, not the 1024-pixel blank used for
		// seeded profiles.
		Assert.Equal(Screen.width, signature.width);
	}

	[Fact]
	public void NewProfileWithoutNameShowsPromptAndSavesNothing()
	{
		SceneController sc = OpenScene("0_50_Space", 0);
		PlayMakerFSM flow = ProfileFlow();
		UiNewProfile view = OpenNewProfileView(flow);

		// Only the secret and the signature are given; the name field stays empty.
		view.inputSecret.text = "I am afraid of moths";
		Sign(view);
		view.closeButton.onClick.Invoke();
		PlayerLoop.Frames(2);

		// The text pop-up shows the prompt, the FSM does not leave NewProfile, and neither prefs
		// nor a signature file are written.
		Assert.Equal("Write a name and a secret and sign", sc.uiCanvas.popupHanderText.messageText.text);
		Assert.True(sc.uiCanvas.popupHanderText.messageText.gameObject.activeSelf);
		Assert.Equal("NewProfile", flow.Fsm.ActiveState.Name);
		Assert.False(AppProgressionManager.HasSavedProfile());
		Assert.False(File.Exists(Path.Combine(dataPath, "0Profile.png")));
	}

	[Fact]
	public void SkipMakesAPlainProfileInTheFirstFreeSlot()
	{
		// Slot 0 is taken, so the skip must use slot 1 and fill it with the default name and
		// secret.
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 1));
		OpenScene("0_50_Space", 0);
		PlayMakerFSM flow = ProfileFlow();
		UiNewProfile view = OpenNewProfileView(flow);

		view.skipButton.onClick.Invoke();
		PlayerLoop.Frame();

		Assert.Equal("Intro", flow.Fsm.ActiveState.Name);
		Assert.Equal("Profile", FileBasedPrefs.GetString("1Profile_displayName"));
		Assert.Equal("nothing", FileBasedPrefs.GetString("1Profile_secret"));
		Assert.Equal(1, AppProgressionManager.CurrentProfileIndex);
	}

	[Fact]
	public void ChooserListsProfilesNewestFirstAndLoadsThePressedOne()
	{
		// The three profiles land in slots 0, 1, 2, and slot 2 is the last one created.
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 1));
		SaveProfileIn("20_0_Intelligence", 2, "Bo", "spiders", new DateTime(2024, 3, 3));
		SaveProfileIn("30_0_RedOwl", 3, "Cy", "heights", new DateTime(2024, 3, 2));
		OpenScene("0_50_Space", 0);
		UiChooseProfile chooser = BuildChooser();

		List<ProfileItem> items = Items(chooser);
		// Cards are ordered by last played, newest first.
		Assert.Equal(new[] { "Bo", "Cy", "Anna" }, items.ConvertAll(i => i.profileLabel.text));
		Assert.Equal(0, chooser.newGameItem.transform.GetSiblingIndex());
		Assert.Equal("Name", items[0].nameLabel.text);
		Assert.EndsWith("Last played: 3 Mar 2024", items[0].timeLabel.text);
		Assert.Equal("Intel: 0/316, Level: 2", items[0].progressLabel.text);
		Assert.Equal(1024, items[0].signatureImage.sprite.texture.width);
		// The focus mark is on the second card, the profile created last, not on the newest-played
		// first card.
		Assert.False(items[0].focusObject.activeSelf);
		Assert.True(items[1].focusObject.activeSelf);

		// The third card is slot 0; pressing it loads the scene that profile was created in and
		// makes it the current and latest-loaded profile.
		items[2].profileButton.onClick.Invoke();
		PlayerLoop.Frames(3);

		Assert.Equal("10_0_ArmySportsTraining", SceneManager.GetActiveScene().name);
		Assert.Equal(0, AppProgressionManager.CurrentProfileIndex);
		Assert.Equal(0, AppProgressionManager.GetLatestLoadedProfileId());
	}

	[Fact]
	public void NewGameItemStartsProfileCreationInSceneOne()
	{
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 1));
		OpenScene("0_50_Space", 0);
		UiChooseProfile chooser = BuildChooser();

		// The new-game item sets the create flag and loads the space scene, which has build index
		// 1.
		chooser.newGameButton.onClick.Invoke();
		PlayerLoop.Frames(2);

		Assert.True(AppMaster.Instance.createNewProfile);
		Assert.Equal("0_50_Space", SceneManager.GetActiveScene().name);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void SettingsNewProfileButtonAsksThenStartsProfileCreation()
	{
		// The settings view is opened as on Android for this test.
		Application.platform = RuntimePlatform.Android;
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 1));
		SceneController sc = OpenScene("10_0_ArmySportsTraining", 1);
		sc.uiMenu.OpenSettings(MenuViewType.PROFILES);
		// Forty frames give the settings view time to open and fill its profile list before it is
		// read.
		PlayerLoop.Frames(40);
		UiView_Settings settings = sc.uiMenu.settingsView;
		Assert.Equal(new[] { "Anna" }, Items(settings.chooseProfile).ConvertAll(i => i.profileLabel.text));

		// The button only asks a question; the flag and the scene load follow the positive answer.
		settings.newProfileButton.onClick.Invoke();
		Assert.Equal("Start a new profile?", sc.uiCanvas.popupHandler.messageText.text);
		sc.uiCanvas.popupHandler.positiveButton.onClick.Invoke();
		PlayerLoop.Frames(2);

		Assert.True(AppMaster.Instance.createNewProfile);
		Assert.Equal("0_50_Space", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ResumeCardContinuesTheLatestProfileOrOpensTheChooser()
	{
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 1));
		SaveProfileIn("20_0_Intelligence", 2, "Bo", "spiders", new DateTime(2024, 3, 3));
		OpenScene("0_50_Space", 0);
		// The resume card is assembled by hand, with the chooser starting inactive, and gets two
		// frames to fill its card.
		UiResumeProgress resume = new GameObject("ResumeProgress").AddComponent<UiResumeProgress>();
		resume.lastProfileItem = Spawn("ProfileItem").GetComponent<ProfileItem>();
		resume.chooseProfileButton = new GameObject("ChooseOther").AddComponent<Button>();
		resume.profileChooser = new GameObject("ProfileChooser");
		resume.profileChooser.SetActive(false);
		PlayerLoop.Frames(2);

		// The card shows the profile saved last, which is also the one with the latest playedOn.
		Assert.Equal("Bo", resume.lastProfileItem.profileLabel.text);
		// Choosing another profile swaps the card for the chooser without loading anything.
		resume.chooseProfileButton.onClick.Invoke();
		Assert.True(resume.profileChooser.activeSelf);
		Assert.False(resume.gameObject.activeSelf);

		// The card's own button loads that profile's scene and makes slot 1 current.
		resume.lastProfileItem.profileButton.onClick.Invoke();
		PlayerLoop.Frames(3);
		Assert.Equal("20_0_Intelligence", SceneManager.GetActiveScene().name);
		Assert.Equal(1, AppProgressionManager.CurrentProfileIndex);
	}

	[Fact]
	public void DeletingAnotherProfileAfterYesRemovesItsKeysSignatureAndItem()
	{
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 1));
		SaveProfileIn("20_0_Intelligence", 2, "Bo", "spiders", new DateTime(2024, 3, 3));
		SceneController sc = OpenScene("0_50_Space", 0);
		UiChooseProfile chooser = BuildChooser();
		// The second card is slot 0, which is not the current profile because slot 1 was created
		// after it.
		ProfileItem anna = Items(chooser)[1];

		anna.deleteButton.onClick.Invoke();
		Assert.True(sc.IsShowingPopUp());
		Assert.Equal("Delete the profile?", sc.uiCanvas.popupHandler.messageText.text);
		sc.uiCanvas.popupHandler.positiveButton.onClick.Invoke();
		PlayerLoop.Frame();

		Assert.False(sc.IsShowingPopUp());
		// These keys must all be absent for slot 0 after deletion, while slot 1's signature file
		// stays and the scene is not reloaded.
		Assert.False(FileBasedPrefs.HasKey("0Profile_displayName"));
		Assert.False(FileBasedPrefs.HasKey("0Profile_currentScene"));
		Assert.False(FileBasedPrefs.HasKey("0Profile_col_redowlname"));
		Assert.False(FileBasedPrefs.HasKey("0Profile_grenadeTippingObjectsTipped"));
		Assert.False(File.Exists(AppProgressionManager.ProfileSignaturePath(0)));
		Assert.True(File.Exists(AppProgressionManager.ProfileSignaturePath(1)));
		Assert.Equal(new[] { "Bo" }, Items(chooser).ConvertAll(i => i.profileLabel.text));
		Assert.Equal("0_50_Space", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void DeletingTheCurrentProfileClearsProgressAndReloadsSceneZero()
	{
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 1));
		SaveProfileIn("20_0_Intelligence", 2, "Bo", "spiders", new DateTime(2024, 3, 3));
		SceneController sc = OpenScene("0_50_Space", 0);
		UiChooseProfile chooser = BuildChooser();

		// The first card is slot 1, the current profile, so the deletion also clears the
		// latest-profile key and resets progress.
		Items(chooser)[0].deleteButton.onClick.Invoke();
		sc.uiCanvas.popupHandler.positiveButton.onClick.Invoke();
		PlayerLoop.Frame();
		FileBasedPrefs.SaveDataPath = dataPath; // read the prefs file again, as a new start does

		Assert.False(AppProgressionManager.HasProfileWithIndex(1));
		Assert.False(FileBasedPrefs.HasKey("lastProfile"));
		Assert.True(AppProgressionManager.HasProfileWithIndex(0));
		Assert.Equal(0, AppMaster.Instance.MaxLevelReached);
		// Deleting the current profile ends with build index 0 loaded, and slot 0 survives the
		// re-read.
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void SaveSecretActionSendsTheCurrentProfilesSecretToAnalytics()
	{
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 1));
		SaveProfileIn("20_0_Intelligence", 2, "Bo", "spiders", new DateTime(2024, 3, 3));
		List<string> log = new List<string>();
		// Log messages are collected so the analytics line written by the action can be checked.
		Application.logMessageReceived += (message, stackTrace, type) => log.Add(message);

		PlayMakerFSM pm = new GameObject("SecretFlow").AddComponent<PlayMakerFSM>();
		// WELVANIX_SaveSecret runs on entering the state and must send FINISHED for the FSM to
		// reach Done within two frames.
		pm.Fsm.AddState("SaveSecret", new WELVANIX_SaveSecret()).AddTransition("FINISHED", "Done");
		pm.Fsm.AddState("Done");
		PlayerLoop.Frames(2);

		Assert.Equal("Done", pm.Fsm.ActiveState.Name);
		// The reported profile is slot 1, the current one, with its name and secret.
		Assert.Contains("Analytics event: Player Secret | Type = Profile | Profile = Bo | Secret = spiders", log);
	}

	[Fact]
	public void SettingsRefusesANewProfileWhileAllNinetyNineSlotsAreTaken()
	{
		Application.platform = RuntimePlatform.Android;
		// Only the display-name key is set for each slot, and that alone makes every slot count as
		// taken, so the free-slot search returns -1.
		for (int i = 0; i < AppProgressionManager.MAX_PROFILE_COUNT; i++)
			FileBasedPrefs.SetString(i + "Profile_displayName", "Player " + i);
		FileBasedPrefs.ManualySave();
		Assert.Equal(-1, AppProgressionManager.GetFirstFreeProfileIndex());
		SceneController sc = OpenScene("10_0_ArmySportsTraining", 1);
		sc.uiMenu.OpenSettings(MenuViewType.PROFILES);
		PlayerLoop.Frames(40);
		UiView_Settings settings = sc.uiMenu.settingsView;

		settings.newProfileButton.onClick.Invoke();
		PlayerLoop.Frame();
		// When no slot is free, the refusal goes to the text pop-up and no question pop-up opens.
		Assert.Equal("There is no room for more profiles", sc.uiCanvas.popupHanderText.messageText.text);
		Assert.True(sc.uiCanvas.popupHanderText.messageText.gameObject.activeSelf);
		Assert.False(sc.IsShowingPopUp());

		// one slot freed in the middle: the button asks again, and that slot is the one to fill
		AppProgressionManager.DeleteProfile(40);
		settings.newProfileButton.onClick.Invoke();
		Assert.True(sc.IsShowingPopUp());
		Assert.Equal("Start a new profile?", sc.uiCanvas.popupHandler.messageText.text);
		Assert.Equal(40, AppProgressionManager.GetFirstFreeProfileIndex());
	}

	[Fact]
	public void InDanishTheProfileCardsShowDanishLabelsAndDates()
	{
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 3));
		OpenScene("0_50_Space", 0);
		// The language is switched before the chooser is built, so its cards are made with the
		// Danish texts and date format.
		AppMaster.Instance.Language = "DK";
		ProfileItem item = Items(BuildChooser())[0];

		Assert.Equal("Navn", item.nameLabel.text);
		Assert.EndsWith("Sidst spillet: 3 mar. 2024", item.timeLabel.text);
		Assert.StartsWith("Efterretninger: 0/", item.progressLabel.text);
	}

	[Fact]
	public void DeletingAllProgressRemovesEveryProfileAndSignature()
	{
		SaveProfileIn("10_0_ArmySportsTraining", 1, "Anna", "moths", new DateTime(2024, 3, 1));
		SaveProfileIn("20_0_Intelligence", 2, "Bo", "spiders", new DateTime(2024, 3, 3));

		// All progress is removed and the prefs are re-read, so the checks see both slots'
		// signature files and keys gone and slot 0 free again.
		AppProgressionManager.DeleteAllProgress();
		FileBasedPrefs.SaveDataPath = dataPath; // read the prefs file again

		Assert.False(File.Exists(AppProgressionManager.ProfileSignaturePath(0)));
		Assert.False(File.Exists(AppProgressionManager.ProfileSignaturePath(1)));
		Assert.False(AppProgressionManager.HasSavedProfile());
		Assert.False(FileBasedPrefs.HasKey("1Profile_secret"));
		Assert.Equal(0, AppProgressionManager.GetFirstFreeProfileIndex());
	}
}
