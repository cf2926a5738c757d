/*
 * Tests for saving and restoring progress, restarting the level, and the story progression graph.
 * Each test builds the army level's objects in code, with the scene-load handlers refreshing the
 * shared `level` field (and `clipping`) on every load of that scene. It then drives progress
 * through PlayMaker states or direct calls, and checks the save file keys and the rebuilt state.
 * The order of steps matters: AppMaster must exist before `BuildLevel`, which reads
 * `AppMaster.Instance.eSectionData`. The load handlers must also be registered before the scene
 * loads. A fresh start is `PlayerLoop.Reset` followed by pointing `FileBasedPrefs` back at
 * `dataPath`, so only the save file carries over.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Save and restore progress, restart the level, the story progression graph.
public class ProgressTests : GameTest
{
	/// <summary>
	/// Scene name of the level, and also the middle part of per-level save keys, e.g. "3Profile_" +
	/// Army + "_progression".
	/// </summary>
	const string Army = "10_0_ArmySportsTraining";

	// The objects of the level scene that these jobs read, made anew at each load of it.
	class Level
	{
		public SceneController sc;
		public SceneProgressionManager spm;
		/// <summary>
		/// `intro` has no prerequisites and sets phase P1; `gate` needs `intro` and deactivates
		/// `door`.
		/// </summary>
		public ProgressionElement intro, gate;
		public GameObject door, medal, core, owl;
		public Image saveIcon;
		public UiPopupHandler popup;
	}

	/// <summary>
	/// Replaced on each load of the army scene, so a test that reloads must read `level` again; the
	/// restart test relies on getting a different instance.
	/// </summary>
	Level level;

	// As Unity makes a scene's objects when it loads, the level's objects are made when the scene named so loads.
	void BuildLevelOnLoad(string sceneName)
	{
		// The name check keeps loads of other scenes from rebuilding the level; the level data
		// index is always 1 here.
		SceneManager.sceneLoaded += (scene, mode) => {
			if (scene.name == sceneName)
				level = BuildLevel(1);
		};
	}

	/// <summary>
	/// Builds one level's objects: a main camera, a two-element progression graph, collectibles, a
	/// canvas with popup and save icon, and a SceneController wired to all of them; `levelNumber`
	/// indexes `eSectionData.levelDataList`.
	/// </summary>
	static Level BuildLevel(int levelNumber)
	{
		Level l = new Level();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		l.door = new GameObject("Door");
		l.intro = Element("Intro", new List<ProgressionElement>(), Phase(LevelPhase.P1));
		// With `targetState` false, reaching `gate` switches the door off, which the tests check
		// through `door.activeSelf`.
		ProgressAction_ToggleEnable openDoor = ScriptableObject.CreateInstance<ProgressAction_ToggleEnable>();
		openDoor.target = l.door;
		openDoor.targetState = false;
		l.gate = Element("Gate", new List<ProgressionElement> { l.intro }, openDoor);

		GameObject progression = new GameObject("Progression");
		l.spm = progression.AddComponent<SceneProgressionManager>();
		l.spm.progressionElements = new List<ProgressionElement> { l.intro, l.gate };

		// The pickups stay inactive: their own work (the pickup job) is not part of these jobs.
		GameObject collectibles = new GameObject("Collectibles");
		CollectibleManager manager = collectibles.AddComponent<CollectibleManager>();
		l.medal = Inactive("Medal", collectibles);
		InteractiveObject_Pickup medalPickup = l.medal.AddComponent<InteractiveObject_Pickup>();
		medalPickup.collectableLink = Collectable("Collectable_Medal");
		l.owl = Inactive("RedOwl_1", collectibles);
		l.owl.AddComponent<InteractiveObject_Pickup>().pickupType = InteractiveObject_Pickup.PickupType.REDOWL;
		l.core = Inactive("Core_1", collectibles);
		l.core.AddComponent<InteractiveObject_AutoPickup>();

		GameObject canvas = new GameObject("Canvas");
		UiCanvas uiCanvas = canvas.AddComponent<UiCanvas>();
		// The popup comes from the "UiPopUp" prefab in Resources, so the save-error test sees the
		// real message text field.
		l.popup = Object.Instantiate(Resources.Load<GameObject>("UiPopUp"), canvas.transform).GetComponent<UiPopupHandler>();
		uiCanvas.popupHandler = l.popup;
		GameObject saveIcon = new GameObject("SaveIcon");
		saveIcon.transform.SetParent(canvas.transform);
		l.saveIcon = saveIcon.AddComponent<Image>();
		SaveIcon icon = saveIcon.AddComponent<SaveIcon>();
		icon.icon = l.saveIcon;

		GameObject controller = new GameObject("SceneController");
		l.sc = controller.AddComponent<SceneController>();
		l.sc.currentLevel = AppMaster.Instance.eSectionData.levelDataList[levelNumber];
		l.sc.CollectibleObjects = manager;
		l.sc.uiCanvas = uiCanvas;
		l.sc.uiSaveIcon = icon;
		return l;
	}

	/// <summary>
	/// The object is deactivated before components are added, so by Unity's rules their Awake waits
	/// until it becomes active.
	/// </summary>
	static GameObject Inactive(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// The `prerequisites` list is stored as given, not copied; the params array is turned into a
	/// new list.
	/// </summary>
	static ProgressionElement Element(string name, List<ProgressionElement> prerequisites, params ProgressAction[] actions)
	{
		ProgressionElement e = ScriptableObject.CreateInstance<ProgressionElement>();
		e.name = name;
		e.prerequisites = prerequisites;
		e.actions = actions.ToList();
		return e;
	}

	static ProgressAction Phase(LevelPhase phase)
	{
		ProgressAction_SetLevelPhase action = ScriptableObject.CreateInstance<ProgressAction_SetLevelPhase>();
		action.levelPhase = phase;
		return action;
	}

	/// <summary>
	/// Looks the collectable up by name in the section data, so AppMaster must already exist.
	/// </summary>
	static Collectable Collectable(string name)
	{
		return AppMaster.Instance.eSectionData.GetCollectable(name);
	}

	// The game object that outlives the scenes (found in the scene first, as AppMaster.Instance looks).
	static void StartAppMaster()
	{
		new GameObject("AppMaster").AddComponent<AppMaster>();
	}

	// Profile 3 playing the army level.
	void StartLevelWithProfile()
	{
		StartAppMaster();
		BuildLevelOnLoad(Army);
		SceneManager.LoadScene(Army);
		PlayerLoop.Frames(3);
		AppProgressionManager.CreateNewProfile(3, "Anna");
	}

	// A level FSM state that runs the given actions, as the level's designers put them.
	static void RunFsm(params FsmStateAction[] actions)
	{
		// Puts the actions in a "Run" state that moves to "Done" on FINISHED; after two frames the
		// assertion checks that every action finished.
		PlayMakerFSM pm = new GameObject("Fsm").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Run", actions).AddTransition("FINISHED", "Done");
		pm.Fsm.AddState("Done");
		PlayerLoop.Frames(2);
		Assert.Equal("Done", pm.Fsm.ActiveState.Name);
	}

	/// <summary>
	/// An FSM action that registers the element as reached, which also saves the progress.
	/// </summary>
	static WELVANIX_RegisterProgressPoint Reach(ProgressionElement element)
	{
		return new WELVANIX_RegisterProgressPoint { progressionElement = element };
	}

	/// <summary>
	/// Names sorted alphabetically so assertions don't depend on the order of reaching; e.g. Intro
	/// then Gate compares as { "Gate", "Intro" }.
	/// </summary>
	static string[] Names<T>(IEnumerable<T> objects) where T : Object
	{
		return objects.Select(o => o.name).OrderBy(n => n).ToArray();
	}

	[Fact]
	public void ProgressSavedInALevelIsBackAfterAFreshStart()
	{
		StartLevelWithProfile();
		AppMaster am = AppMaster.Instance;
		am.AddCollectableWithName("Collectable_Photo");
		am.AddCollectableWithName("Collectable_Medal");
		am.AddFerriteCore(Army, "Core_1", true);
		am.AddFerriteCore("0_20_TsApartment", "Core_9", true);
		am.AddRedOwl(Army, "RedOwl_1");
		am.NewPartMission(1, "FindTheRadio");
		am.NewPartMission(1, "Run");
		am.CompleteMission(1, "Run");
		am.HasGrenade = true;
		am.HasFastFlying = true;
		am.HasWorldMap = true;
		am.AddGrenadeTippingObject(Army, "Crate");
		am.inspectButtonsInspected.Add("Inspect_Medal");
		am.collectableDescriptionSeen.Add(Collectable("Collectable_Medal"));
		am.storySetDescriptionSeen.Add(am.eSectionData.GetStorySet("StorySet_Army"));
		am.completedMatrixHasBeenSeen.Add(am.eSectionData.levelDataList[0]);
		GameObject checkpoint = new GameObject("Checkpoint");
		checkpoint.transform.position = new Vector3(4f, 0f, -2f);
		// Fixed save mode at the checkpoint (4, 0, -2), then reaching `gate` saves; after 30
		// frames the save icon must be visibly showing.
		RunFsm(new WELVANIX_SetSaveMode { FreePositionSave = false, FixedPosition = new FsmGameObject { Value = checkpoint } }, Reach(level.gate));
		PlayerLoop.Frames(30);
		Assert.True(level.saveIcon.canvasRenderer.GetAlpha() > 0.3f);

		// A fresh start: the save file stays, everything else is gone.
		PlayerLoop.Reset();
		// The reset also clears the data path, so it is pointed back at the test's folder before
		// reading keys.
		FileBasedPrefs.SaveDataPath = dataPath;
		// Set to 0 so the later check of 3 shows the index came back from "lastProfile".
		AppProgressionManager.CurrentProfileIndex = 0;
		// Abilities are three comma-separated slots (grenades, glasses, fastfly); without glasses
		// the middle slot is empty, hence "grenades,,fastfly".
		Assert.Equal("grenades,,fastfly", FileBasedPrefs.GetString("3Profile_abilities"));
		Assert.Equal("worldmap", FileBasedPrefs.GetString("3Profile_worldmap"));
		Assert.Equal("1:FindTheRadio", FileBasedPrefs.GetString("3Profile_cur_missions"));
		Assert.Equal("1:Run", FileBasedPrefs.GetString("3Profile_com_missions"));
		Assert.Equal("Collectable_Photo,Collectable_Medal", FileBasedPrefs.GetString("3Profile_col_story"));
		// Each ferrite core is saved as "scene|name", and the entries are joined with commas.
		Assert.Equal(Army + "|Core_1,0_20_TsApartment|Core_9", FileBasedPrefs.GetString("3Profile_col_ferritename"));
		Assert.Equal("Gate", FileBasedPrefs.GetString("3Profile_" + Army + "_progression"));
		Assert.Equal("4,0,-2", FileBasedPrefs.GetString("3Profile_" + Army + "_position"));
		// Save mode 0 is the fixed position; the free-save test expects 1.
		Assert.Equal(0, FileBasedPrefs.GetInt("3Profile_" + Army + "_save_mode", -1));
		Assert.Equal(3, FileBasedPrefs.GetInt("lastProfile", -1));

		// With `AutoLoadFirstScene` the loader is expected to open the last profile's level on its
		// own; ten frames cover the load and reconstruction.
		StartAppMaster();
		BuildLevelOnLoad(Army);
		GameObject loader = new GameObject("SceneLoader");
		SceneLoader sceneLoader = loader.AddComponent<SceneLoader>();
		sceneLoader.AutoLoadFirstScene = true;
		sceneLoader.oldSavesMessage = new GameObject("OldSavesMessage");
		sceneLoader.loadingImage = new GameObject("LoadingImage");
		PlayerLoop.Frames(10);

		am = AppMaster.Instance;
		Assert.Equal(Army, SceneManager.GetActiveScene().name);
		Assert.Equal(3, AppProgressionManager.CurrentProfileIndex);
		Assert.Equal(new[] { "Collectable_Medal", "Collectable_Photo" }, Names(am.collectablesFound));
		// Sorted because the found-cores collection is not compared in any set order.
		Assert.Equal(new[] { "0_20_TsApartment|Core_9", Army + "|Core_1" }, am.FerriteCoresFoundNames.OrderBy(n => n).ToArray());
		Assert.Equal(new[] { Army + "|RedOwl_1" }, am.RedOwlsFoundNames.ToArray());
		Assert.Equal(new[] { "FindTheRadio" }, am.partMissions[1]);
		Assert.Equal(new[] { "Run" }, am.completedMissions[1]);
		Assert.True(am.HasGrenade && am.HasFastFlying && am.HasWorldMap && !am.HasGlasses);
		Assert.Equal(new[] { Army + "|Crate" }, am.GrenadeTippingObjectNames.ToArray());
		Assert.Equal(new[] { "Inspect_Medal" }, am.inspectButtonsInspected.ToArray());
		Assert.Equal(new[] { "Collectable_Medal" }, Names(am.collectableDescriptionSeen));
		Assert.Equal(new[] { "StorySet_Army" }, Names(am.storySetDescriptionSeen));
		Assert.Equal(new[] { "Level_0" }, Names(am.completedMatrixHasBeenSeen));
		Assert.Equal(1, am.MaxLevelReached);
		// The reached elements ran again, prerequisites first, and the level's collected things are gone.
		Assert.Equal(new[] { "Gate", "Intro" }, Names(level.spm.ReachedProgression));
		Assert.Equal(LevelPhase.P1, level.sc.CurrentLevelPhase);
		Assert.False(level.door.activeSelf);
		// Unity's `==` treats destroyed objects as null: the pickups already collected are removed
		// when the level loads.
		Assert.True(level.medal == null && level.core == null && level.owl == null);
		Assert.False(level.sc.FreePositionSave);
		Assert.Equal(new Vector3(4f, 0f, -2f), level.sc.LastFixedPosition);
		// Nothing is left pending once the saved progression has been replayed.
		Assert.Empty(am.ProgressToReconstruct);
	}

	[Fact]
	public void FreeSaveModeSavesWhereTStands()
	{
		StartLevelWithProfile();
		// T's body and controls are not built: only the place it stands is read.
		GameObject t = new GameObject("T");
		t.SetActive(false);
		t.transform.position = new Vector3(1f, 2f, 3f);
		level.sc.tController = t.AddComponent<TController>();
		// In free save mode, saving the position reads T's transform, so the expected key is
		// "1,2,3" with save mode 1.
		RunFsm(new WELVANIX_SetSaveMode { FreePositionSave = true }, new WELVANIX_SaveProgress { savePosition = true });

		FileBasedPrefs.SaveDataPath = dataPath;
		Assert.Equal("1,2,3", FileBasedPrefs.GetString("3Profile_" + Army + "_position"));
		Assert.Equal(1, FileBasedPrefs.GetInt("3Profile_" + Army + "_save_mode"));
	}

	[Fact]
	public void AFailedWriteShowsTheSaveErrorPopUp()
	{
		StartLevelWithProfile();
		// An ordinary file takes the place of the save folder, so writing under it fails.
		string file = Path.Combine(dataPath, "notAFolder");
		File.WriteAllText(file, string.Empty);
		FileBasedPrefs.SaveDataPath = file;
		RunFsm(new WELVANIX_SaveProgress { saveGameProgress = true });

		// The failed write must surface as the shared popup with the save-error message.
		Assert.True(level.popup.gameObject.activeSelf);
		Assert.Equal("The game could not be saved", level.popup.messageText.text);
	}

	[Fact]
	public void RestartLevelReloadsTheLevelAsItWasWhenItStarted()
	{
		StartLevelWithProfile();
		AppMaster am = AppMaster.Instance;
		am.AddCollectableWithName("Collectable_Photo");
		RunFsm(Reach(level.intro));
		// Back in the level later: it loads with its progression, and its start is kept as the restart copy.
		AppProgressionManager.InitializeGameLoad();
		PlayerLoop.Frames(10);
		// The restart copy uses keys with the "3ProfileRestart" prefix, holding the state at the
		// level's start: the photo and "Intro".
		Assert.Equal("Collectable_Photo", FileBasedPrefs.GetString("3ProfileRestart_col_story"));
		Assert.Equal("Intro", FileBasedPrefs.GetString("3ProfileRestart_" + Army + "_progression"));

		// Progress made after the restart copy: the medal and the gate; the restart must undo
		// both.
		am.AddCollectableWithName("Collectable_Medal");
		RunFsm(Reach(level.gate));
		Level before = level;
		new GameObject("Settings").AddComponent<UiView_Menu_Settings>().RestartLevel();
		PlayerLoop.Frames(10);

		// The level was reloaded, so the load handler built new objects.
		Assert.NotSame(before, level);
		Assert.Equal(new[] { "Collectable_Photo" }, Names(am.collectablesFound));
		Assert.Equal(new[] { "Intro" }, Names(level.spm.ReachedProgression));
		Assert.Equal(LevelPhase.P1, level.sc.CurrentLevelPhase);
		// The gate is not in the restart copy, so the door is back on, and the medal's pickup is
		// not removed because the medal is no longer found.
		Assert.True(level.door.activeSelf);
		Assert.True(level.medal != null);
		Assert.False(am.ProgressFromRestartProfile);
	}

	// The level's graph: C needs B and A, B needs A; each sets a level phase.
	[Fact]
	public void AnElementRunsItsPrerequisitesDepthFirstThenItsActionsAndIsRecorded()
	{
		StartAppMaster();
		Level l = BuildLevel(1);
		// Two frames so the components' startup has run before the graph is replaced.
		PlayerLoop.Frames(2);
		List<LevelPhase> phases = new List<LevelPhase>();
		l.sc.RegisterLevelPhaseChangedListener(() => phases.Add(l.sc.CurrentLevelPhase));
		ProgressionElement a = Element("A", new List<ProgressionElement>(), Phase(LevelPhase.P1));
		ProgressionElement b = Element("B", new List<ProgressionElement> { a }, Phase(LevelPhase.P2));
		// C lists B before A, so depth first runs A (P1) as B's prerequisite, then B (P2). A is
		// then already reached and its action doesn't run again, and C runs last (P3). That makes
		// three phases, not four.
		ProgressionElement c = Element("C", new List<ProgressionElement> { b, a }, Phase(LevelPhase.P3));
		l.spm.progressionElements = new List<ProgressionElement> { a, b, c };

		l.spm.GoToProgression(new List<string> { "C" });

		Assert.Equal(new[] { LevelPhase.P1, LevelPhase.P2, LevelPhase.P3 }, phases);
		Assert.Equal(new[] { "A", "B", "C" }, Names(l.spm.ReachedProgression));
	}

	// A jump point (a debug target) is reached with its prerequisites and, on the jump, runs its own (jump-only)
	// actions; reached any other way, its actions are skipped.
	[Fact]
	public void AJumpPointIsReachedWithItsPrerequisites()
	{
		StartAppMaster();
		Level l = BuildLevel(1);
		PlayerLoop.Frames(2);
		ProgressionElement jump = Element("Jump", new List<ProgressionElement> { l.gate }, Mission("FindTheRadio"));
		ProgressionElement later = Element("Later", new List<ProgressionElement> { jump }, Mission("Run"));
		jump.isJumpPoint = later.isJumpPoint = true;
		// Appended to the graph that `BuildLevel` made, so `jump` can depend on `gate`.
		l.spm.progressionElements.AddRange(new[] { jump, later });

		// The debug flag makes this a jump: `jump`'s own mission action runs, and the flag is
		// expected to be cleared afterwards.
		AppMaster.Instance.ProgressFromDebug = true;
		l.spm.GoToProgression(new List<string> { "Jump" });
		Assert.Equal(new[] { "Gate", "Intro", "Jump" }, Names(l.spm.ReachedProgression));
		Assert.Equal(LevelPhase.P1, l.sc.CurrentLevelPhase);
		Assert.False(l.door.activeSelf);
		Assert.Equal(new[] { "FindTheRadio" }, AppMaster.Instance.partMissions[1]);
		Assert.False(AppMaster.Instance.ProgressFromDebug);

		// Without the flag, `later` is recorded but its "Run" mission action is skipped, so the
		// missions stay as they were.
		l.spm.GoToProgression(new List<string> { "Later" });
		Assert.Contains(later, l.spm.ReachedProgression);
		Assert.Equal(new[] { "FindTheRadio" }, AppMaster.Instance.partMissions[1]);
	}

	static ProgressAction Mission(string id)
	{
		ProgressActiob_SetCurrentMission mission = ScriptableObject.CreateInstance<ProgressActiob_SetCurrentMission>();
		mission.missionID = id;
		return mission;
	}

	/// <summary>
	/// Set by the orienteering load handler on each load of the army scene.
	/// </summary>
	ClippingGameData clipping;

	// The army level with what the glasses and the orienteering need besides: the menu bar with the glasses, T, the
	// map's posts found, and the course's clipping game with its posts 2 and 3.
	void BuildOrienteeringLevelOnLoad()
	{
		BuildLevelOnLoad(Army);
		// Registered after the handler added by `BuildLevelOnLoad`, so it runs second and sees the
		// new `level`.
		SceneManager.sceneLoaded += (scene, mode) => {
			if (scene.name != Army)
				return;
			SceneObjects.Menu(level.sc).quadrantScene = new GameObject("Quadrants").AddComponent<QuadrantScene>();
			SceneObjects.Player(level.sc);
			clipping = new GameObject("ClippingGame").AddComponent<ClippingGameData>();
			clipping.OrienteeringPosts = new List<InteractiveObject_Post>();
			// Posts 2 and 3 sit at list indices 0 and 1.
			for (int i = 2; i <= 3; i++) {
				InteractiveObject_Post post = Inactive("Post" + i, clipping.gameObject).AddComponent<InteractiveObject_Post>();
				post.OrienteeringIndex = i;
				clipping.OrienteeringPosts.Add(post);
			}
			// Registering the clipping game as mini-game progression is what saves it under the
			// "_minigameClippingGame" key.
			level.sc.MiniGameProgression.Add(clipping);
		};
	}

	// A fresh start of profile 3: the save file stays, everything else is gone, and the profile is loaded into its level.
	void LoadProfileAfterAFreshStart()
	{
		PlayerLoop.Reset();
		FileBasedPrefs.SaveDataPath = dataPath;
		// The profile index is set directly, and `InitializeGameLoad` then loads that profile's
		// level.
		AppProgressionManager.CurrentProfileIndex = 3;
		StartAppMaster();
		BuildOrienteeringLevelOnLoad();
		AppProgressionManager.InitializeGameLoad();
		PlayerLoop.Frames(10);
	}

	[Fact]
	public void TheGlassesOnAndTheOrienteeringStateAreBackAfterAFreshStart()
	{
		StartAppMaster();
		BuildOrienteeringLevelOnLoad();
		SceneManager.LoadScene(Army);
		PlayerLoop.Frames(3);
		AppProgressionManager.CreateNewProfile(3, "Anna");
		AppMaster.Instance.HasGlasses = true;
		// Clicking the glasses button turns the glasses on, which saves "True" under
		// "3Profile_glassesOn".
		level.sc.uiMenu.glassesButton.onClick.Invoke();
		level.sc.uiMenu.quadrantScene.PostsFound = 2;	// two holes punched on the card, 40 s on the course
		clipping.time = 40;
		RunFsm(Reach(level.intro));
		Assert.Equal(",glasses,", FileBasedPrefs.GetString("3Profile_abilities"));
		Assert.Equal("True", FileBasedPrefs.GetString("3Profile_glassesOn"));
		// The clipping game saves as "posts found, seconds", here "2,40".
		Assert.Equal("2,40", FileBasedPrefs.GetString("3Profile_" + Army + "_minigameClippingGame"));

		LoadProfileAfterAFreshStart();

		Assert.True(AppMaster.Instance.HasGlasses);
		Assert.True(level.sc.uiMenu.glassesButton.gameObject.activeSelf);
		Assert.True(level.sc.uiMenu.GlassesLogic.GlassesOn);
		Assert.True(level.sc.tController.glasses.activeSelf);
		Assert.Equal(2, level.sc.uiMenu.quadrantScene.PostsFound);
		// With two posts found, the post with index 2 is expected inactive and post 3 active.
		Assert.False(clipping.OrienteeringPosts[0].isActive);
		Assert.True(clipping.OrienteeringPosts[1].isActive);
		// The course clock goes on from the time saved.
		Assert.InRange(clipping.time, 40, 42);
		int resumed = clipping.time;
		// After 150 more frames the clock must have gained at least 2 seconds from where it
		// resumed.
		PlayerLoop.Frames(150);
		Assert.True(clipping.time >= resumed + 2);
	}

	// A position saved on a machine with a decimal comma ("1,5,0,-2": four parts) or spoiled ("4,x,-2") loads as the
	// origin.
	[Fact]
	public void ASavedPositionThatDoesNotParseLoadsAsTheOrigin()
	{
		StartAppMaster();
		BuildOrienteeringLevelOnLoad();
		SceneManager.LoadScene(Army);
		PlayerLoop.Frames(3);
		AppProgressionManager.CreateNewProfile(3, "Anna");
		RunFsm(Reach(level.intro));

		foreach (string position in new[] { "1,5,0,-2", "4,x,-2" }) {
			FileBasedPrefs.SetString("3Profile_" + Army + "_position", position);
			// Written to disk at once, because the fresh start that follows keeps only the file.
			FileBasedPrefs.ManualySave();
			LoadProfileAfterAFreshStart();
			Assert.Equal(Vector3.zero, level.sc.LastFixedPosition);
			Assert.Equal(Vector3.zero, level.sc.tController.transform.position);
			// A bad position falls back to the origin for both the saved position and T, and the
			// progression still loads.
			Assert.Equal(new[] { "Intro" }, Names(level.spm.ReachedProgression));
		}
	}
}
