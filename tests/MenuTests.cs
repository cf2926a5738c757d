/*
 * Builds a level scene's canvas, menu bar and scene controller by hand, then drives them through
 * the player loop, direct onClick calls, drag events and PlayMaker FSM states. Scene sets the
 * shared sc and bar fields, so every test calls it before using them. Tests that need a quadrant
 * grid or saved prefs set these up before calling Scene. Roll waits out one roll animation, and
 * most checks follow one. FindThings and OpenWorldMap add found and given progress for the world
 * map and end screen tests. Destroyed Unity objects are compared with == null, while references
 * the bar clears itself are checked with Assert.Null.
 */
using System;
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

// The menu bar of a level scene and its views (event log, map, world map, end screen).
public class MenuTests : GameTest
{
	/// <summary>
	/// Set by Scene and read by every test: the controller under test and the bar it starts. Each
	/// test calls Scene once before touching them.
	/// </summary>
	SceneController sc;
	MenuBar bar;

	/// <summary>
	/// Creates the object with a RectTransform from the start, so anchored positions and size
	/// deltas apply. It adds the given components in order and parents with worldPositionStays
	/// false, so the local layout is kept.
	/// </summary>
	static GameObject Ui(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		foreach (Type t in components)
			go.AddComponent(t);
		go.transform.SetParent(parent, false);
		return go;
	}

	/// <summary>
	/// A bar button with an Image to show and a Button whose onClick the tests invoke directly
	/// instead of sending pointer clicks.
	/// </summary>
	static Button MenuButton(string name, Transform parent)
	{
		return Ui(name, parent, typeof(Image), typeof(Button)).GetComponent<Button>();
	}

	// The level scene's part: camera, canvas with its holders and menu closer, the menu bar and the
	// scene controller for the level; one frame starts them (SceneController.Start builds the bar).
	void Scene(int level)
	{
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";

		GameObject canvasGo = new GameObject("Canvas", typeof(RectTransform));
		UiCanvas canvas = canvasGo.AddComponent<UiCanvas>();
		// The holders are the parents that views are placed under; the first test checks that the
		// open event log sits under the sub menu holder.
		canvas.abilitiesHolder = Ui("Abilities", canvasGo.transform).GetComponent<RectTransform>();
		canvas.subMenuHolder = Ui("SubMenus", canvasGo.transform).GetComponent<RectTransform>();
		canvas.mapHolder = Ui("Map", canvasGo.transform).GetComponent<RectTransform>();
		canvas.collectableHolder = Ui("Collectables", canvasGo.transform).GetComponent<RectTransform>();
		// The closer starts inactive. The bar switches it on while a view is open, and clicking it
		// calls CloseMenus.
		GameObject closer = Ui("MenuCloser", canvasGo.transform, typeof(Image), typeof(Button), typeof(Ui_MenuCloser));
		closer.GetComponent<Button>().onClick.AddListener(closer.GetComponent<Ui_MenuCloser>().CloseMenus);
		closer.SetActive(false);
		canvas.menuCloser = closer.GetComponent<Ui_MenuCloser>();
		// Borders and fade start switched off, so the FSM test can see its actions turn them on
		// and back off.
		canvas.blackBorderTop = Ui("BlackBorderTop", canvasGo.transform, typeof(Image));
		canvas.blackBorderBottom = Ui("BlackBorderBottom", canvasGo.transform, typeof(Image));
		canvas.blackBorderTop.SetActive(false);
		canvas.blackBorderBottom.SetActive(false);
		canvas.fade = Ui("Fade", canvasGo.transform, typeof(Image));
		canvas.fade.SetActive(false);

		GameObject barGo = Ui("MenuBar", canvasGo.transform);
		bar = barGo.AddComponent<MenuBar>();
		barGo.AddComponent<GlassesLogic>();
		bar.settingsButton = MenuButton("Settings", barGo.transform);
		bar.matrixButton = MenuButton("Matrix", barGo.transform);
		bar.eSectionButton = MenuButton("ESection", barGo.transform);
		bar.eventLogButton = MenuButton("EventLog", barGo.transform);
		bar.mapButton = MenuButton("Map", barGo.transform);
		bar.worldMapButton = MenuButton("WorldMap", barGo.transform);
		bar.grenadeButton = MenuButton("Grenade", barGo.transform);
		bar.glassesButton = MenuButton("Glasses", barGo.transform);
		bar.eventLogText = Ui("Text", bar.eventLogButton.transform, typeof(Text)).GetComponent<Text>();
		bar.newInEventLog = new GameObject[] { Ui("New", bar.eventLogButton.transform, typeof(Image)) };
		bar.newInWorldMap = new GameObject[] { Ui("New", bar.worldMapButton.transform, typeof(Image)) };
		bar.topImage = Ui("Top", barGo.transform, typeof(Image));
		bar.ferritCounter = Ui("FerritCounter", barGo.transform);
		bar.ferritCounterText = Ui("Text", bar.ferritCounter.transform, typeof(Text)).GetComponent<Text>();
		bar.ferritCounterImage = Ui("Ferrit", bar.ferritCounter.transform, typeof(Image));
		bar.redOwlCounterImage = Ui("RedOwl", bar.ferritCounter.transform, typeof(Image));
		// The 60 height of these buttons is the unit in the hide test's offsets: anchor + 60 for
		// an instant hide, and anchor + 60 + 40 for an animated one.
		foreach (Button b in new Button[] { bar.eventLogButton, bar.mapButton, bar.worldMapButton })
			b.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 60f);

