using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SceneObjects;

// The player's jobs (J23-J26, J32, J44): T and its control states, the camera, characters and their dialogue,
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
			o.renderersToSubstitute = new List<Renderer>();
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
			c.renderersToSubstitute = new List<Renderer>();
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

	// J23: a level FSM stands T up; pressing on T rolls it, dragging keeps it rolling, releasing flicks it into flight.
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
	// J24: the rig follows T; the right mouse button turns the camera by hand and holds T still, which a level FSM's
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
	// J26: a switch near T is pressed by a click on its ring (the click is shown, T turns to it, its FSM is told);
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
	}
	// J44: a level FSM sets phase P1 and checks it, a story step sets P2: each sound zone plays only in its phases;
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
	// J25: tapping Mom starts her dialogue FSM: a two-part bubble waits for its click, then says its line and lets the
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
	// J32: story steps grant the grenade, the glasses and the world map: their menu buttons come down and the abilities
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
		Assert.Equal(LayerMask.NameToLayer("InvertedNPCWalkable"), wall.gameObject.layer);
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
}
