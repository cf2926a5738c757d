/*
 * Tests PlayMaker actions by building FSMs in code, stepping the player loop a set number of
 * frames and asserting what the actions changed and which state each FSM reached. Most tests use
 * Chain, a straight line of states that advance on FINISHED. Tests that need to branch, wait for
 * input or receive events by hand build their states directly. The builders below (characters,
 * faces, expressions, assets, the march, puppets) set fields on inactive objects and activate them
 * afterwards. Scene setup comes from the SceneObjects helpers. Shared singletons such as
 * AppMaster.Instance, FileBasedPrefs and the simulated Input carry state from one step of a test
 * to the next.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static SceneObjects;

// The PlayMaker actions, one test per kind of action, each running several actions of its kind in a
// level FSM built as the editor would, and asserting what each did and that the FSM moved on. The actions of the
// other jobs' areas are tested with their jobs.
public class ActionTests : GameTest
{
	// A level FSM whose states run one after another: state i holds steps[i] and goes on to state i+1 on FINISHED.
	static PlayMakerFSM Chain(params FsmStateAction[] steps)
	{
		// Each call makes a new GameObject, so earlier chains in the same test stay in the scene
		// with their end states.
		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		// Example: Chain(a, b) gives S0 holding a and S1 holding b. S0 goes to S1 and S1 goes to
		// S2 on FINISHED, and S2 is the empty state added after the loop.
		for (int i = 0; i < steps.Length; i++)
		{
			// The last action's transition targets "S" + Length, which exists only because of the
			// state added after the loop.
			pm.Fsm.AddState("S" + i, steps[i]).AddTransition("FINISHED", "S" + (i + 1));
		}
		// An empty terminal state with no transitions, where a finished chain rests. It is named
		// so that AssertDone(pm, n) matches a chain of n actions.
		pm.Fsm.AddState("S" + steps.Length);
		return pm;
	}

	static void AssertDone(PlayMakerFSM pm, int steps)
	{
		// AssertDone(pm, 3) passes only when the FSM sits in S3. An active "S2" means the third
		// action has not finished yet.
		Assert.Equal("S" + steps, pm.Fsm.ActiveState.Name);
	}

	// Runs the actions in a level FSM for a frame and checks it went through them all.
	static void Run(params FsmStateAction[] steps)
	{
		// Assumes every action finishes within one frame. Actions that wait, animate or need input
		// use Chain followed by explicit frame steps.
		PlayMakerFSM pm = Chain(steps);
		PlayerLoop.Frame();
		AssertDone(pm, steps.Length);
	}

	static FsmEvent Ev(string name)
	{
		// The event is looked up by name, so an action given Ev("TOUCH") matches a transition
		// added with the string "TOUCH".
		return FsmEvent.GetFsmEvent(name);
	}

	static FsmString Str(string value)
	{
		// Wraps a literal for action fields typed as PlayMaker variables.
		return new FsmString { Value = value };
	}

	static FsmOwnerDefault Target(GameObject go)
	{
		// SpecifyGameObject makes the action use the given object rather than the FSM's own owner,
		// which here is the "Level FSM" object.
		return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = go } };
	}

	// The menu bar of a level with the canvas holders its views open in, started as the scene starts it.
	static MenuBar MenuWithViews(SceneController sc, int level)
	{
		// The level is picked by index into the section's level list before the menu is built, so
		// the menu is made for that level.
		sc.currentLevel = AppMaster.Instance.eSectionData.levelDataList[level];
		MenuBar menu = Menu(sc);
		// The holders and the collectible manager are assigned before the frame below, so whatever
		// starts during that frame finds them in place.
		sc.uiCanvas.subMenuHolder = Ui<RectTransform>("SubMenus");
		sc.uiCanvas.mapHolder = Ui<RectTransform>("MapHolder");
		sc.uiCanvas.collectableHolder = Ui<RectTransform>("CollectableHolder");
		sc.CollectibleObjects = new GameObject("Collectibles").AddComponent<CollectibleManager>();
		// One frame lets the menu and holders run their start-up before the caller opens any view.
		PlayerLoop.Frame();
		return menu;
	}

	// A character of the level: an interactive character with its dialogue FSM, fields set before it wakes.
	static InteractiveObject_Character Character(string name, PlayMakerFSM dialogue)
	{
		GameObject go = new GameObject(name);
		// In Unity, a component added to an inactive object does not wake until the object is
		// activated. Deactivating first lets the fields below be set before Awake and OnEnable
		// run.
		go.SetActive(false);
		InteractiveObject_Character c = go.AddComponent<InteractiveObject_Character>();
		c.attentionTransform = Child(go, "Attention").transform;
		// The single substitutable renderer is a MeshRenderer on the attention child.
		c.renderersToSubstitute = new List<Renderer> { c.attentionTransform.gameObject.AddComponent<MeshRenderer>() };
		// May be null, as with the character used in the player test.
		c.playMakerBehavior = dialogue;
		go.SetActive(true);
		return c;
	}

	// A face as a character's head holds it: eyes, brows and mouth, each a textured quad.
	static CharacterFace Face(GameObject head, FacialExpression standard)
	{
		// The Facial child is made before the head is deactivated, so the quads below hang under
		// it. ChangeFaceDephPosition later moves this object, read as eyeLTransform.parent.
		GameObject facial = Child(head, "Facial");
		head.SetActive(false);
		CharacterFace face = head.AddComponent<CharacterFace>();
		face.eyeLTransform = Quad(facial, "EyeL");
		face.eyeRTransform = Quad(facial, "EyeR");
		face.eyeBrowLTransform = Quad(facial, "EyeBrowL");
		face.eyeBrowRTransform = Quad(facial, "EyeBrowR");
		face.mouthTransform = Quad(facial, "Mouth");
		// The face wakes with this expression when the head is reactivated.
		face.standardExpression = standard;
		head.SetActive(true);
		return face;
	}

	// An expression asset: its five placed parts, with no artwork.
	static FacialExpression Expression(string name)
	{
		FacialExpression e = Asset<FacialExpression>(name);
		// All five parts are set to empty element objects, so none of them is null though none
		// carries artwork.
		e.eyeL = new PlacedFacialElement();
		e.eyeR = new PlacedFacialElement();
		e.eyeBrowL = new PlacedFacialElement();
		e.eyeBrowR = new PlacedFacialElement();
		e.mouth = new PlacedFacialElement();
		return e;
	}

	static Transform Quad(GameObject parent, string name)
	{
		GameObject go = Child(parent, name);
		// Each quad gets its own material on the built-in "Unlit/Transparent" shader.
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Transparent"));
		return go.transform;
	}

	static T Asset<T>(string name) where T : ScriptableObject
	{
		T asset = ScriptableObject.CreateInstance<T>();
		// The name matters: the player test expects an animation asset named "Wave" with clip
		// "wave" to play as "Wave", so the asset name, not the clip name, is what is looked up.
		asset.name = name;
		return asset;
	}

	static WELVANIXAnimation Anim(string name, float length)
	{
		WELVANIXAnimation anim = Asset<WELVANIXAnimation>(name);
		// The clip length is what timed waits such as adaptFinishToAnim and the play-array steps
		// go by.
		anim.anim = new AnimationClip { name = name, length = length };
		return anim;
	}

	// Scene / save / platform: the platform and object checks branch, the level data is set, a level loads by name and the last profile loads its saved scene.
	[Fact]
	public void SceneActionsBranchSetLevelDataAndLoadLevelAndProfile()
	{
		// The scene controller every later assertion reads from.
		SceneController sc = Scene();
		MainCamera();
		GameObject parent = new GameObject("Closed Room");
		GameObject lamp = Child(parent, "Lamp");
		// The lamp stays activeSelf but becomes inactive in the hierarchy. With
		// useActiveInHierarchy the check sends OFF, the only transition out of the Lamp state.
		parent.SetActive(false);
		// The level that ChangeLevelData should make current.
		LevelData nextLevel = AppMaster.Instance.eSectionData.levelDataList[2];
		// Profile keys are prefixed with the profile index, here 2. "lastProfile" names that index
		// for LoadProfile to pick.
		FileBasedPrefs.SetString("2Profile_displayName", "Anna");
		FileBasedPrefs.SetString("2Profile_currentScene", "20_0_Intelligence");
		FileBasedPrefs.SetInt("lastProfile", 2);
		// Android makes the platform check send TOUCH, the only event with a transition from
		// Platform.
		Application.platform = RuntimePlatform.Android;

		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		// Keeps the FSM alive across the two scene loads, so its state can still be asserted after
		// each load.
		Object.DontDestroyOnLoad(pm.gameObject);
		pm.Fsm.AddState("Platform", new WELVANIX_PlatformCheck { TouchControls = Ev("TOUCH"), MouseControls = Ev("MOUSE") }).AddTransition("TOUCH", "Lamp");
		pm.Fsm.AddState("Lamp", new WELVANIX_IsGameobjectActive { gameObject = Target(lamp), useActiveInHierarchy = true, trueEvent = Ev("ON"), falseEvent = Ev("OFF") }).AddTransition("OFF", "Data");
		pm.Fsm.AddState("Data", new WELVANIX_ChangeLevelData { newLevelData = nextLevel }).AddTransition("FINISHED", "Level");
		pm.Fsm.AddState("Level", new WELVANIX_LoadLevel { sceneName = "10_0_ArmySportsTraining" }).AddTransition("FINISHED", "Loading");
		// Loading has no action, so the FSM waits here until NEXT is sent by hand.
		pm.Fsm.AddState("Loading").AddTransition("NEXT", "Profile");
		pm.Fsm.AddState("Profile", new WELVANIX_LoadProfile { noActiveProfilesEvent = Ev("NONE") }).AddTransition("FINISHED", "Done");
		pm.Fsm.AddState("Done");
		// One frame runs Platform, Lamp and Data and starts the level load.
		PlayerLoop.Frame();

		Assert.Equal(nextLevel, sc.currentLevel);
		// Ten frames give the scene load time to complete. The FSM then rests in Loading and the
		// active scene carries the loaded name.
		PlayerLoop.Frames(10);
		Assert.Equal("Loading", pm.Fsm.ActiveState.Name);
		Assert.Equal("10_0_ArmySportsTraining", SceneManager.GetActiveScene().name);

		// Reset to 0, so a later value of 2 can only come from LoadProfile reading lastProfile.
		AppProgressionManager.CurrentProfileIndex = 0;
		pm.SendEvent("NEXT");
		PlayerLoop.Frames(10);
		Assert.Equal("Done", pm.Fsm.ActiveState.Name);
		// The profile index and the saved scene both come from the keys stored at the start.
		Assert.Equal(2, AppProgressionManager.CurrentProfileIndex);
		Assert.Equal("20_0_Intelligence", SceneManager.GetActiveScene().name);
	}

	// Camera: an occlusion portal opens, the linear fog is set, the camera is taken by hand and given back, and a level
	// FSM waits for the player's two-finger look.
	[Fact]
	public void CameraActionsOpenPortalSetFogAndTakeAndGiveBackTheCamera()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		OcclusionPortal portal = new GameObject("Door Portal").AddComponent<OcclusionPortal>();
		WELVANIX_SetLinearFogDistance fog = new WELVANIX_SetLinearFogDistance();
		// Reset runs first so that every field not set here takes its default. Only the start
		// distance is overridden, and the end distance of 100 asserted below comes from that path.
		fog.Reset();
		fog.linearFogStart = 5f;
		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Portal", new WELVANIX_Occ_Portal_Toggle { portal = portal, open = true }).AddTransition("FINISHED", "Fog");
		pm.Fsm.AddState("Fog", fog).AddTransition("FINISHED", "Manual");
		pm.Fsm.AddState("Manual", new WELVANIX_EnterManualCamera()).AddTransition("FINISHED", "Cutscene");
		// Cutscene has no action and holds the camera in manual mode until NEXT is sent.
		pm.Fsm.AddState("Cutscene").AddTransition("NEXT", "Back");
		pm.Fsm.AddState("Back", new WELVANIX_ExitManualCamera()).AddTransition("FINISHED", "Wait look");
		pm.Fsm.AddState("Wait look", new WELVANIX_WELVANIX_TwoFingerCameraCheck { finishEvent = Ev("LOOKED") }).AddTransition("LOOKED", "Looked");
		pm.Fsm.AddState("Looked");
		// Two frames carry the FSM through Portal, Fog and Manual into Cutscene.
		PlayerLoop.Frames(2);

		Assert.True(portal.open);
		Assert.Equal(5f, RenderSettings.fogStartDistance);
		Assert.Equal(100f, RenderSettings.fogEndDistance);
		Assert.Equal("Cutscene", pm.Fsm.ActiveState.Name);
		// Entering manual camera leaves T unable to move.
		Assert.False(tc.TIsMoveable);
		// Holding mouse button 1 is how these tests make a two-finger look. In manual mode it must
		// not turn on double touch.
		Input.SetMouseButton(1, true);
		PlayerLoop.Frames(3);
		Assert.False(sc.camControl.thisIsDoubleTouch);

		Input.SetMouseButton(1, false);
		// Sending NEXT runs ExitManualCamera, which gives the camera and movement back.
		pm.SendEvent("NEXT");
		PlayerLoop.Frames(3);
		Assert.Equal("Wait look", pm.Fsm.ActiveState.Name);
		Assert.True(tc.TIsMoveable);
		// The same held button now completes TwoFingerCameraCheck, which sends LOOKED.
		Input.SetMouseButton(1, true);
		PlayerLoop.Frames(3);
		Assert.Equal("Looked", pm.Fsm.ActiveState.Name);

		// While the player keeps looking around: other camera settings, the camera kept close, a black sky, and the
		// look-around taken and given back, with and without the automatic camera.
		CamControlParentedSettings close = sc.camControl.gameObject.AddComponent<CamControlParentedSettings>();
		// All four settings actions finish in the one frame Run steps.
		Run(new WELVANIX_CamControl_ApplySettings { settings = close },
			new WELVANIX_CamControl_MoveClose { moveClose = true, onlyCollideWTerrain = true },
			new WELVANIX_CamSettings { cam = sc.camControl.cam, clearFlags = CameraClearFlags.SolidColor, background = Color.black },
			new WELVANIX_CamEnableNoLookMode());
		Assert.Same(close, sc.camControl.camSettings);
		Assert.True(sc.camControl.moveClose && sc.camControl.onlyCollideWTerrain);
		Assert.Equal(CameraClearFlags.SolidColor, sc.camControl.cam.clearFlags);
		Assert.Equal(Color.black, sc.camControl.cam.backgroundColor);
		// Button 1 is still held from before. With no-look mode on, a frame of holding leaves
		// double touch off.
		PlayerLoop.Frame();
		Assert.False(sc.camControl.thisIsDoubleTouch);
		// Each toggle is followed by its own frame, because the effect on thisIsDoubleTouch shows
		// only after the camera control updates with the button held.
		Run(new WELVANIX_CamDisableNoLookMode());
		PlayerLoop.Frame();
		Assert.True(sc.camControl.thisIsDoubleTouch);
		Run(new WELVANIX_CamControl_Disable());
		PlayerLoop.Frame();
		Assert.False(sc.camControl.thisIsDoubleTouch);
		Run(new WELVANIX_CamControl_Enable());
		PlayerLoop.Frame();
		Assert.True(sc.camControl.thisIsDoubleTouch);
	}

	// Player T: rigid bodies, a character kept on the ground, T holding and letting go, a body animation waited for,
	// the glasses toggled and waited for, puppet mode in and out (also on a puppet bubble), leaving shread mode, a
	// puppet standing in for T, and a grenade thrown.
	[Fact]
	public void PlayerActionsSetBodiesHoldAnimateGlassesPuppetSubstituteAndThrow()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		Menu(sc);
		GameObject crate = new GameObject("Crate");
		Rigidbody crateBody = crate.AddComponent<Rigidbody>();
		GameObject ball = new GameObject("Ball");
		// A character with no dialogue FSM. Only its stayOnGround flag is used.
		InteractiveObject_Character mom = Character("Mom", null);
		HoldObjectBehaviour hold = tc.gameObject.AddComponent<HoldObjectBehaviour>();
		hold.rightHandObjTrans = Child(tc.gameObject, "Right Hand").transform;
		// The hand sits at (1, 2, 0), which fixes where the cup lands when let go.
		hold.rightHandObjTrans.position = new Vector3(1f, 2f, 0f);
		Transform cup = new GameObject("Cup").transform;
		WELVANIXAnimation wave = ScriptableObject.CreateInstance<WELVANIXAnimation>();
		wave.name = "Wave";
		wave.anim = new AnimationClip { name = "wave", length = 0.5f };

		// Five one-frame steps: the crate's body settings, a body added to the ball, the crate's
		// body removed, Mom's grounding turned off, and the cup picked up into T's right hand.
		PlayMakerFSM pm = Chain(
			new WELVANIX_RigidBodySettings { gameObject = Target(crate), isKinematic = true, freezeXZ = true, freezeRotation = false },
			new WELVANIX_AddRigidBody { gameObject = Target(ball), mass = 3f, gravity = false },
			new WELVANIX_RemoveRigidBody { gameObject = Target(crate) },
			new WELVANIX_StayOnGround { characterObject = new FsmGameObject { Value = mom.gameObject }, stayOnGround = false },
			new WELVANIX_T_PickupObject { objectToPickup = cup, holder = hold, parentBodypart = BodyPart.HAND_RIGHT, offset = new Vector3(0f, 0.5f, 0f) });
		PlayerLoop.Frames(2);
		AssertDone(pm, 5);
		// crateBody was kept from before the removal, so the settings step is still checked
		// through it while GetComponent shows the body is gone.
		Assert.True(crateBody.isKinematic);
		// freezeXZ sets only the X and Z position flags. With freezeRotation false, no rotation
		// flag is added.
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ, crateBody.constraints);
		Assert.Null(crate.GetComponent<Rigidbody>());
		Assert.Equal(3f, ball.GetComponent<Rigidbody>().mass);
		Assert.False(ball.GetComponent<Rigidbody>().useGravity);
		Assert.False(mom.stayOnGround);
		Assert.Equal(hold.rightHandObjTrans, cup.parent);

		// TMoveableCheck's true event is FINISHED, so the chain moves past it only while T can
		// move.
		pm = Chain(
			new WELVANIX_T_LetGoOfObject { objectToLetGo = cup, holderObject = new FsmGameObject { Value = tc.gameObject } },
			new WELVANIX_TMoveableCheck { trueEvent = Ev("FINISHED") },
			new WELVANIX_T_BodyAnimation_Set { animatorTarget = tc.tAnimator, anim = wave, adaptFinishToAnim = true, playSound = false });
		PlayerLoop.Frames(2);
		Assert.Null(cup.parent);
		// The cup keeps the pickup offset when let go: hand (1, 2, 0) plus offset (0, 0.5, 0)
		// gives (1, 2.5, 0).
		Assert.Equal(new Vector3(1f, 2.5f, 0f), cup.position);
		// S2 holds the body animation, which with adaptFinishToAnim waits for the clip to end.
		Assert.Equal("S2", pm.Fsm.ActiveState.Name);
		Assert.True(tc.tAnimator.myAnim.IsPlaying("Wave"));
		// Thirty more frames let the 0.5-second clip end, and the chain reaches S3.
		PlayerLoop.Frames(30);
		AssertDone(pm, 3);

		pm = Chain(
			new WELVANIX_T_ToggleGlassesState { state = true },
			new WELVANIX_T_HasGlassesOn { trueEvent = Ev("FINISHED"), falseEvent = Ev("OFF") },
			new WELVANIX_T_WaitForGlassesOff { finishEvent = Ev("OFF") });
		// After two frames the glasses are on and the chain waits in S2 for them to come off.
		PlayerLoop.Frames(2);
		Assert.True(sc.uiMenu.GlassesLogic.GlassesOn);
		Assert.True(tc.glasses.activeSelf);
		Assert.Equal("S2", pm.Fsm.ActiveState.Name);
		// A second FSM first waits for glasses on, which already holds, and then toggles them.
		// That toggle is what lets the first chain finish.
		PlayMakerFSM other = Chain(
			new WELVANIX_T_WaitForGlassesOn { finishEvent = Ev("ON") },
			new WELVANIX_T_ToggleGlasses());
		PlayerLoop.Frames(2);
		AssertDone(other, 2);
		AssertDone(pm, 3);
		Assert.False(sc.uiMenu.GlassesLogic.GlassesOn);
		Assert.False(tc.glasses.activeSelf);

		pm = new GameObject("Puppet FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Wait bubble", new WELVANIX_PuppetMode_EnterOnBubbleActivated()).AddTransition("FINISHED", "Puppet");
		pm.Fsm.AddState("Puppet", new WELVANIX_Puppet_FinnishWhenBubbleActivated { finishEvent = Ev("SHOWN") }).AddTransition("SHOWN", "Exit");
		pm.Fsm.AddState("Exit", new WELVANIX_PuppetMode_Exit()).AddTransition("FINISHED", "Enter");
		pm.Fsm.AddState("Enter", new WELVANIX_PuppetMode_Enter()).AddTransition("FINISHED", "In puppet");
		pm.Fsm.AddState("In puppet");
		// Nothing has registered a bubble yet, so the FSM still waits and T can still move.
		PlayerLoop.Frames(2);
		Assert.Equal("Wait bubble", pm.Fsm.ActiveState.Name);
		Assert.True(tc.TIsMoveable);
		// A speech bubble of the puppet state is shown (as AvatarAction_WithDuration tells the puppet master).
		sc.PuppetMasterInstance.RegisterBubbleShownInState(pm.Fsm.ActiveState);
		// One frame after the bubble is registered, the FSM enters Puppet mode, blocks scene
		// interaction and becomes the skippable FSM.
		PlayerLoop.Frame();
		Assert.Equal("Puppet", pm.Fsm.ActiveState.Name);
		Assert.True(sc.SceneInteractionBlocked);
		Assert.Equal(pm.Fsm, sc.PuppetMasterInstance.ActiveSkipableCutOrPuppetSceneFsm);
		// No frame is stepped here. The second registration carries the FSM through Exit and Enter
		// into "In puppet" within the call, which the next line asserts.
		sc.PuppetMasterInstance.RegisterBubbleShownInState(pm.Fsm.ActiveState);
		Assert.Equal("In puppet", pm.Fsm.ActiveState.Name);
		Assert.True(sc.SceneInteractionBlocked);
		Assert.False(tc.TIsMoveable);

		GameObject puppet = new GameObject("T Puppet");
		// Leaves puppet and shread mode, then puts a clone of the puppet object in T's place. T's
		// animator object is hidden during the swap, the puppet plays "bow", and the swap holds an
		// extra half second.
		pm = Chain(
			new WELVANIX_PuppetMode_Exit(),
			new WELVANIX_ShreadMode_Exit(),
			new WELVANIX_SubstitutePuppet { substituteToObject = puppet, substitutionParent = tc.transform, localPosition = new Vector3(0f, 0f, 2f), gameObjectsToDisable = new GameObject[] { tc.tAnimator.gameObject }, renderersToDisable = new Renderer[0], animsForSubstituteObject = new AnimationClip[] { new AnimationClip { name = "bow", length = 0.5f } }, extraTimeInSubsitutedMode = 0.5f });
		PlayerLoop.Frames(2);
		Assert.False(sc.SceneInteractionBlocked);
		// After shread mode is left, T is back in the FLYING state.
		Assert.Equal(TStateType.FLYING, tc.TState);
		Assert.False(tc.tAnimator.gameObject.activeSelf);
		// The substitute is an instantiated copy, so it is found by its "(Clone)" name among all
		// Animation components.
		Animation stand = System.Array.Find(Object.FindObjectsOfType<Animation>(), a => a.name == "T Puppet(Clone)");
		// The substitute plays the clip under its name with "_Temp" appended.
		Assert.True(stand.IsPlaying("bow_Temp"));
		PlayerLoop.Frames(60);
		AssertDone(pm, 3);
		Assert.True(tc.tAnimator.gameObject.activeSelf);
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// see. This shows the clone was destroyed when the swap ended.
		Assert.True(stand == null);

		// The grenade: T turns to the camera's view, the player drags down and lets go, the grenade flies until it has
		// been in the air its time, and T stands again.
		GameObject audio = Child(tc.gameObject, "Audio Controller");
		// The audio controller is built inactive so that it wakes with its settings already
		// assigned.
		audio.SetActive(false);
		TAudioSettings paperSounds = audio.AddComponent<TAudioSettings>();
		// Each clip is 4410 samples at 44100 Hz in one channel, so 0.1 seconds long.
		paperSounds.foldClips = new List<AudioClip> { AudioClip.Create("fold", 4410, 1, 44100, false) };
		paperSounds.unfoldClips = new List<AudioClip> { AudioClip.Create("unfold", 4410, 1, 44100, false) };
		audio.AddComponent<TAudioController>().audioSettings = paperSounds;
		audio.SetActive(true);
		tc.tAnimator.startAnimation = Anim("Idle", 1f);
		tc.tAnimator.shoulderLeftBone = Child(tc.tAnimator.gameObject, "ShoulderL").transform;
		tc.tAnimator.shoulderRightBone = Child(tc.tAnimator.gameObject, "ShoulderR").transform;
		tc.throwingArm = Child(tc.gameObject, "Throwing Arm").transform;
		tc.throwingHand = Child(tc.throwingArm.gameObject, "Hand").transform;
		sc.uiMenu.GrenadeLogic.throwPrefab = new GameObject("Grenade");
		pm = Chain(new WELVANIX_ThrowGrenade { finishEvent = Ev("THROWN") });
		// 120 frames let T turn to the camera's view and reach THROWING with a grenade in hand.
		PlayerLoop.Frames(120);
		Assert.Equal(TStateType.THROWING, tc.TState);
		// The grenade is the first child of the throwing hand until it is released.
		Transform grenade = tc.throwingHand.GetChild(0);
		// A drag from (960, 540) to (960, 300), 240 pixels down, released on the third frame.
		Input.mousePosition = new Vector3(960f, 540f, 0f);
		Input.SetMouseButton(0, true);
		PlayerLoop.Frame();
		Input.mousePosition = new Vector3(960f, 300f, 0f);
		PlayerLoop.Frame();
		Input.SetMouseButton(0, false);
		PlayerLoop.Frame();
		// On release the grenade leaves the hand and gets a non-kinematic body. The chain stays in
		// S0 while it flies.
		Assert.Null(grenade.parent);
		Assert.False(grenade.GetComponent<Rigidbody>().isKinematic);
		Assert.Equal("S0", pm.Fsm.ActiveState.Name);
		// 420 frames cover the grenade's time in the air and T standing again.
		PlayerLoop.Frames(420);
		AssertDone(pm, 1);

		// T turns to the other side, the FSM waits for it to stand, T turns to look at a lamp on the first side; then
		// T gets other settings and fast flying.
		bool left = tc.LookingLeft;
		GameObject lamp = new GameObject("Lamp");
		// The lamp goes on the side T looks to now: x is -5 when looking left and 5 otherwise.
		lamp.transform.position = new Vector3(left ? -5f : 5f, 0f, 5f);
		pm = Chain(
			new WELVANIX_TController_FlipToLook { lookLeft = !left, alwaysFold = false },
			new WELVANIX_TController_CheckState { ControlState = TStateType.STANDING, EveryFrame = true, sendEvent = Ev("FINISHED") });
		PlayerLoop.Frames(120);
		AssertDone(pm, 2);
		Assert.Equal(!left, tc.LookingLeft);
		// With TFacesTarget false and the lamp on the original side, T ends looking to that
		// original side, as asserted below.
		pm = Chain(new WELVANIX_TController_FlipToLookAt { target = new FsmGameObject { Value = lamp }, TFacesTarget = false, IfOnTargetLookLeft = true, alwaysFold = false });
		PlayerLoop.Frames(120);
		AssertDone(pm, 1);
		Assert.Equal(left, tc.LookingLeft);
		TControllerSettings slow = tc.gameObject.AddComponent<TControllerSettings>();
		// Both steps finish in one frame. The settings component becomes T's active settings, and
		// fast flying is stored on AppMaster.
		Run(new WELVANIX_TController_ApplySettings { settings = slow }, new WELVANIX_TController_SetFastFlying { fastFlying = true });
		Assert.Same(slow, tc.tSettings);
		Assert.True(AppMaster.Instance.HasFastFlying);
	}

	// Characters and dialogue: facial expressions and sequences, the face depth, eyes drawn to a target, meshes and
	// animation lists, characters popping up and down, a character's dialogue taken and given back, the interactive
	// object switches, and speech bubbles taken down.
	[Fact]
	public void CharacterActionsSetFacesAnimatePopAndSwitchInteraction()
	{
		SceneController sc = Scene();
		Player(sc);
		// Three empty expressions that are told apart only by identity in the asserts.
		FacialExpression neutral = Expression("Neutral");
		FacialExpression happy = Expression("Happy");
		FacialExpression angry = Expression("Angry");
		FacialElementSequence frown = Asset<FacialElementSequence>("Frown");
		// A one-step sequence: the angry face for 0.5 seconds.
		frown.elements = new List<TimedSequentialFacialElement> { new TimedSequentialFacialElement { sequentialElement = angry, duration = 0.5f } };
		GameObject momGo = new GameObject("Mom Puppet");
		CharacterFace face = Face(Child(momGo, "Head"), neutral);
		GameObject lamp = new GameObject("Lamp");
		GameObject body = new GameObject("Body");
		body.AddComponent<SkinnedMeshRenderer>();
		Mesh crumpled = new Mesh { name = "Crumpled" };
		GameObject dadGo = new GameObject("Dad");
		// The Animation component is added before TAnimator.
		dadGo.AddComponent<Animation>();
		TAnimator dad = dadGo.AddComponent<TAnimator>();
		WELVANIXAnimation sit = Anim("Sit", 0.25f), read = Anim("Read", 0.25f);
		GameObject kid = new GameObject("Kid");
		// The kid starts hidden, so popping up shows it.
		kid.SetActive(false);
		GameObject stand = new GameObject("Stand");
		stand.transform.position = new Vector3(3f, 0f, 0f);

		// Eight steps: the sequence (held until done), an expression with blinking blocked, face
		// depth, look target, mesh swap, two animations in turn, the kid popping up at the stand,
		// then popping down at once.
		PlayMakerFSM pm = Chain(
			new WELVANIX_CharacterExpressionSequence_Set { targetFaceObject = new FsmGameObject { Value = face.gameObject }, sequence = frown, finnishOnlyWhenDone = true },
			new WELVANIX_CharacterExpression_Set { targetFace = face, expression = happy, preventBlinking = true },
			new WELVANIX_ChangeFaceDephPosition { characterFace = face, newValue = 0.3f },
			new WELVANIX_Character_PuppetsLookAtTransform { TransformToLookAt = lamp.transform },
			new WELVANIX_SetSkinnedMesh { targetObject = Target(body), newMesh = crumpled },
			new WELVANIX_Animation_PlayArray { animArray = new WELVANIXAnimation[] { sit, read }, tAnimator = dad },
			new WELVANIX_PopUpChars { character = new FsmGameObject { Value = kid }, targetPosition = stand.transform, popUpSound = new AppSettings.AudioClipSetting { clip = AudioClip.Create("pop", 4410, 1, 44100, false), volume = 1f } },
			new WELVANIX_PopUpChars { character = new FsmGameObject { Value = kid }, popUp = false, instant = true });
		// Two frames in, the sequence still holds S0 and shows its angry element.
		PlayerLoop.Frames(2);
		Assert.Equal("S0", pm.Fsm.ActiveState.Name);
		Assert.Equal(angry, face.CurrentExpression);
		// Thirty more frames end the sequence. S1 to S4 finish at once, and the play array holds
		// S5.
		PlayerLoop.Frames(30);
		Assert.Equal("S5", pm.Fsm.ActiveState.Name);
		Assert.Equal(happy, face.CurrentExpression);
		Assert.True(face.blinkIsPrevented);
		// The depth is written to the y position of the Facial object, the parent of the eye
		// quads.
		Assert.Equal(0.3f, face.eyeLTransform.parent.localPosition.y);
		Assert.Equal(lamp.transform, sc.PuppetMasterInstance.GetLatestNearLookatTarget(face.transform, 100f));
		Assert.Equal(crumpled, body.GetComponent<SkinnedMeshRenderer>().sharedMesh);
		// Each animation is 0.25 seconds. Sit plays first and Read after roughly sixteen frames.
		PlayerLoop.Frame();
		Assert.True(dad.myAnim.IsPlaying("Sit"));
		PlayerLoop.Frames(16);
		Assert.True(dad.myAnim.IsPlaying("Read"));
		PlayerLoop.Frames(16);
		Assert.Equal("S6", pm.Fsm.ActiveState.Name);
		Assert.True(kid.activeSelf);
		// The pop-up places the kid at the stand's position, (3, 0, 0).
		Assert.Equal(new Vector3(3f, 0f, 0f), kid.transform.position);
		PlayerLoop.Frames(95);
		AssertDone(pm, 8);
		// DeltaAngle maps angles such as 360 to 0, and the precision of 1 compares to one decimal
		// place.
		Assert.Equal(0f, Mathf.DeltaAngle(0f, kid.transform.eulerAngles.x), 1);
		Assert.False(kid.activeSelf);

		PlayMakerFSM talk = new GameObject("Mom Talk").AddComponent<PlayMakerFSM>();
		// Idle goes to Greet on BACK and Greet to Clicked on NEXT. Ending in Clicked therefore
		// needs both events, and BACK is sent by the return step below.
		talk.Fsm.AddState("Idle").AddTransition("BACK", "Greet");
		talk.Fsm.AddState("Greet").AddTransition("NEXT", "Clicked");
		talk.Fsm.AddState("Clicked");
		InteractiveObject_Character mom = Character("Mom", talk);
		// Both characters share the same dialogue FSM. Guard starts without outlines, so the
		// outline step is seen turning them on.
		InteractiveObject_Character guard = Character("Guard", talk);
		guard.useOutlines = false;
		GameObject shelf = new GameObject("Shelf");
		shelf.SetActive(false);
		// The shelf hangs under Mom, and the letter under the shelf, so the children step reaches
		// the letter.
		shelf.transform.SetParent(mom.transform);
		shelf.SetActive(true);
		GameObject letterGo = new GameObject("Letter");
		letterGo.SetActive(false);
		InteractiveObject_Pickup letter = letterGo.AddComponent<InteractiveObject_Pickup>();
		letter.useOutlines = false;
		letter.attentionTransform = Child(letterGo, "Attention").transform;
		letterGo.transform.SetParent(shelf.transform);
		letterGo.SetActive(true);
		// One frame lets the new characters and the pickup start before the chain runs.
		PlayerLoop.Frame();

		// Eleven one-frame steps: Mom's dialogue taken and given back with BACK, guard switched
		// off, shelf children switched on, attractor off, outlines on, letter animation off, the
		// activation range changed, the fake interact effect shown without a collider, and Mom
		// forced active.
		pm = Chain(
			new WELVANIX_TempCharDeactivate { interactiveChar = mom },
			new WELVANIX_TempCharDeactivateReturn { tagetInteractiveCharObject = new FsmGameObject { Value = mom.gameObject }, sendEvent = true, eventToSend = Str("BACK") },
			new WELVANIX_Activate_InteractiveObject { gameObject = Target(guard.gameObject), interactableObjectActive = false, canClick = false },
			new WELVANIX_Activate_InteractiveObject_Children { interactiveObjectParent = shelf.transform, interactableObjectActive = true, canClick = false },
			new WELVANIX_Activate_InteractiveObject_Attractor { interactiveObject = guard, useAttractorEffect = false },
			new WELVANIX_Activate_InteractiveObject_Outline { interactiveObject = guard, useOutlineEffect = true },
			new WELVANIX_Activate_InteractiveObject_Pickup_Animate { interactiveObject_Pickup = letter, animate = false },
			new WELVANIX_InteractiveObject_ActiveEvenIfPlayerNotClose { interactiveObject = guard },
			new WELVANIX_InteractiveObject_LocalActivationRadius { interactiveObject = guard, activationRadiusSquared = 400f },
			new WELVANIX_InteractiveObject_FakeInteractEffect { interactiveObject = guard, active = true, collider = false },
			new WELVANIX_Activate_InteractiveObject_ForceActivation { interactiveObject = mom });
		PlayerLoop.Frame();
		AssertDone(pm, 11);
		Assert.Equal("Clicked", talk.Fsm.ActiveState.Name);
		// Giving the dialogue back leaves Mom holding the same FSM.
		Assert.Equal(talk, mom.playMakerBehavior);
		Assert.False(guard.isActive);
		Assert.False(guard.canClick);
		Assert.True(letter.isActive);
		Assert.False(letter.canClick);
		Assert.False(guard.useAttractorEffect);
		Assert.True(guard.useOutlines);
		Assert.False(letter.animate);
		Assert.True(guard.activeEvenIfPlayerIsNotClose);
		Assert.True(guard.useLocalActivationRadius);
		Assert.Equal(400f, guard.activationRadiusSquared);
		// The fake interact effect puts its ring as the first child of "InteractEffect_Holder".
		// Its mesh collider is disabled because collider is false.
		Transform ring = guard.transform.Find("InteractEffect_Holder").GetChild(0);
		Assert.True(ring.gameObject.activeSelf);
		Assert.False(ring.GetComponentInChildren<MeshCollider>().enabled);

		PuppetController momPuppet = momGo.AddComponent<PuppetController>();
		momPuppet.face = face;
		PuppetController dadPuppet = dadGo.AddComponent<PuppetController>();
		dadPuppet.face = Face(Child(dadGo, "Head"), neutral);
		// Each puppet gets its own single-state FSM that auto-plays "Hello" for at least 30
		// seconds, so its actions are still running during the checks below.
		foreach (PuppetController puppet in new[] { momPuppet, dadPuppet })
		{
			PlayMakerFSM say = new GameObject(puppet.name + " Says").AddComponent<PlayMakerFSM>();
			say.Fsm.AddState("Say", new WELVANIX_Character_PuppetState_Set { type = PuppetStateType.AUTO_PLAY, puppet = puppet, text = "Hello", minimumDuration = 30f, uniqueAnims = new BodyAnimationSequenceElement[0] });
		}
		PlayerLoop.Frames(3);
		Assert.False(momPuppet.AllActionsDisabled());
		Assert.False(dadPuppet.AllActionsDisabled());
		// Only Mom's controller is deactivated. Dad's keeps running.
		pm = Chain(new WELVANIX_Character_DeactivatePuppetController { puppet = new FsmGameObject { Value = momGo } });
		PlayerLoop.Frame();
		AssertDone(pm, 1);
		Assert.True(momPuppet.AllActionsDisabled());
		Assert.False(dadPuppet.AllActionsDisabled());
		// Taking down all bubbles disables Dad's actions as well.
		pm = Chain(new WELVANIX_Character_DeactivateAllPuppetBubbles());
		PlayerLoop.Frame();
		AssertDone(pm, 1);
		Assert.True(dadPuppet.AllActionsDisabled());
	}

	// UI: hints and inspect buttons recorded and checked, a text pop-up, a yes/no prompt answered by the player, an
	// object put into the overlay and the "new" markers of the menu.
	[Fact]
	public void UiActionsShowPopUpsPromptRecordHintsAndMarkNew()
	{
		SceneController sc = Scene();
		MenuBar menu = Menu(sc);
		// The prompt and text pop-ups are real prefabs loaded from Resources and placed under the
		// canvas. The prompt starts hidden.
		sc.uiCanvas.popupHandler = Object.Instantiate(Resources.Load<GameObject>("UiPopUp"), sc.uiCanvas.transform).GetComponent<UiPopupHandler>();
		sc.uiCanvas.popupHandler.gameObject.SetActive(false);
		sc.uiCanvas.popupHanderText = Object.Instantiate(Resources.Load<GameObject>("UiPopUpText"), sc.uiCanvas.transform).GetComponent<UiPopupTextHandler>();
		sc.uiCanvas.OverlayHolder = Ui<RectTransform>("OverlayHolder");
		GameObject marker = new GameObject("New In Matrix");
		// The menu's "new" marker starts hidden, so UseNewEffect with MATRIX is seen showing it.
		marker.SetActive(false);
		menu.newInMatrix = new GameObject[] { marker };
		UiView_Collectable letterView = new GameObject("UiView_Collectable").AddComponent<UiView_Collectable>();
		menu.collectableView = letterView;
		GameObject stamp = Ui<RectTransform>("Stamp").gameObject;
		// An empty variable that SpawnObjectInView fills with the spawned copy.
		FsmGameObject spawned = new FsmGameObject();
		// The stamp is marked inspected in advance, so InspectClicked sends its true event,
		// FINISHED, on its first run.
		AppMaster.Instance.inspectButtonsInspected.Add("Inspect_Stamp");

		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		// The first check finds no hints shown and branches to Hints. The second check, after
		// hints are turned on, takes SHOWN.
		pm.Fsm.AddState("Hints shown?", new WELVANIX_Ui_CheckEncryptionHintsWasShown { completeEvent = Ev("SHOWN"), notCompleteEvent = Ev("NOT SHOWN") }).AddTransition("NOT SHOWN", "Hints");
		pm.Fsm.AddState("Hints", new WELVANIX_Ui_EncryptionHint { showHints = true }).AddTransition("FINISHED", "Hints again");
		pm.Fsm.AddState("Hints again", new WELVANIX_Ui_CheckEncryptionHintsWasShown { completeEvent = Ev("SHOWN"), notCompleteEvent = Ev("NOT SHOWN") }).AddTransition("SHOWN", "Inspect");
		// Two actions share one state. InspectActive records the letter's ID, and InspectClicked
		// moves the state on.
		pm.Fsm.AddState("Inspect", new WELVANIX_Ui_InspectActive { inspectTextID = "Inspect_Letter" }, new WELVANIX_Ui_InspectClicked { inspectTextID = "Inspect_Stamp", trueEvent = Ev("FINISHED"), falseEvent = Ev("NOT YET") }).AddTransition("FINISHED", "Show");
		// A text pop-up shown for 1 second, the stamp spawned into the overlay at (10, 20), and
		// the matrix "new" marker shown, all in one state.
		pm.Fsm.AddState("Show", new WELVANIX_Ui_PopUpText { textID = Str("Settings_NewProfile_Prompt"), time = 1f }, new WELVANIX_Ui_SpawnObjectInView { menuType = WELVANIX_Ui_SpawnObjectInView.MenuTypes.OVERLAY, gameObject = stamp, position = new Vector2(10f, 20f), storeObject = spawned }, new WELVANIX_Ui_UseNewEffect { newEffectCandidate = WELVANIX_Ui_UseNewEffect.NewEffectCandidate.MATRIX }).AddTransition("FINISHED", "Ask");
		pm.Fsm.AddState("Ask", new WELVANIX_Ui_PopUpPrompt { titleID = Str("Settings_QuitConfirm"), postiveID = Str("Menu_OkButton"), negativeID = Str("Menu_CancelButton"), positiveEvent = Ev("YES"), negativeEvent = Ev("NO") }).AddTransition("YES", "Wait letter");
		pm.Fsm.AddState("Wait letter", new WELVANIX_Ui_InspectClick { eventToSend = "INSPECTED" }).AddTransition("INSPECTED", "Done");
		pm.Fsm.AddState("Done");
		// Two frames run every state up to the prompt, which then waits for the player.
		PlayerLoop.Frames(2);

		Assert.True(sc.ShowEncryptionHints);
		Assert.Contains("Inspect_Letter", AppMaster.Instance.inspectButtonsNowActive);
		// The text ID is shown as its English text.
		Assert.Equal("Start a new profile?", sc.uiCanvas.popupHanderText.messageText.text);
		Assert.True(sc.uiCanvas.popupHanderText.messageText.gameObject.activeSelf);
		Assert.Equal(sc.uiCanvas.OverlayHolder, spawned.Value.transform.parent);
		Assert.Equal(new Vector2(10f, 20f), spawned.Value.GetComponent<RectTransform>().anchoredPosition);
		Assert.True(marker.activeSelf);
		Assert.Equal("Ask", pm.Fsm.ActiveState.Name);
		Assert.Equal("Do you want to quit?", sc.uiCanvas.popupHandler.messageText.text);

		// Clicking the positive button makes the prompt send YES.
		sc.uiCanvas.popupHandler.positiveButton.onClick.Invoke();
		// Seventy frames close the prompt and let the one-second text pop-up expire.
		PlayerLoop.Frames(70);
		Assert.False(sc.uiCanvas.popupHandler.gameObject.activeSelf);
		Assert.False(sc.uiCanvas.popupHanderText.messageText.gameObject.activeSelf);
		Assert.Equal("Wait letter", pm.Fsm.ActiveState.Name);
		// InspectClick hands its FSM and event name to the collectable view, which holds them
		// until a collectable is inspected.
		Assert.Equal(pm, letterView.Fsm.fsm);
		Assert.Equal("INSPECTED", letterView.Fsm.eventToSend);
	}

	// UI, the menu bar: a button slides away and another shows at once, the top bar slides up and comes back, the menu
	// shrinks and is locked; with the shortcuts hidden a collectable opens without them, and its closing is waited for.
	[Fact]
	public void MenuBarActionsMoveButtonsAndTopBarLockTheMenuAndWaitForACollectableToClose()
	{
		SceneController sc = Scene();
		// Level 1 with all view holders in place.
		MenuBar menu = MenuWithViews(sc, 1);
		RectTransform log = menu.eventLogButton.GetComponent<RectTransform>();
		RectTransform top = menu.topImage.GetComponent<RectTransform>();
		// Five steps: the log button slides away, the map button shows at once, the top bar slides
		// up, the menu shrinks at once, and menu interaction is locked.
		PlayMakerFSM pm = Chain(
			new WELVANIX_Ui_HideMenuButton { menuButton = MenuButtonType.EVENTLOG },
			new WELVANIX_Ui_ActivateMenuButton { menuButton = MenuButtonType.WORLDMAP, instant = true },
			new WELVANIX_Ui_HideMenuTopBar { hideInstant = false },
			new WELVANIX_Ui_SmallMenu { small = true, instant = true },
			new WELVANIX_Ui_EnableMenuInteraction { enableMenu = false });
		// Ninety-five frames cover both slides.
		PlayerLoop.Frames(95);
		AssertDone(pm, 5);
		// A hidden element sits its own height plus 40 above its place. The top bar uses the same
		// rule.
		Assert.Equal(log.rect.height + 40f, log.anchoredPosition.y, 1);
		Assert.True(menu.worldMapButton.gameObject.activeSelf);
		Assert.Equal(top.rect.height + 40f, top.anchoredPosition.y, 1);
		Assert.Equal(42f, menu.settingsButton.GetComponent<RectTransform>().anchoredPosition.y);
		Assert.False(menu.Interactable);
		Assert.False(menu.mapButton.interactable);

		Collectable medal = AppMaster.Instance.eSectionData.GetCollectable("Collectable_Medal");
		// The medal must be collected before the menu can open it.
		AppMaster.Instance.AddCollectableWithName("Collectable_Medal", false);
		pm = new GameObject("Medal FSM").AddComponent<PlayMakerFSM>();
		// Two actions in one state: the top bar comes back at once and the collectable shortcuts
		// are hidden.
		pm.Fsm.AddState("Bar", new WELVANIX_Ui_ShowMenuTopBar { showInstant = true }, new WELVANIX_HideCollectableShortcuts()).AddTransition("FINISHED", "Wait");
		pm.Fsm.AddState("Wait", new WELVANIX_Ui_MenuClosedSpecific { objectToCheck = new FsmObject { Value = medal }, finishEvent = "CLOSED" }).AddTransition("CLOSED", "Closed");
		pm.Fsm.AddState("Closed", new WELVANIX_ShowCollectableShortcuts()).AddTransition("FINISHED", "Done");
		pm.Fsm.AddState("Done");
		// A second FSM waits for the same collectable to close.
		PlayMakerFSM other = new GameObject("Other FSM").AddComponent<PlayMakerFSM>();
		// Two waits on one collectable check that its closing reaches both FSMs.
		other.Fsm.AddState("Wait", new WELVANIX_Ui_MenuClosedSpecific { objectToCheck = new FsmObject { Value = medal }, finishEvent = "CLOSED" }).AddTransition("CLOSED", "Done");
		other.Fsm.AddState("Done");
		// One frame shows the bar back at 0 and the shortcuts flag set.
		PlayerLoop.Frame();
		Assert.True(menu.topImage.activeSelf);
		Assert.Equal(0f, top.anchoredPosition.y);
		Assert.True(menu.HideShortcuts);

		menu.OpenCollectable(medal);
		PlayerLoop.Frames(40);
		UiView_Collectable view = (UiView_Collectable)menu.collectableView;
		// With the shortcuts hidden, the collectable opens without its matrix forward button.
		Assert.False(view.forwardButtonObj_Matrix.activeSelf);
		Assert.Equal("Wait", pm.Fsm.ActiveState.Name);
		// Closing the view ends both waits. The first FSM then shows the shortcuts again.
		view.CloseButtonButton.onClick.Invoke();
		PlayerLoop.Frames(40);
		Assert.Null(menu.collectableActiveObj);
		Assert.Equal("Done", pm.Fsm.ActiveState.Name);
		Assert.Equal("Done", other.Fsm.ActiveState.Name);
		Assert.False(menu.HideShortcuts);
	}

	// UI, effects in open views: a matrix quadrant wiggles and blinks and the matrix plays its first opening, the
	// level map's progress glows, and little T speaks a hint in the event log.
	[Fact]
	public void ViewActionsWiggleAndBlinkTheMatrixPlayItsFirstOpeningLightTheMapAndSpeakAHint()
	{
		SceneController sc = Scene();
		MenuBar menu = MenuWithViews(sc, 1);
		menu.matrixButton.onClick.Invoke();
		// Forty frames let the matrix view open before its quadrants are touched.
		PlayerLoop.Frames(40);
		UiView_Matrix matrix = menu.matrixView;
		// Quadrant number 2 is button index 1, which is why the wiggle is looked for on
		// matrixButtons[1].
		Text number = matrix.matrixButtons[1].quadrantNumberText;
		string plain = number.text;
		PlayMakerFSM pm = Chain(
			new WELVANIX_Ui_Wiggle { number = 2, wiggle = true },
			new WELVANIX_Ui_BlinkQuadrant { number = 2, blinkTime = 0.5f, adaptFinnish = true },
			new WELVANIX_Ui_PlayMatrixFirstTimeEffect());
		// After one frame the wiggle has added an iTween to the background. The blink holds S1 and
		// has not yet changed the number.
		PlayerLoop.Frame();
		Assert.NotNull(matrix.matrixButtons[1].background.GetComponent<iTween>());
		Assert.Equal("S1", pm.Fsm.ActiveState.Name);
		Assert.Equal(plain, number.text);
		// The blink of 0.5 seconds ends with the number wrapped in colour and size tags. The
		// first-time effect then disables dragging and hides the matrix elements.
		PlayerLoop.Frames(31);
		AssertDone(pm, 3);
		Assert.Equal("<color=#ec0cd4><size=26>" + plain + "</size></color>", number.text);
		Assert.False(matrix.matrixDrag.CanDrag);
		Assert.False(matrix.matrixDrag.matrixElements.gameObject.activeSelf);
		// 180 frames let the first-time effect finish, giving back the plain number, dragging and
		// the elements.
		PlayerLoop.Frames(180);
		Assert.Equal(plain, number.text);
		Assert.True(matrix.matrixDrag.CanDrag);
		Assert.True(matrix.matrixDrag.matrixElements.gameObject.activeSelf);

		menu.mapButton.onClick.Invoke();
		PlayerLoop.Frames(40);
		UiProgress progress = menu.mapView.mapLevelView.UiProgress;
		// One frame shows the progress glow on the level map view.
		pm = Chain(new WELVANIX_Ui_MapProgressEffect { show = true });
		PlayerLoop.Frame();
		AssertDone(pm, 1);
		Assert.True(progress.effect.activeSelf);

		// the hint dialog of the log prefab: its "Hint" state speaks the hint
		menu.eventLogButton.onClick.Invoke();
		PlayerLoop.Frames(40);
		// A single-state FSM. Its Hint action hands the text ID to the event log's dialog.
		pm = new GameObject("Hint FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Hint", new WELVANIX_Ui_Hint { textID = Str("Mission_1_Posts_H1") });
		PlayerLoop.Frame();
		Assert.Equal("Mission_1_Posts_H1", menu.eventLogView.uiDialog.CPS.textID);
	}

	// UI, a story set: the level FSM finds the space set complete, lets the total set be unredacted and waits for the
	// set to open; the player opens it and plays its reward movie, which the FSM waits for, stops the reward (the
	// menu buttons the movie hid come back while it plays) and closes the e-section.
	[Fact]
	public void StorySetActionsCheckCompletionWaitForTheSetAndItsMovieStopTheRewardAndClose()
	{
		SceneController sc = Scene();
		MenuBar menu = MenuWithViews(sc, 1);
		AppMaster aM = AppMaster.Instance;
		// English is set so that the set's button can be found by its title "Space".
		aM.Language = "EN";
		StorySet space = aM.eSectionData.GetStorySet("StorySet_Space");
		// With these two collectables, the check below finds the space set complete and sends YES.
		aM.AddCollectableWithName("Collectable_Film", false);
		aM.AddCollectableWithName("Collectable_MoonMap", false);
		// The set's button is marked unredacted and its completion as already seen.
		aM.StorySetButtonUnRedacted.Add(space);
		aM.StorySetCompletedHasBeenSeen.Add(space);
		PlayMakerFSM pm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Complete?", new WELVANIX_StorySetComplete { storySet = new FsmObject { Value = space }, everyFrame = false, trueEvent = Ev("YES"), falseEvent = Ev("NO") }).AddTransition("YES", "Total");
		pm.Fsm.AddState("Total", new WELVANIX_CanUnredactTotalStorySet()).AddTransition("FINISHED", "Wait set");
		pm.Fsm.AddState("Wait set", new WELVANIX_Ui_MenuOpenedSpecific { objectToCheck = new FsmObject { Value = space }, finishEvent = "OPENED" }).AddTransition("OPENED", "Wait movie");
		pm.Fsm.AddState("Wait movie", new WELVANIX_StorySetMoviePlaying { finishEvent = Ev("PLAYING"), checkEveryFrame = true }).AddTransition("PLAYING", "Stop");
		pm.Fsm.AddState("Stop", new WELVANIX_Ui_StopRewardAudio()).AddTransition("FINISHED", "Stopped");
		pm.Fsm.AddState("Stopped").AddTransition("CLOSE", "Close");
		pm.Fsm.AddState("Close", new WELVANIX_Ui_CloseSpecificMenu { closeMenu = WELVANIX_Ui_OpenMenu.MenuTypes.E_SECTION }).AddTransition("FINISHED", "Done");
		pm.Fsm.AddState("Done");
		// One frame carries the FSM through the check and CanUnredactTotalStorySet into the wait
		// for the set to open.
		PlayerLoop.Frame();
		Assert.Equal("Wait set", pm.Fsm.ActiveState.Name);
		Assert.True(aM.canUnredactTotalStorySet);

		menu.eSectionButton.onClick.Invoke();
		PlayerLoop.Frames(40);
		// The set's button is found among the e-section's story list by its English title.
		ButtonStorySet button = System.Array.Find(menu.eSectionView.storyListTrans.GetComponentsInChildren<ButtonStorySet>(), b => b.titleField.text == "Space");
		button.button.onClick.Invoke();
		PlayerLoop.Frames(40);
		Assert.Equal("Wait movie", pm.Fsm.ActiveState.Name);
		UiView_StorySet view = (UiView_StorySet)menu.storySetView;
		Assert.Same(space, view.Story);

		// The movie starts playing, but after one frame the FSM is still waiting for it.
		view.playRewardButton.onClick.Invoke();
		PlayerLoop.Frame();
		Assert.True(view.videoPlayerManager.videoPlayer.isPlaying);
		Assert.Equal("Wait movie", pm.Fsm.ActiveState.Name);
		// Forty-five frames let the movie check send PLAYING and the reward audio stop. The FSM
		// then rests in Stopped while the movie keeps playing.
		PlayerLoop.Frames(45);
		Assert.Equal("Stopped", pm.Fsm.ActiveState.Name);
		Assert.True(view.videoPlayerManager.videoPlayer.isPlaying);
		// While the movie plays, the event log button is back at its place (0, 0).
		Assert.Equal(Vector2.zero, menu.eventLogButton.GetComponent<RectTransform>().anchoredPosition);

		// CLOSE runs CloseSpecificMenu for the e-section. That clears both the e-section and the
		// story set views.
		pm.SendEvent("CLOSE");
		PlayerLoop.Frames(40);
		Assert.Equal("Done", pm.Fsm.ActiveState.Name);
		Assert.Null(menu.eSectionActiveObj);
		Assert.Null(menu.storySetActiveObj);
	}

	// Minigames: the rising props of a level fall flat at once and rise again after a delay, as a group; a crate is
	// tipped at once and stood up again; a redacted sign is made swipeable and its bars fade; the march group takes its
	// puppets, idles, marches by itself and is stopped, which tells the level FSM.
	[Fact]
	public void MinigameActionsFlipPropsTipACrateRedactASignAndMarchTheGroup()
	{
		SceneController sc = Scene();
		RisingProps tree = new GameObject("Tree").AddComponent<RisingProps>();
		tree.occlusionPortal = tree.gameObject.AddComponent<OcclusionPortal>();
		// The tree falls at half speed.
		tree.fallSpeed = 0.5f;
		GameObject fence = new GameObject("Fence");
		RisingProps post = Child(fence, "Post").AddComponent<RisingProps>();
		RisingProps gate = Child(fence, "Gate").AddComponent<RisingProps>();
		// Post and gate start lying flat at -90 degrees and rise at half speed.
		post.transform.localEulerAngles = gate.transform.localEulerAngles = new Vector3(-90f, 0f, 0f);
		post.riseSpeed = gate.riseSpeed = 0.5f;

		// The tree is laid flat and made inactive at once. The fence's children are set to rise
		// after a 0.5-second delay, flipping only once.
		PlayMakerFSM pm = Chain(
			new WELVANIX_RisingProps { risingProp = tree, rise = false, active = false },
			new WELVANIX_RisingPropsChildren { risingPropParent = fence.transform, rise = true, delay = 0.5f, onlyFLipOnce = true });
		PlayerLoop.Frame();
		AssertDone(pm, 2);
		Assert.False(tree.active);
		Assert.True(tree.occlusionPortal.open);
		Assert.True(post.onlyFlipOnce && gate.onlyFlipOnce);
		// Twenty frames fall inside the delay, so the post still lies flat.
		PlayerLoop.Frames(20);
		Assert.Equal(-90f, Mathf.DeltaAngle(0f, post.transform.localEulerAngles.x), 1);
		// Sixty more frames: the tree lies at -90 and both fence children stand at 0.
		PlayerLoop.Frames(60);
		Assert.Equal(-90f, Mathf.DeltaAngle(0f, tree.transform.localEulerAngles.x), 1);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, post.transform.localEulerAngles.x), 1);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, gate.transform.localEulerAngles.x), 1);

		GrenadeTippingObject crate = new GameObject("Crate").AddComponent<GrenadeTippingObject>();
		crate.rotateTo = 80f;
		// Without animation, the crate tips straight to its rotateTo of 80 degrees.
		pm = Chain(new WELVANIX_Tipping_Tip { tippingObjects = new[] { crate }, animate = false });
		PlayerLoop.Frame();
		AssertDone(pm, 1);
		Assert.Equal(80f, crate.transform.localEulerAngles.x, 1);
		// With animation, the reset takes frames. A hundred are given before it stands at 0.
		pm = Chain(new WELVANIX_Tipping_Reset { tippingObjects = new[] { crate }, animate = true });
		PlayerLoop.Frames(100);
		AssertDone(pm, 1);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, crate.transform.localEulerAngles.x), 1);

		MainCamera();
		Menu(sc);
		Player(sc);
		RectTransform sign = Ui<RectTransform>("Sign");
		sign.SetParent(sc.uiCanvas.transform, false);
		sign.gameObject.SetActive(false);
		sign.sizeDelta = new Vector2(800f, 100f);
		Text text = sign.gameObject.AddComponent<Text>();
		text.fontSize = 20;
		// Two pairs of <r> marks around "Lotte" and "the Red Owl" give the two redaction bars
		// asserted below.
		text.text = "Agent <r>Lotte<r> met <r>the Red Owl<r> here";
		Redact redact = sign.gameObject.AddComponent<Redact>();
		sign.gameObject.SetActive(true);
		PlayerLoop.Frames(3);
		Assert.Equal(2, redact.redactImgs.Count);
		// Before RedactCan, no bar can be swiped.
		Assert.DoesNotContain(redact.redactImgs, bar => bar.GetComponent<RedactSwipe>() != null);
		// RedactCan adds a swipe component to each bar. RedactFade then empties each bar's fill
		// over the next frames.
		pm = Chain(new WELVANIX_RedactCan { redactObj = redact }, new WELVANIX_RedactFade { redactObj = redact });
		PlayerLoop.Frame();
		AssertDone(pm, 2);
		Assert.True(redact.canUnRedact);
		Assert.All(redact.redactImgs, bar => Assert.NotNull(bar.GetComponent<RedactSwipe>()));
		PlayerLoop.Frames(100);
		Assert.All(redact.redactImgs, bar => Assert.Equal(0f, bar.fillAmount));

		MarchMove march = March();
		PuppetController mom = Puppet("Mom"), lotte = Puppet("Lotte"), kid = Puppet("Kid");
		Transform end = new GameObject("Waypoint").transform;
		end.position = new Vector3(0f, 0f, 12f);
		pm = new GameObject("March FSM").AddComponent<PlayMakerFSM>();
		// Mom and Lotte join the group's places, the kid is put at T's place and then detached,
		// and the group idles. The FSM then waits for GO.
		pm.Fsm.AddState("Mom", new WELVANIX_March_AddMomPuppet { MarchGame = march, MomPuppet = mom }).AddTransition("FINISHED", "Lotte");
		pm.Fsm.AddState("Lotte", new WELVANIX_March_AddPuppet { MarchGame = march, Puppet = lotte }).AddTransition("FINISHED", "Kid");
		pm.Fsm.AddState("Kid", new WELVANIX_March_AddPuppetToTsPlace { MarchGame = march, Puppet = kid }).AddTransition("FINISHED", "Kid leaves");
		pm.Fsm.AddState("Kid leaves", new WELVANIX_March_DetachPuppet { MarchGame = march, Puppet = kid }).AddTransition("FINISHED", "Idle");
		pm.Fsm.AddState("Idle", new WELVANIX_March_Idle { MarchGame = march }).AddTransition("FINISHED", "Wait");
		pm.Fsm.AddState("Wait").AddTransition("GO", "March");
		// MoveGroup walks toward one waypoint 12 along z and sends MARCHED to this FSM when the
		// march ends.
		pm.Fsm.AddState("March", new WELVANIX_March_MoveGroup { MarchGame = march, Path = new[] { end }, pathParent = new FsmGameObject(), speed = 2f, stepLength = 1f, playmakerObject = pm, eventName = "MARCHED" }).AddTransition("FINISHED", "Marching");
		pm.Fsm.AddState("Marching").AddTransition("STOP", "Stop");
		pm.Fsm.AddState("Stop", new WELVANIX_March_GameStop { MarchGame = march }).AddTransition("MARCHED", "Done");
		pm.Fsm.AddState("Done");
		PlayerLoop.Frames(2);
		Assert.Equal("Wait", pm.Fsm.ActiveState.Name);
		Assert.Equal(march.MomsPlace, mom.transform.parent);
		Assert.Equal(march.MarcherPlaces[0], lotte.transform.parent);
		Assert.Null(kid.transform.parent);
		// Once detached, the kid has no parent but keeps the position of T's place.
		Assert.Equal(march.TsPlace.position, kid.transform.position);
		// Only puppets that joined as marchers count. The kid, detached again, is not in the list.
		Assert.Equal(new List<TAnimator> { mom.GetComponentInChildren<TAnimator>(), lotte.GetComponentInChildren<TAnimator>() }, march.marchers);
		// The idle animation plays under its asset name, "Lotte_Idle".
		Assert.All(march.marchers, m => Assert.True(m.myAnim.IsPlaying("Lotte_Idle")));

		pm.SendEvent("GO");
		// After sixty frames the group marches by itself. Its z lies between 0.5 and 11, so it has
		// moved but not reached the waypoint at 12.
		PlayerLoop.Frames(60);
		Assert.Equal("Marching", pm.Fsm.ActiveState.Name);
		Assert.Equal(MarchGameInput.MARCH_STATE.MARCH_AUTO, march.MarchInput.CurrentState);
		float z = march.marchGroup.transform.position.z;
		Assert.InRange(z, 0.5f, 11f);
		Assert.All(march.marchers, m => Assert.True(m.myAnim.IsPlaying("Lotte_March") && !m.myAnim.IsPlaying("Lotte_Idle")));
		// Stopping the game sends MARCHED, the only transition out of Stop.
		pm.SendEvent("STOP");
		PlayerLoop.Frames(60);
		Assert.Equal("Done", pm.Fsm.ActiveState.Name);
		Assert.Equal(MarchGameInput.MARCH_STATE.COMPLETED, march.MarchInput.CurrentState);
		// Once stopped, the group stays where it was, to one decimal place.
		Assert.Equal(z, march.marchGroup.transform.position.z, 1);
		Assert.All(march.marchers, m => Assert.True(m.myAnim.IsPlaying("Lotte_Idle")));
	}

	// The march of the level: the group with T's, Mom's and one marcher's place, the trigger highlights, the marchers'
	// animations and the input prefab.
	static MarchMove March()
	{
		GameObject go = new GameObject("March");
		// Built inactive so MarchMove wakes with every field below assigned.
		go.SetActive(false);
		MarchMove march = go.AddComponent<MarchMove>();
		march.marchGroup = Child(go, "Group");
		march.TsPlace = Child(march.marchGroup, "TsPlace").transform;
		// T's place is one unit behind the group's origin along z.
		march.TsPlace.localPosition = new Vector3(0f, 0f, -1f);
		march.MomsPlace = Child(march.marchGroup, "MomsPlace").transform;
		// A single marcher place. Lotte in the test above takes it.
		march.MarcherPlaces = new Transform[] { Child(march.marchGroup, "Place 1").transform };
		march.BackTriggerHighlight = Child(Child(go, "Back"), "Highlight");
		march.FrontTriggerHighlight = Child(Child(go, "Front"), "Highlight");
		march.tIdleAnimation = Anim("T_Idle", 1f);
		march.LotteMarchAnimation = Anim("Lotte_March", 1f);
		march.LotteIdleAnimation = Anim("Lotte_Idle", 5f);
		march.LottePauseAnimation = Anim("Lotte_Pause", 1f);
		// The input object is a prefab loaded from Resources.
		march.MarchInputPrefab = Resources.Load<GameObject>("MarchGameInput");
		march.marchAudioSource = go.AddComponent<AudioSource>();
		march.musicAudioSource = Child(go, "Music").AddComponent<AudioSource>();
		go.SetActive(true);
		return march;
	}

	// A puppet of the level: its body holds the animator.
	static PuppetController Puppet(string name)
	{
		// The TAnimator sits on a "Body" child, which is why the march tests read marchers through
		// GetComponentInChildren.
		PuppetController puppet = new GameObject(name).AddComponent<PuppetController>();
		GameObject body = Child(puppet.gameObject, "Body");
		body.AddComponent<Animation>();
		body.AddComponent<TAnimator>();
		return puppet;
	}

	// Audio / FX: particles, the saturation effects and the colour of invertable objects.
	[Fact]
	public void FxActionsSetParticlesSaturationAndColours()
	{
		Scene();
		SaturationImageEffect sat = Child(MainCamera().gameObject, "Saturation").AddComponent<SaturationImageEffect>();
		GameObject smoke = new GameObject("Smoke");
		ParticleSystem ps = smoke.AddComponent<ParticleSystem>();
		AudioSource hiss = Child(smoke, "Hiss").AddComponent<AudioSource>();
		// A 60-second clip, so the hiss is still playing when the emission step is expected to
		// stop it.
		hiss.clip = AudioClip.Create("hiss", 44100 * 60, 1, 44100, false);
		hiss.Play();
		GameObject wall = new GameObject("Wall");
		MeshRenderer wallRenderer = wall.AddComponent<MeshRenderer>();
		wallRenderer.material = new Material(Shader.Find("Standard"));
		// Saturation starts at 1, so a value of 0 shows the shader change ran to its end.
		wallRenderer.material.SetFloat("_Sat", 1f);
		ChangeSaturationShader shader = wall.AddComponent<ChangeSaturationShader>();
		GameObject sign = new GameObject("Sign");
		MeshRenderer signRenderer = sign.AddComponent<MeshRenderer>();
		signRenderer.material = new Material(Shader.Find("Standard"));
		InvertableWithColor invertable = sign.AddComponent<InvertableWithColor>();
		// Index 1 is red, which the NewIndex step selects.
		invertable.colors = new Color[] { Color.white, Color.red };
		WELVANIX_Saturation_SetSettings settings = new WELVANIX_Saturation_SetSettings();
		// Reset fills every field with its defaults. The brightness of 0.7 asserted below comes
		// from that path, as only two fields are overridden.
		settings.Reset();
		settings.saturationDad = 0.25f;
		settings.rangeLight = 20f;

		// Seven steps: emission off with its audio, particle size, the saturation light, the
		// settings, a shader change at half speed, a new colour, and a colour index.
		PlayMakerFSM pm = Chain(
			new WELVANIX_Particle_Emission { gameObject = Target(smoke), targetEnableEmission = false, affectAudio = true },
			new WELVANIX_Particle_Size { gameObject = Target(smoke), particleSize = 2.5f },
			new WELVANIX_Saturation_Light { lightActive = true },
			settings,
			new WELVANIX_ChangeSaturationShader { changeSaturationShader = shader, newSaturation = 0f, newContrast = 1f, speed = 0.5f },
			new WELVANIX_InvertableNewColor { invertable = Target(sign), newColor = new FsmColor { Value = Color.blue } },
			new WELVANIX_InvertableNewIndex { invertable = Target(sign), newElement = 1 });
		// Forty-five frames give the half-speed shader change time to reach 0.
		PlayerLoop.Frames(45);

		AssertDone(pm, 7);
		Assert.False(ps.emission.enabled);
		Assert.False(hiss.isPlaying);
		Assert.Equal(2.5f, ps.startSize);
		Assert.True(sat.LightActive);
		Assert.Equal(0.25f, sat.saturationDad);
		Assert.Equal(20f, sat.rangeLight);
		Assert.Equal(0.7f, sat.brightnessDad);
		Assert.Equal(0f, wallRenderer.material.GetFloat("_Sat"));
		Assert.Equal(Color.blue, signRenderer.material.color);
		invertable.ToggleInversion();
		// The index step left the sign red, (1, 0, 0). Inverting gives (1 - 1, 1 - 0, 1 - 0) = (0,
		// 1, 1). The blue from NewColor would have inverted to (1, 1, 0).
		Assert.Equal(new Color(0f, 1f, 1f), signRenderer.material.color);
	}
}