		sc = new GameObject("SceneController").AddComponent<SceneController>();
		sc.uiMenu = bar;
		sc.uiCanvas = canvas;
		// levelDataList is indexed by the Scene argument, so Scene(0) to Scene(5) pick among the
		// levels the world map lists in its six spawns.
		sc.currentLevel = AppMaster.Instance.eSectionData.levelDataList[level];
		// One frame runs the Start methods, which build the bar. The language is set only after
		// that, and the tests then expect English texts.
		PlayerLoop.Frame();
		AppMaster.Instance.Language = "EN";
	}

	// Progress found earlier: a matrix item of level 0, two of level 1, two ferrite cores in level 0, one in
	// level 1 and a red owl in level 1.
	static void FindThings()
	{
		// Collectables are added by name, while cores and owls are added by scene name plus id.
		// The world map and end screen counters are worked out from these seven finds.
		AppMaster aM = AppMaster.Instance;
		aM.AddCollectableWithName("Collectable_Photo", true);
		aM.AddCollectableWithName("Collectable_Medal", true);
		aM.AddCollectableWithName("Collectable_Letter", true);
		aM.AddFerriteCore("0_20_TsApartment", "Core_A", false);
		aM.AddFerriteCore("0_20_TsApartment", "Core_B", false);
		aM.AddFerriteCore("10_0_ArmySportsTraining", "Core_A", false);
		aM.AddRedOwl("10_0_ArmySportsTraining", "Owl_A");
	}

	/// <summary>
	/// Gives the world map through a progress action, which shows the hidden bar button once a roll
	/// has passed, and then opens the view. Scene must have run first.
	/// </summary>
	void OpenWorldMap()
	{
		ProgressAction_GiveStuff give = ScriptableObject.CreateInstance<ProgressAction_GiveStuff>();
		give.stuff = ProgressAction_GiveStuff.STUFF.WORLDMAP;
		give.Perform();
		Roll();
		Assert.True(bar.worldMapButton.gameObject.activeSelf);
		bar.worldMapButton.onClick.Invoke();
		Roll();
	}

	// A roll-down or roll-up takes half a second of unscaled time.
	static void Roll()
	{
		PlayerLoop.Frames(40);
	}

	[Fact]
	public void MenuBarOpensAndClosesViewsAndPausesTheSceneWhileOneIsOpen()
	{
		Scene(1);
		Assert.Equal("Log", bar.eventLogText.text);
		// This marker is set so the test can check that opening the log clears it.
		bar.NewInEventLog(true);

		// Invoking onClick opens the log directly. After the roll the view sits at y 0 under the
		// sub menu holder, the bar pauses, the scene is blocked and the closer is shown.
		bar.eventLogButton.onClick.Invoke();
		Roll();
		Assert.NotNull(bar.eventLogView);
		Assert.Same(sc.uiCanvas.subMenuHolder, bar.eventLogActiveObj.transform.parent);
		Assert.Equal(0f, bar.eventLogActiveObj.GetComponent<RectTransform>().anchoredPosition.y);
		Assert.False(bar.newInEventLog[0].activeSelf);
		Assert.True(bar.Paused);
		Assert.True(sc.SceneInteractionBlocked);
		Assert.True(sc.uiCanvas.menuCloser.gameObject.activeSelf);

		// the map opens over the log; the menu closer rolls both up
		bar.mapButton.onClick.Invoke();
		Roll();
		Assert.NotNull(bar.mapView);
		sc.uiCanvas.menuCloser.GetComponent<Button>().onClick.Invoke();
		Roll();
		// The bar sets its log reference to a real null. The map view is only a destroyed Unity
		// object, which Assert.Null would reject, hence == null.
		Assert.Null(bar.eventLogView);
		Assert.True(bar.mapView == null);
		// Pause, block and closer are lifted one frame after the roll ends.
		PlayerLoop.Frame();
		Assert.False(bar.Paused);
		Assert.False(sc.SceneInteractionBlocked);
		Assert.False(sc.uiCanvas.menuCloser.gameObject.activeSelf);
	}

	/// <summary>
	/// Builds the pointer event with only the fields the drag tests vary: the pressed object, the
	/// screen point and the move since the last event.
	/// </summary>
	static PointerEventData Pointer(GameObject pressed, float y, float deltaY)
	{
		return new PointerEventData(EventSystem.current) { rawPointerPress = pressed, position = new Vector2(100f, y), delta = new Vector2(0f, deltaY) };
	}

	[Fact]
	public void DraggingAButtonDownPullsItsViewOpenAndAFlickUpClosesIt()
	{
		Scene(1);
		GameObject button = bar.eventLogButton.gameObject;
		// Starting a drag on the log button at y 1000 creates the view already placed at 590 and
		// pauses the scene.
		bar.OnBeginDrag(Pointer(button, 1000f, 0f));
		RectTransform view = bar.eventLogActiveObj.GetComponent<RectTransform>();
		Assert.Equal(590f, view.anchoredPosition.y);
		Assert.True(bar.Paused);
		// Ten moves of 40 each pull the view down by 400, so 590 - 400 = 190. The pointer
		// positions only span 1000 to 640, so the view follows the deltas, not the positions.
		for (int i = 0; i < 10; i++) {
			bar.OnDrag(Pointer(button, 1000f - 40f * i, -40f));
			PlayerLoop.Frame();
		}
		Assert.Equal(190f, view.anchoredPosition.y);
		// Released part way, at 190, the view rolls on down to fully open at 0.
		bar.OnEndDrag(Pointer(button, 600f, 0f));
		Roll();
		Assert.Equal(0f, view.anchoredPosition.y);
		Assert.NotNull(bar.eventLogView);

		// a flick up on the open view rolls it up
		GameObject pressed = bar.eventLogView.mainMissionText.gameObject;
		bar.OnBeginDrag(Pointer(pressed, 400f, 0f));
		bar.OnDrag(Pointer(pressed, 480f, 80f));
		bar.OnEndDrag(Pointer(pressed, 480f, 0f));
		Roll();
		Assert.Null(bar.eventLogView);
		PlayerLoop.Frame();
		Assert.False(sc.SceneInteractionBlocked);
	}

	[Fact]
	public void MenuActionsOpenCloseHideAndBlockFromAnFsm()
	{
		Scene(0);
		PlayMakerFSM pm = new GameObject("Story").AddComponent<PlayMakerFSM>();
		// Open, Opened and Close finish within the first frame. Closed waits until the log has
		// rolled up, so after one frame the FSM is still in Closed and the view object still
		// exists.
		pm.Fsm.AddState("Open", new WELVANIX_Ui_OpenMenu { openMenu = WELVANIX_Ui_OpenMenu.MenuTypes.EVENTLOG }).AddTransition("FINISHED", "Opened");
		pm.Fsm.AddState("Opened", new WELVANIX_Ui_MenuOpened { menuToCheckFor = WELVANIX_Ui_MenuOpened.MenuTypes.EVENTLOG }).AddTransition("FINISHED", "Close");
		pm.Fsm.AddState("Close", new WELVANIX_Ui_CloseMenu()).AddTransition("FINISHED", "Closed");
		pm.Fsm.AddState("Closed", new WELVANIX_Ui_MenuClosed { menuToCheckFor = WELVANIX_Ui_MenuClosed.MenuTypes.ALL }).AddTransition("FINISHED", "Hide");
		// The three actions run together in one state. The instant hide switches the buttons off,
		// while the borders and the block stay until Release.
		pm.Fsm.AddState("Hide", new WELVANIX_Ui_HideAllMenu { hide = true, animate = false }, new WELVANIX_Ui_ShowBlackBorders(),
			new WELVANIX_Menu_BlockInteraction()).AddTransition("FINISHED", "Held");
		// Held has no actions and leaves only through the GO event sent below.
		pm.Fsm.AddState("Held").AddTransition("GO", "Release");
		// Release lifts the block, brings the menu and borders back instantly and fades in over
		// 0.5 s, the same half second as a roll. After one Roll the fade object is off and the
		// state is Done.
		pm.Fsm.AddState("Release", new WELVANIX_Menu_RemoveBlock(), new WELVANIX_Ui_HideAllMenu { hide = false, animate = false },
			new WELVANIX_Ui_HideBlackBorders(), new WELVANIX_MenuFade { fadeType = WELVANIX_MenuFade.FadeType.FADEIN, time = 0.5f }).AddTransition("FINISHED", "Done");
		pm.Fsm.AddState("Done");

		PlayerLoop.Frame();
		Assert.Equal("Closed", pm.Fsm.ActiveState.Name);
		Assert.NotNull(bar.eventLogActiveObj);
		Roll();
		Assert.Equal("Held", pm.Fsm.ActiveState.Name);
		Assert.Null(bar.eventLogView);
		Assert.False(bar.eventLogButton.gameObject.activeSelf);
		Assert.False(bar.mapButton.gameObject.activeSelf);
		Assert.True(bar.ShowingBlackBorders);
		Assert.True(sc.uiCanvas.blackBorderTop.activeSelf);
		Assert.True(sc.SceneInteractionBlocked);

		pm.SendEvent("GO");
		Roll();
		Assert.Equal("Done", pm.Fsm.ActiveState.Name);
		Assert.False(sc.SceneInteractionBlocked);
		Assert.True(bar.eventLogButton.gameObject.activeSelf);
		Assert.False(bar.ShowingBlackBorders);
		Assert.False(sc.uiCanvas.blackBorderTop.activeSelf);
		Assert.False(sc.uiCanvas.fade.activeSelf);
	}

	[Fact]
	public void WorldMapShowsTheLevelsProgressAndLoadsTheChosenLevelWithItsSavedProgress()
	{
		// The key is the profile index 0, the level's scene name and _progression. The
		// comma-separated steps come back split as ProgressToReconstruct once this level is
		// chosen.
		FileBasedPrefs.SetString("0Profile_10_0_ArmySportsTraining_progression", "Arrived,MetCoach");
		Scene(0);
		// the camera's fade holds the old scene (and its load screen) until the picture is black; it is
		// switched off as an image effect only, since the stand-in's full-screen blit of every frame is slow
		sc.ActiveCamera.gameObject.AddComponent<ScreenFade>().enabled = false;
		// The load screen is built by hand and handed to the controller. Its text and hint fields
		// are where the chosen level's name and a hint appear while loading.
		LoadScreen load = Ui("LoadScreen", sc.uiCanvas.transform).AddComponent<LoadScreen>();
		load.BackgroundImage = Ui("Background", load.transform, typeof(Image)).GetComponent<Image>();
		load.LoadIcon = Ui("Icon", load.transform, typeof(Image)).GetComponent<Image>();
		load.LoadText = Ui("Text", load.transform, typeof(Text)).GetComponent<Text>();
		load.TextBackground = Ui("TextBackground", load.transform, typeof(Image)).GetComponent<Image>();
		load.hintHolder = Ui("Hint", load.transform);
		load.hintBackground = Ui("Background", load.hintHolder.transform, typeof(Image)).GetComponent<Image>();
		load.hintLoadText = Ui("Text", load.hintHolder.transform, typeof(Text)).GetComponent<Text>();
		sc.uiLoadScreen = load;
		FindThings();

		OpenWorldMap();
		UiView_WorldMap map = bar.worldMapView;
		Assert.NotNull(map);
		// Each of the six progress spawns holds one UiProgress whose counters read found/total per
		// level. For example, two cores found in level 0 of 43 give 2/43, and levels without
		// e-section items give 0/0.
		UiProgress[] levels = new UiProgress[6];
		for (int i = 0; i < 6; i++)
			levels[i] = map.progressSpawns[i].GetComponentInChildren<UiProgress>();
		Assert.Equal("Progress", levels[0].progressTitle.text);
		Assert.Equal(new string[] { "1/9", "2/9", "0/9" }, new string[] { levels[0].matrixCounter.text, levels[1].matrixCounter.text, levels[2].matrixCounter.text });
		Assert.Equal(new string[] { "0/0", "0/0" }, new string[] { levels[1].eSectionCounter.text, levels[2].eSectionCounter.text });
		Assert.Equal(new string[] { "2/43", "1/43", "0/43" }, new string[] { levels[0].ferritCounter.text, levels[1].ferritCounter.text, levels[2].ferritCounter.text });
		Assert.Equal(new string[] { "0/1", "1/1" }, new string[] { levels[0].redOwlCounter.text, levels[1].redOwlCounter.text });

		// behind the scenes, level 2, then no; level 1, then yes
		map.behindTheScenesButton.onClick.Invoke();
		Assert.Equal("See the credits?", map.promtTitle.text);
		map.levelButtons[2].onClick.Invoke();
		Assert.True(map.promtObject.activeSelf);
		Assert.Equal("Go to level 2?", map.promtTitle.text);
		map.promtNoButton.onClick.Invoke();
		Assert.False(map.promtObject.activeSelf);
		map.levelButtons[1].onClick.Invoke();
		Assert.Equal("Go to level 1?", map.promtTitle.text);
		Assert.Equal("Yes", map.promtYesText.text);
		// Yes starts the load. After 60 frames the load screen shows the level and hint,
		// interaction is blocked and the saved steps are ready. After 120 more the level is the
		// active scene and the old scene's load screen has been destroyed with it.
		map.promtYesButton.onClick.Invoke();
		PlayerLoop.Frames(60);
		Assert.Equal("Army sports training", load.LoadText.text);
		Assert.Equal("Hint: click what glows", load.hintLoadText.text);
		Assert.True(sc.SceneInteractionBlocked);
		Assert.Equal(new string[] { "Arrived", "MetCoach" }, AppMaster.Instance.ProgressToReconstruct.ToArray());
		PlayerLoop.Frames(120);
		Assert.Equal("10_0_ArmySportsTraining", SceneManager.GetActiveScene().name);
		Assert.True(load == null);
	}

	[Fact]
	public void DiplomaShowsTheEndScreenWithSecretSignatureTotalsAndTimes()
	{
		Scene(5);
		// Profile 0 gets a name and a secret. The signature is a 1024 by 256 PNG written to the
		// profile's signature path, and the end screen's sprite must have that width.
		AppProgressionManager.CreateNewProfile(0, "Ann", "", "I keep a red owl");
		Texture2D pad = new Texture2D(1024, 256);
		File.WriteAllBytes(AppProgressionManager.ProfileSignaturePath(0), pad.EncodeToPNG());
		AppProgressionManager.SaveOrienteeringTime(100f);
		// 59.6 s is shown as 01:00, so the fraction is rounded away before the time is split into
		// minutes and seconds.
		AppProgressionManager.SaveObstacleCourseTime(59.6f);
		FindThings();

		OpenWorldMap();
		bar.worldMapView.diplomaButton.onClick.Invoke();
		PlayerLoop.Frame();
		Endscreen end = sc.activeEndScreen;
		Assert.NotNull(end);
		Assert.Equal("I keep a red owl", end.peronalSecret.text);
		Assert.Equal(1024, end.signature.sprite.texture.width);
		// These are totals over all levels, counting the three collectables, three cores and one
		// owl found by FindThings.
		Assert.Equal("3/54", end.uiProgressTotal.matrixCounter.text);
		Assert.Equal("0/0", end.uiProgressTotal.eSectionCounter.text);
		Assert.Equal("3/256", end.uiProgressTotal.ferritCounter.text);
		Assert.Equal("1/6", end.uiProgressTotal.redOwlCounter.text);
		Assert.Equal("17:46", end.orienteeringTimeText.text);
		Assert.Equal("01:00", end.obstacleCourseTimeText.text);
		// After its roll the world map has closed and the bar has cleared its reference.
		Roll();
		Assert.Null(bar.worldMapView);
	}

	[Fact]
	public void LevelMapShowsThePhaseAndPostsAndTheCompassTheQuadrantThePlayerIsIn()
	{
		// the level's quadrant grid (3 x 2 trigger boxes, made in the editor) and the player
		GameObject trigger = new GameObject("QuadrantTrigger", typeof(MeshRenderer), typeof(QuadrantSceneTrigger));
		QuadrantScene quadrants = new GameObject("Quadrants").AddComponent<QuadrantScene>();
		quadrants.quadrantTriggerObject = trigger;
		quadrants.xQuadrants = 3;
		quadrants.yQuadrants = 2;
		quadrants.CreateQuadrants();
		GameObject player = new GameObject("T", typeof(SphereCollider));
		player.tag = "Player";
		Scene(1);
		sc.uiCompass = Ui("Compass", sc.uiCanvas.transform).AddComponent<UiCompass>();
		sc.uiCompass.quadrantText = Ui("Text", sc.uiCompass.transform, typeof(Text)).GetComponent<Text>();

		// Entering box 4 with the player-tagged collider sets the compass text to B 2. Entering
		// box 2 with another collider leaves the text unchanged.
		quadrants.quadrantMapTriggers[4].SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.Equal("B 2", sc.uiCompass.quadrantText.text);
		quadrants.quadrantMapTriggers[2].SendMessage("OnTriggerEnter", quadrants.GetComponentInChildren<Collider>());
		Assert.Equal("B 2", sc.uiCompass.quadrantText.text);

		PlayMakerFSM pm = new GameObject("Orienteering").AddComponent<PlayMakerFSM>();
		// PHASE_TWO is set and checked in the same frame, so the check sends TWO. In Two,
		// ShowCompass false hides the compass, checked once 100 frames have passed.
		pm.Fsm.AddState("Phase", new WELVANIX_MapPhase { phase = MapPhases.PHASE_TWO }).AddTransition("FINISHED", "Check");
		pm.Fsm.AddState("Check", new WELVANIX_MapPhaseCheck { phase = MapPhases.PHASE_TWO, trueEvent = FsmEvent.GetFsmEvent("TWO"), falseEvent = FsmEvent.GetFsmEvent("OTHER") })
			.AddTransition("TWO", "Two").AddTransition("OTHER", "Other");
		pm.Fsm.AddState("Two", new WELVANIX_Ui_ShowCompass { showCompass = false });
		pm.Fsm.AddState("Other");
		PlayerLoop.Frame();
		Assert.Equal("Two", pm.Fsm.ActiveState.Name);
		Assert.Equal(MapPhases.PHASE_TWO, quadrants.mapPhase);
		PlayerLoop.Frames(100);
		Assert.False(sc.uiCompass.gameObject.activeSelf);

		// two posts punched so far
		quadrants.PostsFound = 2;
		bar.mapButton.onClick.Invoke();
		Roll();
		UiView_MapLevel_01 level = bar.mapView.mapLevelView as UiView_MapLevel_01;
		Assert.NotNull(level);
		Assert.Same(bar.mapView.mapSpawnTrans, level.transform.parent);
		Assert.Equal("0/9", level.UiProgress.matrixCounter.text);
		Assert.True(level.tLocationsHolder.activeSelf);
		Assert.False(level.compassTextHolder.activeSelf);
		Assert.True(level.ShowClippingCard);
		Assert.NotNull(bar.mapView.clippingCardView);
		Assert.Equal(new bool[] { true, true, false }, new bool[] { level.tPostsDone[0].activeSelf, level.tPostsDone[1].activeSelf, level.tPostsDone[2].activeSelf });
		Assert.Equal(1f, level.tPostsDone[1].GetComponent<Image>().fillAmount);
		Assert.True(level.tDescriptionsLine[1].activeSelf);
		Assert.Equal(2, quadrants.PostsSeen);

		// the whole card punched: opened again, the map shows all twelve posts
		bar.mapButton.onClick.Invoke();
		Roll();
		quadrants.PostsFound = 12;
		bar.mapButton.onClick.Invoke();
		Roll();
		level = bar.mapView.mapLevelView as UiView_MapLevel_01;
		Assert.True(level.tPostsDone[11].activeSelf && level.tDescriptionsLine[11].activeSelf);
	}

	[Fact]
	public void EventLogShowsTheMissionsStrikesCompletedOnesAndTheNewestLinesFirstAndCyclesHints()
	{
		Scene(1);
		// the dialogue lines of the scene, each shown by a speech bubble text that logs it
		sc.dialogueTextDataBase = ScriptableObject.CreateInstance<GoogleDataSheetWithKeysHolder>();
		sc.dialogueTextDataBase.SetData(new string[,] {
			{ "", "", "", "" },
			{ "", "key", "DK", "EN" },
			{ "", "Coach_Hello_F", "Hej T", "Hello T" },
			{ "", "T_Answer_T", "Hej", "Hi" },
		});
		// Each bubble is activated only after its LocalizeText has its key, and a frame passes
		// after each one, so the two lines are logged in this order.
		foreach (string line in new string[] { "Coach_Hello_F", "T_Answer_T" }) {
			GameObject bubble = new GameObject("Bubble", typeof(LogConversationText));
			bubble.SetActive(false);
			Text text = Ui("Text", bubble.transform, typeof(Text)).GetComponent<Text>();
			LocalizeText localize = text.gameObject.AddComponent<LocalizeText>();
			localize.textDatabaseType = LocalizeText.TextDatabaseType.DIALOGUE;
			localize.textID = line;
			bubble.SetActive(true);
			PlayerLoop.Frame();
		}

		// three missions given on the way, two completed
		ProgressionElement given = ScriptableObject.CreateInstance<ProgressionElement>();
		foreach (string mission in new string[] { "Mission_1_Coach", "Mission_1_Posts", "Mission_1_Run" }) {
			ProgressActiob_SetCurrentMission set = ScriptableObject.CreateInstance<ProgressActiob_SetCurrentMission>();
			set.missionID = mission;
			given.actions.Add(set);
		}
		ProgressActiob_CompleteMission ran = ScriptableObject.CreateInstance<ProgressActiob_CompleteMission>();
		ran.missionID = "Mission_1_Run";
		given.actions.Add(ran);
		given.Perform();
		PlayMakerFSM pm = new GameObject("Coach").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Done", new WELVANIX_Ui_SetCompletedMission { missionID = "Mission_1_Coach" }).AddTransition("FINISHED", "Check");
		pm.Fsm.AddState("Check", new WELVANIX_Ui_CheckCurrentMission { missionID = "Mission_1_Posts", trueEvent = FsmEvent.GetFsmEvent("YES"), falseEvent = FsmEvent.GetFsmEvent("NO") })
			.AddTransition("YES", "CheckDone").AddTransition("NO", "No");
		pm.Fsm.AddState("CheckDone", new WELVANIX_Ui_CheckCompletedMission { missionID = "Mission_1_Coach", trueEvent = FsmEvent.GetFsmEvent("YES"), falseEvent = FsmEvent.GetFsmEvent("NO") })
			.AddTransition("YES", "Yes").AddTransition("NO", "No");
		pm.Fsm.AddState("Yes");
		pm.Fsm.AddState("No");
		PlayerLoop.Frame();
		Assert.Equal("Yes", pm.Fsm.ActiveState.Name);
		// In profile 0's prefs, completed missions have left the current list, and completed ones
		// are stored in order of completion: Run, then Coach.
		Assert.Equal("1:Mission_1_Posts", FileBasedPrefs.GetString("0Profile_cur_missions", ""));
		Assert.Equal("1:Mission_1_Run,1:Mission_1_Coach", FileBasedPrefs.GetString("0Profile_com_missions", ""));

		bar.eventLogButton.onClick.Invoke();
		Roll();
		UiView_EventLog log = bar.eventLogView;
		Assert.Equal("Main mission", log.mainMissionTitle.text);
		Assert.Equal("Get ready for the army", log.mainMissionText.text);
		Assert.Equal("Always ready", log.mottoText.text);
		Assert.Equal("Part missions", log.partMissionTitle.text);
		// A done mission's hint button is hidden and its strike line has width, while an open
		// mission's line stays at width 0.
		EventLogMission[] open = log.partMissionsListTrans.GetComponentsInChildren<EventLogMission>();
		Assert.Equal(new string[] { "Find the posts" }, Array.ConvertAll(open, m => m.missionText.text));
		EventLogMission[] done = log.completedMissionsListTrans.GetComponentsInChildren<EventLogMission>();
		Assert.Equal(new string[] { "Talk to the coach", "Run the course" }, Array.ConvertAll(done, m => m.missionText.text));
		Assert.False(done[0].hintButtons[0].gameObject.activeSelf);
		StrikeThrough strike = done[0].missionText.GetComponent<StrikeThrough>();
		Assert.True(strike.line.sizeDelta.x > 0f);
		Assert.Equal(0f, open[0].missionText.GetComponent<StrikeThrough>().line.sizeDelta.x);
		// The log lists the newest line first, so the T: tag appears before D: in the text.
		string conversation = log.dialogueLogText.text;
		Assert.True(conversation.IndexOf("T:") < conversation.IndexOf("D:"));
		Assert.Contains("Hello T", conversation);

		// the hint button speaks the mission's hints in turn, then starts over
		Button hint = open[0].hintButtons[0];
		Assert.True(hint.gameObject.activeSelf);
		string[] spoken = new string[3];
		for (int i = 0; i < 3; i++) {
			hint.onClick.Invoke();
			spoken[i] = log.uiDialog.CPS.textID;
			PlayerLoop.Frame();
		}
		Assert.Equal(new string[] { "Mission_1_Posts_H0", "Mission_1_Posts_H1", "Mission_1_Posts_H0" }, spoken);
		Assert.Equal("Idle", log.uiDialog.playMakerFSM.Fsm.ActiveState.Name);

		// closed and opened again, the cached log is built anew
		log.closeButtonSpawn.GetComponentInChildren<Button>().onClick.Invoke();
		Roll();
		Assert.Null(bar.eventLogView);
		bar.eventLogButton.onClick.Invoke();
		Roll();
		Assert.Same(log, bar.eventLogView);
		Assert.Single(log.partMissionsListTrans.GetComponentsInChildren<EventLogMission>());
	}

	[Fact]
	public void EndScreenWithoutSignatureOrTimesHidesThemAndOpensOnlyOnce()
	{
		// Without a saved signature or times, the end screen leaves the sprite null, hides both
		// time texts and dims the obstacle course image to 0.1 alpha.
		Scene(5);
		AppProgressionManager.CreateNewProfile(0, "Bo", "", "Nothing to hide");
		OpenWorldMap();
		bar.worldMapView.diplomaButton.onClick.Invoke();
		PlayerLoop.Frame();
		Endscreen end = sc.activeEndScreen;
		Assert.Equal("Nothing to hide", end.peronalSecret.text);
		Assert.Null(end.signature.sprite);
		Assert.False(end.orienteeringTimeText.gameObject.activeSelf);
		Assert.False(end.obstacleCourseTimeText.gameObject.activeSelf);
		Assert.Equal(0.1f, end.obstacleCourseImage.color.a, 3);

		// Reopening the world map and pressing the diploma again must not add a second end screen.
		Roll();
		bar.worldMapButton.onClick.Invoke();
		Roll();
		bar.worldMapView.diplomaButton.onClick.Invoke();
		PlayerLoop.Frame();
		Assert.Single(UnityEngine.Object.FindObjectsOfType<Endscreen>());
	}

	[Fact]
	public void OpenEventLogFollowsTheConversationAndKeepsTheLastTwelveLinesNewestFirst()
	{
		Scene(0);
		bar.eventLogButton.onClick.Invoke();
		Roll();
		Text logText = bar.eventLogView.dialogueLogText;
		Assert.False(logText.enabled);

		// Thirteen menu keys are logged while the view is open, and the text is disabled until the
		// first one arrives. Twelve lines are kept, so the first, Main mission, drops out and Run
		// the course, logged last, heads the text.
		string[] lines = { "MainMissionTitle", "MottoTitle", "PartMissionTitle", "Map_ProgressTitle", "Matrix_Title", "ESection_Title",
			"LevelName_1", "LevelName_2", "LevelName_3", "LevelName_4", "LevelName_5", "Mission_1_Coach", "Mission_1_Run" };
		foreach (string line in lines)
			AppMaster.Instance.conversationLog.Log(AppSettings.TextReferenceType.MENU, line);
		Assert.True(logText.enabled);
		// Each kept line carries one size-0 span, so splitting on it gives one part more than
		// there are lines.
		Assert.Equal(12, logText.text.Split("<size=0> </size>").Length - 1);
		Assert.DoesNotContain("Main mission", logText.text);
		Assert.StartsWith("<size=22><b>n:  </b></size><color=#333333>Run the course</color>", logText.text);
		Assert.Contains("<b>G:  </b></size><color=#333333>Far sight of the moon", logText.text);
	}

	[Fact]
	public void NewMarkersAreSetByTheirActionAndClearedOnlyByOpeningTheirOwnView()
	{
		Scene(0);
		PlayMakerFSM pm = new GameObject("Story").AddComponent<PlayMakerFSM>();
		// Both markers are switched on in one state. The SEEN event later switches only the world
		// map marker off, at once, with no frame in between.
		pm.Fsm.AddState("Log", new WELVANIX_Ui_UseNewEffect { newEffectCandidate = WELVANIX_Ui_UseNewEffect.NewEffectCandidate.EVENTLOG },
			new WELVANIX_Ui_UseNewEffect { newEffectCandidate = WELVANIX_Ui_UseNewEffect.NewEffectCandidate.WORLDMAP }).AddTransition("SEEN", "Seen");
		pm.Fsm.AddState("Seen", new WELVANIX_Ui_UseNewEffect { newEffectCandidate = WELVANIX_Ui_UseNewEffect.NewEffectCandidate.WORLDMAP, active = false });
		PlayerLoop.Frame();
		Assert.True(bar.newInEventLog[0].activeSelf);
		Assert.True(bar.newInWorldMap[0].activeSelf);

		// Opening the log clears only its own marker; the world map marker stays on.
		bar.eventLogButton.onClick.Invoke();
		Roll();
		Assert.False(bar.newInEventLog[0].activeSelf);
		Assert.True(bar.newInWorldMap[0].activeSelf);

		pm.SendEvent("SEEN");
		Assert.False(bar.newInWorldMap[0].activeSelf);
	}

	[Fact]
	public void AnimatedHideSlidesTheButtonsAboveTheBarButKeepsThemActiveWhileInstantHideSwitchesThemOff()
	{
		Scene(0);
		RectTransform log = bar.eventLogButton.GetComponent<RectTransform>();
		RectTransform world = bar.worldMapButton.GetComponent<RectTransform>();
		Vector2 logAnchor = log.anchoredPosition;
		// The world map button starts hidden because the world map has not been given yet.
		Assert.False(bar.worldMapButton.gameObject.activeSelf);

		// The animated hide slides the 60-high button up by its height plus 40 and leaves it
		// active.
		bar.HideAllMenu(true, false);
		PlayerLoop.Frames(100);
		Assert.True(bar.eventLogButton.gameObject.activeSelf);
		Assert.Equal(logAnchor.y + 60f + 40f, log.anchoredPosition.y, 2);

		// Showing the buttons again brings the log button back exactly to its anchor within 50
		// frames.
		bar.HideAllMenu(false, false);
		PlayerLoop.Frames(50);
		Assert.Equal(logAnchor, log.anchoredPosition);

		// the world map button, not given yet, comes in from above; an instant hide switches the log off
		bar.ShowMenuButton(MenuButtonType.WORLDMAP);
		Assert.True(bar.worldMapButton.gameObject.activeSelf);
		PlayerLoop.Frames(50);
		Assert.Equal(world.anchoredPosition, bar.GetMenuButtonAnchor(bar.worldMapButton));
		// The log button ends just one button height, 60, above its anchor.
		bar.ShowMenuButton(MenuButtonType.EVENTLOG, false, true);
		Assert.False(bar.eventLogButton.gameObject.activeSelf);
		Assert.Equal(logAnchor.y + 60f, log.anchoredPosition.y);
		// Hiding the world map button animated keeps it active, as the log button was earlier.
		bar.HideMenuButton(MenuButtonType.WORLDMAP);
		PlayerLoop.Frames(100);
		Assert.True(bar.worldMapButton.gameObject.activeSelf);
	}

	[Fact]
	public void LevelMapTilesLieOverTheSceneGridAndALandedGrenadeIsMarked()
	{
		// A 3 by 2 grid with one post at (15, 0, 25) and an empty list of dad's posts.
		GameObject trigger = new GameObject("QuadrantTrigger", typeof(MeshRenderer), typeof(QuadrantSceneTrigger));
		QuadrantScene quadrants = new GameObject("Quadrants").AddComponent<QuadrantScene>();
		quadrants.quadrantTriggerObject = trigger;
		quadrants.xQuadrants = 3;
		quadrants.yQuadrants = 2;
		quadrants.CreateQuadrants();
		Transform post = new GameObject("Post1").transform;
		post.position = new Vector3(15f, 0f, 25f);
		quadrants.postPositions = new System.Collections.Generic.List<Transform> { post };
		quadrants.dadsPostPositions = new System.Collections.Generic.List<Transform>();
		Scene(1);
		// A grenade landing at (30, 2, 10) is marked at (30, 10, 0): scene x and z become map x
		// and y, and the height is dropped.
		bar.GrenadeLogic.GrenadeLand(new Vector3(30f, 2f, 10f), new GameObject("Smoke"));

		bar.mapButton.onClick.Invoke();
		Roll();
		QuadrantUi ui = bar.mapView.mapLevelView.quadrantUi;
		Transform marker = null;
		foreach (Transform child in ui.quadrantHolder)
			if (child.name.StartsWith("MapGrenadeMarker"))
				marker = child;
		Assert.NotNull(marker);
		Assert.Equal(new Vector3(30f, 10f, 0f), marker.localPosition);

		// the editor lays the map's tiles over the scene's grid, at half scale and shifted
		ui.quadrantObject = Ui("Tile", ui.transform, typeof(Image));
		ui.postImage = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), Vector2.zero);
		ui.quadrantScale = 0.5f;
		ui.xUiOffset = -100f;
		ui.yUiOffset = 10f;
		// Calling CreateQuadrants twice still leaves six tiles, one per box of the 3 by 2 grid, so
		// the second call replaces the tiles rather than adding to them.
		ui.CreateQuadrants();
		ui.CreateQuadrants();
		System.Collections.Generic.List<Transform> tiles = new System.Collections.Generic.List<Transform>();
		foreach (Transform child in ui.quadrantHolder)
			if (child.name.StartsWith("QuadrantUIObject"))
				tiles.Add(child);
		Assert.Equal(6, tiles.Count);
		foreach (QuadrantSceneTrigger box in quadrants.quadrantMapTriggers) {
			Transform tile = tiles.Find(t => t.name == "QuadrantUIObject " + box.quadrantName);
			// Each tile is named after its box and placed at x * 0.5 - 100 and z * 0.5 + 10. For
			// the post, 15 and 25 give (-92.5, 22.5, 0).
			Assert.Equal(new Vector3(box.transform.position.x * 0.5f - 100f, box.transform.position.z * 0.5f + 10f, 0f), tile.localPosition);
			Assert.Equal(new Vector2(10f, 10f), tile.GetComponent<RectTransform>().sizeDelta);
		}
		Transform postMarker = ui.quadrantHolder.Find("Post1");
		Assert.Equal(new Vector3(15f * 0.5f - 100f, 25f * 0.5f + 10f, 0f), postMarker.localPosition);
	}

	[Fact]
	public void EventLogOfALevelWithoutTextsHidesTheirRowsAndAMissionWithoutHintsItsButton()
	{
		// Scene(2)'s level shows no main mission or motto, so those rows are hidden. With nothing
		// completed, the completed list is switched off.
		Scene(2);
		foreach (string mission in new string[] { "Mission_1_Posts", "Mission_1_Run" }) {
			ProgressActiob_SetCurrentMission set = ScriptableObject.CreateInstance<ProgressActiob_SetCurrentMission>();
			set.missionID = mission;
			set.Perform();
		}

		bar.eventLogButton.onClick.Invoke();
		Roll();
		UiView_EventLog log = bar.eventLogView;
		Assert.False(log.mainMissionText.transform.parent.gameObject.activeSelf);
		Assert.False(log.mottoText.transform.parent.gameObject.activeSelf);
		Assert.False(log.mottoTitle.transform.parent.gameObject.activeSelf);
		Assert.False(log.completedMissionsListTrans.gameObject.activeSelf);
		EventLogMission[] open = log.partMissionsListTrans.GetComponentsInChildren<EventLogMission>();
		// Posts was set first and Run second, yet Run is listed first, so the newest mission is on
		// top. Run has no hints, so its hint button is hidden.
		Assert.Equal(new string[] { "Run the course", "Find the posts" }, Array.ConvertAll(open, m => m.missionText.text));
		Assert.False(open[0].hintButtons[0].gameObject.activeSelf);
		Assert.True(open[1].hintButtons[0].gameObject.activeSelf);
	}
}
