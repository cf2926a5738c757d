using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Collecting, viewing a collectable, the e-section and story sets, the matrix, redact swipes.
public class CollectableTests : GameTest
{
	AppMaster aM;
	SceneController sC;
	MenuBar menu;
	GameObject t;

	// The objects a level scene holds for these jobs: AppMaster, the main camera, the camera rig and, when asked, T
	// (their bodies are not part of these jobs, so they stay inactive), the canvas with its holders, the menu bar, the
	// save icon, the collectible registry and the SceneController that links them. The scene's start builds the menu bar.
	void Scene(int level, string language, bool withT = false)
	{
		SceneManager.buildScenes = new string[] { level == 1 ? "10_0_ArmySportsTraining" : "0_20_TsApartment" };
		FileBasedPrefs.SetString("language", language);
		aM = new GameObject("AppMaster").AddComponent<AppMaster>();
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();

		t = new GameObject("T");
		t.SetActive(false);
		t.transform.position = new Vector3(1000, 0, 0);
		TController tCon = t.AddComponent<TController>();
		GameObject rig = new GameObject("CamRig");
		rig.SetActive(false);
		CamControlParented camControl = rig.AddComponent<CamControlParented>();
		camControl.camTransMaxDistance = rig.transform;

		RectTransform canvasRect = Ui("Canvas", null);
		UiCanvas canvas = canvasRect.gameObject.AddComponent<UiCanvas>();
		canvas.abilitiesHolder = Ui("Abilities", canvasRect);
		canvas.mapHolder = Ui("MapHolder", canvasRect);
		canvas.subMenuHolder = Ui("SubMenuHolder", canvasRect);
		canvas.collectableHolder = Ui("CollectableHolder", canvasRect);
		canvas.codeHolder = Ui("CodeHolder", canvasRect);
		canvas.menuCloser = Ui("MenuCloser", canvasRect).gameObject.AddComponent<Ui_MenuCloser>();
		canvas.menuCloser.gameObject.AddComponent<Button>();
		canvas.blackBorderTop = Ui("BlackBorderTop", canvasRect).gameObject;
		canvas.blackBorderBottom = Ui("BlackBorderBottom", canvasRect).gameObject;

		RectTransform bar = Ui("MenuBar", canvasRect);
		bar.gameObject.AddComponent<GrenadeLogic>();
		bar.gameObject.AddComponent<GlassesLogic>();
		menu = bar.gameObject.AddComponent<MenuBar>();
		menu.settingsButton = Btn("SettingsButton", bar);
		menu.matrixButton = Btn("MatrixButton", bar);
		menu.eSectionButton = Btn("ESectionButton", bar);
		menu.eventLogButton = Btn("EventLogButton", bar);
		menu.mapButton = Btn("MapButton", bar);
		menu.worldMapButton = Btn("WorldMapButton", bar);
		menu.grenadeButton = Btn("GrenadeButton", bar);
		menu.glassesButton = Btn("GlassesButton", bar);
		menu.topImage = Ui("TopImage", bar).gameObject;
		menu.ferritCounter = Ui("FerritCounter", bar).gameObject;
		menu.ferritCounterText = Ui("Count", menu.ferritCounter.transform).gameObject.AddComponent<Text>();
		menu.ferritCounterImage = Ui("FerritImage", menu.ferritCounter.transform).gameObject;
		menu.redOwlCounterImage = Ui("RedOwlImage", menu.ferritCounter.transform).gameObject;
		menu.newInESection = new GameObject[] { Ui("NewInESection", bar).gameObject };
		menu.newInMatrix = new GameObject[] { Ui("NewInMatrix", bar).gameObject };

		SaveIcon saveIcon = Ui("SaveIcon", canvasRect).gameObject.AddComponent<SaveIcon>();
		saveIcon.icon = saveIcon.gameObject.AddComponent<Image>();

		sC = new GameObject("SceneController").AddComponent<SceneController>();
		sC.currentLevel = aM.eSectionData.levelDataList[level];
		sC.uiCanvas = canvas;
		sC.uiMenu = menu;
		sC.uiSaveIcon = saveIcon;
		sC.tController = withT ? tCon : null;
		sC.camControl = camControl;
		GameObject collectibles = new GameObject("Collectibles");
		collectibles.SetActive(false);
		sC.CollectibleObjects = collectibles.AddComponent<CollectibleManager>();
		menu.BuildMenuBar();
		PlayerLoop.Frames(2);
	}

	static RectTransform Ui(string name, Transform parent)
	{
		RectTransform rect = new GameObject(name).AddComponent<RectTransform>();
		rect.SetParent(parent, false);
		return rect;
	}

	static Button Btn(string name, Transform parent)
	{
		RectTransform rect = Ui(name, parent);
		rect.gameObject.AddComponent<Image>();
		return rect.gameObject.AddComponent<Button>();
	}

	Collectable Col(string name)
	{
		return aM.eSectionData.GetCollectable(name);
	}

	StorySet Set(string name)
	{
		return aM.eSectionData.GetStorySet(name);
	}

	static string Saved(string key)
	{
		return FileBasedPrefs.GetString(AppProgressionManager.CurrentProfileIndex + "Profile" + key, "");
	}

