using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J27-J31: collecting, viewing a collectable, the e-section and story sets, the matrix, redact swipes.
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
	public void J27_PickupsCountTheFindPerLevelMarkItNewAndSaveIt()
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
	public void J27_TRollingIntoAFerriteCoreCollectsItForTheLevelAndSavesIt()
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
	public void J28_OpeningACollectableShowsItsTextsRecordsInspectedNotesAndCountsItSeen()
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
	public void J29_ESectionShowsReachedOrFoundSetsAndACompletedSetGivesItsReward()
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
		Assert.Equal(new[] { "The family 2/2", "The army 1/3", "Intel 0/15", "Ferrite cores 0/256", "Red owls 0/6", "Everything 3/269" },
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
	public void J30_MatrixFaceShowsItsNineFindsAndTurningShowsTheNextLevel()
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
	public void J31_SwipingAFoundSetsRedactionRightwardUnredactsAndOpensIt()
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
		redact.toRemove = new List<int>();
		redact.redactImgs = new List<Image>();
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
	}
}
