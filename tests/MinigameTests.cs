/*
 * Plays the level's minigames from start to result inside a simulated player loop. Each test
 * builds only the scene objects its minigame reads and wires a PlayMaker FSM whose states hold the
 * minigame's actions. It then advances frames with PlayerLoop, feeds input through SendMessage,
 * pointer events or Input, and asserts FSM states, object state and saved prefs. Small static
 * builders (Scene, Fsm, Crate, Player, March, ClippingCard, KeypadDoor, HintFsm, Child) share this
 * setup. Tests that open menus or save progress call Scene first, because Menu and Player take the
 * SceneController it returns.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneObjects;

// The minigames: each started as its level starts it, played as a player plays it, ending in its result.
public class MinigameTests : GameTest
{
	/// <summary>
	/// The level's scene name. It is the only build scene, the level ID, and part of the saved keys
	/// and tipped-crate entries the asserts expect, such as Level + "|Crate".
	/// </summary>
	const string Level = "10_0_ArmySportsTraining";

	// The level scene's hub objects: AppMaster and the SceneController with its level.
	static SceneController Scene()
	{
		// Level is the only scene listed, so the later SceneManager.LoadScene(Level) in the
		// grenade test has a scene to load.
		SceneManager.buildScenes = new string[] { Level };
		// Tests read AppMaster.Instance (settings, eSectionData, GrenadeTippingObjectNames), so
		// every test that uses them needs this object.
		new GameObject("AppMaster").AddComponent<AppMaster>();
		SceneController sc = new GameObject("SceneController").AddComponent<SceneController>();
		// Each call makes a fresh LevelData. Its levelNameID matches Level, and the asserts expect
		// that name inside saved keys and entries.
		sc.currentLevel = ScriptableObject.CreateInstance<LevelData>();
		sc.currentLevel.levelNameID = Level;
		sc.currentLevel.levelNumber = 1;
		return sc;
	}

	/// <summary>
	/// Builds a one-step FSM. The first state, "Run", holds the action and moves on doneEvent to an
	/// empty state of the same name. Each extra event gets the same kind of transition and target
	/// state. The tests expect Run to be where the FSM starts and stays until the action sends its
	/// event; ClippingCardPunchingAHoleOutOfOrderPunchesNothing asserts "Run" after a wrong drop.
	/// </summary>
	static PlayMakerFSM Fsm(string name, FsmStateAction action, string doneEvent, params string[] otherEvents)
	{
		PlayMakerFSM pm = new GameObject(name).AddComponent<PlayMakerFSM>();
		FsmState run = pm.Fsm.AddState("Run", action).AddTransition(doneEvent, doneEvent);
		// A transition points at its target by name, so a state named after the event must exist.
		pm.Fsm.AddState(doneEvent);
		foreach (string e in otherEvents) {
			run.AddTransition(e, e);
			pm.Fsm.AddState(e);
		}
		return pm;
	}

	// A crate of the level that the grenade's blast can reach: tagged Explodable, with its collider.
	static GrenadeTippingObject Crate(string name, Vector3 position)
	{
		// The crate starts standing at rotation zero. The blast later tips it to rotateTo.
		GrenadeTippingObject box = new GameObject(name).AddComponent<GrenadeTippingObject>();
		// The tag and the BoxCollider are what the comment above names as the blast's reach.
		// Crates loaded back in the grenade test have neither, because only loading is checked
		// there.
		box.gameObject.tag = "Explodable";
		box.gameObject.AddComponent<BoxCollider>();
		box.transform.position = position;
		// rotateTo is the tip angle that the asserts read back as localEulerAngles.x, within one
		// decimal.
		box.rotateTo = 80f;
		box.Ready = false;
		return box;
	}

	// A grenade landing beside two crates tips the one within its radius, which is recorded and saved.
	[Fact]
	public void GrenadeTippingTipsRecordsSavesAndLoadsTipped()
	{
		SceneController sc = Scene();
		Player(sc);
		Menu(sc);
		// The crates lie 3 and 9 units along z from the grenade at (20, 0, 0). The test expects
		// only the nearer one to fall inside the blast radius.
		GrenadeTippingObject box = Crate("Crate", new Vector3(20f, 0f, 3f)), far = Crate("Far Crate", new Vector3(20f, 0f, 9f));
		// active = true arms both crates. The FSM's done event is TIPPED, the same event box
		// sends, so reaching state TIPPED shows the crate sent its event.
		PlayMakerFSM pm = Fsm("Crate FSM", new WELVANIX_Tipping_Active { tippingObjects = new[] { box, far }, active = true }, "TIPPED");
		// Only box gets the FSM and event; far has none. The angle assert on far is therefore what
		// checks that it stayed up.
		box.fsm = pm;
		box.eventToSend = "TIPPED";
		GrenadeEffect grenade = new GameObject("Grenade").AddComponent<GrenadeEffect>();
		grenade.transform.position = new Vector3(20f, 0f, 0f);
		// One new object serves as both effect and smokeType.
		grenade.effect = grenade.smokeType = new GameObject("Smoke");
		// One frame lets the components start and the FSM enter Run before the collision arrives.
		PlayerLoop.Frame();

		// the grenade hits the ground as the physics engine reports it
		Collision hit = new Collision();
		// Collision gives no public way to set its collider, so reflection writes the non-public
		// field with a ground collider. If the field is not found, GetField returns null and
		// SetValue throws, so the test fails here.
		typeof(Collision).GetField("m_Collider", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(hit, new GameObject("Ground").AddComponent<BoxCollider>());
		// SendMessage calls the grenade's OnCollisionEnter directly with the built Collision, in
		// place of a real physics contact.
		grenade.SendMessage("OnCollisionEnter", hit);
		// 100 frames leave time for the tip animation to reach its angle.
		PlayerLoop.Frames(100);

		Assert.Equal("TIPPED", pm.Fsm.ActiveState.Name);
		Assert.Equal(80f, box.transform.localEulerAngles.x, 1);
		Assert.Equal(0f, far.transform.localEulerAngles.x, 1);
		// Saving writes the names recorded by tipped crates. The key below is then expected to
		// hold only box.
		AppProgressionManager.SaveGameProgress(false);
		// The expected entry joins the level name and the crate's GameObject name with "|". "Far
		// Crate" is absent because it never tipped.
		Assert.Equal(Level + "|Crate", FileBasedPrefs.GetString("0Profile_grenadeTippingObjectsTipped"));

		// The level loaded again: the crate stands up until the saved progress puts it down.
		SceneManager.LoadScene(Level);
		// One frame lets the scene load take effect before the hub objects are built again.
		PlayerLoop.Frame();
		Scene();
		// The same GameObject name "Crate" as the saved entry, which is what loading is expected
		// to match on.
		GrenadeTippingObject again = new GameObject("Crate").AddComponent<GrenadeTippingObject>();
		again.rotateTo = 80f;
		// The assert follows directly with no frames, so loading is expected to set the tipped
		// angle at once rather than animate it.
		AppProgressionManager.LoadPlayerAndSceneProgress(false);
		Assert.Equal(80f, again.transform.localEulerAngles.x, 1);
	}

	[Fact]
	public void KrydsTangDraggingTheTongsOntoTheTargetCrossFinishesTheAction()
	{
		// The orthographic GUI camera, 10 units back on z, is used only to turn world points into
		// Input.mousePosition values.
		Camera gui = new GameObject("GUI Camera").AddComponent<Camera>();
		gui.orthographic = true;
		gui.transform.position = new Vector3(0f, 0f, -10f);
		// Child sets world positions, so each position below is a world point whatever its parent.
		Minigame game = new GameObject("Minigame").AddComponent<Minigame>();
		game.background = Child(game.transform, "Background", Vector3.zero);
		game.background.AddComponent<MeshRenderer>();
		game.kryds = Child(game.transform, "Kryds", Vector3.zero);
		for (int i = 1; i <= 3; i++) {
			// For i = 1, 2, 3 the crosses sit at x -1.5, 0 and 1.5, all at y 2. The middle one,
			// Kryds02 at (0, 2), is where the drag ends.
			GameObject cross = Child(game.kryds.transform, "Kryds0" + i, new Vector3(i * 1.5f - 3f, 2f, 0f));
			cross.AddComponent<MeshRenderer>();
			cross.AddComponent<BoxCollider>();
			cross.AddComponent<MinigameKryds>();
		}
		game.tang = Child(game.transform, "Tang", new Vector3(0f, -3f, 0f));
		game.tang.AddComponent<MeshRenderer>();
		MinigameTang tang = game.tang.AddComponent<MinigameTang>();
		// The tangspids has the same x and y as the tongs but lies 1 unit nearer the camera.
		tang.tangspids = Child(game.tang.transform, "Tangspids", new Vector3(0f, -3f, -1f)).transform;
		// The game starts switched off. The test expects WELVANIX_MiniGame_Play to switch it on
		// (asserted after two frames) and off again when done.
		game.gameObject.SetActive(false);

		// storeProgressInVariable binds by name (UseVariable) to the FSM variable "checkpoint"
		// declared below.
		PlayMakerFSM pm = Fsm("Minigame FSM", new WELVANIX_MiniGame_Play {
			gameToPlay = game,
			storeProgressInVariable = new FsmInt { Name = "checkpoint", UseVariable = true },
			secondsToWaitWhenDone = 0.5f
		}, "FINISHED");
		// Progress goes in as 2. The assert at the end expects the finished game to store 3.
		pm.FsmVariables.IntVariables = new FsmInt[] { new FsmInt { Name = "checkpoint", Value = 2 } };
		// Two frames let the FSM enter Run and the action open the game.
		PlayerLoop.Frames(2);
		Assert.True(game.gameObject.activeSelf);

		// The player drags the tongs from where they lie onto the second cross, the target.
		Input.mousePosition = gui.WorldToScreenPoint(game.tang.transform.position);
		game.tang.SendMessage("OnMouseDown");
		Input.mousePosition = gui.WorldToScreenPoint(new Vector3(0f, 2f, 0f));
		// A single OnMouseDrag at the final pointer position is the whole drag here: down, one
		// move, up.
		game.tang.SendMessage("OnMouseDrag");
		game.tang.SendMessage("OnMouseUp");
		// 40 frames cover the 0.5 seconds in secondsToWaitWhenDone, which is 30 frames at the 60
		// frames per second the course timing in the next test implies.
		PlayerLoop.Frames(40);

		Assert.Equal("FINISHED", pm.Fsm.ActiveState.Name);
		Assert.False(game.gameObject.activeSelf);
		Assert.Equal(3, pm.FsmVariables.GetFsmInt("checkpoint").Value);
	}

	[Fact]
	public void OrienteeringPunchingTheNextPostOnTheClippingCardSavesPostsAndTime()
	{
		SceneController sc = Scene();
		MenuBar menu = Menu(sc);
		menu.mapView = new GameObject("UiView_Map").AddComponent<UiView_Map>();	// the open map that holds the card
		menu.quadrantScene = new GameObject("Quadrants").AddComponent<QuadrantScene>();
		ClippingGameData clipping = new GameObject("ClippingGame").AddComponent<ClippingGameData>();
		// Registering the clipping game in MiniGameProgression is what the asserted save key
		// "..._minigameClippingGame" comes from.
		sc.MiniGameProgression.Add(clipping);
		GameObject postGo = new GameObject("Post01");
		// The object stays inactive while the post and its FSM are built. The FSM therefore starts
		// only at SetActive(true), once every state and transition exists.
		postGo.SetActive(false);
		InteractiveObject_Post post = postGo.AddComponent<InteractiveObject_Post>();
		post.attentionTransform = Child(postGo.transform, "Attention", Vector3.zero).transform;
		post.useOutlines = false;
		// Index 1 belongs to hole 1, the first grid child, which is the hole this test punches.
		post.OrienteeringIndex = 1;
		clipping.OrienteeringPosts = new List<InteractiveObject_Post> { post };
		PlayMakerFSM pm = post.gameObject.AddComponent<PlayMakerFSM>();
		// Start runs WELVANIX_OrienteeringStart with the clipping data, which begins the clock the
		// time asserts read, and then moves to Post.
		pm.Fsm.AddState("Start", new WELVANIX_OrienteeringStart { ClippingData = clipping }).AddTransition("FINISHED", "Post");
		// Post only leaves on NEXT. The test expects post.ActivationAction() to send it, since the
		// FSM is asserted in Card afterwards.
		pm.Fsm.AddState("Post").AddTransition("NEXT", "Card");
		// Card opens the clipping-card game. It completes with PUNCHED after a 0.5 second wait.
		pm.Fsm.AddState("Card", new WELVANIX_MiniGameView_Start {
			gameTypeToPlay = WELVANIX_MiniGameView_Start.MiniGameType.CLIPPING_CARD,
			secondsToWaitWhenDone = 0.5f,
			completedEvent = "PUNCHED"
		}).AddTransition("PUNCHED", "Stop");
		// Stop runs WELVANIX_OrienteeringStop, which is expected to save the posts and the time,
		// and then finishes in Done.
		pm.Fsm.AddState("Stop", new WELVANIX_OrienteeringStop { ClippingData = clipping }).AddTransition("FINISHED", "Done");
		pm.Fsm.AddState("Done");
		postGo.SetActive(true);
		// 240 frames are 4 seconds at 60 frames per second, so the clock is in its fifth second
		// when the post is reached.
		PlayerLoop.Frames(4 * 60);	// into the fifth second on the course at the first post

		// The map is open with its clipping card (put in as UiView_Map.BuildMap does), and T reaches the post.
		UiView_ClippingCard card = Object.Instantiate(AppMaster.Instance.settings.uiClippingCard).GetComponent<UiView_ClippingCard>();
		// BuildView(true) builds the card's grid of holes before the card is put on the map view
		// where the game looks for it.
		card.BuildView(true);
		menu.mapView.clippingCardView = card;
		PlayerLoop.Frame();
		post.ActivationAction();
		Assert.Equal("Card", pm.Fsm.ActiveState.Name);
		// One frame lets the Card state's game take hold of the open card before the drag.
		PlayerLoop.Frame();

		// The player drags the hole puncher onto hole 1 and lets go.
		ClippingCardItem first = card.grid.transform.GetChild(0).GetComponent<ClippingCardItem>();
		// The events come in a real drag's order: begin, drag, enter the first hole, end. The same
		// PointerEventData is reused for all four.
		PointerEventData drag = new PointerEventData(EventSystem.current) { dragging = true, position = new Vector2(400f, 300f) };
		card.holePunch.OnBeginDrag(drag);
		card.holePunch.OnDrag(drag);
		first.OnPointerEnter(drag);
		card.holePunch.OnEndDrag(drag);
		// 60 frames cover the 0.5 second wait and the Stop state.
		PlayerLoop.Frames(60);

		Assert.Equal("Done", pm.Fsm.ActiveState.Name);
		Assert.Equal(1, menu.quadrantScene.PostsFound);
		Assert.True(first.punchedImage.gameObject.activeSelf);
		// The expected value pairs PostsFound (1) with the 5 seconds that is also asserted as the
		// completion time.
		Assert.Equal("1,5", FileBasedPrefs.GetString("0Profile_" + Level + "_minigameClippingGame"));
		// 240 frames before the post plus the few frames after it put the stop inside the fifth
		// second. The test expects the time stored as 5.
		Assert.Equal(5f, FileBasedPrefs.GetFloat("0Profile_orienteeringCompletionTime"));
	}

	[Fact]
	public void EnterCodeWrongCodeSendsWrongEventKeepsPartInputAndRightCodeCompletes()
	{
		// Menu builds the MenuBar on the level hubs; the keypad view opened below is read from its
		// enterCodeView.
		MenuBar menu = Menu(Scene());
		PlayMakerFSM pm = new GameObject("Door FSM").AddComponent<PlayMakerFSM>();
		// Open shows the keypad from the Resources prefab with enterCodeOpenMatrix off, then moves
		// on to Code.
		pm.Fsm.AddState("Open", new WELVANIX_Ui_OpenMenu {
			openMenu = WELVANIX_Ui_OpenMenu.MenuTypes.ENTERCODE,
			enterCodePrefab = Resources.Load<GameObject>("UiView_EnterCode"),
			enterCodeOpenMatrix = false
		}).AddTransition("FINISHED", "Code");
		// Code runs the keypad game. A wrong check leads to Wrong and the right code leads to
		// Opened.
		pm.Fsm.AddState("Code", new WELVANIX_MiniGameView_Start {
			gameTypeToPlay = WELVANIX_MiniGameView_Start.MiniGameType.ENTERCODE,
			secondsToWaitWhenDone = 0.5f,
			completedEvent = "OPENED",
			wrongEvent = "WRONG"
		}).AddTransition("WRONG", "Wrong").AddTransition("OPENED", "Opened");
		// RETRY sends the door back to Open, which opens a fresh keypad.
		pm.Fsm.AddState("Wrong").AddTransition("RETRY", "Open");
		pm.Fsm.AddState("Opened");
		PlayMakerFSM hints = new GameObject("Hint FSM").AddComponent<PlayMakerFSM>();
		// The hint FSM runs alongside the door at the same check. On a failed check it stores the
		// active character index and then compares the entered length with 3.
		hints.Fsm.AddState("Check", new WELVANIX_CheckCodeOnCompleteTest {
			trueEvent = FsmEvent.GetFsmEvent("RIGHT"), falseEvent = FsmEvent.GetFsmEvent("NOT YET"), ignoreEmpty = true
		}).AddTransition("NOT YET", "Index").AddTransition("RIGHT", "Right");
		hints.Fsm.AddState("Index", new WELVANIX_CheckActiveCodeChar { intVariable = new FsmInt { Name = "index", UseVariable = true } })
			.AddTransition("FINISHED", "Length");
		hints.Fsm.AddState("Length", new WELVANIX_CheckEnteredLength {
			lengthToCheck = 3, trueEvent = FsmEvent.GetFsmEvent("LONG"), falseEvent = FsmEvent.GetFsmEvent("SHORT")
		}).AddTransition("LONG", "Long").AddTransition("SHORT", "Short");
		hints.Fsm.AddState("Right");
		hints.Fsm.AddState("Long");
		hints.Fsm.AddState("Short");
		// The variable must exist under the name "index" for the UseVariable binding in the Index
		// state to find it.
		hints.FsmVariables.IntVariables = new FsmInt[] { new FsmInt { Name = "index" } };
		// Two frames let the door open the keypad and start its game.
		PlayerLoop.Frames(2);
		UiView_EnterCode code = menu.enterCodeView;
		// One dash for each of the four empty places.
		Assert.Equal("----", code.showCodeText.text);

		foreach (string key in new[] { "1", "2", "9", "9" })
			code.AddToCode(key);
		// 1299 is a full but wrong code, so the door goes to Wrong and the hint FSM takes NOT YET.
		code.CheckCode();
		Assert.Equal("Wrong", pm.Fsm.ActiveState.Name);
		// Four keys typed is more than lengthToCheck 3, so Length takes LONG.
		Assert.Equal("Long", hints.Fsm.ActiveState.Name);
		// Index 4 is the place after the four keys typed.
		Assert.Equal(4, hints.FsmVariables.GetFsmInt("index").Value);

		// Two keys deleted, the keypad closed and opened again: the part typed is still there.
		code.RemoveFromCode();
		code.RemoveFromCode();
		menu.CloseEnterCode();
		// 60 frames let the closed view be destroyed. code == null uses Unity's overloaded
		// equality, which is true for a destroyed object.
		PlayerLoop.Frames(60);
		Assert.True(code == null);
		pm.SendEvent("RETRY");
		PlayerLoop.Frame();
		// The reopened keypad is a new view, so the reference is fetched again.
		code = menu.enterCodeView;
		// The two keys left before closing ("12") are expected to carry over into the new view.
		Assert.Equal("12--", code.showCodeText.text);
		code.AddToCode("3");
		code.AddToCode("4");
		code.CheckCode();
		// 40 frames cover the 0.5 second wait before OPENED.
		PlayerLoop.Frames(40);
		Assert.Equal("Opened", pm.Fsm.ActiveState.Name);
	}

	[Fact]
	public void JudoTracingTheSplineCompletesTheChallengeAndLeavingItLetsTheOpponentWin()
	{
		ChallengeUtilityManager utility = new GameObject("Challenges").AddComponent<ChallengeUtilityManager>();
		utility.audioSource = utility.gameObject.AddComponent<AudioSource>();
		utility.failTweenTime = 1f;
		// Two Standard materials fill challengeInnerMaterials.
		utility.challengeInnerMaterials = new Material[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
		Challenge challenge = JudoChallenge(utility.transform);
		JudoMatchSettings match = new GameObject("Match").AddComponent<JudoMatchSettings>();
		// Both groups reuse the single challenge. Two groups are what the tHitsNeeded assert of 2
		// matches.
		match.challengeGroups.Add(new ChallengeGroup { challenges = new List<Challenge> { challenge } });
		// Only the second group builds the opponent's reversed spline, which takes 1 second
		// (opponentSplineTime). This is the race round two loses.
		match.challengeGroups.Add(new ChallengeGroup { challenges = new List<Challenge> { challenge }, makeReverseOpponentSpline = true, opponentSplineTime = 1f });
		// The match settings stay inactive while the match action runs.
		match.gameObject.SetActive(false);
		GameObject judoGo = new GameObject("Judo");
		JudoManager judo = judoGo.AddComponent<JudoManager>();
		PlayMakerFSM pm = judoGo.AddComponent<PlayMakerFSM>();
		// Both ints must exist by name for the match action to write the hits needed.
		pm.FsmVariables.IntVariables = new FsmInt[] { new FsmInt { Name = "tHitsNeeded" }, new FsmInt { Name = "opponentHitsNeeded" } };
		// JudoPlaymaker points back at the judo object that holds this FSM.
		pm.Fsm.AddState("Match", new WELVANIX_JudoMatch { JudoPlaymaker = judoGo, Match = match }).AddTransition("FINISHED", "Fight");
		pm.Fsm.AddState("Fight").AddTransition("challengeComplete", "Hit").AddTransition("challengeFailed", "Miss");
		pm.Fsm.AddState("Hit").AddTransition("NEXT", "Fight");
		pm.Fsm.AddState("Miss");
		// One frame runs the Match state, which the asserts expect to link the settings to
		// JudoManager.
		PlayerLoop.Frame();
		Assert.Equal(2, pm.FsmVariables.GetFsmInt("tHitsNeeded").Value);
		Assert.Same(match, judo.judoMatchSettings);

		// Round one (the judo FSM's method calls): the finger lands on the start of the path and follows it to its end.
		judo.SetupMatch();
		judo.ShowNextChallenge();
		PlayerLoop.Frame();
		Collider finger = new GameObject("Finger").AddComponent<SphereCollider>();
		finger.transform.position = new Vector3(-4f, 0f, 0f);
		GameObject listener = challenge.transform.Find("Listener").gameObject;
		// The trigger is entered at x -4, the first control point and start of the path.
		listener.SendMessage("OnTriggerEnter", finger);
		// 33 positions from -4 to 4 in steps of 0.25, one frame each. The step is exact in binary,
		// so x reaches exactly 4, the end of the path.
		for (float x = -4f; x <= 4f; x += 0.25f) {
			finger.transform.position = new Vector3(x, 0f, 0f);
			PlayerLoop.Frame();
		}
		// 20 frames let the completed challenge send challengeComplete.
		PlayerLoop.Frames(20);
		Assert.Equal("Hit", pm.Fsm.ActiveState.Name);

		// Round two: the finger slips off the path halfway; the opponent's mirrored path fills first.
		pm.SendEvent("NEXT");
		judo.ShowNextChallenge();
		PlayerLoop.Frame();
		finger.transform.position = new Vector3(-4f, 0f, 0f);
		listener.SendMessage("OnTriggerEnter", finger);
		// 17 positions from -4 to 0, the middle control point. At 0 the finger is halfway along
		// the path, which is why progress is expected above 0.4.
		for (float x = -4f; x <= 0f; x += 0.25f) {
			finger.transform.position = new Vector3(x, 0f, 0f);
			PlayerLoop.Frame();
		}
		Assert.True(challenge.progress > 0.4f);
		// Leaving the trigger stops the player's fill.
		listener.SendMessage("OnTriggerExit", finger);
		// 70 frames exceed the 60 frames of the 1 second opponent spline, so the opponent finishes
		// first and challengeFailed arrives.
		PlayerLoop.Frames(70);
		Assert.Equal("Miss", pm.Fsm.ActiveState.Name);
		// The player's progress is expected to fall back near zero after the loss.
		Assert.True(challenge.progress < 0.1f);
	}

	// A challenge of the judo scene: a straight path along x from -4 to 4, its meshes and its touch listener.
	static Challenge JudoChallenge(Transform parent)
	{
		// The challenge is built inactive, and nothing here activates it; the judo manager shows
		// it through ShowNextChallenge.
		GameObject go = new GameObject("Challenge");
		go.SetActive(false);
		go.transform.SetParent(parent, false);
		Transform spline = Child(go.transform, "Spline", Vector3.zero).transform;
		spline.gameObject.AddComponent<CurvySpline>();
		// Control points at x -4, 0 and 4 make a straight path 8 units long.
		for (int i = 0; i < 3; i++)
			Child(spline, "CP" + i, new Vector3(i * 4f - 4f, 0f, 0f));
		Child(go.transform, "Mesh", Vector3.zero).AddComponent<SplinePathMeshBuilder>();
		GameObject fill = Child(go.transform, "FillMesh", Vector3.zero);
		// Only the fill mesh builder is given the spline; the other two builders are left without
		// one.
		fill.AddComponent<SplinePathMeshBuilder>().Spline = spline.GetComponent<CurvySpline>();
		fill.AddComponent<MeshRenderer>();
		fill.AddComponent<FillGradually>();
		GameObject listener = Child(go.transform, "Listener", Vector3.zero);
		listener.AddComponent<SplinePathMeshBuilder>();
		listener.AddComponent<ChallengeListener>();
		Challenge challenge = go.AddComponent<Challenge>();
		// startTolerance 0.1 and endTolerance 0.9 are set on the challenge. Round one's trace
		// reaches the very end, and round two stops near half way.
		challenge.startTolerance = 0.1f;
		challenge.endTolerance = 0.9f;
		return challenge;
	}

	[Fact]
	public void ObstacleCourseKeepsTheBestTime()
	{
		Scene();
		// The action reads the time through the FSM variable "courseTime", bound by name.
		FsmFloat time = new FsmFloat { Name = "courseTime", UseVariable = true };
		PlayMakerFSM pm = Fsm("Obstacle Course FSM", new WELVANIX_SaveObstacleCourseTime { time = time }, "FINISHED");
		// The global transition re-enters Run, which runs the save action again with the current
		// time.
		pm.Fsm.AddGlobalTransition("RUN DONE", "Run");
		// 42.5 is the first run's time. The first frame saves it because nothing is stored yet.
		pm.FsmVariables.FloatVariables = new FsmFloat[] { new FsmFloat { Name = "courseTime", Value = 42.5f } };
		PlayerLoop.Frame();
		Assert.Equal(42.5f, FileBasedPrefs.GetFloat("0Profile_obstacleCourseTime"));

		foreach (float run in new[] { 50f, 38f }) {
			pm.FsmVariables.GetFsmFloat("courseTime").Value = run;
			// The asserts follow with no frames between, so each SendEvent is expected to run the
			// save at once. 50 is slower than 42.5 and 38 is faster.
			pm.SendEvent("RUN DONE");
		}
		Assert.Equal("FINISHED", pm.Fsm.ActiveState.Name);
		// The kept time is 38, the lowest of 42.5, 50 and 38.
		Assert.Equal(38f, AppProgressionManager.GetObstacleCourseTime());
	}

	[Fact]
	public void RadioTurningTheWheelToTheTargetChannelLightsTheLampAndSendsItsEvent()
	{
		MenuBar menu = Menu(Scene());
		// The radio comes from the collectable "Collectable_Radio" in the section data; its prefab
		// is instantiated below.
		Collectable radioItem = AppMaster.Instance.eSectionData.GetCollectable("Collectable_Radio");
		// The open collectable view holds its radio, put in and built as UiView_Collectable.BuildCollectable does.
		UiView_Collectable view = new GameObject("UiView_Collectable").AddComponent<UiView_Collectable>();
		menu.collectableView = view;
		view.uiRadio = Object.Instantiate(radioItem.radio).GetComponent<Ui_Radio>();
		// BuildRadio(true) readies the wheel and the frequency text that the first assert reads.
		view.uiRadio.BuildRadio(true);
		Ui_Radio radio = view.uiRadio;
		// The radio's own FSM gets Listen and Tuned states; TUNED is the event the assert expects
		// it to receive.
		radio.fsm.Fsm.AddState("Listen").AddTransition("TUNED", "Tuned");
		radio.fsm.Fsm.AddState("Tuned");
		PlayMakerFSM pm = new GameObject("Radio FSM").AddComponent<PlayMakerFSM>();
		// Hook runs WELVANIX_Ui_RadioRotated and then waits in Wait for the ROTATED event it
		// registers.
		pm.Fsm.AddState("Hook", new WELVANIX_Ui_RadioRotated { eventToSend = "ROTATED" }).AddTransition("FINISHED", "Wait");
		pm.Fsm.AddState("Wait").AddTransition("ROTATED", "Rotated");
		pm.Fsm.AddState("Rotated");
		// Two frames let both FSMs enter their first states before the start frequency is checked.
		PlayerLoop.Frames(2);
		Assert.Equal("20.0 MHz", radio.freqText.text);

		// The player turns the wheel 70 degrees, in steps of 10, down to 13 MHz.
		PointerEventData drag = new PointerEventData(EventSystem.current);
		// Eight points on a circle of radius 100, 10 degrees apart. Step 0 is (-100, 0) and step
		// 7, at 70 degrees, is about (-34.2, -94.0). Step 0 begins the drag and the rest move it.
		for (int step = 0; step <= 7; step++) {
			float angle = step * 10f * Mathf.Deg2Rad;
			drag.position = new Vector2(-100f * Mathf.Cos(angle), -100f * Mathf.Sin(angle));
			if (step == 0)
				radio.radioWheel.OnBeginDrag(drag);
			else
				radio.radioWheel.OnDrag(drag);
			// One frame per step lets the wheel turn and the text update.
			PlayerLoop.Frame();
		}
		radio.radioWheel.OnEndDrag(drag);

		// 20.0 MHz down to 13.0 MHz is 7 MHz over the 70 degrees turned.
		Assert.Equal("13.0 MHz", radio.freqText.text);
		Assert.True(radio.correctLight.activeSelf);
		Assert.Equal("Tuned", radio.fsm.Fsm.ActiveState.Name);
		Assert.Equal("Rotated", pm.Fsm.ActiveState.Name);
	}

	[Fact]
	public void ViewfinderShowsSnapsWithShutterFlashAndSoundAndHides()
	{
		SceneController sc = Scene();
		Menu(sc);
		sc.uiOverlay = Ui<Overlay>("Overlay");
		// The overlay is given the viewfinder prefab from Resources; the VIEWFINDER overlay shown
		// below is instantiated from it.
		sc.uiOverlay.ViewFinder = Resources.Load<GameObject>("UiView_Viewfinder");
		PlayMakerFSM pm = new GameObject("Camera FSM").AddComponent<PlayMakerFSM>();
		// Show opens the viewfinder. SNAP, FINISHED, DONE and FINISHED then lead through Snap,
		// Framed, Hide and Hidden.
		pm.Fsm.AddState("Show", new WELVANIX_Ui_Show_Overlay { type = Overlay.Overlay_Type.VIEWFINDER }).AddTransition("FINISHED", "Aim");
		pm.Fsm.AddState("Aim").AddTransition("SNAP", "Snap");
		pm.Fsm.AddState("Snap", new WELVANIX_Ui_Overlay_Snap()).AddTransition("FINISHED", "Framed");
		pm.Fsm.AddState("Framed").AddTransition("DONE", "Hide");
		pm.Fsm.AddState("Hide", new WELVANIX_Ui_Hide_Overlay()).AddTransition("FINISHED", "Hidden");
		pm.Fsm.AddState("Hidden");
		PlayerLoop.Frames(2);
		UiView_Viewfinder view = sc.uiOverlay.GetComponentInChildren<UiView_Viewfinder>();
		// The shutter starts fully transparent.
		Assert.Equal(0f, view.Shutter.canvasRenderer.GetAlpha());

		pm.SendEvent("SNAP");
		// The state is checked with no frame run, so Snap is expected to finish as soon as the
		// event arrives.
		Assert.Equal("Framed", pm.Fsm.ActiveState.Name);
		// Some AudioSource in the scene must be playing the view's ShutterSound.
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip == view.ShutterSound && a.isPlaying);
		float brightest = 0f;
		// The brightest alpha seen over 30 frames must pass 0.9, and the flash must be fully gone
		// by the last of them.
		for (int i = 0; i < 30; i++) {
			PlayerLoop.Frame();
			brightest = Mathf.Max(brightest, view.Shutter.canvasRenderer.GetAlpha());
		}
		Assert.True(brightest > 0.9f);
		Assert.Equal(0f, view.Shutter.canvasRenderer.GetAlpha());

		pm.SendEvent("DONE");
		PlayerLoop.Frame();
		Assert.Equal("Hidden", pm.Fsm.ActiveState.Name);
		// The hidden view is destroyed, which Unity's overloaded == reports as null.
		Assert.True(view == null);
	}

	[Fact]
	public void AirFilterShowsItsQuadrantAndSpeaksItsLetterAndNumberInEachLanguage()
	{
		SceneController sc = Scene();
		Menu(sc);
		QuadrantScene quadrants = new GameObject("Quadrants").AddComponent<QuadrantScene>();
		GameObject trigger = new GameObject("QuadrantTrigger");
		trigger.AddComponent<BoxCollider>();
		trigger.AddComponent<MeshRenderer>();
		QuadrantSceneTrigger triggerTemplate = trigger.AddComponent<QuadrantSceneTrigger>();
		triggerTemplate.mat1 = new Material(Shader.Find("Standard"));
		triggerTemplate.mat2 = new Material(Shader.Find("Standard"));
		// The trigger object is the template CreateQuadrants copies for each square.
		quadrants.quadrantTriggerObject = trigger;
		quadrants.xQuadrants = 4;
		quadrants.yQuadrants = 2;
		quadrants.CreateQuadrants();	// the editor's part: rows A and B of squares 1-4
		// The template is switched off once its copies exist.
		trigger.SetActive(false);
		GameObject filterGo = new GameObject("AirFilter");
		filterGo.transform.position = new Vector3(70f, 1f, 10f);	// in the square B 4
		AirFilter filter = filterGo.AddComponent<AirFilter>();
		filter.aSource = filterGo.AddComponent<AudioSource>();
		// A single label is given to the filter; its text is expected to become the square's name.
		filter.texts = new TextMesh[] { Child(filterGo.transform, "Label", Vector3.zero).AddComponent<TextMesh>() };
		// Two frames let the filter find its square and start speaking.
		PlayerLoop.Frames(2);

		Assert.Equal("B4", filter.texts[0].text);
		List<string> spoken = new List<string>();
		// 360 frames are 6 seconds. A clip name is recorded only when it differs from the last one
		// recorded, so one clip playing across many frames counts once.
		for (int i = 0; i < 60 * 6; i++) {
			if (filter.aSource.isPlaying && (spoken.Count == 0 || spoken[spoken.Count - 1] != filter.aSource.clip.name))
				spoken.Add(filter.aSource.clip.name);
			PlayerLoop.Frame();
		}
		// Letter then number for one language, the same for the second, then the first language
		// again, as the cycle repeats.
		Assert.Equal(new[] { "AirFilter_DK_B", "AirFilter_DK_4", "AirFilter_EN_B", "AirFilter_EN_4", "AirFilter_DK_B" }, spoken.GetRange(0, 5));
	}

	[Fact]
	public void PaperPlaneTakesOffFollowsTReleasesMoonRocketsCruisesAndLands()
	{
		SceneController sc = Scene();
		TController tc = Player(sc);
		PlayMakerFSM pm = new GameObject("Moon FSM").AddComponent<PlayMakerFSM>();
		// Take off runs WELVANIX_AirplaneMode_Enter with a start speed of 20 along z.
		pm.Fsm.AddState("Take off", new WELVANIX_AirplaneMode_Enter { startSpeed = new FsmVector3 { Value = new Vector3(0f, 0f, 20f) } }).AddTransition("FINISHED", "Fly");
		pm.Fsm.AddState("Fly").AddTransition("CRUISE", "Cruise");
		pm.Fsm.AddState("Cruise", new WELVANIX_AirplaneMode_Cruise()).AddTransition("FINISHED", "Cruising");
		pm.Fsm.AddState("Cruising").AddTransition("LAND", "Land");
		pm.Fsm.AddState("Land", new WELVANIX_AirplaneMode_Exit()).AddTransition("FINISHED", "Landed");
		pm.Fsm.AddState("Landed");
		Moon_RocketTrigger trigger = new GameObject("RocketTrigger").AddComponent<Moon_RocketTrigger>();
		// Two frames let the take-off action put T in its plane state.
		PlayerLoop.Frames(2);

		Assert.Equal(TStateType.PLANE_FLY, tc.TState);
		GameObject plane = tc.TAirPlane;
		Transform rocket1 = plane.transform.Find("Rocket1"), rocket2 = plane.transform.Find("Rocket2");
		Assert.True(plane.activeSelf);
		Assert.True(rocket1.Find("Trail").gameObject.activeSelf);
		Assert.False(rocket2.Find("Trail").gameObject.activeSelf);
		// T is moved, and the plane is expected to follow to the same position after one frame.
		tc.transform.position = new Vector3(5f, 40f, 12f);
		PlayerLoop.Frame();
		Assert.Equal(tc.transform.position, plane.transform.position);

		// T flies the plane through the rocket trigger: the first rocket fires and leaves, the next one waits.
		trigger.SendMessage("OnTriggerEnter", tc.standingTouchCollider);
		PlayerLoop.Frames(40);
		Assert.True(rocket1.Find("Fire").gameObject.activeSelf);
		// A null parent means the fired rocket has left the plane.
		Assert.Null(rocket1.parent);
		Assert.True(rocket2.Find("Trail").gameObject.activeSelf);

		// The second trigger fires the last rocket; the plane still cruises and lands after it.
		new GameObject("RocketTrigger2").AddComponent<Moon_RocketTrigger>().SendMessage("OnTriggerEnter", tc.standingTouchCollider);
		PlayerLoop.Frames(40);
		Assert.True(rocket2.Find("Fire").gameObject.activeSelf);

		pm.SendEvent("CRUISE");
		// SendEvent enters Cruise at once, so the state is checked with no frame.
		Assert.Equal(TStateType.PLANE_CRUISE, tc.TState);
		pm.SendEvent("LAND");
		PlayerLoop.Frame();
		Assert.Equal("Landed", pm.Fsm.ActiveState.Name);
		// After landing T is expected in FLYING and the plane model switched off.
		Assert.Equal(TStateType.FLYING, tc.TState);
		Assert.False(plane.activeSelf);
	}

	// T with its camera rig, and the control modes the plane and march states read, with the moon plane model.
	static TController Player(SceneController sc)
	{
		// The qualified call reaches the static SceneObjects.Player, which this class's own Player
		// would otherwise hide.
		TController tc = SceneObjects.Player(sc);
		CamControlParentedSettings camSettings = sc.camControl.camSettings;
		// The normal mode and the airplane mode share T's settings and the camera rig's settings.
		tc.TNormal = new TController.TControlMode { controllerSettings = tc.tSettings, cameraSettings = camSettings };
		// The airplane mode's model is the "TAirplane_Moon" prefab; the plane test reads it back
		// through tc.TAirPlane.
		tc.TAsAirplaneMode = new TController.TControlMode { altModelPrefab = Resources.Load<GameObject>("TAirplane_Moon"), controllerSettings = tc.tSettings, cameraSettings = camSettings };
		// The other modes are empty objects so code reading them finds no null.
		tc.TAsAirplaneModeFast = new TController.TControlMode();
		tc.TMarchingMode = new TController.TControlMode();
		tc.TMarchingLeadMode = new TController.TControlMode();
		return tc;
	}

	[Fact]
	public void MarchTLeadsTheGroupStepByStepToTheEndAndTheMarchCompletes()
	{
		SceneController sc = Scene();
		Menu(sc);
		TController tc = Player(sc);
		MarchMove march = March(out Transform[] path);
		PlayMakerFSM pm = new GameObject("March FSM").AddComponent<PlayMakerFSM>();
		// eventName "MARCHED" is sent to playmakerObject (this FSM) when the lead march completes,
		// moving it from Marching to Done.
		pm.Fsm.AddState("Start", new WELVANIX_March_LeadGameStart { MarchGame = march, Path = path, playmakerObject = pm, eventName = "MARCHED" })
			.AddTransition("FINISHED", "Marching");
		pm.Fsm.AddState("Marching").AddTransition("MARCHED", "Done");
		pm.Fsm.AddState("Done");
		// The lead trigger starts MARCH_LEAD rather than the follow round.
		MarchTrigger trigger = Child(march.transform, "LeadTrigger", Vector3.zero).AddComponent<MarchTrigger>();
		trigger.MarchMove = march;
		trigger.StateToStart = MarchGameInput.MARCH_STATE.MARCH_LEAD;
		// Three frames let the march start and wait for T. EnterStandingState(false) then puts T
		// in its standing state, and the march waits in WAITING_LEAD.
		PlayerLoop.Frames(3);
		tc.EnterStandingState(false);
		Assert.Equal(MarchGameInput.MARCH_STATE.WAITING_LEAD, march.MarchInput.CurrentState);

		// T stops in the lead trigger and walks to Mom's place at the head of the group.
		trigger.SendMessage("OnTriggerStay", tc.rollingTouchCollider);
		// Up to 600 frames (10 seconds) for T to walk to the head of the group.
		for (int i = 0; i < 600 && march.MarchInput.CurrentState != MarchGameInput.MARCH_STATE.MARCH_LEAD; i++)
			PlayerLoop.Frame();
		Assert.Equal(MarchGameInput.MARCH_STATE.MARCH_LEAD, march.MarchInput.CurrentState);
		Assert.Equal("Lead", march.fSM.Fsm.ActiveState.Name);

		// Left, right, left... each press takes one step towards the last waypoint.
		for (int press = 0; press < 12 && pm.Fsm.ActiveState.Name != "Done"; press++) {
			KeyCode key = press % 2 == 0 ? KeyCode.LeftArrow : KeyCode.RightArrow;
			Input.SetKey(key, true);
			PlayerLoop.Frame();
			Input.SetKey(key, false);
			PlayerLoop.Frames(40);
		}
		Assert.Equal("Done", pm.Fsm.ActiveState.Name);
		Assert.Equal(MarchGameInput.MARCH_STATE.COMPLETED, march.MarchInput.CurrentState);
		// The group is expected to end within 2 units of the second waypoint at z 12.
		Assert.True(Vector3.Distance(path[1].position, march.marchGroup.transform.position) < 2f);
	}

	[Fact]
	public void MarchFollowingWithoutKeepingTheBeatFailsAfterThreeMistakes()
	{
		SceneController sc = Scene();
		Menu(sc);
		TController tc = Player(sc);
		MarchMove march = March(out Transform[] path);
		// The follow round's start action runs in the helper's Run state.
		PlayMakerFSM pm = Fsm("March FSM", new WELVANIX_March_GameStart { MarchGame = march, Path = path }, "FINISHED");
		MarchTrigger trigger = Child(march.transform, "FollowTrigger", Vector3.zero).AddComponent<MarchTrigger>();
		trigger.MarchMove = march;
		PlayerLoop.Frames(3);
		tc.EnterStandingState(false);
		// T standing at the start puts the march in WAITING_FOLLOW.
		Assert.Equal(MarchGameInput.MARCH_STATE.WAITING_FOLLOW, march.MarchInput.CurrentState);

		// T stops behind the group, the count-in runs, and the player never presses a key.
		trigger.SendMessage("OnTriggerStay", tc.rollingTouchCollider);
		// Up to 1200 frames (20 seconds) for the count-in and the missed beats to reach Fail.
		for (int i = 0; i < 60 * 20 && march.fSM.Fsm.ActiveState.Name != "Fail"; i++)
			PlayerLoop.Frame();
		Assert.Equal("Fail", march.fSM.Fsm.ActiveState.Name);
		// After the fail, up to 600 more frames for the march to wait for T again.
		for (int i = 0; i < 60 * 10 && march.MarchInput.CurrentState != MarchGameInput.MARCH_STATE.WAITING_FOLLOW; i++)
			PlayerLoop.Frame();
		Assert.Equal(MarchGameInput.MARCH_STATE.WAITING_FOLLOW, march.MarchInput.CurrentState);
		Assert.Equal(TStateType.STANDING, tc.TState);
	}

	// The march of the level: the group with T's and Mom's places, the highlights, T's animations, its FSM and a path of two waypoints.
	static MarchMove March(out Transform[] path)
	{
		GameObject go = new GameObject("March");
		// The object stays inactive while every field is set. MarchMove therefore does not run
		// until SetActive(true) at the end.
		go.SetActive(false);
		MarchMove march = go.AddComponent<MarchMove>();
		march.marchGroup = Child(go.transform, "Group", Vector3.zero);
		// T's place is 1 unit behind the group's centre along z and the lead place 1 unit ahead.
		march.TsPlace = Child(march.marchGroup.transform, "TsPlace", new Vector3(0f, 0f, -1f)).transform;
		march.MomsPlace = Child(march.marchGroup.transform, "MomsPlace", new Vector3(0f, 0f, 1f)).transform;
		// An empty array, so the group has no other marchers.
		march.MarcherPlaces = new Transform[0];
		// The Highlight objects sit under a Back and a Front object.
		march.BackTriggerHighlight = Child(Child(go.transform, "Back", Vector3.zero).transform, "Highlight", Vector3.zero);
		march.FrontTriggerHighlight = Child(Child(go.transform, "Front", Vector3.zero).transform, "Highlight", Vector3.zero);
		march.tMarchAnimation = Animation("T_March");
		march.tIdleAnimation = Animation("T_Idle");
		march.tMistakeAnimation = new[] { Animation("T_Mistake") };
		march.tFailAnimation = new[] { Animation("T_Fail") };
		march.LotteMarchAnimation = Animation("Lotte_March");
		march.LotteIdleAnimation = Animation("Lotte_Idle");
		march.LottePauseAnimation = Animation("Lotte_Pause");
		march.MarchInputPrefab = Resources.Load<GameObject>("MarchGameInput");
		march.marchAudioSource = go.AddComponent<AudioSource>();
		march.musicAudioSource = Child(go.transform, "Music", Vector3.zero).AddComponent<AudioSource>();
		march.fSM = go.AddComponent<PlayMakerFSM>();
		// Each state has a global transition named after it, so sending "Fail" or "Lead" jumps
		// there from any state.
		foreach (string state in new[] { "Wait", "Begin", "Lead", "Fail" }) {
			march.fSM.Fsm.AddState(state);
			march.fSM.Fsm.AddGlobalTransition(state, state);
		}
		// Unparented waypoints at z 6 and z 12.
		path = new[] { Child(null, "Waypoint1", new Vector3(0f, 0f, 6f)).transform, Child(null, "Waypoint2", new Vector3(0f, 0f, 12f)).transform };
		march.path.AddRange(path);
		go.SetActive(true);
		return march;
	}

	/// <summary>
	/// The asset and its clip share the given name.
	/// </summary>
	static WELVANIXAnimation Animation(string name)
	{
		WELVANIXAnimation animation = ScriptableObject.CreateInstance<WELVANIXAnimation>();
		animation.name = name;
		animation.anim = new AnimationClip { name = name };
		return animation;
	}

	// A crate switched off ignores the blast; a reset stands it up at once without its event and arms it again.
	[Fact]
	public void GrenadeTippingAResetCrateStandsUpWithoutItsEventAndTipsAgain()
	{
		Scene();
		GrenadeTippingObject box = new GameObject("Crate").AddComponent<GrenadeTippingObject>();
		box.rotateTo = 80f;
		box.eventToSend = "TIPPED";
		// active = false leaves the crate unarmed, so the first Tipping call below has no effect.
		PlayMakerFSM pm = Fsm("Crate FSM", new WELVANIX_Tipping_Active { tippingObjects = new[] { box }, active = false }, "FINISHED");
		// RESET reaches Reset from any state.
		pm.Fsm.AddGlobalTransition("RESET", "Reset");
		// animate = false makes the reset immediate. FINISHED then leads to Standing, which waits
		// for the crate's TIPPED.
		pm.Fsm.AddState("Reset", new WELVANIX_Tipping_Reset { tippingObjects = new[] { box }, animate = false }).AddTransition("FINISHED", "Standing");
		pm.Fsm.AddState("Standing").AddTransition("TIPPED", "Tipped");
		pm.Fsm.AddState("Tipped");
		box.fsm = pm;
		// One frame runs the Tipping_Active action with active = false.
		PlayerLoop.Frame();

		box.Tipping();
		PlayerLoop.Frames(100);
		Assert.Equal(0f, box.transform.localEulerAngles.x, 1);
		// An unarmed crate records no name.
		Assert.Empty(AppMaster.Instance.GrenadeTippingObjectNames);

		box.ForceTipping(false);
		pm.SendEvent("RESET");
		PlayerLoop.Frames(100);
		Assert.Equal("Standing", pm.Fsm.ActiveState.Name);
		// DeltaAngle maps a reading of 360 or 359.9 back to near 0, so a standing crate passes
		// whichever way the angle reads.
		Assert.Equal(0f, Mathf.DeltaAngle(0f, box.transform.localEulerAngles.x), 1);

		box.Tipping();
		PlayerLoop.Frames(100);
		Assert.Equal("Tipped", pm.Fsm.ActiveState.Name);
		Assert.Equal(80f, box.transform.localEulerAngles.x, 1);
		// Only the one tip after the reset is recorded, as Level + "|Crate".
		Assert.Equal(new[] { Level + "|Crate" }, new List<string>(AppMaster.Instance.GrenadeTippingObjectNames));
	}

	// The map's clipping card, opened as UiView_Map.BuildMap puts it in.
	static UiView_ClippingCard ClippingCard(MenuBar menu)
	{
		// The card comes from the settings' uiClippingCard prefab. BuildView(true) builds its
		// holes before it is put on the map view.
		UiView_ClippingCard card = Object.Instantiate(AppMaster.Instance.settings.uiClippingCard).GetComponent<UiView_ClippingCard>();
		card.BuildView(true);
		menu.mapView.clippingCardView = card;
		return card;
	}

	// The player drags the hole puncher over the card onto the given hole and lets go.
	static void DropPuncherOn(UiView_ClippingCard card, int hole)
	{
		// Holes are numbered from 1, so hole n is grid child n - 1.
		ClippingCardItem item = card.grid.transform.GetChild(hole - 1).GetComponent<ClippingCardItem>();
		// The events come in a real drag's order: begin, drag, enter the hole, end.
		PointerEventData drag = new PointerEventData(EventSystem.current) { dragging = true, position = new Vector2(400f, 300f) };
		card.holePunch.OnBeginDrag(drag);
		card.holePunch.OnDrag(drag);
		item.OnPointerEnter(drag);
		card.holePunch.OnEndDrag(drag);
		// 60 frames cover the game's 0.5 second wait after a punch.
		PlayerLoop.Frames(60);
	}

	// The orienteering map of the level: the open map, its posts found, and the course's clipping game.
	static MenuBar OrienteeringMap(SceneController sc, out ClippingGameData clipping)
	{
		MenuBar menu = Menu(sc);
		menu.mapView = new GameObject("UiView_Map").AddComponent<UiView_Map>();
		menu.quadrantScene = new GameObject("Quadrants").AddComponent<QuadrantScene>();
		clipping = new GameObject("ClippingGame").AddComponent<ClippingGameData>();
		// The course has no posts, so these tests set PostsFound themselves or leave it at 0.
		clipping.OrienteeringPosts = new List<InteractiveObject_Post>();
		sc.MiniGameProgression.Add(clipping);
		return menu;
	}

	static PlayMakerFSM PunchCardFsm()
	{
		// Run opens the clipping-card game and leaves only on PUNCHED.
		return Fsm("Post FSM", new WELVANIX_MiniGameView_Start {
			gameTypeToPlay = WELVANIX_MiniGameView_Start.MiniGameType.CLIPPING_CARD,
			secondsToWaitWhenDone = 0.5f,
			completedEvent = "PUNCHED"
		}, "PUNCHED");
	}

	// The puncher dropped on a hole that is not next (hole 2 while hole 1 is due) punches nothing and saves nothing.
	[Fact]
	public void ClippingCardPunchingAHoleOutOfOrderPunchesNothing()
	{
		SceneController sc = Scene();
		MenuBar menu = OrienteeringMap(sc, out ClippingGameData clipping);
		UiView_ClippingCard card = ClippingCard(menu);
		PlayMakerFSM pm = PunchCardFsm();
		PlayerLoop.Frame();

		// Hole 2 is given while hole 1 is due.
		DropPuncherOn(card, 2);

		// No PUNCHED was sent, so the FSM is still in Run.
		Assert.Equal("Run", pm.Fsm.ActiveState.Name);
		Assert.Equal(0, menu.quadrantScene.PostsFound);
		Assert.False(card.grid.transform.GetChild(1).GetComponent<ClippingCardItem>().punchedImage.gameObject.activeSelf);
		// Hole 1 stays due.
		Assert.True(card.grid.transform.GetChild(0).GetComponent<ClippingCardItem>().nextUpToPunch);
		Assert.False(FileBasedPrefs.HasKey("0Profile_" + Level + "_minigameClippingGame"));
	}

	// The course timed by its clock from start to stop; the card of the finished course has all twelve holes
	// punched, none due, and shows the end as a clock time from 17:45.
	[Fact]
	public void ClippingCardOfAFinishedCourseShowsAllHolesPunchedAndTheEndClockTime()
	{
		SceneController sc = Scene();
		MenuBar menu = OrienteeringMap(sc, out ClippingGameData clipping);
		// Run starts the clock. The global LAST POST leads to Stop, which stops it and saves the
		// time.
		PlayMakerFSM course = Fsm("Course FSM", new WELVANIX_OrienteeringStart { ClippingData = clipping }, "FINISHED");
		course.Fsm.AddGlobalTransition("LAST POST", "Stop");
		course.Fsm.AddState("Stop", new WELVANIX_OrienteeringStop { ClippingData = clipping });
		// 5340 frames are 89 seconds at 60 frames per second.
		PlayerLoop.Frames(89 * 60);
		// All twelve posts are set as found directly before the course stops.
		menu.quadrantScene.PostsFound = 12;
		course.SendEvent("LAST POST");
		PlayerLoop.Frames(120);
		// 89 seconds plus the 120 frames run after the stop allow 89 to 91.
		Assert.InRange(clipping.time, 89, 91);
		Assert.Equal((float)clipping.time, FileBasedPrefs.GetFloat("0Profile_orienteeringCompletionTime"));

		// The card is built only after the course is stopped, so it shows the finished course.
		UiView_ClippingCard card = ClippingCard(menu);
		PlayMakerFSM pm = PunchCardFsm();
		PlayerLoop.Frame();
		DropPuncherOn(card, 12);

		// 17:45 plus 89 to 91 seconds falls within the minute 17:46.
		Assert.Equal("17:46", card.endTimeText.text);
		Assert.Equal(12, menu.quadrantScene.PostsFound);
		// The drop on a finished card is expected to send no PUNCHED.
		Assert.Equal("Run", pm.Fsm.ActiveState.Name);
		foreach (ClippingCardItem item in card.grid.GetComponentsInChildren<ClippingCardItem>()) {
			Assert.True(item.punchedImage.gameObject.activeSelf);
			Assert.False(item.nextUpToPunch);
		}
	}

	// The door's FSM: opens the keypad made from the given prefab and starts its game; a wrong code leads to Wrong,
	// the right one to Opened.
	static PlayMakerFSM KeypadDoor(GameObject prefab)
	{
		// Unlike the inline door in the first keypad test, this one has no RETRY path back to
		// Open.
		PlayMakerFSM pm = new GameObject("Door FSM").AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Open", new WELVANIX_Ui_OpenMenu {
			openMenu = WELVANIX_Ui_OpenMenu.MenuTypes.ENTERCODE, enterCodePrefab = prefab, enterCodeOpenMatrix = false
		}).AddTransition("FINISHED", "Code");
		pm.Fsm.AddState("Code", new WELVANIX_MiniGameView_Start {
			gameTypeToPlay = WELVANIX_MiniGameView_Start.MiniGameType.ENTERCODE,
			secondsToWaitWhenDone = 0.5f,
			completedEvent = "OPENED",
			wrongEvent = "WRONG"
		}).AddTransition("WRONG", "Wrong").AddTransition("OPENED", "Opened");
		pm.Fsm.AddState("Wrong");
		pm.Fsm.AddState("Opened");
		return pm;
	}

	// An ENIGMA keypad (a level's own prefab: the keypad with another type and target) shows the cipher of each
	// key pressed, the key itself in clear, and its hint gives the keys that make the target.
	[Fact]
	public void EnterCodeEnigmaShowsTheCipherOfEachKeyAndItsHintGivesTheKeysToPress()
	{
		MenuBar menu = Menu(Scene());
		// A copy of the keypad prefab is changed, so the resource itself stays as loaded. Keeping
		// the copy inactive means nothing on it runs until the door instantiates it.
		GameObject prefab = Object.Instantiate(Resources.Load<GameObject>("UiView_EnterCode"));
		prefab.SetActive(false);
		prefab.GetComponent<UiView_EnterCode>().codeType = UiView_EnterCode.CodeType.ENIGMA;
		prefab.GetComponent<UiView_EnterCode>().targetCode = "DPQN";
		PlayMakerFSM pm = KeypadDoor(prefab);
		PlayerLoop.Frames(2);
		UiView_EnterCode code = menu.enterCodeView;
		// The hint is the keys to press for the target "DPQN".
		Assert.Equal("CODE", code.GetHint());

		foreach (string key in new[] { "c", "o", "d" })
			code.AddToCode(key);
		// Each lowercase key shows its cipher in the code text.
		Assert.Equal("DPQ-", code.showCodeText.text);
		// The last key pressed is shown in clear in enigmaText, upper case.
		Assert.Equal("D", code.enigmaText.text);
		code.RemoveFromCode();
		Assert.Equal("DP--", code.showCodeText.text);
		// Removing a key also clears the clear-text display.
		Assert.Equal(string.Empty, code.enigmaText.text);

		// Upper-case D and E finish the code that "c", "o" typed before make right.
		code.AddToCode("D");
		code.AddToCode("E");
		code.CheckCode();
		PlayerLoop.Frames(40);
		Assert.Equal("Opened", pm.Fsm.ActiveState.Name);
	}

	// Hints: at the keypad's check, a right beginning ("12--" of 1234) passes the hint test that ignores the empty
	// places and fails the one that does not, and two keys are not more than three; a wrong beginning fails both.
	[Fact]
	public void EnterCodeHintsJudgeTheBeginningTypedSoFar()
	{
		MenuBar menu = Menu(Scene());
		PlayMakerFSM door = KeypadDoor(Resources.Load<GameObject>("UiView_EnterCode"));
		// lenient ignores empty places in the check, and strict does not.
		PlayMakerFSM lenient = HintFsm("Lenient hint FSM", true);
		PlayMakerFSM strict = HintFsm("Strict hint FSM", false);
		// strict gets a length check against 3 after its Not yet state.
		strict.Fsm.AddState("Length", new WELVANIX_CheckEnteredLength {
			lengthToCheck = 3, trueEvent = FsmEvent.GetFsmEvent("LONG"), falseEvent = FsmEvent.GetFsmEvent("SHORT")
		}).AddTransition("SHORT", "Short").AddTransition("LONG", "Long");
		strict.Fsm.AddState("Short");
		strict.Fsm.AddState("Long");
		strict.Fsm.GetState("Not yet").AddTransition("NEXT", "Length");
		PlayerLoop.Frames(2);
		UiView_EnterCode code = menu.enterCodeView;

		code.AddToCode("1");
		// "13" is a wrong beginning of 1234.
		code.AddToCode("3");
		code.CheckCode();
		// An incomplete code checked is treated as wrong by the door.
		Assert.Equal("Wrong", door.Fsm.ActiveState.Name);
		Assert.Equal("Not yet", lenient.Fsm.ActiveState.Name);
		Assert.Equal("Not yet", strict.Fsm.ActiveState.Name);

		// AGAIN returns both hint FSMs to Check, ready for the next check.
		lenient.SendEvent("AGAIN");
		strict.SendEvent("AGAIN");
		code.RemoveFromCode();
		// The code typed is now "12", a right beginning.
		code.AddToCode("2");
		code.CheckCode();
		Assert.Equal("Right", lenient.Fsm.ActiveState.Name);
		Assert.Equal("Not yet", strict.Fsm.ActiveState.Name);
		strict.SendEvent("NEXT");
		// Two keys typed are not more than 3, so Length takes SHORT.
		Assert.Equal("Short", strict.Fsm.ActiveState.Name);
	}

	// A hint FSM that tests the code typed at each check, again after AGAIN.
	static PlayMakerFSM HintFsm(string name, bool ignoreEmpty)
	{
		PlayMakerFSM pm = new GameObject(name).AddComponent<PlayMakerFSM>();
		pm.Fsm.AddState("Check", new WELVANIX_CheckCodeOnCompleteTest {
			trueEvent = FsmEvent.GetFsmEvent("RIGHT"), falseEvent = FsmEvent.GetFsmEvent("NOT YET"), ignoreEmpty = ignoreEmpty
		}).AddTransition("RIGHT", "Right").AddTransition("NOT YET", "Not yet");
		pm.Fsm.AddState("Right");
		// AGAIN re-enters Check so the same FSM can judge a later check.
		pm.Fsm.AddState("Not yet").AddTransition("AGAIN", "Check");
		return pm;
	}

	// In the follow round three mistakes fail, but two right presses in a row clear the count: miss, miss, hit,
	// hit, miss, miss still marches; the next miss fails.
	[Fact]
	public void MarchTwoRightPressesInARowClearTheMistakes()
	{
		SceneController sc = Scene();
		Menu(sc);
		TController tc = Player(sc);
		MarchMove march = March(out Transform[] path);
		// The only waypoint is 200 units away, so the march cannot finish during the test and only
		// mistakes end it.
		PlayMakerFSM pm = Fsm("March FSM", new WELVANIX_March_GameStart { MarchGame = march, Path = new[] { Child(null, "FarAway", new Vector3(0f, 0f, 200f)).transform } }, "FINISHED");
		MarchTrigger trigger = Child(march.transform, "FollowTrigger", Vector3.zero).AddComponent<MarchTrigger>();
		trigger.MarchMove = march;
		PlayerLoop.Frames(3);
		tc.EnterStandingState(false);
		trigger.SendMessage("OnTriggerStay", tc.rollingTouchCollider);
		MarchGameInput input = march.MarchInput;
		// Up to 1200 frames for the count-in to end and the follow round to begin.
		for (int i = 0; i < 60 * 20 && input.CurrentState != MarchGameInput.MARCH_STATE.MARCH_FOLLOW; i++)
			PlayerLoop.Frame();
		Assert.Equal(MarchGameInput.MARCH_STATE.MARCH_FOLLOW, input.CurrentState);

		// Two hits first, so that a beat of the count-in judged after it ends is cleared too.
		foreach (bool press in new[] { true, true, false, false, true, true, false, false })
			Beat(input, press);
		Beat(input, false);	// shows once the last miss is judged
		// The ninth beat's miss has not yet been judged when its prompt is showing, so the march
		// still follows.
		Assert.Equal(MarchGameInput.MARCH_STATE.MARCH_FOLLOW, input.CurrentState);
		Assert.NotEqual("Fail", march.fSM.Fsm.ActiveState.Name);

		// 60 frames let the third miss in a row be judged, which fails the round.
		PlayerLoop.Frames(60);
		Assert.Equal("Fail", march.fSM.Fsm.ActiveState.Name);
	}

	// The next beat of the follow round: waits for its prompt (left or right) to show, and presses its key or lets it pass.
	static void Beat(MarchGameInput input, bool press)
	{
		// Waits up to 120 frames for any prompt still shown to go, so the same beat is not taken
		// twice.
		for (int i = 0; i < 120 && (Shown(input.LeftButton) || Shown(input.RightButton)); i++)
			PlayerLoop.Frame();
		// Then waits up to 120 frames for the next prompt to appear.
		for (int i = 0; i < 120 && !Shown(input.LeftButton) && !Shown(input.RightButton); i++)
			PlayerLoop.Frame();
		Assert.True(Shown(input.LeftButton) || Shown(input.RightButton));
		if (press) {
			// The key pressed is the one matching the prompt shown, held for one frame.
			KeyCode key = Shown(input.LeftButton) ? KeyCode.LeftArrow : KeyCode.RightArrow;
			Input.SetKey(key, true);
			PlayerLoop.Frame();
			Input.SetKey(key, false);
		}
	}

	static bool Shown(TimerButton button)
	{
		// A prompt counts as shown while its PushEffect object is active.
		return button.PushEffect.gameObject.activeSelf;
	}

	static GameObject Child(Transform parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false the parent's transform is not kept. The next line then
		// sets the world position, so position is a world point even under a parent placed
		// elsewhere.
		go.transform.SetParent(parent, false);
		go.transform.position = position;
		return go;
	}
}