	// A pickup as the level holds it, under the collectible registry; fields are set before it wakes.
	T Pickup<T>(string name, Vector3 position) where T : InteractiveObject
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.transform.SetParent(sC.CollectibleObjects.transform, false);
		go.transform.position = position;
		GameObject attention = new GameObject("Attention");
		attention.transform.SetParent(go.transform, false);
		T pickup = go.AddComponent<T>();
		pickup.useOutlines = false;
		pickup.renderersToSubstitute = new List<Renderer> { attention.AddComponent<MeshRenderer>() };
		if (pickup is InteractiveObject_Pickup) {
			(pickup as InteractiveObject_Pickup).attentionTransform = attention.transform;
		} else {
			(pickup as InteractiveObject_AutoPickup).attentionTransform = attention.transform;
		}
		return pickup;
	}

	static PointerEventData Drag(float x, float y)
	{
		return new PointerEventData(EventSystem.current) { delta = new Vector2(x, y) };
	}

	static List<ButtonStorySet> StoryButtons(UiView_ESection eSection)
	{
		return eSection.storyListTrans.GetComponentsInChildren<ButtonStorySet>().ToList();
	}

	[Fact]
	public void PickupsCountTheFindPerLevelMarkItNewAndSaveIt()
	{
		Scene(1, "EN");
		InteractiveObject_Pickup letter = Pickup<InteractiveObject_Pickup>("Pickup_Letter", new Vector3(40, 0, 0));
		letter.collectableLink = Col("Collectable_Letter");
		letter.openCollectable = false;
		InteractiveObject_Pickup owl = Pickup<InteractiveObject_Pickup>("RedOwl_1", new Vector3(80, 0, 0));
		owl.pickupType = InteractiveObject_Pickup.PickupType.REDOWL;
		owl.collectableLink = Set("StorySet_RedOwls").redOwlCollectable;
		foreach (InteractiveObject pickup in sC.CollectibleObjects.GetComponentsInChildren<InteractiveObject>(true)) {
			pickup.gameObject.SetActive(true);
		}
		sC.CollectibleObjects.gameObject.SetActive(true);
		PlayerLoop.Frames(2);
		Assert.Same(letter, sC.CollectibleObjects.GetCollectibleWithName("Collectable_Letter"));
		Assert.Same(owl, sC.CollectibleObjects.GetRedOwlWithName("RedOwl_1"));

		// A tap on the story item: counted, new, its set marked, its matrix marker lit, saved.
		letter.ActivationAction();
		Assert.Contains(Col("Collectable_Letter"), aM.collectablesFoundNotViewed);
		Assert.Equal(1, aM.collectablesFoundInLevels[1]);
		Assert.Contains(Set("StorySet_Family"), aM.StorySetHasNewThings);
		Assert.True(menu.newInMatrix[0].activeSelf);
		Assert.Equal("Collectable_Letter", Saved("_col_story"));

		// The first red owl flies to the counter, is counted and saved, and opens its collectable.
		owl.ActivationAction();
		PlayerLoop.Frames(60);
		Assert.Contains("10_0_ArmySportsTraining|RedOwl_1", aM.RedOwlsFoundNames);
		Assert.Equal(1, aM.redOwlsFoundInLevels[1]);
		Assert.Equal("10_0_ArmySportsTraining|RedOwl_1", Saved("_col_redowlname"));
		Assert.Same(owl.collectableLink, ((UiView_Collectable)menu.collectableView).collectable);
		menu.CloseMenu();
		PlayerLoop.Frames(30);

		// An e-section pickup with no collectable flies to its button and opens the e-section.
		InteractiveObject_Pickup folder = Pickup<InteractiveObject_Pickup>("Pickup_ESection", new Vector3(60, 0, 0));
		folder.pickupType = InteractiveObject_Pickup.PickupType.ESECTION;
		folder.gameObject.SetActive(true);
		PlayerLoop.Frame();
		folder.ActivationAction();
		PlayerLoop.Frames(60);
		Assert.NotNull(menu.eSectionView);
		menu.CloseMenu();
		PlayerLoop.Frames(30);

		// A story jump collects a scene pickup, a collectable by name, and every collectable of earlier levels.
		ProgressAction_CollectCollectable collect = ScriptableObject.CreateInstance<ProgressAction_CollectCollectable>();
		collect.collectable = Pickup<InteractiveObject_Pickup>("Pickup_Medal", Vector3.one * 90);
		collect.collectable.collectableLink = Col("Collectable_Medal");
		collect.Perform();
		ProgressAction_CollectCollectableName byName = ScriptableObject.CreateInstance<ProgressAction_CollectCollectableName>();
		byName.collectableItem = Col("Collectable_Radio");
		byName.Perform();
		ProgressAction_GivePreviousCollectables previous = ScriptableObject.CreateInstance<ProgressAction_GivePreviousCollectables>();
		previous.Perform();
		PlayerLoop.Frame();
		Assert.True(collect.collectable == null);
		Assert.Equal(9, aM.collectablesFoundInLevels[0]);
		Assert.Equal(2, aM.collectablesFoundInLevels[1]);
		Assert.Equal(1, aM.collectablesFoundInLevels[2]);
		Assert.Contains(aM.eSectionData.levelDataList[0], aM.completedMatrixHasBeenSeen);
		Assert.Equal(12, FileBasedPrefs.GetInt(AppProgressionManager.CurrentProfileIndex + "Profile_testCollectibleCound", 0));
		Assert.Contains("Collectable_Photo", Saved("_col_story").Split(','));
		Assert.Contains("Collectable_Intel_0_8", Saved("_col_story").Split(','));

		// A PlayMaker state adds a text to the scene's inventory and goes on.
		PlayMakerFSM fsm = new GameObject("InventoryFsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Add", new WELVANIX_AddStringToInventory { inventoryText = new FsmString { Value = "Key" } }).AddTransition("FINISHED", "Done");
		fsm.Fsm.AddState("Done");
		PlayerLoop.Frames(2);
		Assert.Equal("Done", fsm.Fsm.ActiveState.Name);
	}

	[Fact]
	public void TRollingIntoAFerriteCoreCollectsItForTheLevelAndSavesIt()
	{
		Scene(1, "EN", true);
		InteractiveObject_AutoPickup core = Pickup<InteractiveObject_AutoPickup>("FerriteCore_7", new Vector3(0, 0, 2));
		core.gameObject.SetActive(true);
		sC.CollectibleObjects.gameObject.SetActive(true);
		PlayerLoop.Frames(2);
		Assert.Same(core, sC.CollectibleObjects.GetFerriteCore("FerriteCore_7"));
		Assert.Empty(aM.FerriteCoresFoundNames);

		t.transform.position = Vector3.zero;
		PlayerLoop.Frames(40);
		Assert.Contains("10_0_ArmySportsTraining|FerriteCore_7", aM.FerriteCoresFoundNames);
		Assert.Equal(1, aM.ferritCoresFoundInLevels[1]);
		Assert.Equal("10_0_ArmySportsTraining|FerriteCore_7", Saved("_col_ferritename"));
		Assert.Equal("1", menu.ferritCounterText.text);
		Assert.True(core == null);
	}

	[Fact]
	public void OpeningACollectableShowsItsTextsRecordsInspectedNotesAndCountsItSeen()
	{
		Scene(1, "DK");
		aM.AddCollectableWithName("Collectable_Letter", false);
		menu.NewInESection(true);

		menu.OpenCollectable(Col("Collectable_Letter"));
		PlayerLoop.Frames(40);
		UiView_Collectable view = (UiView_Collectable)menu.collectableView;
		Assert.Equal("Brev", view.headerTitle.text);
		Assert.Equal("Om: brev", view.headerDescription.text);
		Assert.Equal("B-2", view.locationQuadrant.text);
		Assert.Empty(aM.collectablesFoundNotViewed);
		Assert.False(menu.newInESection[0].activeSelf);

		// The stamp's spot shows its note and is recorded as inspected; the other spot is not.
		InspectButtonGFX stamp = view.inspectView.inspectButtons[0].GetComponentInChildren<InspectButtonGFX>();
		stamp.button.onClick.Invoke();
		Assert.Equal("Frimærket er falsk", view.inspectTextOverlay.GetComponentInChildren<Text>().text);
		Assert.Equal(new[] { "Inspect_Letter_Stamp" }, aM.inspectButtonsInspected.ToArray());

		// The close button rolls the view up.
		view.CloseButtonButton.onClick.Invoke();
		PlayerLoop.Frames(40);
		Assert.Null(menu.collectableActiveObj);
		Assert.False(view.gameObject.activeSelf);
	}

	[Fact]
	public void ESectionShowsReachedOrFoundSetsAndACompletedSetGivesItsReward()
	{
		Scene(1, "EN");
		aM.AddCollectableWithName("Collectable_Photo");
		aM.AddCollectableWithName("Collectable_Letter");
		aM.AddCollectableWithName("Collectable_Medal");
		aM.StorySetButtonUnRedacted.Add(Set("StorySet_Family"));

		menu.OpenESection(null);
		PlayerLoop.Frames(3);
		UiView_ESection eSection = menu.eSectionView;
		List<ButtonStorySet> buttons = StoryButtons(eSection);
		// Space (level 4, nothing found) stays hidden; the total shows once a level is reached.
		Assert.Equal(new[] { "The family 2/2", "The army 1/3", "Intel 0/47", "Ferrite cores 0/256", "Red owls 0/6", "Everything 3/316" },
			buttons.Select(b => b.titleField.text + " " + b.countField.text).ToArray());
		Assert.True(buttons[0].completedGFX.activeSelf);
		Assert.False(buttons[2].canvasGroup.interactable);
		Assert.Equal(new[] { "Objectives", "Optional" }, new[] { eSection.objectiveText.text, eSection.optionalText.text });

		// The completed family set opens, unredacts, and its image reward is shown.
		buttons[0].button.onClick.Invoke();
		PlayerLoop.Frames(60);
		UiView_StorySet storySet = (UiView_StorySet)menu.storySetView;
		Assert.Same(Set("StorySet_Family"), storySet.Story);
		Assert.Equal(2, storySet.collectableListTrans.GetComponentsInChildren<ButtonCollectable>().Length);
		Assert.Contains(Set("StorySet_Family"), aM.StorySetCompletedHasBeenSeen);
		Assert.Contains(Set("StorySet_Family"), aM.StorySetButtonCompletedHasBeenClicked);
		Assert.True(storySet.playRewardButton.gameObject.activeSelf);
		Assert.Equal("See image", storySet.playRewardButtonText.text);
		storySet.playRewardButton.onClick.Invoke();
		PlayerLoop.Frames(20);
		Assert.Contains(Set("StorySet_Family"), aM.StorySetCompletedMovieHasBeenSeen);
		Assert.Equal("DefaultStorySetImage", storySet.imageImage.sprite.name);
	}

	[Fact]
	public void StorySetCompletedFollowsItsType()
	{
		Scene(1, "EN");
		aM.AddCollectableWithName("Collectable_Photo");
		aM.AddCollectableWithName("Collectable_Letter");
		aM.AddCollectableWithName("Collectable_Medal");
		aM.AddRedOwl("10_0_ArmySportsTraining", "RedOwl_1");
		Assert.True(Set("StorySet_Family").Completed);
		Assert.False(Set("StorySet_Army").Completed);
		Assert.False(Set("StorySet_RedOwls").Completed);
		Assert.False(Set("StorySet_Bits").Completed);
		Assert.False(Set("StorySet_Total").Completed);
		for (int level = 0; level < 6; level++) {
			aM.AddRedOwl(level + "_scene", "RedOwl_" + level);
		}
		for (int i = 0; i < 256; i++) {
			aM.AddFerriteCore("10_0_ArmySportsTraining", "FerriteCore_" + i, false);
		}
		Assert.True(Set("StorySet_RedOwls").Completed);
		Assert.True(Set("StorySet_Bits").Completed);
		Assert.False(Set("StorySet_Total").Completed);
	}

	[Fact]
	public void MatrixFaceShowsItsNineFindsAndTurningShowsTheNextLevel()
	{
		Scene(1, "EN");
		aM.GivePreviousCollectables(1, false);
		aM.AddCollectableWithName("Collectable_Medal", false);

		menu.OpenMatrix();
		PlayerLoop.Frames(40);
		UiView_Matrix matrix = menu.matrixView;
		Assert.Equal("Matrix 1", matrix.title.text);
		Assert.Equal("Army sports training", matrix.levelText.text);
		Assert.All(matrix.matrixButtons, b => Assert.True(b.gameObject.activeSelf));
		Assert.Equal(new[] { true, false, false, false, false, false, false, false, false },
			matrix.matrixButtons.Select(b => b.button.interactable && b.image.color == Color.white).ToArray());
		Assert.True(matrix.matrixButtons[0].newEffect.activeSelf);
		Assert.Equal("B2", matrix.matrixButtons[1].quadrantLetterText.text + matrix.matrixButtons[1].quadrantNumberText.text);
		Assert.DoesNotContain(aM.eSectionData.levelDataList[0], aM.completedMatrixHasBeenSeen);

		matrix.matrixDrag.OnBeginDrag(Drag(0, 0));
		matrix.matrixDrag.OnDrag(Drag(5, 1));
		matrix.matrixDrag.OnEndDrag(Drag(0, 0));
		PlayerLoop.Frames(45);
		Assert.Equal(1, matrix.matrixDrag.ShowingLevel);
		// A slow drag only shakes the cube; a fast upward swipe turns the cube to level 0, whose nine finds complete the face.
		matrix.matrixDrag.OnBeginDrag(Drag(0, 0));
		matrix.matrixDrag.OnDrag(Drag(2, 30));
		matrix.matrixDrag.OnEndDrag(Drag(0, 0));
		PlayerLoop.Frames(45);
		Assert.Equal(0, matrix.matrixDrag.ShowingLevel);
		Assert.Equal("Matrix 0", matrix.title.text);
		Assert.Equal("T's apartment", matrix.levelText.text);
		Assert.All(matrix.matrixButtons, b => Assert.Equal(Color.white, b.image.color));
		Assert.Contains(aM.eSectionData.levelDataList[0], aM.completedMatrixHasBeenSeen);
	}

	[Fact]
	public void SwipingAFoundSetsRedactionRightwardUnredactsAndOpensIt()
	{
		Scene(1, "EN");
		aM.AddCollectableWithName("Collectable_Medal");
		menu.OpenESection(null);
		PlayerLoop.Frames(3);
		ButtonStorySet army = StoryButtons(menu.eSectionView)[1];
		RedactHitBox hitBox = army.titleField.GetComponentInChildren<RedactHitBox>();
		Image bar = hitBox.transform.parent.GetComponent<Image>();
		float width = bar.rectTransform.rect.width;

		// A leftward drag does nothing; rightward drags past 80% of the bar count as the swipe.
		hitBox.OnBeginDrag(Drag(0, 0));
		hitBox.OnDrag(Drag(-width * 0.5f, 0));
		PlayerLoop.Frame();
		Assert.Equal(1f, bar.fillAmount);
		Assert.DoesNotContain(Set("StorySet_Army"), aM.StorySetButtonUnRedacted);
		for (int i = 0; i < 3; i++) {
			hitBox.OnDrag(Drag(width * 0.3f, 0));
		}
		PlayerLoop.Frame();
		hitBox.OnEndDrag(Drag(0, 0));
		PlayerLoop.Frames(30);
		Assert.Contains(Set("StorySet_Army"), aM.StorySetButtonUnRedacted);
		Assert.False(bar.gameObject.activeSelf);
		Assert.Same(Set("StorySet_Army"), ((UiView_StorySet)menu.storySetView).Story);
	}

	[Fact]
	public void RedactCoversEachMarkedSpanAndSignalsWhenAllAreSwiped()
	{
		Scene(1, "EN");
		PlayMakerFSM fsm = new GameObject("Door").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Locked").AddTransition("NEXT", "Open");
		fsm.Fsm.AddState("Open");
		RectTransform rect = Ui("Sign", sC.uiCanvas.transform);
		rect.gameObject.SetActive(false);
		rect.sizeDelta = new Vector2(800, 100);
		Text text = rect.gameObject.AddComponent<Text>();
		text.fontSize = 20;
		text.text = "Agent <r>Lotte<r> met <r>the Red Owl<r> here";
		Redact redact = rect.gameObject.AddComponent<Redact>();
		redact.unRedactAlways = true;
		redact.pMFSM = fsm;
		rect.gameObject.SetActive(true);
		PlayerLoop.Frames(3);
		Assert.Equal("Agent Lotte met the Red Owl here", text.text);
		Assert.Equal(2, redact.numberOfRedacts);

		foreach (RedactHitBox hitBox in rect.GetComponentsInChildren<RedactHitBox>()) {
			float width = hitBox.transform.parent.GetComponent<RectTransform>().rect.width;
			hitBox.OnBeginDrag(Drag(0, 0));
			hitBox.OnDrag(Drag(width * 0.9f, 0));
			PlayerLoop.Frame();
			hitBox.OnEndDrag(Drag(0, 0));
			Assert.Equal("Locked", fsm.Fsm.ActiveState.Name);
		}
		PlayerLoop.Frames(2);
		Assert.Equal(2, redact.redactsSwiped);
		Assert.Equal("Open", fsm.Fsm.ActiveState.Name);

		// On a sign of one visible line a span at the first character is covered, and a span on the line cut
		// off below is not counted.
		RectTransform small = Ui("Small sign", sC.uiCanvas.transform);
		small.gameObject.SetActive(false);
		small.sizeDelta = new Vector2(800, 20);
		Text line = small.gameObject.AddComponent<Text>();
		line.fontSize = 20;
		line.text = "<r>Lotte<r> met the Red Owl at the old radio mast by the river, late in the night, and then she <r>wrote<r>";
		Redact cut = small.gameObject.AddComponent<Redact>();
		small.gameObject.SetActive(true);
		PlayerLoop.Frames(3);
		Assert.Equal(1, cut.numberOfRedacts);
	}

	// Opens a collectable from the menu bar as a tap on it does, closing the one open before.
	UiView_Collectable Open(string name)
	{
		if (menu.collectableView != null) {
			((UiView_Collectable)menu.collectableView).CloseButtonButton.onClick.Invoke();
			PlayerLoop.Frames(40);
		}
		menu.OpenCollectable(Col(name));
		PlayerLoop.Frames(40);
		return (UiView_Collectable)menu.collectableView;
	}

	// Turns the radio's wheel by the given degrees with a drag around its centre, in 10 degree steps.
	static void TurnWheel(RadioWheel wheel, float degrees)
	{
		Vector2 center = wheel.transform.position;
		System.Func<float, PointerEventData> at = a => new PointerEventData(EventSystem.current) {
			position = center + 100f * new Vector2(Mathf.Cos(a * Mathf.Deg2Rad), Mathf.Sin(a * Mathf.Deg2Rad)) };
		wheel.OnBeginDrag(at(0f));
		for (float a = 10f; a <= degrees + 0.01f; a += 10f) {
			wheel.OnDrag(at(a));
		}
		wheel.OnEndDrag(at(degrees));
	}

	// The radio stays silent and locked until its level is passed or the hints were shown; then it plays the channel
	// of its frequency, and turning the wheel tunes down to the target channel, lights the light and tells the level.
	[Fact]
	public void RadioCollectableUnlocksWithTheHintsAndTunesToItsChannel()
	{
		Scene(1, "EN");
		aM.AddCollectableWithName("Collectable_Radio", false);
		UiView_Collectable view = Open("Collectable_Radio");
		Ui_Radio radio = view.uiRadio;
		Assert.Same(view.inspectHolder, radio.transform.parent);
		Assert.False(view.image.enabled);
		Assert.False(radio.radioWheel.enabled);
		Assert.Equal("20 MHz", radio.freqText.text);
		Assert.False(radio.GetComponent<AudioSource>().isPlaying);

		PlayMakerFSM level = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		level.Fsm.AddState("Hints", new WELVANIX_Ui_EncryptionHint { showHints = new FsmBool { Value = true } }).AddTransition("FINISHED", "Open");
		level.Fsm.AddState("Open").AddTransition("OPENED", "Listen");
		level.Fsm.AddState("Listen", new WELVANIX_Ui_RadioRotated { eventToSend = "TURNED" }).AddTransition("FINISHED", "Wait");
		level.Fsm.AddState("Wait").AddTransition("TURNED", "Turned");
		level.Fsm.AddState("Turned");
		PlayerLoop.Frames(2);
		radio = Open("Collectable_Radio").uiRadio;
		level.SendEvent("OPENED");
		AudioSource sound = radio.GetComponent<AudioSource>();
		Assert.True(radio.radioWheel.enabled);
		Assert.True(radio.newEffect.activeSelf);
		Assert.Equal("Radio_Music", sound.clip.name);
		Assert.False(radio.correctLight.activeSelf);

		TurnWheel(radio.radioWheel, 70f);
		Assert.Equal("13.0 MHz", radio.freqText.text);
		Assert.Equal("Radio_Numbers", sound.clip.name);
		Assert.True(radio.correctLight.activeSelf);
		Assert.False(radio.newEffect.activeSelf);
		Assert.Equal("Turned", level.Fsm.ActiveState.Name);
		TurnWheel(radio.radioWheel, 170f);	// below the band it stops at 0 on the static
		Assert.Equal("0.0 MHz", radio.freqText.text);
		Assert.Equal("Radio_Static", sound.clip.name);
		Assert.Equal(0.5f, sound.volume);
		Assert.False(radio.correctLight.activeSelf);
	}

	// An encrypted item's hint shows only at the level reached, with all nine matrix finds of its level and the
	// hints switched on; its text stays hidden until the decrypt button is pressed.
	[Fact]
	public void EncryptionHintShowsForACompleteMatrixAtTheLevelReachedAndRevealsOnPress()
	{
		Scene(1, "EN");
		Collectable medal = Col("Collectable_Medal");
		medal.encrypted = true;
		medal.encryptionHintID = "Collectable_Medal_Hint";
		List<Collectable> nine = aM.eSectionData.levelDataList[1].matrixElements;
		foreach (Collectable c in nine.Skip(1)) {
			aM.AddCollectableWithName(c.name, false);
		}
		sC.ShowEncryptionHints = true;
		Assert.False(Open("Collectable_Letter").encryptionObject.activeSelf);	// not encrypted
		aM.AddCollectableWithName("Collectable_Medal", false);
		sC.ShowEncryptionHints = false;
		Assert.False(Open("Collectable_Medal").encryptionObject.activeSelf);	// hints off
		Assert.Equal(Color.white, menu.collectableView.GetComponent<UiView_Collectable>().locationQuadrant.color);

		sC.ShowEncryptionHints = true;
		UiView_Collectable view = Open("Collectable_Medal");
		Assert.True(view.encryptionObject.activeSelf);
		Assert.Equal("Decrypt", view.encryptionButtonText.text);
		Assert.False(view.encryptionText.gameObject.activeSelf);
		view.encryptionButton.onClick.Invoke();
		Assert.True(view.encryptionText.gameObject.activeSelf);
		Assert.Equal("Look at the ribbon", view.encryptionText.text);
		Assert.False(view.encryptionButtonText.gameObject.activeSelf);
		Assert.False(view.encryptionButton.interactable);

		aM.MaxLevelReached = 2;	// past its level the hint is no longer offered
		Assert.False(Open("Collectable_Medal").encryptionObject.activeSelf);
	}

	// Each link with an address in the language gets a hidden box under the description, named by its text or by the
	// address; a tap opens the address. A language without the address gets none; a collage tilts its pieces.
	[Fact]
	public void CollectableLinksAndCollageAreBuiltIntoTheView()
	{
		Scene(1, "EN");
		Collectable photo = Col("Collectable_Photo");
		photo.links = new[] { photo.links[0], new LinkInfo { linkID = "Collectable_Photo_Link", textID = "" } };
		List<string> logs = new List<string>();
		Application.logMessageReceived += (message, stack, type) => logs.Add(message);
		aM.AddCollectableWithName("Collectable_Photo", false);
		UiView_Collectable view = Open("Collectable_Photo");
		UiLinkBox[] boxes = view.headerDescription.transform.parent.GetComponentsInChildren<UiLinkBox>(true);
		Assert.Equal(new[] { "Read more", "http://www.game.example/en/photo" }, boxes.Select(b => b.text.text).ToArray());
		Assert.All(boxes, b => Assert.False(b.gameObject.activeSelf));
		boxes[0].button.onClick.Invoke();
		Assert.Contains("Application.OpenURL: http://www.game.example/en/photo", logs);
		CollageView shown = view.inspectHolder.GetComponentInChildren<CollageView>();
		Assert.True(view.inspectHolder.gameObject.activeSelf);
		Assert.All(shown.pieces, p => Assert.InRange(Mathf.DeltaAngle(0f, p.localEulerAngles.z), -2f, 2f));
		Assert.Contains(shown.pieces, p => p.localEulerAngles.z != 0f);

		aM.Language = "IT";
		view = Open("Collectable_Photo");
		Assert.Empty(view.headerDescription.transform.parent.GetComponentsInChildren<UiLinkBox>(true));
	}

	// An item that asks for a vertical image opens in the vertical view, unless it is a movie: a movie opens in the
	// standard view, fitted to its aspect, and plays.
	[Fact]
	public void VerticalItemsOpenTheVerticalViewButMoviesKeepTheStandardOne()
	{
		Scene(1, "EN");
		Col("Collectable_Film").verticalImage = true;
		aM.AddCollectableWithName("Collectable_LuesSabre", false);
		aM.AddCollectableWithName("Collectable_Film", false);
		Assert.StartsWith("UiView_CollectableVertical", Open("Collectable_LuesSabre").name);
		UiView_Collectable view = Open("Collectable_Film");
		Assert.StartsWith("UiView_Collectable(", view.name);
		Assert.True(view.movieHolder.activeSelf);
		Assert.Equal(new Vector2(800f, 450f), view.movieRect.rect.size);
		Assert.True(view.videoPlayerManager.videoPlayer.isPlaying || view.videoPlayerManager.videoPlayer.url.EndsWith("Movies/Collectable_Film.mp4"));
	}

	// A completed set with a movie reward: the button plays the movie with the menu buttons hidden and the other
	// sound off; a puppet cast missing the language is replaced by the message; at the movie's end all comes back.
	[Fact]
	public void MovieRewardPlaysWithTheMenuHiddenAndShowsTheMissingTranslationMessage()
	{
		Scene(1, "EN");
		StorySet space = Set("StorySet_Space");
		aM.StorySetButtonUnRedacted.Add(space);
		aM.AddCollectableWithName("Collectable_Film", false);
		aM.AddCollectableWithName("Collectable_MoonMap", false);
		menu.OpenESection(space);
		PlayerLoop.Frames(60);
		UiView_StorySet view = (UiView_StorySet)menu.storySetView;
		Assert.Equal("Watch movie", view.playRewardButtonText.text);
		RectTransform matrixButton = menu.matrixButton.GetComponent<RectTransform>();
		float shownY = matrixButton.anchoredPosition.y;
		view.playRewardButton.onClick.Invoke();
		PlayerLoop.Frames(30);
		Assert.True(view.videoPlayerManager.videoPlayer.isPlaying);
		Assert.EndsWith("Movies/StorySet_Space.mp4", view.videoPlayerManager.videoPlayer.url);
		Assert.Contains(space, aM.StorySetCompletedMovieHasBeenSeen);
		Assert.True(matrixButton.anchoredPosition.y > shownY);	// slid up out of sight
		Assert.True(aM.AudioControllerInstance.CurrentMusicVolumeFaded < 0.6f);	// fading to silence
		Assert.True(view.missingTranslationMessage.activeSelf);
		Assert.False(view.movieHolder.GetComponentInChildren<MoviePuppet>(true).gameObject.activeSelf);

		PlayerLoop.Frames(60);
		Assert.False(view.movieHolder.activeSelf);
		PlayerLoop.Frames(100);
		Assert.Equal(shownY, matrixButton.anchoredPosition.y, 1);
		Assert.True(aM.AudioControllerInstance.CurrentMusicVolumeFaded > 0.3f);
	}

	// A completed set without reward only unredacts; with an audio reward the button starts the reward's FSM prefab
	// under the audio holder with the other sound off, a second press stops it and a third plays the same one again.
	[Fact]
	public void NoRewardOnlyUnredactsAndAnAudioRewardTogglesItsFsmPrefab()
	{
		Scene(1, "EN");
		StorySet army = Set("StorySet_Army");
		aM.AddCollectableWithName("Collectable_Medal", false);
		aM.AddCollectableWithName("Collectable_Radio", false);
		aM.AddCollectableWithName("Collectable_LuesSabre", false);
		aM.StorySetButtonUnRedacted.Add(army);
		menu.OpenESection(army);
		PlayerLoop.Frames(60);
		Assert.Contains(army, aM.StorySetCompletedHasBeenSeen);
		Assert.False(((UiView_StorySet)menu.storySetView).playRewardButton.gameObject.activeSelf);

		army.completionType = StorySetCompletionType.AUDIO;
		menu.OpenESection(army);
		PlayerLoop.Frames(60);
		UiView_StorySet view = (UiView_StorySet)menu.storySetView;
		Assert.True(view.playRewardButton.gameObject.activeSelf);
		Assert.Equal("Play audio", view.playRewardButtonText.text);
		PlayMakerFSM template = new GameObject("ArmyReward").AddComponent<PlayMakerFSM>();
		template.Fsm.AddState("Idle").AddTransition("ACTIVE", "Playing");
		template.Fsm.AddState("Playing");
		army.rewardAudioPrefab = template.gameObject;
		view.playRewardButton.onClick.Invoke();
		PlayerLoop.Frames(60);
		PlayMakerFSM reward = view.audioHolder.GetComponentInChildren<PlayMakerFSM>();
		Assert.True(reward.gameObject.activeInHierarchy);
		Assert.Contains(army, aM.StorySetCompletedMovieHasBeenSeen);
		Assert.Equal(0f, aM.AudioControllerInstance.CurrentMusicVolumeFaded, 3);

		view.playRewardButton.onClick.Invoke();
		PlayerLoop.Frames(60);
		Assert.False(reward.gameObject.activeSelf);
		Assert.False(view.audioHolder.activeSelf);
		Assert.True(aM.AudioControllerInstance.CurrentMusicVolumeFaded > 0.3f);
		view.playRewardButton.onClick.Invoke();
		PlayerLoop.Frames(2);
		Assert.Same(reward, view.audioHolder.GetComponentInChildren<PlayMakerFSM>());
		Assert.Equal("Playing", reward.Fsm.ActiveState.Name);
	}

	// At level 0 the total set is hidden until the story allows unredacting it.
	[Fact]
	public void TotalSetIsHiddenAtLevelZeroUntilTheStoryAllowsIt()
	{
		Scene(0, "EN");
		aM.AddCollectableWithName("Collectable_Photo", false);
		menu.eSectionButton.onClick.Invoke();
		PlayerLoop.Frames(40);
		Assert.DoesNotContain("Everything", StoryButtons(menu.eSectionView).Select(b => b.titleField.text));
		menu.eSectionButton.onClick.Invoke();
		PlayerLoop.Frames(40);

		PlayMakerFSM fsm = new GameObject("Level FSM").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Allow", new WELVANIX_CanUnredactTotalStorySet()).AddTransition("FINISHED", "Done");
		fsm.Fsm.AddState("Done");
		PlayerLoop.Frames(2);
		menu.eSectionButton.onClick.Invoke();
		PlayerLoop.Frames(40);
		Assert.Equal("Done", fsm.Fsm.ActiveState.Name);
		Assert.Contains("Everything", StoryButtons(menu.eSectionView).Select(b => b.titleField.text));
	}

	static void Swipe(RedactHitBox hitBox)
	{
		float width = hitBox.transform.parent.GetComponent<RectTransform>().rect.width;
		hitBox.OnBeginDrag(Drag(0, 0));
		hitBox.OnDrag(Drag(width * 0.9f, 0));
		PlayerLoop.Frame();
		hitBox.OnEndDrag(Drag(0, 0));
		PlayerLoop.Frames(30);
	}

	RectTransform WrappedText(string name, RectTransform parent)
	{
		RectTransform rect = Ui(name, parent);
		rect.gameObject.SetActive(false);
		rect.sizeDelta = new Vector2(200, 200);
		Text text = rect.gameObject.AddComponent<Text>();
		text.fontSize = 20;
		text.text = "Agent Lotte met the Red Owl behind the old radio station at night";
		return rect;
	}

	// RedactAll lays one bar per rendered line; swipable bars send the FSM event when all are swiped; for the
	// credits the bars have no hit box and sit beside the text, outside the layout.
	[Fact]
	public void RedactAllCoversEachLineAndCreditsBarsStayOutOfLayout()
	{
		Scene(1, "EN");
		PlayMakerFSM fsm = new GameObject("Door").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Locked").AddTransition("NEXT", "Open");
		fsm.Fsm.AddState("Open");
		RectTransform sign = WrappedText("Sign", sC.uiCanvas.transform as RectTransform);
		RedactAll redact = sign.gameObject.AddComponent<RedactAll>();
		redact.unRedactAlways = true;
		redact.pMFSM = fsm;
		RectTransform credits = Ui("Credits", sC.uiCanvas.transform);
		RectTransform names = WrappedText("Names", credits);
		RedactAll creditRedact = names.gameObject.AddComponent<RedactAll>();
		creditRedact.useForCredits = true;
		sign.gameObject.SetActive(true);
		names.gameObject.SetActive(true);
		PlayerLoop.Frames(3);
		int lines = sign.GetComponent<Text>().cachedTextGenerator.lines.Count;
		Assert.True(lines > 1);
		Assert.Equal(lines, redact.numberOfRedacts);
		Assert.Equal(lines, creditRedact.numberOfRedacts);
		Image[] creditBars = credits.GetComponentsInChildren<Image>().Where(i => i.transform.parent == credits).ToArray();
		Assert.Equal(lines, creditBars.Length);
		Assert.All(creditBars, b => Assert.True(b.GetComponent<LayoutElement>().ignoreLayout));
		Assert.Empty(credits.GetComponentsInChildren<RedactHitBox>());

		RedactHitBox[] hitBoxes = sign.GetComponentsInChildren<RedactHitBox>();
		Assert.Equal(lines, hitBoxes.Length);
		foreach (RedactHitBox hitBox in hitBoxes.Skip(1)) {
			Swipe(hitBox);
		}
		Assert.Equal("Locked", fsm.Fsm.ActiveState.Name);
		Swipe(hitBoxes[0]);
		Assert.Equal("Open", fsm.Fsm.ActiveState.Name);
	}

	// An image's tiled bars each swipe away; with sendEventAfterFirstSwipe the first swipe already sends the event,
	// and the last sends it again, once.
	[Fact]
	public void RedactImageSwipeSignalsAfterTheFirstAndTheLastOfItsTiledBars()
	{
		Scene(1, "EN");
		PlayMakerFSM fsm = new GameObject("Poster FSM").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Locked").AddTransition("NEXT", "Half");
		fsm.Fsm.AddState("Half").AddTransition("NEXT", "Done");
		fsm.Fsm.AddState("Done").AddTransition("NEXT", "Again");
		fsm.Fsm.AddState("Again");
		RectTransform poster = Ui("Poster", sC.uiCanvas.transform);
		poster.gameObject.SetActive(false);
		poster.gameObject.AddComponent<Image>();	// the picture itself is not a bar
		RedactImageSwipe swipe = poster.gameObject.AddComponent<RedactImageSwipe>();
		swipe.playMakerFSM = fsm;
		swipe.sendEventAfterFirstSwipe = true;
		List<RedactHitBox> hitBoxes = new List<RedactHitBox>();
		for (int i = 0; i < 3; i++) {
			RectTransform bar = Ui("Bar" + i, poster);
			bar.sizeDelta = new Vector2(120, 20);
			bar.gameObject.AddComponent<Image>().type = Image.Type.Tiled;
			hitBoxes.Add(Ui("HitBox", bar).gameObject.AddComponent<RedactHitBox>());
		}
		poster.gameObject.SetActive(true);
		PlayerLoop.Frames(2);
		Assert.Equal(3, swipe.redactImages.Count);

		Swipe(hitBoxes[0]);
		Assert.Equal("Half", fsm.Fsm.ActiveState.Name);
		Assert.False(hitBoxes[0].transform.parent.gameObject.activeSelf);
		Swipe(hitBoxes[1]);
		Assert.Equal("Half", fsm.Fsm.ActiveState.Name);
		Swipe(hitBoxes[2]);
		Assert.Equal("Done", fsm.Fsm.ActiveState.Name);
	}
}
