using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneObjects;

// The player's jobs: T and its control states, the camera, characters and their dialogue,
// interaction, abilities and level phases, with the level objects a scene holds and the input a player gives.
public class PlayerTests : GameTest
{
	// A scene object whose component reads its fields in Awake: built inactive, filled, then activated.
	static T Placed<T>(string name, System.Action<T> fields) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		fields(c);
		go.SetActive(true);
		return c;
	}

	// The level's UI canvas, where click effects are shown.
	static void Canvas(SceneController sc)
	{
		GameObject canvas = new GameObject("UiCanvas");
		canvas.AddComponent<RectTransform>();
		sc.uiCanvas = canvas.AddComponent<UiCanvas>();
	}

	// A level object T can press, with the FSM it tells; its ring faces the camera.
	static InteractiveObject_Activate Switch(string name, Vector3 position)
	{
		return Placed<InteractiveObject_Activate>(name, o => {
			o.transform.position = position;
			PlayMakerFSM pm = o.gameObject.AddComponent<PlayMakerFSM>();
			pm.Fsm.AddState("Idle").AddTransition("NEXT", "Pressed");
			pm.Fsm.AddState("Pressed");
		});
	}

	// A click (press and release) at a world point, as the player taps what they see there.
	static void ClickAt(Vector3 world)
	{
		Input.mousePosition = Camera.main.WorldToScreenPoint(world);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
	}

	// A looping sound zone of the level, heard only in the phases of its mask.
	static AudioSource Zone(string name, params LevelPhase[] phases)
	{
		AudioSource source = null;
		Placed<SimpleAudioZone>(name, z => {
			source = z.gameObject.AddComponent<AudioSource>();
			source.clip = AudioClip.Create(name, 441000, 1, 44100, false);
			source.loop = true;
			z.activePhasesMask = 0;
			foreach (LevelPhase p in phases)
				z.activePhasesMask |= (LevelPhase)(1 << (int)p);
		});
		return source;
	}

	// A character of the level: its puppet (face with eyes, brows and mouth) that shows bubbles, and its interactive
	// part that tells its dialogue FSM when tapped; fields set before it wakes.
	static InteractiveObject_Character Character(string name, Vector3 position, PlayMakerFSM dialogue)
	{
		FacialExpression neutral = ScriptableObject.CreateInstance<FacialExpression>();
		neutral.eyeL = new PlacedFacialElement();
		neutral.eyeR = new PlacedFacialElement();
		neutral.eyeBrowL = new PlacedFacialElement();
		neutral.eyeBrowR = new PlacedFacialElement();
		neutral.mouth = new PlacedFacialElement();
		return Placed<InteractiveObject_Character>(name, c => {
			c.transform.position = position;
			GameObject head = Child(c.gameObject, "Head");
			CharacterFace face = head.AddComponent<CharacterFace>();
			face.eyeLTransform = Child(head, "EyeL").transform;
			face.eyeRTransform = Child(head, "EyeR").transform;
			face.eyeBrowLTransform = Child(head, "EyeBrowL").transform;
			face.eyeBrowRTransform = Child(head, "EyeBrowR").transform;
			face.mouthTransform = Child(head, "Mouth").transform;
			foreach (Transform part in head.transform)
				part.gameObject.AddComponent<MeshRenderer>();
			face.standardExpression = neutral;
			c.gameObject.AddComponent<PuppetController>().face = face;
			c.attentionTransform = head.transform;
			c.playMakerBehavior = dialogue;
		});
	}

	// A line of the character's dialogue, as the level's FSM shows it on the puppet.
	static WELVANIX_Character_PuppetState_Set Line(PuppetStateType type, SpeechBubbleProducer puppet, string textID)
	{
		return new WELVANIX_Character_PuppetState_Set { type = type, puppet = puppet, textSheet = AppSettings.TextReferenceType.DIALOGUE, textID = textID, uniqueAnims = new BodyAnimationSequenceElement[0], branchIcons = new Texture2D[0] };
	}

	// A click on the bubble a puppet drew last (its rect is in the GUI's scaled space, y from the top).
	static void ClickBubble(SpeechBubbleProducer puppet)
	{
		float scale = Screen.height / 1536f;
		Vector2 center = puppet.LastDrawnRect.center * scale;
		Input.mousePosition = new Vector3(center.x, Screen.height - center.y, 0f);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
	}

	// The level's menu bar with its ability buttons (built by the scene as it starts), the grenade it throws, and the
	// overlay the glasses show.
	static MenuBar Menu(SceneController sc)
	{
		sc.uiCanvas.abilitiesHolder = Ui<RectTransform>("Abilities");
		sc.uiCanvas.blackBorderTop = Ui<RectTransform>("BlackBorderTop").gameObject;
		sc.uiCanvas.blackBorderBottom = Ui<RectTransform>("BlackBorderBottom").gameObject;
		MenuBar menu = Placed<MenuBar>("MenuBar", m => {
			m.gameObject.AddComponent<GlassesLogic>();
			m.GetComponent<GrenadeLogic>().throwPrefab = new GameObject("Grenade");
			m.settingsButton = Ui<Button>("Settings");
			m.matrixButton = Ui<Button>("Matrix");
			m.eSectionButton = Ui<Button>("ESection");
			m.eventLogButton = Ui<Button>("EventLog");
			m.mapButton = Ui<Button>("Map");
			m.worldMapButton = Ui<Button>("WorldMap");
			m.grenadeButton = Ui<Button>("Grenade");
			m.glassesButton = Ui<Button>("Glasses");
			m.topImage = Ui<RectTransform>("Top").gameObject;
			m.ferritCounter = Ui<RectTransform>("FerritCounter").gameObject;
		});
		sc.uiMenu = menu;
		sc.uiOverlay = Ui<Overlay>("Overlay");
		sc.uiOverlay.rectScreenScale = Ui<RectTransform>("ScreenScale");
		sc.uiOverlay.Glasses = Ui<RectTransform>("Glasses Overlay").gameObject;
		return menu;
	}

	static void Give(ProgressAction_GiveStuff.STUFF stuff)
	{
		ProgressAction_GiveStuff give = ScriptableObject.CreateInstance<ProgressAction_GiveStuff>();
		give.stuff = stuff;
		give.Perform();
	}

	// Puts the mouse over the middle of T's standing collider, as the player aims at T.
	static void PointAtT(TController tc)
	{
		Input.mousePosition = SceneController.Instance.camControl.cam.WorldToScreenPoint(tc.standingTouchCollider.bounds.center);
	}

	// A level FSM stands T up; pressing on T rolls it, dragging keeps it rolling, releasing flicks it into flight.
	[Fact]
	public void PressingOnTRollsItAndReleasingFlicksItIntoFlight()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Stand", new WELVANIX_TController_EnterState { controlState = WELVANIX_TController_EnterState.TControlState.STANDING_NO_TURN }).AddTransition("FINISHED", "Wait roll");
		pm.Fsm.AddState("Wait roll", new WELVANIX_TState_Check { ty = TStateType.ROLLING, finishEvent = FsmEvent.GetFsmEvent("ROLLED") }).AddTransition("ROLLED", "Wait flight");
		pm.Fsm.AddState("Wait flight", new WELVANIX_TState_Check { ty = TStateType.FLYING, finishEvent = FsmEvent.GetFsmEvent("FLEW") }).AddTransition("FLEW", "Flying");
		pm.Fsm.AddState("Flying");
		PlayerLoop.Frames(30);
		Assert.Equal(TStateType.STANDING, tc.TState);
		Assert.True(tc.MyRigidBody.isKinematic);

		PointAtT(tc);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frames(2);
		Assert.Equal(TStateType.ROLLING, tc.TState);
		Assert.Equal("Wait flight", pm.Fsm.ActiveState.Name);
		Input.mousePosition += new Vector3(0f, 40f, 0f);
		PlayerLoop.Frames(25);
		Assert.Equal(TStateType.ROLLING, tc.TState);
		Assert.Equal(FoldingState.FULLY_FOLDED, tc.CurrentFoldState);

		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
		Assert.Equal(TStateType.FLYING, tc.TState);
		Assert.False(tc.MyRigidBody.isKinematic);
		Assert.Equal(tc.tSettings.minFlickSpeed_NewFlick, tc.MyRigidBody.velocity.y, 3);
		PlayerLoop.Frame();
		Assert.Equal("Flying", pm.Fsm.ActiveState.Name);
	}
	// The rig follows T; the right mouse button turns the camera by hand and holds T still, which a level FSM's
	// look-at mode stops as it turns the camera to its target; the camera fades to black and back over the fade times.
	[Fact]
	public void CameraFollowsTTurnsByHandUntilLookAtModeAndFades()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		CamControlParented cam = sc.camControl;
		Placed<CameraShaderManager>("Camera Shaders", m => m.cam = cam.cam);
		PlayerLoop.Frame();
		tc.TeleportToPosition(new Vector3(6f, 0f, 0f));
		PlayerLoop.Frames(120);
		Assert.True(Vector3.Distance(cam.transform.position, tc.transform.position) < 0.5f);

		float yaw = cam.transform.eulerAngles.y;
		Input.mousePosition = new Vector3(960f, 540f, 0f);
		Input.SetMouseButton(1, true);
		PlayerLoop.Frame();
		Input.mousePosition += new Vector3(192f, 0f, 0f);
		PlayerLoop.Frame();
		Assert.Equal(10f, Mathf.DeltaAngle(yaw, cam.transform.eulerAngles.y), 1);
		Assert.False(tc.TIsMoveable);
		Input.SetMouseButton(1, false);
		PlayerLoop.Frame();
		Assert.True(tc.TIsMoveable);

		GameObject target = new GameObject("Look Target");
		target.transform.position = new Vector3(6f, 0f, 20f);
		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Look", new WELVANIX_CamLookAtMode { CamTarget = new FsmGameObject { Value = target } });
		Input.SetMouseButton(1, true);
		PlayerLoop.Frames(240);
		Assert.True(tc.TIsMoveable);
		Assert.True(Vector3.Angle(cam.cam.transform.forward, target.transform.position - cam.cam.transform.position) < 5f);

		PlayMakerFSM fade = new GameObject("Fade FSM").AddComponent<PlayMakerFSM>();
		fade.Fsm.AddState("Fade out", new WELVANIX_CamFadeToBlack { WaitUntilDone = true }).AddTransition("FINISHED", "Fade in");
		fade.Fsm.AddState("Fade in", new WELVANIX_CamFadeIn { WaitUntilDone = true }).AddTransition("FINISHED", "Shown");
		fade.Fsm.AddState("Shown");
		PlayerLoop.Frames(110);
		Assert.Equal("Fade out", fade.Fsm.ActiveState.Name);
		PlayerLoop.Frames(20);
		Assert.Equal("Fade in", fade.Fsm.ActiveState.Name);
		PlayerLoop.Frames(230);
		Assert.Equal("Fade in", fade.Fsm.ActiveState.Name);
		PlayerLoop.Frames(20);
		Assert.Equal("Shown", fade.Fsm.ActiveState.Name);
	}
	// A switch near T is pressed by a click on its ring (the click is shown, T turns to it, its FSM is told);
	// not while interaction is blocked, and never from out of range.
	[Fact]
	public void ClickingAnObjectInRangeActivatesItUnlessInteractionIsBlocked()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		Canvas(sc);
		InteractiveObject_Activate near = Switch("Switch", new Vector3(0f, 1f, 2f));
		InteractiveObject_Activate far = Switch("Far Switch", new Vector3(3f, 1f, 12f));
		PlayMakerFSM nearFsm = near.GetComponent<PlayMakerFSM>(), farFsm = far.GetComponent<PlayMakerFSM>();
		PlayerLoop.Frames(2);
		Assert.True(near.IsInsideRadius);
		Assert.False(far.IsInsideRadius);

		BlockingObject menuOpen = new BlockingObject("Menu open");
		sc.InteractiveObjectManagerInstance.SetInteractionBlock(menuOpen);
		ClickAt(near.transform.position);
		PlayerLoop.Frames(30);
		Assert.Equal("Idle", nearFsm.Fsm.ActiveState.Name);

		sc.InteractiveObjectManagerInstance.RemoveInteractionBlock(menuOpen);
		ClickAt(far.transform.position);
		PlayerLoop.Frames(30);
		Assert.Equal("Idle", farFsm.Fsm.ActiveState.Name);
		ClickAt(near.transform.position);
		Assert.True(sc.InteractiveObjectManagerInstance.InteractionBlocked);
		Assert.Single(sc.uiCanvas.transform.GetComponentsInChildren<RectTransform>(), r => r.name == "ClickEffect(Clone)");
		PlayerLoop.Frames(10);
		Assert.Equal("Pressed", nearFsm.Fsm.ActiveState.Name);
		Assert.False(near.isActive);
		Assert.Equal(TStateType.TURN_TO_FACE_CAM, tc.TState);
		PlayerLoop.Frames(30);
		Assert.Equal(TStateType.STANDING, tc.TState);
		Assert.False(sc.InteractiveObjectManagerInstance.InteractionBlocked);

		// A switch without a ring takes no click; one turned off while its click waits gives the click up,
		// so it is pressed when it is back.
		List<string> errors = new List<string>();
		Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) errors.Add(message); };
		InteractiveObject_Activate plain = Placed<InteractiveObject_Activate>("Plain Switch", o => {
			o.transform.position = new Vector3(-2f, 1f, 2f);
			o.useOutlines = false;
		});
		InteractiveObject_Activate lamp = Switch("Lamp", new Vector3(2f, 1f, 2f));
		PlayMakerFSM lampFsm = lamp.GetComponent<PlayMakerFSM>();
		PlayerLoop.Frames(2);
		ClickAt(plain.transform.position);
		Assert.Empty(errors);
		ClickAt(lamp.transform.position);
		lamp.gameObject.SetActive(false);
		PlayerLoop.Frames(30);
		Assert.Equal("Idle", lampFsm.Fsm.ActiveState.Name);
		lamp.gameObject.SetActive(true);
		PlayerLoop.Frames(2);
		ClickAt(lamp.transform.position);
		PlayerLoop.Frames(10);
		Assert.Equal("Pressed", lampFsm.Fsm.ActiveState.Name);
	}
	// A level FSM sets phase P1 and checks it, a story step sets P2: each sound zone plays only in its phases;
	// the day effect and a story step's night scale the red owl's sound range.
	[Fact]
	public void LevelPhasesSwitchTheirObjectsAndDayNightScalesTheOwl()
	{
		SceneController sc = Scene();
		AudioSource radio = Zone("Radio", LevelPhase.P1);
		AudioSource crickets = Zone("Crickets", LevelPhase.P0, LevelPhase.P2);
		RedOwlAudio owl = Placed<RedOwlAudio>("Red Owl", o => {
			o.closeSource = o.gameObject.AddComponent<AudioSource>();
			o.closeSource.maxDistance = 40f;
		});
		PlayerLoop.Frame();
		Assert.False(radio.isPlaying);
		Assert.True(crickets.isPlaying);

		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Set", new WELVANIX_SetLevelPhase { levelPhase = LevelPhase.P1 }).AddTransition("FINISHED", "Check");
		pm.Fsm.AddState("Check", new WELVANIX_IsLevelPhase { levelPhase = LevelPhase.P1, trueEvent = FsmEvent.GetFsmEvent("YES"), falseEvent = FsmEvent.GetFsmEvent("NO") }).AddTransition("YES", "Day").AddTransition("NO", "Wrong phase");
		pm.Fsm.AddState("Wrong phase");
		pm.Fsm.AddState("Day", new WELVANIX_SetDayEffect { setToDayEffect = true });
		PlayerLoop.Frame();
		Assert.Equal("Day", pm.Fsm.ActiveState.Name);
		Assert.Equal(LevelPhase.P1, sc.CurrentLevelPhase);
		Assert.True(radio.isPlaying);
		Assert.False(crickets.isPlaying);
		Assert.Equal(40f * AppMaster.Instance.settings.redOwlAudioDayScale, owl.closeSource.maxDistance, 3);

		ProgressAction_SetLevelPhase toP2 = ScriptableObject.CreateInstance<ProgressAction_SetLevelPhase>();
		toP2.levelPhase = LevelPhase.P2;
		toP2.Perform();
		ScriptableObject.CreateInstance<ProgressAction_SetDayNight>().Perform();
		PlayerLoop.Frame();
		Assert.False(radio.isPlaying);
		Assert.True(crickets.isPlaying);
		Assert.Equal(40f, owl.closeSource.maxDistance);
	}
	// Tapping Mom starts her dialogue FSM: a two-part bubble waits for its click, then says its line and lets the
	// FSM go on; an auto bubble says its line and goes on by itself; a branching bubble's clicked answer picks the
	// FSM's branch. Each line is logged to the conversation log, newest first.
	[Fact]
	public void TalkingToACharacterShowsBubblesLogsLinesAndSendsEvents()
	{
		SceneController sc = Scene();
		Player(sc);
		Canvas(sc);
		sc.dialogueTextDataBase = ScriptableObject.CreateInstance<GoogleDataSheetWithKeysHolder>();
		sc.dialogueTextDataBase.name = "0-20_Dialogue";
		sc.dialogueTextDataBase.SetData(new string[,] {
			{ "", "", "", "" },
			{ "", "key", "DK", "EN" },
			{ "", "Mom_HiPre_M", "...", "..." },
			{ "", "Mom_Hi_M", "Hej T.", "Hello T." },
			{ "", "Mom_Car_M", "Bilen venter.", "The car is waiting." },
			{ "", "Mom_Ask_M", "Kommer du?", "Are you coming?" },
			{ "", "Mom_No_T", "Nej", "No" },
		});
		PlayMakerFSM dialogue = new GameObject("Mom Dialogue").AddComponent<PlayMakerFSM>();
		InteractiveObject_Character mom = Character("Mom", new Vector3(0f, 0f, 3f), dialogue);
		PuppetController puppet = mom.GetComponent<PuppetController>();
		WELVANIX_Character_PuppetState_Set hi = Line(PuppetStateType.CLICKABLE_TWO_PART, puppet, "Mom_Hi_M");
		hi.preClickTextID = "Mom_HiPre_M";
		WELVANIX_Character_PuppetState_Set ask = Line(PuppetStateType.BRANCHING, puppet, "Mom_Ask_M");
		ask.branchTexts = new string[] { "Yes", "" };
		ask.branchTextsIDs = new string[] { "", "Mom_No_T" };
		dialogue.Fsm.AddState("Idle").AddTransition("NEXT", "Hi");
		dialogue.Fsm.AddState("Hi", hi).AddTransition("PuppetState_Finnished", "Car");
		dialogue.Fsm.AddState("Car", Line(PuppetStateType.AUTO_PLAY, puppet, "Mom_Car_M")).AddTransition("PuppetState_Finnished", "Ask");
		dialogue.Fsm.AddState("Ask", ask).AddTransition("PuppetState_BranchChosen_0", "Yes").AddTransition("PuppetState_BranchChosen_1", "No");
		dialogue.Fsm.AddState("Yes");
		dialogue.Fsm.AddState("No");
		PlayerLoop.Frames(2);

		ClickAt(mom.transform.position + Vector3.up * 1.2f);
		PlayerLoop.Frames(12);
		Assert.Equal("Hi", dialogue.Fsm.ActiveState.Name);
		Assert.False(mom.isActive);
		Assert.Single(puppet.avatarActionsForPuppetStates, a => a.enabled);
		Assert.True(puppet.LastDrawnRect.width >= 350f);
		PlayerLoop.Frames(60);
		Assert.Equal("Hi", dialogue.Fsm.ActiveState.Name);

		ClickBubble(puppet);
		Assert.Equal("Hi", dialogue.Fsm.ActiveState.Name);
		PlayerLoop.Frames(45);
		Assert.Equal("Car", dialogue.Fsm.ActiveState.Name);
		PlayerLoop.Frames(50);
		Assert.Equal("Ask", dialogue.Fsm.ActiveState.Name);
		PlayerLoop.Frames(3);
		ClickBubble(puppet);
		Assert.Equal("No", dialogue.Fsm.ActiveState.Name);
		PlayerLoop.Frames(3);
		Assert.True(puppet.AllActionsDisabled());

		string log = AppMaster.Instance.conversationLog.GetLogAsString();
		int askAt = log.IndexOf("Are you coming?"), carAt = log.IndexOf("The car is waiting."), hiAt = log.IndexOf("Hello T.");
		Assert.True(askAt >= 0 && askAt < carAt && carAt < hiAt, log);
	}
	// Story steps grant the grenade, the glasses and the world map: their menu buttons come down and the abilities
	// are saved; the glasses button inverts every invertable object and back; the grenade button makes standing T
	// turn and throw.
	[Fact]
	public void GrantedAbilitiesShowTheirButtonsAreSavedAndAreUsed()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		Canvas(sc);
		MenuBar menu = Menu(sc);
		Placed<TAudioController>("T Audio", a => {
			a.audioSettings = a.gameObject.AddComponent<TAudioSettings>();
			List<AudioClip> rustle = new List<AudioClip> { AudioClip.Create("Rustle", 4410, 1, 44100, false) };
			a.audioSettings.foldClips = a.audioSettings.unfoldClips = a.audioSettings.enterFlyModeClips = rustle;
		});
		MeshRenderer bridge = Placed<InvertableObject>("Paper Bridge", o => {
			o.gameObject.AddComponent<MeshRenderer>();
			o.toggleRenderer = true;
		}).GetComponent<MeshRenderer>();
		BoxCollider wall = Placed<InvertableObject>("Ghost Wall", o => {
			o.gameObject.AddComponent<BoxCollider>();
			o.toggleCollider = true;
		}).GetComponent<BoxCollider>();
		PlayerLoop.Frames(2);
		Assert.False(menu.grenadeButton.gameObject.activeSelf);
		Assert.False(menu.glassesButton.gameObject.activeSelf);
		Assert.False(menu.worldMapButton.gameObject.activeSelf);

		Give(ProgressAction_GiveStuff.STUFF.GRENADES);
		Give(ProgressAction_GiveStuff.STUFF.GLASSES);
		Give(ProgressAction_GiveStuff.STUFF.WORLDMAP);
		PlayerLoop.Frames(60);
		Assert.True(menu.grenadeButton.gameObject.activeSelf);
		Assert.True(menu.glassesButton.gameObject.activeSelf);
		Assert.True(menu.worldMapButton.gameObject.activeSelf);
		Assert.Equal("grenades,glasses,", FileBasedPrefs.GetString("0Profile_abilities"));

		menu.glassesButton.onClick.Invoke();
		Assert.True(menu.GlassesLogic.GlassesOn);
		Assert.False(bridge.enabled);
		Assert.Equal(29, wall.gameObject.layer);
		menu.glassesButton.onClick.Invoke();
		Assert.True(bridge.enabled);
		Assert.Equal(0, wall.gameObject.layer);

		tc.EnterStandingState(false);
		PlayerLoop.Frame();
		menu.grenadeButton.onClick.Invoke();
		Assert.Equal(TStateType.TURN_TO_FACE_CAM, tc.TState);
		PlayerLoop.Frames(40);
		Assert.Equal(TStateType.THROWING, tc.TState);
	}

	// T's sound (paper rustle on folding and soft scrap collisions), as its prefab holds it.
	static TAudioController TAudio()
	{
		return Placed<TAudioController>("T Audio", a => {
			a.audioSettings = a.gameObject.AddComponent<TAudioSettings>();
			List<AudioClip> rustle = new List<AudioClip> { AudioClip.Create("Rustle", 4410, 1, 44100, false) };
			a.audioSettings.foldClips = a.audioSettings.unfoldClips = a.audioSettings.enterFlyModeClips = a.audioSettings.collisionClipsSoft = rustle;
		});
	}

	// The level's ground: a wide box on the terrain layer, its top at y = 0.
	static void Ground()
	{
		GameObject ground = new GameObject("Ground");
		ground.layer = (int)CustomLayers.TERRAIN;
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
	}

	// T's paper scraps as its prefab holds them: a torso and two limbs under a child of T, their places on the torso
	// registered.
	static ShreadController Scraps(TController tc)
	{
		GameObject root = Child(tc.gameObject, "Shreads");
		ShreadController shreads = root.AddComponent<ShreadController>();
		Vector3[] places = { new Vector3(0f, 0.8f, 0f), new Vector3(-0.3f, 0.9f, 0f), new Vector3(0.3f, 0.9f, 0f) };
		shreads.shreads = new Transform[places.Length];
		for (int i = 0; i < places.Length; i++) {
			GameObject scrap = Child(root, i == 0 ? "Torso" : "Limb" + i);
			scrap.transform.localPosition = places[i];
			scrap.AddComponent<SphereCollider>().radius = 0.1f;
			scrap.AddComponent<MeshRenderer>();
			scrap.SetActive(false);
			shreads.shreads[i] = scrap.transform;
		}
		shreads.torsoShread = shreads.shreads[0];
		shreads.RegisterBodyPartOffsets();
		tc.shreadController = shreads;
		return shreads;
	}

	// Presses where the mouse is, moves it to a world point, and releases there, a frame each.
	static void Drag(Vector3 from, Vector3 to)
	{
		Camera cam = SceneController.Instance.camControl.cam;
		Input.mousePosition = cam.WorldToScreenPoint(from);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Input.mousePosition = cam.WorldToScreenPoint(to);
		PlayerLoop.Frame();
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
	}

	// Shredding: T bursts into scraps that fall to the ground; each limb dragged onto its place on the torso is
	// attached, and when all are, the scraps are put away and T folds up and flies again.
	[Fact]
	public void ShreddedTIsGatheredBackByDraggingEachScrapToItsPlaceOnTheTorso()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		TAudio();
		Ground();
		ShreadController shreads = Scraps(tc);
		PlayerLoop.Frames(30);

		tc.GoToShreadMode(new ShreadData(), new Vector3(0f, 1f, 0f));
		Assert.Equal(TStateType.SHREADED, tc.TState);
		Assert.False(tc.mySkinnedMeshRenderer.enabled);
		Assert.True(shreads.shreads[1].gameObject.activeSelf);
		Assert.True(sc.InteractiveObjectManagerInstance.InteractionBlocked);
		Transform torso = shreads.torsoShread, limb = shreads.shreads[1], other = shreads.shreads[2];
		PlayerLoop.Frames(90);
		// The stand-in's sphere casts find no ground, so the scraps land in one spot: spread them as the ground would.
		limb.position = new Vector3(-1f, 0.1f, 0.5f);
		other.position = new Vector3(1f, 0.1f, 0.5f);
		Drag(limb.position, torso.TransformPoint(shreads.bodyPartsOffset[1]));
		Assert.Same(torso, limb.parent);
		Assert.Equal(TStateType.SHREADED, tc.TState);
		Drag(other.position, torso.TransformPoint(shreads.bodyPartsOffset[2]));
		Assert.Equal(TStateType.FLYING, tc.TState);
		Assert.False(limb.gameObject.activeSelf);
		Assert.Same(shreads.transform, limb.parent);
		Assert.Same(tc.transform, shreads.transform.parent);
		Assert.True(tc.foldedMeshRenderer.enabled);
		Assert.False(sc.InteractiveObjectManagerInstance.InteractionBlocked);
	}

	// A buzzard's zone (a PushPlayer trigger under its PushPlayerManager) pushing along direction.
	static PushPlayer BuzzardZone(string name, Vector3 direction)
	{
		PushPlayer zone = null;
		Placed<PushPlayerManager>(name, m => {
			zone = Child(m.gameObject, "Zone").AddComponent<PushPlayer>();
			zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			zone.direction = direction;
		});
		return zone;
	}

	// Presses on standing T, so it rolls.
	static void PressOnT(TController tc)
	{
		PointAtT(tc);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frames(2);
	}

	// Buzzard: standing T is not caught by a buzzard's zone, rolling T is: it stands facing the camera until the
	// buzzard pushes it away along the zone's direction; a zone turned off releases a caught T to stand.
	[Fact]
	public void ABuzzardZoneCatchesRollingTAndPushesItAwayOrLetsItGo()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		PushPlayer zone = BuzzardZone("Buzzard", new Vector3(0f, 4f, -6f));
		PushPlayerMusvaage buzzard = new GameObject("Buzzard Wings").AddComponent<PushPlayerMusvaage>();
		buzzard.pushObject = zone.manager;
		tc.EnterStandingState(false);
		PlayerLoop.Frames(2);
		tc.SendMessage("OnTriggerEnter", zone.MyCollider);
		Assert.Equal(TStateType.STANDING, tc.TState);
		buzzard.Push();
		PlayerLoop.Frame();
		Assert.Equal(TStateType.STANDING, tc.TState);

		PressOnT(tc);
		Assert.Equal(TStateType.ROLLING, tc.TState);
		tc.SendMessage("OnTriggerEnter", zone.MyCollider);
		Assert.Equal(TStateType.MUSVAAGE, tc.TState);
		Input.SetMouseButton(0, false);
		PlayerLoop.Frames(30);
		Assert.Equal(TStateType.MUSVAAGE, tc.TState);
		buzzard.Push();
		PlayerLoop.Frame();
		Assert.Equal(TStateType.PUSHED, tc.TState);
		Assert.False(tc.MyRigidBody.isKinematic);
		Assert.Equal(zone.direction, tc.MyRigidBody.velocity);

		tc.EnterStandingState(false);
		PlayerLoop.Frames(30);
		PressOnT(tc);
		tc.SendMessage("OnTriggerEnter", zone.MyCollider);
		Assert.Equal(TStateType.MUSVAAGE, tc.TState);
		zone.Deactivate();
		Assert.Equal(TStateType.STANDING, tc.TState);
		Input.SetMouseButton(0, false);
	}

	// T's ways of moving: its normal, airplane and marching settings, each a controller and a camera settings object.
	static TController.TControlMode Mode(string name)
	{
		GameObject go = new GameObject(name);
		return new TController.TControlMode { controllerSettings = go.AddComponent<TControllerSettings>(), cameraSettings = go.AddComponent<CamControlParentedSettings>() };
	}

	// March: T turns to march with the leader's or the follower's settings and the camera no longer looks around;
	// leaving the march stands T with its normal settings again.
	[Fact]
	public void MarchingUsesTheLeadOrFollowerSettingsUntilTheMarchEnds()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		tc.TNormal = new TController.TControlMode { controllerSettings = tc.tSettings, cameraSettings = sc.camControl.camSettings };
		tc.TMarchingMode = Mode("March");
		tc.TMarchingLeadMode = Mode("March Lead");
		tc.EnterStandingState(false);
		PlayerLoop.Frame();
		Transform[] path = { new GameObject("P0").transform, new GameObject("P1").transform };

		tc.GoToMarchMode(true, path);
		Assert.Same(tc.TMarchingLeadMode.controllerSettings, tc.tSettings);
		Assert.Same(tc.TMarchingLeadMode.cameraSettings, sc.camControl.camSettings);
		PlayerLoop.Frames(40);
		Assert.Equal(TStateType.MARCH, tc.TState);
		Assert.True(tc.MyRigidBody.isKinematic);
		Assert.True(tc.LookingLeft);

		tc.ExitMarchMode();
		Assert.Equal(TStateType.STANDING, tc.TState);
		Assert.Same(tc.TNormal.controllerSettings, tc.tSettings);
		Assert.Same(tc.TNormal.cameraSettings, sc.camControl.camSettings);
		tc.GoToMarchMode(false, path);
		Assert.Same(tc.TMarchingMode.controllerSettings, tc.tSettings);
		PlayerLoop.Frames(40);
		Assert.Equal(TStateType.MARCH, tc.TState);
	}

	// Mid-air: a press on flying T steers it; releasing after an upward swipe launches it forward along the camera
	// within the mid-air flick speeds, and at least as high as the flick's added angle.
	[Fact]
	public void PressingOnFlyingTSteersItAndAnUpwardSwipeLaunchesItForward()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		PlayerLoop.Frames(30);
		Assert.Equal(TStateType.FLYING, tc.TState);
		Input.mousePosition = sc.camControl.cam.WorldToScreenPoint(tc.rollingTouchCollider.bounds.center);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Assert.Equal(TStateType.MID_AIR_STEERING, tc.TState);
		for (int i = 0; i < 10; i++) {
			Input.mousePosition += new Vector3(0f, 30f, 0f);
			PlayerLoop.Frame();
		}
		Assert.Equal(TStateType.MID_AIR_STEERING, tc.TState);
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
		Assert.Equal(TStateType.FLYING, tc.TState);
		TControllerSettings s = tc.tSettings;
		Vector3 v = tc.MyRigidBody.velocity, flat = new Vector3(v.x, 0f, v.z);
		Vector3 camForward = Vector3.ProjectOnPlane(sc.camControl.transform.forward, Vector3.up).normalized;
		Assert.True(Vector3.Angle(flat, camForward) < 5f, v.ToString());
		Assert.InRange(flat.magnitude, s.minFlickSpeed_MidAir - 0.01f, s.maxFlickSpeed_MidAir + 0.01f);
		Assert.True(v.y >= flat.magnitude * s.addedAngleForFlickMidAir - 0.01f, v.ToString());
	}

	// An updraft's trigger column, pointing up.
	static Updraft UpdraftAt(Vector3 position)
	{
		return Placed<Updraft>("Updraft", u => {
			u.transform.position = position;
			u.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		});
	}

	// Airplane: T entering an updraft at rest is launched up it as a paper plane (model and settings swapped,
	// no gravity while inside); a press steers it, banking by the stored flying sensitivity with the cursor locked;
	// the P key turns PC flying controls off (mouse axes then ignored, cursor free); leaving restores T.
	[Fact]
	public void AnUpdraftMakesTAPlaneThatSteersWithTheStoredFlyingSensitivity()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		tc.TNormal = new TController.TControlMode { controllerSettings = tc.tSettings, cameraSettings = sc.camControl.camSettings };
		tc.TAsAirplaneMode = Mode("Plane");
		tc.TAsAirplaneMode.altModelPrefab = new GameObject("Paper Plane");
		tc.TAsAirplaneModeFast = Mode("Fast Plane");
		Updraft updraft = UpdraftAt(Vector3.zero);
		AppProgressionManager.SetFlyingSensitivity(6f);
		PlayerLoop.Frames(2);

		tc.MyRigidBody.velocity = Vector3.zero;
		updraft.SendMessage("OnTriggerEnter", tc.rollingTouchCollider);
		Assert.Equal(TStateType.PLANE_FLY, tc.TState);
		Assert.Equal(new Vector3(0f, 5f, 0f), tc.MyRigidBody.velocity);
		Assert.True(tc.TAirPlane.activeSelf);
		Assert.Same(tc.TAsAirplaneMode.controllerSettings, tc.tSettings);
		updraft.SendMessage("OnTriggerStay", tc.rollingTouchCollider);
		PlayerLoop.Frame();
		Assert.Equal(0f, tc.GravityScale);
		updraft.SendMessage("OnTriggerExit", tc.rollingTouchCollider);
		PlayerLoop.Frame();
		Assert.Equal(1f, tc.GravityScale);

		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Assert.Equal(TStateType.PLANE_STEER, tc.TState);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Input.SetAxis("Mouse X", 1f);
		float bank = Mathf.DeltaAngle(0f, tc.transform.eulerAngles.z);
		PlayerLoop.Frame();
		float turn = Mathf.DeltaAngle(0f, tc.transform.eulerAngles.z) - bank;
		// Banked by the axis times the sensitivity, scaled to a 4:3 width of the screen height, for one frame.
		Assert.Equal(-6f * 150f / (Screen.height * 4f / 3f) * 125f / 60f, turn, 1);
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
		Assert.Equal(TStateType.PLANE_FLY, tc.TState);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);

		Input.SetKey(KeyCode.P, true);
		PlayerLoop.Frame();
		Input.SetKey(KeyCode.P, false);
		Assert.False(tc.PcFlyingControls);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		bank = Mathf.DeltaAngle(0f, tc.transform.eulerAngles.z);
		PlayerLoop.Frame();
		Assert.Equal(TStateType.PLANE_STEER, tc.TState);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Assert.Equal(bank, Mathf.DeltaAngle(0f, tc.transform.eulerAngles.z), 1);
		Input.SetMouseButton(0, false);
		Input.SetAxis("Mouse X", 0f);

		PlayMakerFSM pm = new GameObject("Landing FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Land", new WELVANIX_AirplaneMode_Exit());
		PlayerLoop.Frame();
		Assert.Equal(TStateType.FLYING, tc.TState);
		Assert.False(tc.TAirPlane.activeSelf);
		Assert.Same(tc.TNormal.controllerSettings, tc.tSettings);
	}

	// Emergency teleporter (on T): T below the level's lower bound, or falling for over 10 s, is put back at the
	// last fixed position, or, with free position saving, at the nearest return point.
	[Fact]
	public void TOutOfTheLevelOrFallingForeverIsTeleportedBack()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		sc.LastFixedPosition = new Vector3(0f, 2f, 0f);
		Transform near = new GameObject("Return Near").transform, far = new GameObject("Return Far").transform;
		near.position = new Vector3(40f, 1f, 0f);
		far.position = new Vector3(-40f, 1f, 0f);
		EmergencyTeleporter teleporter = tc.gameObject.AddComponent<EmergencyTeleporter>();
		teleporter.LowerBound = -50f;
		teleporter.ReturnTeleportPoints = new List<Transform> { far, near };
		PlayerLoop.Frame();

		tc.transform.position = new Vector3(30f, -60f, 0f);
		PlayerLoop.Frame();
		Assert.Equal(sc.LastFixedPosition, tc.transform.position);
		Assert.Equal(TStateType.FLYING, tc.TState);

		sc.FreePositionSave = true;
		tc.transform.position = new Vector3(30f, -60f, 0f);
		PlayerLoop.Frame();
		Assert.Equal(near.position, tc.transform.position);

		tc.transform.position = new Vector3(-30f, 10f, 0f);
		PlayerLoop.Frames(595);
		Assert.Equal(new Vector3(-30f, 10f, 0f), tc.transform.position);
		PlayerLoop.Frames(10);
		Assert.Equal(far.position, tc.transform.position);
	}

	// Cull distances: a camera's per-layer cull distances are the app settings' ones, with its own overrides on top.
	[Fact]
	public void ACameraCullsLayersAtTheAppDistancesOrItsOverrides()
	{
		Scene();
		PlayerLoop.Frame();
		int propsLayer = (int)CustomLayers.SMALL_PROPS;
		Camera cam = Placed<Camera>("Level Camera", c => {
			CameraCullDistance cull = c.gameObject.AddComponent<CameraCullDistance>();
			cull.overrideValues = true;
			cull.cameraCullDistances = new List<CameraCullDistances> { new CameraCullDistances { theLayer = JsonUtility.FromJson<SingleUnityLayer>("{\"m_LayerIndex\":" + propsLayer + "}"), distance = 35f } };
		});
		PlayerLoop.Frame();
		float[] expected = new float[32];
		foreach (CameraCullDistances d in AppMaster.Instance.settings.cameraCullDistances)
			expected[d.theLayer.LayerIndex] = d.distance;
		expected[propsLayer] = 35f;
		Assert.Equal(expected, cam.layerCullDistances);
	}

	// Wide-screen bars: the camera rig's borders come as an overlay camera above every other that draws them with
	// the app's bar material; removed, they go away after their outro, unless they are asked for again first.
	[Fact]
	public void WideScreenBarsComeAsAnOverlayCameraAndLeaveAfterTheirOutro()
	{
		SceneController sc = Scene();
		Player(sc);
		PlayerLoop.Frame();
		List<string> errors = new List<string>();
		Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) errors.Add(message); };
		sc.camControl.AddBorders();
		WideScreenBarDrawer bars = Object.FindObjectOfType<WideScreenBarDrawer>();
		Camera overlay = bars.GetComponent<Camera>();
		Assert.Equal(10f, overlay.depth);
		Assert.Equal(0, overlay.cullingMask);
		Assert.Equal(CameraClearFlags.Nothing, overlay.clearFlags);
		PlayerLoop.Frames(70);
		Assert.Empty(errors);

		sc.camControl.RemoveBorders();
		PlayerLoop.Frames(30);
		sc.camControl.AddBorders();
		PlayerLoop.Frames(60);
		Assert.True(bars != null);
		sc.camControl.RemoveBorders();
		PlayerLoop.Frames(55);
		Assert.True(bars != null);
		PlayerLoop.Frames(10);
		Assert.True(bars == null);
	}

	// Screen fade: a fade started while another runs replaces it, and the replaced fade's caller goes on at once;
	// the new one calls back after its pause and time.
	[Fact]
	public void ANewScreenFadeReplacesARunningOneAndLetsItsCallerGoOn()
	{
		Scene();
		Camera cam = MainCamera();
		Placed<CameraShaderManager>("Camera Shaders", m => m.cam = cam);
		PlayerLoop.Frame();
		ScreenFade fade = cam.GetComponent<ScreenFade>();
		ScreenFadeSettings times = fade.Settings;
		bool outDone = false, inDone = false;
		fade.FadeOut(false, () => outDone = true);
		PlayerLoop.Frames(30);
		Assert.False(outDone);
		fade.FadeIn(false, () => inDone = true);
		Assert.True(outDone);
		int frames = Mathf.RoundToInt((times.fadeInPause + times.fadeInTime) * 60f);
		PlayerLoop.Frames(frames - 5);
		Assert.False(inDone);
		PlayerLoop.Frames(10);
		Assert.True(inDone);
	}

	// Releases the left button over a point of the IMGUI screen (y from the top), as a click on an OnGUI button.
	static void ClickGui(float x, float y)
	{
		Input.mousePosition = new Vector3(x, Screen.height - y, 0f);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
	}

	// A level FSM that plays a puppet scene (skippable or not) until it is skipped.
	static PlayMakerFSM PuppetScene(string name, bool skippable)
	{
		PlayMakerFSM pm = new GameObject(name).AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Enter", new WELVANIX_PuppetMode_Enter { enableSkip = skippable, showBars = false }).AddTransition("FINISHED", "Play");
		pm.Fsm.AddState("Play").AddTransition("SKIP_CUT_SCENE", "Skipped");
		pm.Fsm.AddState("Skipped", new WELVANIX_PuppetMode_Exit());
		return pm;
	}

	// Skip: while a skippable puppet scene plays (T standing, held still), the skip button sends its FSM
	// "SKIP_CUT_SCENE", which ends the scene and frees T; a scene that can't be skipped shows no button.
	[Fact]
	public void TheSkipButtonEndsOnlyASkippablePuppetScene()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		SceneObjects.Menu(sc);
		new GameObject("Skip Cut Scene").AddComponent<SkipCutScene>();
		PlayMakerFSM scene = PuppetScene("Intro", true);
		PlayerLoop.Frames(2);
		Assert.Equal("Play", scene.Fsm.ActiveState.Name);
		Assert.Equal(TStateType.STANDING, tc.TState);
		Assert.False(tc.TIsMoveable);

		ClickGui(294f, 66f);
		Assert.Equal("Skipped", scene.Fsm.ActiveState.Name);
		Assert.True(tc.TIsMoveable);
		Assert.Null(sc.PuppetMasterInstance.ActiveSkipableCutOrPuppetSceneFsm);

		PlayMakerFSM talk = PuppetScene("Talk", false);
		PlayerLoop.Frames(2);
		Assert.Equal("Play", talk.Fsm.ActiveState.Name);
		ClickGui(294f, 66f);
		Assert.Equal("Play", talk.Fsm.ActiveState.Name);
		Assert.False(tc.TIsMoveable);
	}

	// An expression with no artwork in its five parts.
	static FacialExpression Expression(string name)
	{
		FacialExpression e = ScriptableObject.CreateInstance<FacialExpression>();
		e.name = name;
		e.eyeL = new PlacedFacialElement();
		e.eyeR = new PlacedFacialElement();
		e.eyeBrowL = new PlacedFacialElement();
		e.eyeBrowR = new PlacedFacialElement();
		e.mouth = new PlacedFacialElement();
		return e;
	}

	// Faces: a sequence plays a group of expressions for its step's time, cut short, then its next expression,
	// then calls back and lets the face blink again; a new expression cuts a running sequence off, calling its caller
	// back once.
	[Fact]
	public void AFaceSequencePlaysItsGroupForTheStepTimeAndCallsBackOnce()
	{
		SceneController sc = Scene();
		Player(sc);
		FacialExpression neutral = Expression("Neutral"), smile = Expression("Smile"), grin = Expression("Grin"), sad = Expression("Sad");
		CharacterFace face = Character("Mom", new Vector3(0f, 0f, 3f), null).GetComponentInChildren<CharacterFace>();
		SequentialFacialElementGroup laugh = ScriptableObject.CreateInstance<SequentialFacialElementGroup>();
		laugh.expressions = new List<FacialExpression> { smile, grin };
		laugh.timeInEachPhase = 10f;
		FacialElementSequence story = ScriptableObject.CreateInstance<FacialElementSequence>();
		story.elements = new List<TimedSequentialFacialElement> {
			new TimedSequentialFacialElement { sequentialElement = laugh, duration = 1f },
			new TimedSequentialFacialElement { sequentialElement = sad, duration = 0.5f },
		};
		PlayerLoop.Frame();
		int done = 0;
		face.PlaySequence(story, false, () => done++, true);
		PlayerLoop.Frames(50);
		Assert.Same(smile, face.CurrentExpression);
		Assert.True(face.blinkIsPrevented);
		PlayerLoop.Frames(20);
		Assert.Same(sad, face.CurrentExpression);
		Assert.Equal(0, done);
		PlayerLoop.Frames(30);
		Assert.Equal(1, done);
		Assert.False(face.blinkIsPrevented);

		face.PlaySequence(story, true, () => done++, false);
		PlayerLoop.Frames(10);
		face.SetExpressionExternally(neutral, false);
		Assert.Equal(2, done);
		Assert.Same(neutral, face.CurrentExpression);
		PlayerLoop.Frames(120);
		Assert.Equal(2, done);
		Assert.Same(neutral, face.CurrentExpression);
	}

	// Turbulence: only a plane is shaken; after its calm gap a gust blows the plane along the wind arrow.
	[Fact]
	public void TurbulenceBlowsOnlyAPlaneAlongTheWindAfterItsCalmGap()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		tc.TNormal = new TController.TControlMode { controllerSettings = tc.tSettings, cameraSettings = sc.camControl.camSettings };
		tc.TAsAirplaneMode = Mode("Plane");
		tc.TAsAirplaneMode.altModelPrefab = new GameObject("Paper Plane");
		Placed<Turbulence>("Turbulence", t => {
			t.windArrow = Child(t.gameObject, "Wind Arrow").transform;
			t.windArrow.rotation = Quaternion.LookRotation(Vector3.right);
			t.windSounds = new AudioClip[] { AudioClip.Create("Gust", 4410, 1, 44100, false) };
			t.lowInterval = t.highInterval = 0.5f;
		});
		tc.transform.position = new Vector3(0f, 60f, 0f);
		PlayerLoop.Frames(60);
		Assert.Equal(0f, tc.MyRigidBody.velocity.x);

		tc.GotoAirplaneMode(new Vector3(0f, 0f, 10f));
		PlayerLoop.Frames(20);
		Assert.Equal(0f, tc.MyRigidBody.velocity.x, 3);
		PlayerLoop.Frames(20);
		Assert.True(tc.MyRigidBody.velocity.x > 0.5f, tc.MyRigidBody.velocity.ToString());
	}

	// The direction from T to the camera rig's camera point, flat.
	static Vector3 TowardsCamera(TController tc)
	{
		Vector3 d = SceneController.Instance.camControl.camTransMaxDistance.position - tc.transform.position;
		d.y = 0f;
		return d;
	}

	// Turning: standing T left looking away turns back to the camera after 1.5 s without a touch (folding for the
	// turn); a level FSM flips it to look left or right, mirroring it at the peak of the fold; a flip to the side it
	// already looks to stands it at once.
	[Fact]
	public void IdleTTurnsBackToTheCameraAndFlipsToTheSideAsked()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		tc.EnterStandingState(true);
		PlayerLoop.Frames(20);
		tc.transform.rotation = Quaternion.LookRotation(-TowardsCamera(tc));
		PlayerLoop.Frames(80);
		Assert.Equal(TStateType.TURN_TO_FACE_CAM, tc.TState);
		PlayerLoop.Frames(4);
		Assert.True(tc.FoldLevel > 0f);
		PlayerLoop.Frames(40);
		Assert.Equal(TStateType.STANDING, tc.TState);
		Assert.Equal(0f, tc.FoldLevel);
		Assert.True(Vector3.Angle(tc.transform.forward, TowardsCamera(tc)) < 1f);

		Assert.True(tc.LookingLeft);

		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Idle").AddTransition("RIGHT", "Right");
		pm.Fsm.AddState("Right", new WELVANIX_TController_FlipToLook { lookLeft = false, alwaysFold = false }).AddTransition("LEFT", "Left");
		pm.Fsm.AddState("Left", new WELVANIX_TController_FlipToLook { lookLeft = true, alwaysFold = false }).AddTransition("AGAIN", "Again");
		pm.Fsm.AddState("Again", new WELVANIX_TController_FlipToLook { lookLeft = true, alwaysFold = false });
		PlayerLoop.Frame();
		pm.SendEvent("RIGHT");
		Assert.Equal(TStateType.TURN_TO_FACE_CAM, tc.TState);
		PlayerLoop.Frames(40);
		Assert.Equal(TStateType.STANDING, tc.TState);
		Assert.False(tc.LookingLeft);
		Assert.Equal(Vector3.one, tc.foldedMeshRenderer.transform.localScale);
		pm.SendEvent("LEFT");
		Assert.Equal(TStateType.TURN_TO_FACE_CAM, tc.TState);
		PlayerLoop.Frames(40);
		Assert.True(tc.LookingLeft);
		Assert.Equal(new Vector3(1f, 1f, -1f), tc.foldedMeshRenderer.transform.localScale);
		pm.SendEvent("AGAIN");
		Assert.Equal(TStateType.STANDING, tc.TState);
	}

	// Runs a state machine of T's besides its own for a number of frames, as TController runs its own each Update.
	static void Run(ControlStateMachine sm, int frames)
	{
		for (int i = 0; i < frames; i++) {
			PlayerLoop.Frame();
			sm.UpdateStateMachine(true);
		}
	}

	// TTurnToFaceCam and TNoControl (states nothing in the game enters; run on a machine of their own): the turn
	// folds T, faces the camera at its fold's peak, unfolds and stands; no control stands T still facing the camera
	// and ignores a press on it.
	[Fact]
	public void TurnToFaceCamStandsTFacingTheCameraAndNoControlIgnoresAPress()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		tc.EnterStandingState(false);
		PlayerLoop.Frames(20);
		tc.transform.rotation = Quaternion.LookRotation(-TowardsCamera(tc));
		ControlStateMachine sm = new ControlStateMachine();
		sm.SetCurrentState(new ControlState_TTurnToFaceCam(sm, tc));
		Run(sm, 4);
		Assert.True(tc.FoldLevel > 0f);
		Assert.True(Vector3.Angle(tc.transform.forward, TowardsCamera(tc)) > 170f);
		Run(sm, 40);
		Assert.IsType<ControlState_TStanding>(sm.CurrentState);
		Assert.Equal(0f, tc.FoldLevel);
		Assert.True(Vector3.Angle(tc.transform.forward, TowardsCamera(tc)) < 1f);

		tc.transform.rotation = Quaternion.LookRotation(-TowardsCamera(tc));
		tc.MyRigidBody.isKinematic = false;
		sm.SetCurrentState(new ControlState_TNoControl(sm, tc));
		Assert.True(tc.MyRigidBody.isKinematic);
		Assert.True(Vector3.Angle(tc.transform.forward, TowardsCamera(tc)) < 1f);
		PointAtT(tc);
		Input.SetMouseButton(0, true);
		Run(sm, 10);
		Input.SetMouseButton(0, false);
		Assert.IsType<ControlState_TNoControl>(sm.CurrentState);
		Assert.Equal(0f, sm.CurrentState.Blockedness);
	}

	// T as a paper plane, its normal and plane settings given.
	static TController Plane(SceneController sc)
	{
		TController tc = Player(sc);
		tc.TNormal = new TController.TControlMode { controllerSettings = tc.tSettings, cameraSettings = sc.camControl.camSettings };
		tc.TAsAirplaneMode = Mode("Plane");
		tc.TAsAirplaneMode.altModelPrefab = new GameObject("Paper Plane");
		tc.transform.position = new Vector3(0f, 60f, 0f);
		PlayerLoop.Frames(2);
		tc.GotoAirplaneMode(new Vector3(0f, 0f, 10f));
		PlayerLoop.Frames(5);
		return tc;
	}

	// Paused plane: while the scene is blocked (a menu open) a flying plane is held still, and when it is unblocked
	// it flies on in the same state at the speed it had.
	[Fact]
	public void APlaneIsPausedWhileTheSceneIsBlockedAndFliesOnAsItWas()
	{
		SceneController sc = Scene();
		TController tc = Plane(sc);
		ControlState flying = tc.CurrentControlsState;
		BlockingObject menu = new BlockingObject("Menu");
		sc.BlockSceneInteraction(menu);
		Vector3 speed = tc.MyRigidBody.velocity;
		PlayerLoop.Frame();
		Assert.Equal(TStateType.PLANE_PAUSED, tc.TState);
		Assert.True(tc.MyRigidBody.isKinematic);
		PlayerLoop.Frames(30);
		Assert.Equal(TStateType.PLANE_PAUSED, tc.TState);
		Assert.True(tc.TAirPlane.activeSelf);

		sc.RemoveSceneInteractionBlock(menu);
		PlayerLoop.Frame();
		Assert.Same(flying, tc.CurrentControlsState);
		Assert.False(tc.MyRigidBody.isKinematic);
		Assert.True(Vector3.Distance(speed, tc.MyRigidBody.velocity) < 0.5f, speed + " " + tc.MyRigidBody.velocity);
	}

	// Cruising: a cruising plane holds its height with no gravity; a blocked scene pauses it too, except on the moon.
	[Fact]
	public void ACruisingPlaneHoldsItsHeightAndIsPausedOnlyOffTheMoon()
	{
		SceneController sc = Scene();
		TController tc = Plane(sc);
		tc.MyRigidBody.velocity = new Vector3(0f, -3f, 10f);
		tc.GotoAirplaneCruiseMode(new GameObject("Cruise Target"));
		Assert.Equal(0f, tc.MyRigidBody.velocity.y);
		PlayerLoop.Frames(30);
		Assert.Equal(TStateType.PLANE_CRUISE, tc.TState);
		Assert.Equal(0f, tc.GravityScale);
		BlockingObject menu = new BlockingObject("Menu");
		sc.BlockSceneInteraction(menu);
		PlayerLoop.Frame();
		Assert.Equal(TStateType.PLANE_PAUSED, tc.TState);
		sc.RemoveSceneInteractionBlock(menu);
		PlayerLoop.Frame();
		Assert.Equal(TStateType.PLANE_CRUISE, tc.TState);

		new GameObject("MoonGravity").transform.position = new Vector3(0f, -300f, 0f);
		tc.GotoAirplaneCruiseMode(new GameObject("Moon Target"));
		sc.BlockSceneInteraction(menu);
		PlayerLoop.Frames(10);
		Assert.Equal(TStateType.PLANE_CRUISE, tc.TState);
		Assert.Equal(0f, tc.GravityScale);
	}

	// Landing: a landing trigger ends the plane when T's own body (a collider under T, on its rigidbody) touches it;
	// another body, or T not flying a plane, goes on as it was.
	[Fact]
	public void ALandingTriggerEndsThePlaneOnlyForTsOwnBody()
	{
		SceneController sc = Scene();
		LandingCollider landing = Placed<LandingCollider>("Landing", l => l.gameObject.AddComponent<BoxCollider>().isTrigger = true);
		TController tc = Plane(sc);
		GameObject stone = new GameObject("Stone");
		stone.AddComponent<Rigidbody>();
		Collider stoneCollider = Child(stone, "Shape").AddComponent<SphereCollider>();
		landing.SendMessage("OnTriggerEnter", stoneCollider);
		Assert.Equal(TStateType.PLANE_FLY, tc.TState);
		Vector3 speed = tc.MyRigidBody.velocity;
		landing.SendMessage("OnTriggerEnter", tc.rollingTouchCollider);
		Assert.Equal(TStateType.FLYING, tc.TState);
		Assert.False(tc.TAirPlane.activeSelf);
		Assert.Equal(speed * 0.5f, tc.MyRigidBody.velocity);

		tc.EnterStandingState(false);
		landing.SendMessage("OnTriggerEnter", tc.rollingTouchCollider);
		Assert.Equal(TStateType.STANDING, tc.TState);
	}

	// Turbulence zone: whatever enters the zone switches its turbulence and wind sound on, and leaving switches them
	// off.
	[Fact]
	public void ATurbulenceZoneSwitchesItsTurbulenceAndWindOnWhileSomethingIsInside()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		GameObject wind = new GameObject("Wind Sound");
		wind.SetActive(false);
		Turbulence turbulence = Placed<Turbulence>("Turbulence", t => {
			t.windArrow = Child(t.gameObject, "Wind Arrow").transform;
			t.windSounds = new AudioClip[] { AudioClip.Create("Gust", 4410, 1, 44100, false) };
		});
		turbulence.gameObject.SetActive(false);
		TurbulenceZone zone = Placed<TurbulenceZone>("Turbulence Zone", z => {
			z.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			z.turb = turbulence;
			z.audioZone = wind;
		});
		PlayerLoop.Frame();
		zone.SendMessage("OnTriggerEnter", tc.rollingTouchCollider);
		Assert.True(turbulence.gameObject.activeSelf);
		Assert.True(wind.activeSelf);
		PlayerLoop.Frames(5);
		zone.SendMessage("OnTriggerExit", tc.rollingTouchCollider);
		Assert.False(turbulence.gameObject.activeSelf);
		Assert.False(wind.activeSelf);
	}

	// Holding: a level FSM puts an object in T's right hand at an offset and turn (keeping its size), another on its
	// head where it is; letting go puts it at the scene's root; letting go of what T doesn't carry changes nothing.
	[Fact]
	public void TTakesObjectsInHandOrOnHeadAndLetsGoOfThem()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		HoldObjectBehaviour hold = tc.gameObject.AddComponent<HoldObjectBehaviour>();
		hold.leftHandObjTrans = Child(tc.gameObject, "Hand L").transform;
		hold.rightHandObjTrans = Child(tc.gameObject, "Hand R").transform;
		hold.headObjTrans = Child(tc.gameObject, "Head").transform;
		hold.rightHandObjTrans.localScale = new Vector3(2f, 2f, 2f);
		Transform flag = new GameObject("Flag").transform, hat = new GameObject("Hat").transform, stone = new GameObject("Stone").transform;
		hat.position = new Vector3(1f, 2f, 3f);
		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Flag", new WELVANIX_T_PickupObject { objectToPickup = flag, parentBodypart = BodyPart.HAND_RIGHT, holderObject = new FsmGameObject { Value = tc.gameObject }, offset = new Vector3(0f, 0.1f, 0f), objectRotation = new Vector3(0f, 90f, 0f), keepScale = true }).AddTransition("FINISHED", "Hat");
		pm.Fsm.AddState("Hat", new WELVANIX_T_PickupObject { objectToPickup = hat, parentBodypart = BodyPart.HEAD, holderObject = new FsmGameObject(), holder = hold, keepPosition = true }).AddTransition("FINISHED", "Held");
		pm.Fsm.AddState("Held").AddTransition("DROP", "Drop");
		pm.Fsm.AddState("Drop", new WELVANIX_T_LetGoOfObject { objectToLetGo = flag, holderObject = new FsmGameObject { Value = tc.gameObject } }).AddTransition("FINISHED", "Stone");
		pm.Fsm.AddState("Stone", new WELVANIX_T_LetGoOfObject { objectToLetGo = stone, holder = hold, holderObject = new FsmGameObject() });
		PlayerLoop.Frames(2);
		Assert.Equal("Held", pm.Fsm.ActiveState.Name);
		Assert.Same(hold.rightHandObjTrans, flag.parent);
		Assert.Equal(new Vector3(0f, 0.1f, 0f), flag.localPosition);
		Assert.Equal(90f, flag.localEulerAngles.y, 3);
		Assert.Equal(Vector3.one, flag.localScale);
		Assert.Same(hold.headObjTrans, hat.parent);
		Assert.Equal(new Vector3(1f, 2f, 3f), hat.position);

		Transform stoneParent = new GameObject("Ground").transform;
		stone.SetParent(stoneParent);
		pm.SendEvent("DROP");
		PlayerLoop.Frame();
		Assert.Null(flag.parent);
		Assert.Same(stoneParent, stone.parent);
		Assert.Same(hold.headObjTrans, hat.parent);
	}

	// Space path: the target along the path is the point after the one T is nearest, and the last point at its end.
	[Fact]
	public void ASpacePathLeadsToThePointAfterTheNearest()
	{
		SpacePath path = new GameObject("Space Path").AddComponent<SpacePath>();
		for (int i = 0; i < 4; i++) {
			Transform p = new GameObject("P" + i).transform;
			p.position = new Vector3(0f, 0f, 10f * i);
			path.pathPoints.Add(p);
		}
		Transform t = new GameObject("T").transform;
		t.position = new Vector3(1f, 0f, 1f);
		Assert.Equal(path.pathPoints[1].position, path.GetTarget(t));
		t.position = new Vector3(0f, 5f, 19f);
		Assert.Equal(path.pathPoints[3].position, path.GetTarget(t));
		t.position = new Vector3(0f, 0f, 40f);
		Assert.Equal(path.pathPoints[3].position, path.GetTarget(t));
	}

	// No-flick rolling (what a press on standing T starts): the pointer held on the floor ahead pushes T toward it,
	// tilting it between the start and full tilt speeds; Space on the ground jumps it forward along the camera at the no-flick roll speed;
	// a blocked scene stands it up.
	[Fact]
	public void RollingTIsPushedTowardThePointerJumpsOnSpaceAndStandsWhenTheSceneIsBlocked()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		tc.gameObject.AddComponent<EmergencyTeleporter>().LowerBound = -50f;
		Ground();
		tc.EnterStandingState(false);
		PlayerLoop.Frames(20);
		PressOnT(tc);
		Assert.IsType<ControlState_TRollingNoFlick>(tc.CurrentControlsState);
		Assert.InRange(tc.CurrentControlsState.Blockedness, 0.01f, 0.99f);
		Input.mousePosition = sc.camControl.cam.WorldToScreenPoint(new Vector3(0f, 0f, 4f));
		PlayerLoop.Frames(10);
		Assert.InRange(tc.transform.position.z, 0.25f, 4f);

		Input.SetKey(KeyCode.Space, true);
		PlayerLoop.Frame();
		Input.SetKey(KeyCode.Space, false);
		Assert.Equal(TStateType.FLYING, tc.TState);
		Vector3 forward = Vector3.ProjectOnPlane(sc.camControl.cam.transform.forward, Vector3.up).normalized;
		Vector3 jump = (forward + new Vector3(0f, 1.25f, 0f)) * tc.tSettings.noFlickMaxRollSpeed;
		Assert.True(Vector3.Distance(jump, tc.MyRigidBody.velocity) < 0.01f, tc.MyRigidBody.velocity.ToString());
		Input.SetMouseButton(0, false);

		tc.transform.position = Vector3.zero;
		tc.EnterStandingState(false);
		PlayerLoop.Frames(20);
		PressOnT(tc);
		Assert.Equal(TStateType.ROLLING, tc.TState);
		sc.BlockSceneInteraction(new BlockingObject("Menu"));
		PlayerLoop.Frame();
		Assert.Equal(TStateType.STANDING, tc.TState);
		Input.SetMouseButton(0, false);
	}
}
