/*
 * Runs the top menu bar: its buttons, the ability buttons, a found-items counter, the black screen
 * borders and the pull-down views those buttons open. BuildMenuBar caches each button's resting
 * anchored position and wires the click listeners. A click, a drag or an Open* call goes through
 * StartUiView, which takes a cached or new view object, parks it above the screen, builds it and
 * stores it in the matching *ActiveObj and *View fields. OpenUiView and CloseUiView then run
 * coroutines that slide the view and its button into place, with the button's name held in
 * lerpingObjectNames while they move. Update pauses or unpauses the scene from whether any
 * *ActiveObj field is set, and button animations are tracked per GameObject so a new one stops the
 * old.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// BuildMenuBar gets GrenadeLogic with GetComponent, which this attribute guarantees; GlassesLogic
/// has no such guarantee, so it can be null and UseGlasses checks for that.
/// </summary>
[RequireComponent(typeof(GrenadeLogic))]
public class MenuBar : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IEventSystemHandler {

	public Button settingsButton;
	public Button matrixButton;
	public Button eSectionButton;
	public Button eventLogButton;
	public Button mapButton;
	public Button worldMapButton;
	public Image matrixImage;
	public Text settingsText;
	public Text matrixText;
	public Text eSectionText;
	public Text eSectionSubText;
	public Text eventLogText;
	public Text mapText;
	public Text worldMapText;
	public GameObject topImage;
	/// <summary>
	/// Each newIn* array holds marker objects that the matching NewIn* method turns on or off
	/// together; StartUiView turns a button's markers off when that button's view is opened.
	/// </summary>
	public GameObject[] newInEventLog;
	public GameObject[] newInESection;
	public GameObject[] newInMatrix;
	public GameObject[] newInMap;
	public GameObject[] newInWorldMap;

	[Space(20f)]
	public Image grenadeImage;
	public Sprite spriteGrenade;
	public Sprite spriteSmokeGrenade;
	public Button grenadeButton;
	public Button glassesButton;
	public Text grenadeText;
	public Text glassesText;
	public GameObject[] newGrenade;
	public GameObject[] newGlasses;
	/// <summary>
	/// While true, the settings button's resting position is raised by smallMenuOffset, in both
	/// GetMenuButtonAnchor overloads.
	/// </summary>
	private bool smallMenu;
	private GrenadeLogic grenadeLogic;
	private GlassesLogic glassesLogic;

	[Space(20f)]
	public GameObject ferritCounter;
	public Text ferritCounterText;
	public GameObject ferritCounterImage;
	public GameObject redOwlCounterImage;

	/// <summary>
	/// The *View fields are assigned in StartUiView from the component on the spawned object, and
	/// are passed back to it as the previous view of that type the next time the view is started.
	/// </summary>
	[HideInInspector]
	public UiView_Settings settingsView;
	[HideInInspector]
	public UiView_Matrix matrixView;
	[HideInInspector]
	public UiView_ESection eSectionView;
	[HideInInspector]
	public UiView_EventLog eventLogView;
	[HideInInspector]
	public UiView_Map mapView;
	[HideInInspector]
	public UiView_Credits creditsView;
	[HideInInspector]
	public UiView_EnterCode enterCodeView;
	[HideInInspector]
	public UiView collectableView;
	[HideInInspector]
	public UiView storySetView;
	[HideInInspector]
	public UiView_WorldMap worldMapView;
	[HideInInspector]
	public QuadrantScene quadrantScene;

	/// <summary>
	/// The view object, its menu button and its UiView that drag handlers and OpenUiView act on;
	/// StartUiView sets them, and the Open* methods read them straight after calling it.
	/// </summary>
	public GameObject draggingObj;
	public Button draggingObjButton;
	public UiView draggingView;

	private Vector2 startDragButtonPos;
	/// <summary>
	/// Resting anchored positions captured in BuildMenuBar after reparenting; hide animations move
	/// objects above these and show animations return them here.
	/// </summary>
	private Vector2 settingsButtonAnchor;
	private Vector2 matrixButtonAnchor;
	private Vector2 eSectionButtonAnchor;
	private Vector2 eventButtonAnchor;
	private Vector2 mapButtonAnchor;
	private Vector2 grenadeButtonAnchor;
	private Vector2 glassesButtonAnchor;
	private Vector2 ferritCounterAnchor;
	[HideInInspector]
	public Vector2 compassAnchor;
	private Vector2 worldMapButtonAnchor;
	private Vector2 menuTopBarAnchor;
	/// <summary>
	/// Local positions of the black borders at build time; the border coroutines animate as offsets
	/// from these.
	/// </summary>
	private Vector3 blackBorderTopPos;
	private Vector3 blackBorderBottomPos;

	/// <summary>
	/// Non-null while that view is open; Update pauses the scene whenever one of them is set and
	/// AnyActiveMenu reports on them.
	/// </summary>
	public GameObject eventLogActiveObj;
	public GameObject settingsActiveObj;
	public GameObject matrixActiveObj;
	public GameObject eSectionActiveObj;
	public GameObject mapActiveObj;
	public GameObject storySetActiveObj;
	public GameObject collectableActiveObj;
	public GameObject enterCodeActiveObj;
	public GameObject creditsActiveObj;
	public GameObject worldMapActiveObj;

	/// <summary>
	/// Reused view instances; GetViewObject fills and returns these for settings, event log,
	/// e-section and collectable, while the other cache fields are not filled by it.
	/// </summary>
	public GameObject eventLogCacheObj;
	public GameObject settingsCacheObj;
	public GameObject matrixCacheObj;
	public GameObject eSectionCacheObj;
	public GameObject mapCacheObj;
	public GameObject storySetCacheObj;
	public GameObject collectableCacheObj;
	GameObject collectableCachePrefab;	// the standard or the vertical view, whichever collectableCacheObj was made from
	public GameObject enterCodeCacheObj;
	public GameObject worldMapCacheObj;

	/// <summary>
	/// Mirrors whether menuCloser is shown and the scene interaction block is held; only PauseGame
	/// changes it.
	/// </summary>
	private bool paused;
	private bool hideShortcuts;
	private bool showingBlackBorders;
	private bool dragging;
	/// <summary>
	/// Set when one drag event moves more than 50 units vertically and cleared by DragFast;
	/// OnEndDrag treats them as a flick that closes or opens the view outright.
	/// </summary>
	private bool fastDragUp;
	private bool fastDragDown;
	/// <summary>
	/// Time and pointer position at drag start, used by OnEndDrag to tell a tap (under 0.8 s and
	/// under 20 units) from a real drag.
	/// </summary>
	private float dragTime;
	private Vector2 dragStartPos;
	/// <summary>
	/// Stops a second BuildMenuBar call from adding a second copy of every click listener.
	/// </summary>
	private bool listenerAdded;
	/// <summary>
	/// While true, OpenViewTransition skips the slide and snaps to the target; at the end it
	/// re-enables menuCloser if the menu is interactable and clears the flag.
	/// </summary>
	private bool tempStopMenuCloser;
	private SceneController sC;
	private AppMaster aM;
	private float startTime;
	private Coroutine counterCoroutine;
	/// <summary>
	/// Upward shift in anchored units for the settings button in small-menu mode; an anchor of (0,
	/// -30) becomes (0, 12).
	/// </summary>
	private float smallMenuOffset = 42f;

	public Dictionary<StorySet, List<FSMBundle>> fsmSendbackStorySet = new Dictionary<StorySet, List<FSMBundle>>();
	/// <summary>
	/// FSM events keyed by collectable, sent by OpenCollectable when that collectable is shown and
	/// then removed, so a registration fires once.
	/// </summary>
	public Dictionary<Collectable, List<FSMBundle>> fsmSendbackCollectable = new Dictionary<Collectable, List<FSMBundle>>();
	/// <summary>
	/// FSM events sent when a story set or collectable view closes, either in CloseViewTransition
	/// or when StartUiView replaces the previous view; the key is removed after sending.
	/// </summary>
	public Dictionary<StorySet, List<FSMBundle>> fsmCloseSendbackStorySet = new Dictionary<StorySet, List<FSMBundle>>();
	public Dictionary<Collectable, List<FSMBundle>> fsmCloseSendbackCollectable = new Dictionary<Collectable, List<FSMBundle>>();
	/// <summary>
	/// At most one running show or hide coroutine per GameObject; StopAnimating uses it to cancel
	/// the old one before a new one starts.
	/// </summary>
	private Dictionary<GameObject, Coroutine> animationCoroutines = new Dictionary<GameObject, Coroutine>();
	/// <summary>
	/// Names of menu buttons whose view is sliding open or shut; while it is non-empty
	/// OpenCloseView ignores clicks, and OnBeginDrag ignores a button whose name is in it.
	/// </summary>
	public HashSet<string> lerpingObjectNames = new HashSet<string>();

	private bool interactable = true;
	private float screenHeightDefault = 600f;

	/// <summary>
	/// Shared by all MenuBar instances and passed to both BlockSceneInteraction and
	/// RemoveSceneInteractionBlock, so the add and remove refer to the same block.
	/// </summary>
	protected static BlockingObject menuInteractionPrevention = new BlockingObject("Menu Blocking Interaction");

	public GrenadeLogic GrenadeLogic {
		get { return grenadeLogic; }
	}

	public GlassesLogic GlassesLogic {
		get { return glassesLogic; }
	}

	public bool IsAnimatingView {
		get { return lerpingObjectNames.Count > 0; }
	}

	/// <summary>
	/// Setting this pushes the value to the open views and the menu buttons through
	/// SetAllInteractable, which may also snap a half-dragged view back open.
	/// </summary>
	public bool Interactable {
		get { return interactable; }
		set {
			interactable = value;
			SetAllInteractable(value);
		}
	}

	public bool Paused {
		get { return paused; }
	}

	public bool HideShortcuts {
		get { return hideShortcuts; }
		set { hideShortcuts = value; }
	}

	public bool ShowingBlackBorders {
		get { return showingBlackBorders; }
	}

	/// <summary>
	/// Must run before the other members are used, since it assigns aM and sC, which the handlers
	/// and coroutines dereference.
	/// </summary>
	public void BuildMenuBar() {
		startTime = Time.time;
		aM = AppMaster.Instance;
		sC = SceneController.Instance;

		// Ability buttons are shown only if AppMaster reports the ability; passing true to
		// SetParent keeps their on-screen position while moving them under abilitiesHolder.
		grenadeButton.gameObject.SetActive(aM.HasGrenade);
		grenadeButton.transform.SetParent(sC.uiCanvas.abilitiesHolder, true);
		glassesButton.gameObject.SetActive(aM.HasGlasses);
		glassesButton.transform.SetParent(sC.uiCanvas.abilitiesHolder, true);
		worldMapButton.gameObject.SetActive(aM.HasWorldMap);
		ferritCounter.transform.SetParent(sC.uiCanvas.abilitiesHolder, true);

		// Anchors are read after the reparenting above, so they are relative to the new parent
		// that the later animations also use.
		glassesButtonAnchor = glassesButton.GetComponent<RectTransform>().anchoredPosition;
		grenadeButtonAnchor = grenadeButton.GetComponent<RectTransform>().anchoredPosition;
		ferritCounterAnchor = ferritCounter.GetComponent<RectTransform>().anchoredPosition;
		settingsButtonAnchor = settingsButton.GetComponent<RectTransform>().anchoredPosition;
		eventButtonAnchor = eventLogButton.GetComponent<RectTransform>().anchoredPosition;
		eSectionButtonAnchor = eSectionButton.GetComponent<RectTransform>().anchoredPosition;
		matrixButtonAnchor = matrixButton.GetComponent<RectTransform>().anchoredPosition;
		mapButtonAnchor = mapButton.GetComponent<RectTransform>().anchoredPosition;
		worldMapButtonAnchor = worldMapButton.GetComponent<RectTransform>().anchoredPosition;
		menuTopBarAnchor = topImage.GetComponent<RectTransform>().anchoredPosition;

		// The counter stays hidden until FerritCounterUpdate or RedOwlCounterUpdate shows it.
		ferritCounter.SetActive(false);

		quadrantScene = FindObjectOfType<QuadrantScene>();
		grenadeLogic = GetComponent<GrenadeLogic>();
		glassesLogic = GetComponent<GlassesLogic>();

		if (matrixImage != null) {
			if (SceneController.Instance.currentLevel.matrixSprite != null) {
				matrixImage.sprite = SceneController.Instance.currentLevel.matrixSprite;
			} else {
				Debug.Log("No matrix sprite set on leveldata: " + SceneController.Instance.currentLevel.name);
			}
		}

		// Needs aM, assigned above, for the text database and language.
		UpdateLanguageForMenu();

		blackBorderTopPos = sC.uiCanvas.blackBorderTop.transform.localPosition;
		blackBorderBottomPos = sC.uiCanvas.blackBorderBottom.transform.localPosition;

		if (!listenerAdded) {
			// The lambdas read the *ActiveObj and *View fields when clicked, not when added, so
			// each click toggles against the current state; the map view goes to mapHolder, the
			// rest to subMenuHolder.
			settingsButton.onClick.AddListener(() => OpenCloseView(settingsActiveObj, settingsButton, settingsView, aM.settings.uiSettings, sC.uiCanvas.subMenuHolder));
			eventLogButton.onClick.AddListener(() => OpenCloseView(eventLogActiveObj, eventLogButton, eventLogView, aM.settings.uiEventLog, sC.uiCanvas.subMenuHolder));
			matrixButton.onClick.AddListener(() => OpenCloseView(matrixActiveObj, matrixButton, matrixView, aM.settings.uiMatrix, sC.uiCanvas.subMenuHolder));
			mapButton.onClick.AddListener(() => OpenCloseView(mapActiveObj, mapButton, mapView, aM.settings.uiMap, sC.uiCanvas.mapHolder));
			eSectionButton.onClick.AddListener(() => OpenCloseView(eSectionActiveObj, eSectionButton, eSectionView, aM.settings.uiESection, sC.uiCanvas.subMenuHolder));
			grenadeButton.onClick.AddListener(() => UseGrenade());
			glassesButton.onClick.AddListener(() => UseGlasses());
			worldMapButton.onClick.AddListener(() => OpenCloseView(worldMapActiveObj, worldMapButton, worldMapView, aM.settings.uiWorldMap, sC.uiCanvas.subMenuHolder));
			listenerAdded = true;
		}
	}

	/// <summary>
	/// Pause state follows the open views: all null while paused unpauses, any set while unpaused
	/// pauses. creditsActiveObj is not among the fields checked here.
	/// </summary>
	public void Update() {
		if (collectableActiveObj == null && mapActiveObj == null && eSectionActiveObj == null && eventLogActiveObj == null
			&& matrixActiveObj == null && settingsActiveObj == null && storySetActiveObj == null && enterCodeActiveObj == null
			&& worldMapActiveObj == null && paused) {
			PauseGame(false);
		}

		if (!paused) {
			if (collectableActiveObj != null || mapActiveObj != null || eSectionActiveObj != null || eventLogActiveObj != null
				|| matrixActiveObj != null || settingsActiveObj != null || storySetActiveObj != null || enterCodeActiveObj != null
				|| worldMapActiveObj != null) {
				PauseGame(true);
			}
		}

		// With the menu interactable, Android quits in the 0_50_Space scene, and elsewhere quits
		// if the settings view is set or opens settings otherwise; other platforms close the menu
		// or open settings. With the menu not interactable, a quit confirmation is shown unless a
		// popup is already up.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (interactable) {
				if (PlatformInfo.ActivePlatform == PlatformInfo.Platform.Android) {
					if (SceneManager.GetActiveScene().name == "0_50_Space") {
						if (!sC.IsShowingPopUp()) {
							Application.Quit();
						}
					} else if (!sC.IsShowingPopUp()) {
						if (settingsView != null) {
							Application.Quit();
						} else {
							OpenSettings();
						}
					}
				} else if (settingsView != null) {
					CloseMenu();
				} else {
					OpenSettings();
				}
			} else if (!sC.IsShowingPopUp()) {
				// Freezes scaled time while the confirm popup is up; both DialogQuit and
				// DialogCancel set it back to 1.
				Time.timeScale = 0f;
				sC.ShowPopUp("Settings_QuitConfirm", () => DialogQuit(), () => DialogCancel(),
					"Settings_NewProfile_Yes", "Settings_NewProfile_No", 0.5f);
			}
		}
	}

	private void DialogQuit() {
		Time.timeScale = 1f;
		Application.Quit();
	}

	private void DialogCancel() {
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Click handler for the menu buttons. A null obj means the view is closed, so it is started
	/// above the screen and slid down; otherwise it is slid up. Clicks are ignored while any view
	/// transition runs.
	/// </summary>
	public void OpenCloseView(GameObject obj, Button b, UiView view, GameObject uiInst, RectTransform spawnParent) {
		if (lerpingObjectNames.Count == 0) {
			if (obj == null) {
				startDragButtonPos = GetMenuButtonAnchor(b);
				StartUiView(uiInst, spawnParent, b, view);
				OpenUiView(draggingObj, draggingObjButton, false, draggingView);
			} else {
				// Closing the e-section also closes its story set panel, which sits on top of it.
				if (obj.Equals(eSectionActiveObj)) {
					CloseUiView(storySetActiveObj, null, storySetView);
				}
				CloseUiView(obj, b, view);
			}
		}
	}

	/// <summary>
	/// Chooses what the drag will move. The first matching branch wins: the settings, event log,
	/// e-section, matrix and map buttons or their open views, then an open collectable, enter-code
	/// or story set view, then the world map. If the pressed button's view is closed, StartUiView
	/// creates it above the screen so the drag pulls it down; if open, the open view becomes the
	/// drag target.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData) {
		if (eventData.rawPointerPress != null && interactable) {
			dragging = true;
			Transform pressed = eventData.rawPointerPress.transform;

			// && binds tighter than ||, so this matches a press on the button, or on the open view
			// when one exists.
			if (pressed.IsChildOf(settingsButton.transform) || settingsActiveObj != null && pressed.IsChildOf(settingsActiveObj.transform)) {
				if (settingsButton.interactable && !lerpingObjectNames.Contains(settingsButton.name)) {
					if (settingsActiveObj == null) {
						startDragButtonPos = GetMenuButtonAnchor(MenuButtonType.MENU);
						StartUiView(aM.settings.uiSettings, sC.uiCanvas.subMenuHolder, settingsButton, settingsView);
					} else {
						draggingObj = settingsActiveObj;
						draggingObjButton = settingsButton;
						draggingView = settingsView;
					}
				}
			} else if (pressed.IsChildOf(eventLogButton.transform) || eventLogActiveObj != null && pressed.IsChildOf(eventLogActiveObj.transform)) {
				if (eventLogButton.interactable && !lerpingObjectNames.Contains(eventLogButton.name)) {
					if (eventLogActiveObj == null) {
						startDragButtonPos = eventButtonAnchor;
						StartUiView(aM.settings.uiEventLog, sC.uiCanvas.subMenuHolder, eventLogButton, eventLogView);
					} else {
						draggingObj = eventLogActiveObj;
						draggingObjButton = eventLogButton;
						draggingView = eventLogView;
					}
				}
			} else if (pressed.IsChildOf(eSectionButton.transform) || eSectionActiveObj != null && pressed.IsChildOf(eSectionActiveObj.transform)) {
				if (eSectionButton.interactable && !lerpingObjectNames.Contains(eSectionButton.name)) {
					if (eSectionActiveObj == null) {
						startDragButtonPos = eSectionButtonAnchor;
						StartUiView(aM.settings.uiESection, sC.uiCanvas.subMenuHolder, eSectionButton, eSectionView);
					} else {
						draggingObj = eSectionActiveObj;
						draggingObjButton = eSectionButton;
						draggingView = eSectionView;
					}
				}
			} else if (pressed.IsChildOf(matrixButton.transform) || matrixActiveObj != null && pressed.IsChildOf(matrixActiveObj.transform)) {
				if (matrixButton.interactable && !lerpingObjectNames.Contains(matrixButton.name)) {
					if (matrixActiveObj == null) {
						startDragButtonPos = matrixButtonAnchor;
						StartUiView(aM.settings.uiMatrix, sC.uiCanvas.subMenuHolder, matrixButton, matrixView);
					} else {
						draggingObj = matrixActiveObj;
						draggingObjButton = matrixButton;
						draggingView = matrixView;
					}
				}
			} else if (pressed.IsChildOf(mapButton.transform) || mapActiveObj != null && pressed.IsChildOf(mapActiveObj.transform)) {
				if (mapButton.interactable && !lerpingObjectNames.Contains(mapButton.name)) {
					if (mapActiveObj == null) {
						startDragButtonPos = mapButtonAnchor;
						StartUiView(aM.settings.uiMap, sC.uiCanvas.mapHolder, mapButton, mapView);
					} else {
						draggingObj = mapActiveObj;
						draggingObjButton = mapButton;
						draggingView = mapView;
					}
				}
			} else if (collectableActiveObj != null) {
				// Collectable and enter-code views can be dragged only while their close button is
				// interactable; these targets have no menu button, so draggingObjButton is
				// cleared.
				UiView_Collectable collectableUi = collectableView.GetComponent<UiView_Collectable>();
				Button closeButton = collectableUi.CloseButtonButton;
				if (pressed.IsChildOf(collectableActiveObj.transform) && closeButton.interactable) {
					draggingObj = collectableActiveObj;
					draggingObjButton = null;
					draggingView = collectableView;
				}
			} else if (enterCodeActiveObj != null) {
				Button closeButton = enterCodeView.closeButtonButton;
				if (pressed.IsChildOf(enterCodeActiveObj.transform) && closeButton.interactable) {
					draggingObj = enterCodeActiveObj;
					draggingObjButton = null;
					draggingView = enterCodeView;
				}
			} else if (storySetActiveObj != null) {
				if (pressed.IsChildOf(storySetActiveObj.transform)) {
					draggingObj = storySetActiveObj;
					draggingObjButton = null;
					draggingView = storySetView;
				}
			} else if (pressed.IsChildOf(worldMapButton.transform) || worldMapActiveObj != null && pressed.IsChildOf(worldMapActiveObj.transform)) {
				if (worldMapButton.interactable && !lerpingObjectNames.Contains(worldMapButton.name)) {
					if (worldMapActiveObj == null) {
						startDragButtonPos = worldMapButtonAnchor;
						StartUiView(aM.settings.uiWorldMap, sC.uiCanvas.subMenuHolder, worldMapButton, worldMapView);
					} else {
						draggingObj = worldMapActiveObj;
						draggingObjButton = worldMapButton;
						draggingView = worldMapView;
					}
				}
			}
		}

		// Recorded whether or not a target was chosen; draggingObj is not reset here, so if no
		// branch matched it still refers to the previous target.
		dragTime = Time.time;
		dragStartPos = eventData.position;

		if (draggingObj != null) {
			UiView view = draggingObj.GetComponent<UiView>();
			if (view != null) {
				view.OnViewDragBegun();
			}
		}
	}

	/// <summary>
	/// Any single event moving more than 50 units up or down marks a flick; a DragFast coroutine
	/// starts per such event.
	/// </summary>
	public void OnDrag(PointerEventData eventData) {
		if (eventData.delta.y > 50f) {
			fastDragUp = true;
			StartCoroutine(DragFast());
		}
		if (eventData.delta.y < -50f) {
			fastDragDown = true;
			StartCoroutine(DragFast());
		}

		if (draggingObj != null && interactable) {
			RectTransform viewRect = draggingObj.GetComponent<RectTransform>();
			float deltaY = eventData.delta.y;
			// Caps downward travel at y = -50: from y = -30, a delta of -40 would reach -70, so
			// deltaY becomes -50 - (-30) = -20.
			float minY = -50f;
			if (deltaY < 0f) {
				if (viewRect.localPosition.y + deltaY < minY) {
					deltaY = minY - viewRect.anchoredPosition.y;
				}
			}

			// Moves on any upward delta, and on a downward one only while the view is above -50.
			if (deltaY < 0f && viewRect.anchoredPosition.y > -50f || deltaY > 0f) {
				// Shifts the world position by the pointer delta so the view follows the pointer.
				viewRect.position = new Vector2(viewRect.position.x, viewRect.position.y + deltaY);

				// The view's menu button rides along with it.
				if (draggingObjButton != null) {
					RectTransform buttonRect = draggingObjButton.GetComponent<RectTransform>();
					buttonRect.position = new Vector2(buttonRect.position.x, buttonRect.position.y + deltaY);
				}

				// A story set panel opened inside the e-section moves with it.
				if (storySetView != null && draggingObj == eSectionActiveObj) {
					RectTransform storySetRect = storySetActiveObj.GetComponent<RectTransform>();
					storySetRect.position = new Vector2(storySetRect.position.x, storySetRect.position.y + deltaY);
				}
			}
		}
	}

	/// <summary>
	/// Clears both flags 0.3 s of scaled time later; an earlier coroutine can clear them sooner
	/// than 0.3 s after the latest fast event.
	/// </summary>
	private IEnumerator DragFast() {
		yield return new WaitForSeconds(0.3f);
		fastDragUp = false;
		fastDragDown = false;
	}

	/// <summary>
	/// Ends a drag by sliding the target fully open or shut. Checked in order: a flick up closes, a
	/// flick down opens, a tap toggles by position, and otherwise a view whose anchored y is below
	/// 300 opens and one at or above closes; a slow drag ending at y 120 reopens, one at 350
	/// closes. E-section moves carry the story set panel along.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData) {
		if (interactable) {
			dragging = false;
			float distance = Vector2.Distance(dragStartPos, eventData.position);

			if (fastDragUp) {
				CloseUiView(draggingObj, draggingObjButton, draggingView);
				if (storySetActiveObj != null && draggingObj == eSectionActiveObj) {
					CloseUiView(storySetActiveObj, null, storySetView);
				}
				// The collectable's roll-up sound is played here, since CloseViewTransition plays
				// none for collectables.
				if (draggingObj == collectableActiveObj) {
					sC.AudioPlayerInstance.Play2DAudio(aM.settings.uiViewRollsUp);
				}
			} else if (fastDragDown) {
				OpenUiView(draggingObj, draggingObjButton, false, draggingView);
				if (storySetActiveObj != null && draggingObj == eSectionActiveObj) {
					OpenUiView(storySetActiveObj, null, false, storySetView);
				}
			} else if (Time.time - dragTime < 0.8f && distance < 20f) {
				// For a tap, a view already pulled above its resting y of 0 is closed, otherwise
				// it is reopened.
				if (draggingObj.GetComponent<RectTransform>().anchoredPosition.y < 0f) {
					CloseUiView(draggingObj, draggingObjButton, draggingView);
					if (storySetActiveObj != null && draggingObj == eSectionActiveObj) {
						CloseUiView(storySetActiveObj, null, storySetView);
					}
					if (draggingObj == collectableActiveObj) {
						sC.AudioPlayerInstance.Play2DAudio(aM.settings.uiViewRollsUp);
					}
				} else {
					OpenUiView(draggingObj, draggingObjButton, false, draggingView);
					if (storySetActiveObj != null && draggingObj == eSectionActiveObj) {
						OpenUiView(storySetActiveObj, null, false, storySetView);
					}
				}
			} else if (draggingObj != null) {
				RectTransform viewRect = draggingObj.GetComponent<RectTransform>();
				if (viewRect.anchoredPosition.y < 300f) {
					OpenUiView(draggingObj, draggingObjButton, false, draggingView);
					if (storySetActiveObj != null && draggingObj == eSectionActiveObj) {
						OpenUiView(storySetActiveObj, null, false, storySetView);
					}
				} else {
					CloseUiView(draggingObj, draggingObjButton, draggingView);
					if (storySetActiveObj != null && draggingObj == eSectionActiveObj) {
						CloseUiView(storySetActiveObj, null, storySetView);
					}
					if (draggingObj == collectableActiveObj) {
						sC.AudioPlayerInstance.Play2DAudio(aM.settings.uiViewRollsUp);
					}
				}
			}
		}
		// Reset after every drag end, interactable or not.
		dragTime = 0f;
	}

	/// <summary>
	/// Returns the object to show for a view prefab. Settings, e-section and event log each keep
	/// one instance that is reused; any other prefab is instantiated anew on each call.
	/// </summary>
	private GameObject GetViewObject(GameObject viewInst) {
		if (viewInst == aM.settings.uiSettings) {
			if (settingsCacheObj == null) {
				settingsCacheObj = Instantiate<GameObject>(viewInst);
			}
			return settingsCacheObj;
		}
		if (viewInst == aM.settings.uiCollectable || viewInst == aM.settings.uiCollectableVertical) {
			// The standard and vertical collectable prefabs share one cache field, so switching
			// prefabs makes a new instance: vertical then standard instantiates twice.
			if (collectableCacheObj == null || collectableCachePrefab != viewInst) {
				collectableCacheObj = Instantiate<GameObject>(viewInst);
				collectableCachePrefab = viewInst;
			}
			return collectableCacheObj;
		}
		if (viewInst == aM.settings.uiESection) {
			if (eSectionCacheObj == null) {
				eSectionCacheObj = Instantiate<GameObject>(viewInst);
			}
			return eSectionCacheObj;
		}
		if (viewInst == aM.settings.uiEventLog) {
			if (eventLogCacheObj == null) {
				eventLogCacheObj = Instantiate<GameObject>(viewInst);
			}
			return eventLogCacheObj;
		}
		return Instantiate<GameObject>(viewInst);
	}

	/// <summary>
	/// Prepares a view before any slide: gets the object, parents it, positions it above the
	/// screen, fires close events and closes the previous view of that type, builds the new one,
	/// pauses, plays its sound and records it in the field for its button or type. Callers follow
	/// with OpenUiView, or a drag moves it.
	/// </summary>
	public void StartUiView(GameObject spawnThis, RectTransform parent, Button typeButton, UiView targetView) {
		GameObject viewObj = GetViewObject(spawnThis);
		viewObj.SetActive(true);
		RectTransform viewRect = viewObj.GetComponent<RectTransform>();
		// false keeps local layout values rather than world position, and the next lines reset
		// scale, rotation and sibling order for reused objects.
		viewRect.SetParent(parent, false);
		viewRect.localScale = Vector3.one;
		viewRect.localRotation = Quaternion.identity;
		viewRect.SetAsLastSibling();
		viewRect.localPosition = new Vector3(viewRect.localPosition.x, 0f);
		// Raises the view by its height less 10: height 500 and anchored y 0 give 490, leaving 10
		// units showing; OpenViewTransition later lowers it to 0.
		viewRect.anchoredPosition = new Vector2(viewRect.anchoredPosition.x, viewRect.anchoredPosition.y + viewRect.rect.height - 10f);

		draggingObj = viewObj;
		// With no button (collectable, code, credits), draggingObjButton keeps its previous value.
		if (typeButton != null) {
			draggingObjButton = typeButton;
		}
		topImage.transform.SetAsLastSibling();

		// targetView here is the caller's previous view of this type; its pending close events
		// fire before it is replaced.
		if (targetView != null) {
			if (targetView is UiView_StorySet) {
				StorySet story = targetView.GetComponent<UiView_StorySet>().Story;
				if (fsmCloseSendbackStorySet.ContainsKey(story)) {
					foreach (FSMBundle bundle in fsmCloseSendbackStorySet[story]) {
						bundle.fsm.SendEvent(bundle.eventToSend);
					}
				}
				fsmCloseSendbackStorySet.Remove(story);
			} else if (targetView is UiView_Collectable) {
				Collectable collectable = targetView.GetComponent<UiView_Collectable>().collectable;
				if (fsmCloseSendbackCollectable.ContainsKey(collectable)) {
					foreach (FSMBundle bundle in fsmCloseSendbackCollectable[collectable]) {
						bundle.fsm.SendEvent(bundle.eventToSend);
					}
				}
				fsmCloseSendbackCollectable.Remove(collectable);
			}

			// The previous view is closed before reuse, except when the new object is a
			// collectable view.
			if (!(viewObj.GetComponent<UiView>() is UiView_Collectable)) {
				targetView.CloseView();
			}
		}

		// From here targetView is the newly spawned view; settings is the only one built with
		// false.
		targetView = viewObj.GetComponent<UiView>();
		targetView.BuildView(!(targetView is UiView_Settings));
		draggingView = targetView;
		PauseGame(true);

		// No roll-down sound in the first second after BuildMenuBar; a view's own clip is
		// preferred over the type default, and story set and collectable views play none here.
		if (Time.time > startTime + 1f) {
			if (draggingView is UiView_Settings) {
				sC.AudioPlayerInstance.Play2DAudio(draggingView.viewRollsDownSound.clip != null ? draggingView.viewRollsDownSound : aM.settings.menuRollsDown);
			} else if (draggingView is UiView_EventLog) {
				sC.AudioPlayerInstance.Play2DAudio(draggingView.viewRollsDownSound.clip != null ? draggingView.viewRollsDownSound : aM.settings.logRollsDown);
			} else if (draggingView is UiView_ESection) {
				sC.AudioPlayerInstance.Play2DAudio(draggingView.viewRollsDownSound.clip != null ? draggingView.viewRollsDownSound : aM.settings.eSectionRollsDown);
			} else if (draggingView is UiView_Matrix) {
				sC.AudioPlayerInstance.Play2DAudio(draggingView.viewRollsDownSound.clip != null ? draggingView.viewRollsDownSound : aM.settings.matrixRollsDown);
			} else if (draggingView is UiView_Map) {
				sC.AudioPlayerInstance.Play2DAudio(draggingView.viewRollsDownSound.clip != null ? draggingView.viewRollsDownSound : aM.settings.mapRollsDown);
			} else if (!(draggingView is UiView_StorySet) && !(draggingView is UiView_Collectable)) {
				sC.AudioPlayerInstance.Play2DAudio(draggingView.viewRollsDownSound.clip != null ? draggingView.viewRollsDownSound : aM.settings.uiViewRollsDown);
			}
		}

		// Registration is by button identity; settings also stops scaled time, which
		// CloseViewTransition restores to 1.
		if (typeButton == settingsButton) {
			settingsView = targetView as UiView_Settings;
			settingsActiveObj = viewObj;
			Time.timeScale = 0f;
		}
		if (typeButton == eventLogButton) {
			NewInEventLog(false);
			eventLogView = targetView as UiView_EventLog;
			eventLogActiveObj = viewObj;
		}
		if (typeButton == matrixButton) {
			NewInMatrix(false);
			matrixView = targetView as UiView_Matrix;
			matrixActiveObj = viewObj;
		}
		if (typeButton == eSectionButton) {
			NewInESection(false);
			eSectionView = targetView as UiView_ESection;
			eSectionActiveObj = viewObj;
		}
		if (typeButton == mapButton) {
			NewInMap(false);
			mapView = targetView as UiView_Map;
			mapActiveObj = viewObj;
		}
		if (typeButton == worldMapButton) {
			NewInWorldMap(false);
			worldMapView = targetView as UiView_WorldMap;
			worldMapActiveObj = viewObj;
		}
		// Views with no menu button are recognised by their component type instead.
		if (targetView.GetComponent<UiView_Collectable>() != null) {
			collectableView = targetView as UiView_Collectable;
			collectableActiveObj = viewObj;
		}
		if (targetView.GetComponent<UiView_EnterCode>() != null) {
			enterCodeView = targetView as UiView_EnterCode;
			enterCodeActiveObj = viewObj;
		}
		if (targetView.GetComponent<UiView_Credits>() != null) {
			creditsView = targetView as UiView_Credits;
			creditsActiveObj = viewObj;
		}
	}

	/// <summary>
	/// Slides a started view to its resting place. Unless closeNone, it then shuts each other open
	/// view whose close* flag is set on targetView and clears its field, and it leaves throwing
	/// mode if active.
	/// </summary>
	public void OpenUiView(GameObject dragObj, Button dragObjButton, bool closeNone, UiView targetView) {
		if (dragObjButton != null) {
			// Stops any show or hide animation on the button so it does not fight the slide.
			StopAnimating(dragObjButton.gameObject);
		}
		StartCoroutine(OpenViewTransition(dragObj, dragObjButton != null ? dragObjButton.gameObject : null));

		if (!closeNone && targetView != null) {
			if (targetView.closeEventLog && eventLogActiveObj != null) {
				CloseUiView(eventLogActiveObj, eventLogButton, eventLogView);
				// Cleared at once; the close coroutine keeps its own reference and finishes the
				// slide.
				eventLogActiveObj = null;
			}
			if (targetView.closeSettings && settingsActiveObj != null) {
				CloseUiView(settingsActiveObj, settingsButton, settingsView);
				settingsActiveObj = null;
			}
			if (targetView.closeESection && eSectionActiveObj != null) {
				CloseUiView(eSectionActiveObj, eSectionButton, eSectionView);
				eSectionActiveObj = null;
			}
			if (targetView.closeMatrix && matrixActiveObj != null) {
				CloseUiView(matrixActiveObj, matrixButton, matrixView);
				matrixActiveObj = null;
			}
			if (targetView.closeMap && mapActiveObj != null) {
				CloseUiView(mapActiveObj, mapButton, mapView);
				mapActiveObj = null;
			}
			if (targetView.closeStorySet && storySetActiveObj != null) {
				CloseUiView(storySetActiveObj, null, storySetView);
				storySetActiveObj = null;
			}
			if (targetView.closeCollectable && collectableActiveObj != null) {
				CloseUiView(collectableActiveObj, null, collectableView);
				collectableActiveObj = null;
			}
			if (targetView.closeWorldMap && worldMapActiveObj != null) {
				CloseUiView(worldMapActiveObj, worldMapButton, worldMapView);
				worldMapActiveObj = null;
			}
		}

		if (sC.tController != null && sC.tController.TState == TStateType.THROWING) {
			sC.tController.ExitFromThrowMode();
		}
	}

	/// <summary>
	/// Stops the button's show or hide animation, then slides the view up and closes it at the end.
	/// </summary>
	public void CloseUiView(GameObject closeObj, Button closeObjButton, UiView targetView) {
		if (closeObjButton != null) {
			StopAnimating(closeObjButton.gameObject);
		}
		StartCoroutine(CloseViewTransition(closeObj, closeObjButton, targetView));
	}

	/// <summary>
	/// Showing menuCloser and blocking scene interaction go with the paused flag; unpausing removes
	/// the same static block object.
	/// </summary>
	public void PauseGame(bool pause) {
		if (pause) {
			paused = true;
			sC.uiCanvas.menuCloser.gameObject.SetActive(true);
			sC.BlockSceneInteraction(menuInteractionPrevention);
		} else {
			paused = false;
			sC.uiCanvas.menuCloser.gameObject.SetActive(false);
			sC.RemoveSceneInteractionBlock(menuInteractionPrevention);
		}
	}

	/// <summary>
	/// A null array is skipped; the elements themselves are not null-checked.
	/// </summary>
	public void NewInESection(bool state) {
		if (newInESection != null) {
			foreach (GameObject marker in newInESection) {
				marker.SetActive(state);
			}
		}
	}

	public void NewInMatrix(bool state) {
		if (newInMatrix != null) {
			foreach (GameObject marker in newInMatrix) {
				marker.SetActive(state);
			}
		}
	}

	public void NewGrenade(bool state) {
		if (newGrenade != null) {
			foreach (GameObject marker in newGrenade) {
				marker.SetActive(state);
			}
		}
	}

	public void NewGlasses(bool state) {
		if (newGlasses != null) {
			foreach (GameObject marker in newGlasses) {
				marker.SetActive(state);
			}
		}
	}

	public void NewInEventLog(bool state) {
		if (newInEventLog != null) {
			foreach (GameObject marker in newInEventLog) {
				marker.SetActive(state);
			}
		}
	}

	public void NewInMap(bool state) {
		if (newInMap != null) {
			foreach (GameObject marker in newInMap) {
				marker.SetActive(state);
			}
		}
	}

	public void NewInWorldMap(bool state) {
		if (newInWorldMap != null) {
			foreach (GameObject marker in newInWorldMap) {
				marker.SetActive(state);
			}
		}
	}

	/// <summary>
	/// Fills the button labels from menuTextDatabase in the current language; label fields left
	/// unassigned are skipped. The world map label uses the Menu_MoleButton key.
	/// </summary>
	public void UpdateLanguageForMenu() {
		GoogleDataSheetWithKeysHolder textDatabase = aM.settings.menuTextDatabase;
		string language = aM.Language;

		if (settingsText != null) {
			settingsText.text = textDatabase.GetData("Menu_SettingsButton", language);
		}
		if (matrixText != null) {
			matrixText.text = textDatabase.GetData("Menu_MatrixButton", language);
		}
		if (eSectionText != null) {
			eSectionText.text = textDatabase.GetData("Menu_ESectionButton", language);
		}
		if (eSectionSubText != null) {
			eSectionSubText.text = textDatabase.GetData("Menu_ESectionButtonSub", language);
		}
		if (eventLogText != null) {
			eventLogText.text = textDatabase.GetData("Menu_EventLogButton", language);
		}
		if (mapText != null) {
			mapText.text = textDatabase.GetData("Menu_MapButton", language);
		}
		if (worldMapText != null) {
			worldMapText.text = textDatabase.GetData("Menu_MoleButton", language);
		}
	}

	/// <summary>
	/// If no settings view is known yet, opens one first, so the second check sees the view
	/// StartUiView just stored.
	/// </summary>
	public void OpenSettings(MenuViewType type) {
		if (settingsView == null) {
			OpenSettings();
		}
		if (settingsView != null) {
			settingsView.OpenMenu(type);
		}
	}

	/// <summary>
	/// OpenUiView must follow StartUiView, since it reads the dragging fields StartUiView set.
	/// </summary>
	public void OpenSettings() {
		if (aM.settings.uiSettings != null) {
			StartUiView(aM.settings.uiSettings, sC.uiCanvas.subMenuHolder, settingsButton, settingsView);
			OpenUiView(draggingObj, draggingObjButton, false, draggingView);
		}
	}

	public void OpenMatrix() {
		if (aM.settings.uiMatrix != null) {
			StartUiView(aM.settings.uiMatrix, sC.uiCanvas.subMenuHolder, matrixButton, matrixView);
			OpenUiView(draggingObj, draggingObjButton, false, draggingView);
		}
	}

	/// <summary>
	/// The level change is deferred to a coroutine so the new matrix view gets a frame to build.
	/// </summary>
	public void OpenMatrixAtLevel(int level) {
		OpenMatrix();
		StartCoroutine(OpenMatrixWait(level));
	}

	private IEnumerator OpenMatrixWait(int level) {
		// Waits until end of frame before using matrixView, which StartUiView assigned.
		yield return new WaitForEndOfFrame();
		matrixView.matrixDrag.ChangeLevelToShow(level);
	}

	public void OpenESection(StorySet ss) {
		if (aM.settings.uiESection != null) {
			StartUiView(aM.settings.uiESection, sC.uiCanvas.subMenuHolder, eSectionButton, eSectionView);
			OpenUiView(draggingObj, draggingObjButton, false, draggingView);
			// With a story set given, the e-section scrolls to it and opens it.
			if (ss != null) {
				if (eSectionView == null) {
					StartUiView(aM.settings.uiESection, sC.uiCanvas.subMenuHolder, eSectionButton, storySetView);
					OpenUiView(draggingObj, draggingObjButton, false, draggingView);
				}
				eSectionView.SnapToStorySet(ss);
				eSectionView.OpenStorySet(ss);
			}
		}
	}

	public void OpenEventLog() {
		if (aM.settings.uiEventLog != null) {
			StartUiView(aM.settings.uiEventLog, sC.uiCanvas.subMenuHolder, eventLogButton, eventLogView);
			OpenUiView(draggingObj, draggingObjButton, false, draggingView);
		}
	}

	public void OpenMap() {
		if (aM.settings.uiMap != null) {
			StartUiView(aM.settings.uiMap, sC.uiCanvas.mapHolder, mapButton, mapView);
			OpenUiView(draggingObj, draggingObjButton, false, draggingView);
		}
	}

	public void OpenWorldMap() {
		if (aM.settings.uiWorldMap != null) {
			StartUiView(aM.settings.uiWorldMap, sC.uiCanvas.subMenuHolder, worldMapButton, worldMapView);
			OpenUiView(draggingObj, draggingObjButton, false, draggingView);
		}
	}

	/// <summary>
	/// Shorthand overloads that pass false for both completed flags and null for original.
	/// </summary>
	public void OpenCollectable(Collectable ca, bool cameFromMatrix = false, bool cameFromESection = false) {
		OpenCollectable(ca, false, false, cameFromMatrix, cameFromESection);
	}

	public void OpenCollectable(Collectable ca, bool matrixCompleted, bool storySetCompleted, bool cameFromMatrix = false, bool cameFromESection = false) {
		OpenCollectable(ca, matrixCompleted, storySetCompleted, null, cameFromMatrix, cameFromESection);
	}

	public void OpenCollectable(Collectable ca, bool matrixCompleted, bool storySetCompleted, Collectable original, bool cameFromMatrix = false, bool cameFromESection = false) {
		GameObject viewPrefab;
		// Vertical images get the vertical view, except movies, which use the standard one.
		if (ca.verticalImage && ca.collectableType != CollectableType.MOVIE) {
			viewPrefab = aM.settings.uiCollectableVertical;
		} else {
			viewPrefab = aM.settings.uiCollectable;
		}

		// No menu button, so the view is parked under collectableHolder; passing the current
		// collectableView fires its close events and, for a non-collectable object, closes it.
		StartUiView(viewPrefab, sC.uiCanvas.collectableHolder, null, collectableView);
		OpenUiView(draggingObj, null, false, draggingView);

		UiView_Collectable collectableUi = collectableView.GetComponent<UiView_Collectable>();
		if (collectableUi != null) {
			// OriginalCol is set only when given, so a reused collectable view keeps whatever
			// value it last had.
			if (original != null) {
				collectableUi.OriginalCol = original;
			}
			collectableUi.CameFromMatrix = cameFromMatrix;
			collectableUi.CameFromESection = cameFromESection;
			collectableUi.MatrixCompleted = matrixCompleted;
			collectableUi.StorySetCompleted = storySetCompleted;
			collectableUi.BuildCollectable(ca);
		}

		// Open events for this collectable fire once, then the entry is removed.
		if (fsmSendbackCollectable.ContainsKey(ca)) {
			foreach (FSMBundle bundle in fsmSendbackCollectable[ca]) {
				bundle.fsm.SendEvent(bundle.eventToSend);
			}
		}
		fsmSendbackCollectable.Remove(ca);
	}

	public void OpenCredits() {
		if (aM.settings.uiCredits != null) {
			// Credits are parented to the canvas root rather than a holder.
			StartUiView(aM.settings.uiCredits, sC.uiCanvas.GetComponent<RectTransform>(), null, creditsView);
			OpenUiView(draggingObj, draggingObjButton, false, draggingView);
		}
	}

	/// <summary>
	/// The prefab comes from the caller and is not cached by GetViewObject, so each call makes a
	/// new instance.
	/// </summary>
	public void OpenEnterCode(GameObject prefab) {
		StartUiView(prefab, sC.uiCanvas.codeHolder, null, enterCodeView);
		OpenUiView(draggingObj, draggingObjButton, false, draggingView);
	}

	/// <summary>
	/// The Close* methods start the slide directly, without CloseUiView's stop of the button's show
	/// or hide animation.
	/// </summary>
	public void CloseSettings() {
		StartCoroutine(CloseViewTransition(settingsActiveObj, settingsButton, settingsView));
	}

	public void CloseEventlog() {
		StartCoroutine(CloseViewTransition(eventLogActiveObj, eventLogButton, eventLogView));
	}

	public void CloseMatrix() {
		StartCoroutine(CloseViewTransition(matrixActiveObj, matrixButton, matrixView));
	}

	public void CloseEsection() {
		StartCoroutine(CloseViewTransition(eSectionActiveObj, eSectionButton, eSectionView));
		// The story set panel slides up alongside the e-section.
		StartCoroutine(CloseViewTransition(storySetActiveObj, null, storySetView));
	}

	public void CloseMap() {
		StartCoroutine(CloseViewTransition(mapActiveObj, mapButton, mapView));
	}

	public void CloseCredits() {
		StartCoroutine(CloseViewTransition(creditsActiveObj, null, creditsView));
	}

	public void CloseCollectable() {
		StartCoroutine(CloseViewTransition(collectableActiveObj, null, collectableView));
	}

	public void CloseEnterCode() {
		StartCoroutine(CloseViewTransition(enterCodeActiveObj, null, enterCodeView));
	}

	public void CloseWorldMap() {
		StartCoroutine(CloseViewTransition(worldMapActiveObj, worldMapButton, worldMapView));
	}

	public void CloseMenu() {
		CloseMenu(false);
	}

	/// <summary>
	/// Starts a close slide for each view whose *View field is set; ignoreCode leaves the
	/// enter-code view alone.
	/// </summary>
	public void CloseMenu(bool ignoreCode) {
		if (eventLogView != null) {
			StartCoroutine(CloseViewTransition(eventLogActiveObj, eventLogButton, eventLogView));
		}
		if (settingsView != null) {
			StartCoroutine(CloseViewTransition(settingsActiveObj, settingsButton, settingsView));
		}
		if (matrixView != null) {
			StartCoroutine(CloseViewTransition(matrixActiveObj, matrixButton, matrixView));
		}
		if (eSectionView != null) {
			StartCoroutine(CloseViewTransition(eSectionActiveObj, eSectionButton, eSectionView));
		}
		if (mapView != null) {
			StartCoroutine(CloseViewTransition(mapActiveObj, mapButton, mapView));
		}
		if (storySetView != null) {
			StartCoroutine(CloseViewTransition(storySetActiveObj, null, storySetView));
		}
		if (collectableView != null) {
			StartCoroutine(CloseViewTransition(collectableActiveObj, null, collectableView));
		}
		if (enterCodeView != null && !ignoreCode) {
			StartCoroutine(CloseViewTransition(enterCodeActiveObj, null, enterCodeView));
		}
		if (worldMapView != null) {
			StartCoroutine(CloseViewTransition(worldMapActiveObj, worldMapButton, worldMapView));
		}
	}

	/// <summary>
	/// Pushes the flag to the known views, menu buttons and menuCloser; the settings button and
	/// settings view are not among those changed.
	/// </summary>
	private void SetAllInteractable(bool interactable) {
		if (matrixView != null) {
			matrixView.Interactable = interactable;
		}
		if (eSectionView != null) {
			eSectionView.Interactable = interactable;
		}
		if (eventLogView != null) {
			eventLogView.Interactable = interactable;
		}
		if (mapView != null) {
			mapView.Interactable = interactable;
		}
		if (enterCodeView != null) {
			enterCodeView.Interactable = interactable;
		}
		if (collectableView != null) {
			collectableView.Interactable = interactable;
		}
		if (worldMapView != null) {
			worldMapView.Interactable = interactable;
		}

		matrixButton.interactable = interactable;
		eSectionButton.interactable = interactable;
		eventLogButton.interactable = interactable;
		mapButton.interactable = interactable;
		grenadeButton.interactable = interactable;
		glassesButton.interactable = interactable;
		worldMapButton.interactable = interactable;
		sC.uiCanvas.menuCloser.GetComponent<Button>().interactable = interactable;

		// When interaction is cut mid-drag, a dragged view that has a menu button snaps back open
		// instead of staying half-pulled; the story set panel follows the e-section.
		if (dragging && !interactable && draggingObj != null && draggingObjButton != null && draggingView != null) {
			dragging = false;
			OpenUiView(draggingObj, draggingObjButton, false, draggingView);
			if (storySetActiveObj != null && draggingObj == eSectionActiveObj) {
				OpenUiView(storySetActiveObj, null, false, storySetView);
			}
		}
	}

	/// <summary>
	/// Three modes: instant sets position and active state directly; animated hide slides objects
	/// above their anchors but leaves them active; animated show slides them back. The animated
	/// show includes the settings button but not the counter, which appears only through
	/// ShowCounter.
	/// </summary>
	public void HideAllMenu(bool hide, bool ignoreSettings, bool animate = true) {
		if (!animate) {
			ShowButtonInstant(eventLogButton.gameObject, eventButtonAnchor, !hide);
			ShowButtonInstant(eSectionButton.gameObject, eSectionButtonAnchor, !hide);
			ShowButtonInstant(matrixButton.gameObject, matrixButtonAnchor, !hide);
			ShowButtonInstant(mapButton.gameObject, mapButtonAnchor, !hide);
			ShowButtonInstant(grenadeButton.gameObject, grenadeButtonAnchor, !hide);
			ShowButtonInstant(glassesButton.gameObject, glassesButtonAnchor, !hide);
			ShowButtonInstant(ferritCounter.gameObject, ferritCounterAnchor, !hide);
			ShowButtonInstant(worldMapButton.gameObject, worldMapButtonAnchor, !hide);
			if (sC.uiCompass != null) {
				ShowButtonInstant(sC.uiCompass.gameObject, compassAnchor, !hide);
			}
		} else if (hide) {
			HideButtonAnimate(eventLogButton.gameObject, eventButtonAnchor, false);
			HideButtonAnimate(eSectionButton.gameObject, eSectionButtonAnchor, false);
			HideButtonAnimate(matrixButton.gameObject, matrixButtonAnchor, false);
			HideButtonAnimate(mapButton.gameObject, mapButtonAnchor, false);
			HideButtonAnimate(grenadeButton.gameObject, grenadeButtonAnchor, false);
			HideButtonAnimate(glassesButton.gameObject, glassesButtonAnchor, false);
			HideButtonAnimate(ferritCounter.gameObject, ferritCounterAnchor, false);
			HideButtonAnimate(worldMapButton.gameObject, worldMapButtonAnchor, false);
			if (sC.uiCompass != null) {
				HideButtonAnimate(sC.uiCompass.gameObject, compassAnchor, false);
			}
		} else {
			ShowButtonAnimate(settingsButton.gameObject, GetMenuButtonAnchor(MenuButtonType.MENU), false);
			ShowButtonAnimate(eventLogButton.gameObject, eventButtonAnchor, false);
			ShowButtonAnimate(eSectionButton.gameObject, eSectionButtonAnchor, false);
			ShowButtonAnimate(matrixButton.gameObject, matrixButtonAnchor, false);
			ShowButtonAnimate(mapButton.gameObject, mapButtonAnchor, false);
			ShowButtonAnimate(grenadeButton.gameObject, grenadeButtonAnchor, false);
			ShowButtonAnimate(glassesButton.gameObject, glassesButtonAnchor, false);
			ShowButtonAnimate(worldMapButton.gameObject, worldMapButtonAnchor, false);
			if (sC.uiCompass != null) {
				ShowButtonAnimate(sC.uiCompass.gameObject, compassAnchor, false);
			}
		}
	}

	/// <summary>
	/// Instant mode puts the bar 60 units above its anchor when hidden and toggles its active
	/// state; animated mode only slides it, over 1.5 s each way.
	/// </summary>
	public void HidMenueTopBar(bool hide, bool instant) {
		if (instant) {
			RectTransform topRect = topImage.GetComponent<RectTransform>();
			topRect.anchoredPosition = !hide ? menuTopBarAnchor : new Vector2(menuTopBarAnchor.x, menuTopBarAnchor.y + 60f);
			topImage.SetActive(!hide);
		} else if (hide) {
			StopAnimating(topImage);
			animationCoroutines[topImage] = StartCoroutine(HideButton(topImage, menuTopBarAnchor, false, 1.5f));
		} else {
			StopAnimating(topImage);
			animationCoroutines[topImage] = StartCoroutine(ShowButton(topImage, menuTopBarAnchor, false, 1.5f));
		}
	}

	/// <summary>
	/// Maps a menu button type to its object; COMPASS reads sC.uiCompass, and unlisted values give
	/// null.
	/// </summary>
	private GameObject GetMenuButtonGameObject(MenuButtonType menuButton) {
		switch (menuButton) {
		case MenuButtonType.MENU:
			return settingsButton.gameObject;
		case MenuButtonType.EVENTLOG:
			return eventLogButton.gameObject;
		case MenuButtonType.E_SECTION:
			return eSectionButton.gameObject;
		case MenuButtonType.MATRIX:
			return matrixButton.gameObject;
		case MenuButtonType.MAP:
			return mapButton.gameObject;
		case MenuButtonType.GRENADE:
			return grenadeButton.gameObject;
		case MenuButtonType.GLASSES:
			return glassesButton.gameObject;
		case MenuButtonType.COMPASS:
			return sC.uiCompass.gameObject;
		case MenuButtonType.FERRITCOUNTER:
			return ferritCounter;
		case MenuButtonType.WORLDMAP:
			return worldMapButton.gameObject;
		default:
			return null;
		}
	}

	private Vector2 GetMenuButtonAnchor(MenuButtonType menuButton) {
		switch (menuButton) {
		case MenuButtonType.MENU:
			// Small-menu mode raises the settings anchor by smallMenuOffset.
			if (smallMenu) {
				return settingsButtonAnchor + Vector2.up * smallMenuOffset;
			}
			return settingsButtonAnchor;
		case MenuButtonType.EVENTLOG:
			return eventButtonAnchor;
		case MenuButtonType.E_SECTION:
			return eSectionButtonAnchor;
		case MenuButtonType.MATRIX:
			return matrixButtonAnchor;
		case MenuButtonType.MAP:
			return mapButtonAnchor;
		case MenuButtonType.GRENADE:
			return grenadeButtonAnchor;
		case MenuButtonType.GLASSES:
			return glassesButtonAnchor;
		case MenuButtonType.COMPASS:
			return compassAnchor;
		case MenuButtonType.FERRITCOUNTER:
			return ferritCounterAnchor;
		case MenuButtonType.WORLDMAP:
			return worldMapButtonAnchor;
		default:
			return Vector2.zero;
		}
	}

	/// <summary>
	/// Only the six pull-down view buttons are known here; any other button logs a warning and
	/// yields (0, 0), which CloseViewTransition would use as the button target.
	/// </summary>
	public Vector2 GetMenuButtonAnchor(Button button) {
		if (button == settingsButton) {
			if (smallMenu) {
				return settingsButtonAnchor + Vector2.up * smallMenuOffset;
			}
			return settingsButtonAnchor;
		}
		if (button == matrixButton) {
			return matrixButtonAnchor;
		}
		if (button == eSectionButton) {
			return eSectionButtonAnchor;
		}
		if (button == eventLogButton) {
			return eventButtonAnchor;
		}
		if (button == mapButton) {
			return mapButtonAnchor;
		}
		if (button == worldMapButton) {
			return worldMapButtonAnchor;
		}
		Debug.LogWarning("Menu button not found");
		return Vector2.zero;
	}

	/// <summary>
	/// Show or hide, instant or animated; changeState matters only for animated calls, while
	/// instant ones set active state from show.
	/// </summary>
	public void ShowMenuButton(MenuButtonType menuButton, bool show = true, bool instant = false, bool changeState = true) {
		if (show) {
			if (instant) {
				ShowButtonInstant(GetMenuButtonGameObject(menuButton), GetMenuButtonAnchor(menuButton), true);
			} else {
				ShowButtonAnimate(GetMenuButtonGameObject(menuButton), GetMenuButtonAnchor(menuButton), changeState);
			}
		} else if (instant) {
			ShowButtonInstant(GetMenuButtonGameObject(menuButton), GetMenuButtonAnchor(menuButton), false);
		} else {
			HideButtonAnimate(GetMenuButtonGameObject(menuButton), GetMenuButtonAnchor(menuButton), changeState);
		}
	}

	public void HideMenuButton(MenuButtonType menuButton) {
		HideButtonAnimate(GetMenuButtonGameObject(menuButton), GetMenuButtonAnchor(menuButton), false);
	}

	/// <summary>
	/// Cancels the tracked show or hide coroutine on go, if any, and forgets it.
	/// </summary>
	private void StopAnimating(GameObject go) {
		if (go != null && animationCoroutines.ContainsKey(go)) {
			Coroutine running = animationCoroutines[go];
			StopCoroutine(running);
			animationCoroutines.Remove(go);
		}
	}

	private void ShowButtonInstant(GameObject go, Vector2 anchor, bool active) {
		RectTransform rTrans = go.GetComponent<RectTransform>();
		// Hidden objects are placed 60 units above their anchor before being deactivated.
		rTrans.anchoredPosition = active ? anchor : new Vector2(anchor.x, anchor.y + 60f);
		go.SetActive(active);
	}

	/// <summary>
	/// Shows take 0.7 s and hides 1.5 s; the new coroutine replaces any stored for go.
	/// </summary>
	private void ShowButtonAnimate(GameObject go, Vector2 anchor, bool changeState) {
		StopAnimating(go);
		animationCoroutines[go] = StartCoroutine(ShowButton(go, anchor, changeState, 0.7f));
	}

	private void HideButtonAnimate(GameObject go, Vector2 anchor, bool changeState) {
		StopAnimating(go);
		animationCoroutines[go] = StartCoroutine(HideButton(go, anchor, changeState, 1.5f));
	}

	public void ButtonOff(GameObject go) {
		go.SetActive(false);
	}

	/// <summary>
	/// Slides the object up to its anchor plus its height plus 40; a 60-tall button ends 100 units
	/// above its anchor. Unscaled time keeps it moving while timeScale is 0, and changestate
	/// deactivates the object afterwards.
	/// </summary>
	private IEnumerator HideButton(GameObject button, Vector2 anchor, bool changestate, float animTime) {
		float time = 0f;
		// Progress per second: animTime 1.5 gives about 0.667, so time reaches 1 after 1.5 s.
		float actTime = 1f / animTime;
		RectTransform rTrans = button.GetComponent<RectTransform>();
		float heightDiff = rTrans.rect.height;
		heightDiff += 40f;

		while (time < 1f) {
			time += Time.unscaledDeltaTime * actTime;
			float tInt = Interpolators.SmootherStep(time);
			// Lerps from the current position, not a fixed start, so motion eases as it nears the
			// target.
			rTrans.anchoredPosition = Vector2.Lerp(rTrans.anchoredPosition, anchor + Vector2.up * heightDiff, tInt);
			yield return null;
		}

		if (changestate) {
			ButtonOff(button);
		}
	}

	private IEnumerator ShowButton(GameObject button, Vector2 anchor, bool changestate, float animTime) {
		float time = 0f;
		float actTime = 1f / animTime;
		RectTransform rTrans = button.GetComponent<RectTransform>();

		// With changestate, the object starts its height plus 20 above the anchor and is activated
		// before sliding down.
		if (changestate) {
			float startOffset = rTrans.rect.height;
			startOffset += 20f;
			rTrans.anchoredPosition = anchor + Vector2.up * startOffset;
			button.SetActive(true);
		}

		while (time < 1f) {
			time += Time.unscaledDeltaTime * actTime;
			float tInt = Interpolators.SmootherStep(time);
			rTrans.anchoredPosition = Vector2.Lerp(rTrans.anchoredPosition, anchor, tInt);
			yield return null;
		}
		// Snaps exactly onto the anchor once the loop ends.
		rTrans.anchoredPosition = anchor;
	}

	/// <summary>
	/// Cancels the running border animation and slides both borders in or out over 0.57 s. Only the
	/// top border is used as the key, since one coroutine moves both; setShowing false animates
	/// without changing ShowingBlackBorders.
	/// </summary>
	public void ShowBlackBorders(bool active, bool setShowing = true) {
		StopAnimating(sC.uiCanvas.blackBorderTop);
		StopAnimating(sC.uiCanvas.blackBorderBottom);

		if (setShowing) {
			showingBlackBorders = active;
		}

		if (active) {
			// Borders are activated before sliding in; the hide coroutine deactivates them after
			// sliding out.
			BlackBordersToggle(active);
			animationCoroutines[sC.uiCanvas.blackBorderTop] = StartCoroutine(ShowBlackBorderView(0.57f));
		} else {
			animationCoroutines[sC.uiCanvas.blackBorderTop] = StartCoroutine(HideBlackBorderView(0.57f));
		}
	}

	private void BlackBordersToggle(bool active) {
		sC.uiCanvas.blackBorderTop.SetActive(active);
		sC.uiCanvas.blackBorderBottom.SetActive(active);
	}

	/// <summary>
	/// Moves from the shown offset (top 45 down, bottom 45 up) back to the captured rest positions.
	/// </summary>
	private IEnumerator HideBlackBorderView(float animTime) {
		float time = 0f;
		float actTime = 1f / animTime;

		while (time < 1f) {
			time += Time.unscaledDeltaTime * actTime;
			float tInt = Interpolators.SmootherStep(time);
			sC.uiCanvas.blackBorderTop.transform.localPosition = Vector3.Lerp(blackBorderTopPos + Vector3.down * 45f, blackBorderTopPos, tInt);
			sC.uiCanvas.blackBorderBottom.transform.localPosition = Vector3.Lerp(blackBorderBottomPos + Vector3.up * 45f, blackBorderBottomPos, tInt);
			yield return null;
		}
		BlackBordersToggle(false);
	}

	private IEnumerator ShowBlackBorderView(float animTime) {
		float time = 0f;
		float actTime = 1f / animTime;

		while (time < 1f) {
			time += Time.unscaledDeltaTime * actTime;
			float tInt = Interpolators.SmootherStep(time);
			sC.uiCanvas.blackBorderTop.transform.localPosition = Vector3.Lerp(blackBorderTopPos, blackBorderTopPos + Vector3.down * 45f, tInt);
			sC.uiCanvas.blackBorderBottom.transform.localPosition = Vector3.Lerp(blackBorderBottomPos, blackBorderBottomPos + Vector3.up * 45f, tInt);
			yield return null;
		}
	}

	/// <summary>
	/// Slides a view up and closes it. Plays the roll-up sound first, then sends pending close
	/// events for story sets and collectables or closes the settings sub-menus, unpauses, and moves
	/// the view up by its own height while returning its button to its anchor over about 0.5 s.
	/// CloseView runs only after the slide ends.
	/// </summary>
	private IEnumerator CloseViewTransition(GameObject dragObj, Button dragObjButton, UiView targetView) {
		if (targetView != null) {
			if (targetView is UiView_Settings) {
				// Undoes the timeScale 0 that StartUiView set for settings.
				Time.timeScale = 1f;
				sC.AudioPlayerInstance.Play2DAudio(targetView.viewRollsUpSound.clip != null ? targetView.viewRollsUpSound : aM.settings.menuRollsUp);
			} else if (targetView is UiView_EventLog) {
				sC.AudioPlayerInstance.Play2DAudio(targetView.viewRollsUpSound.clip != null ? targetView.viewRollsUpSound : aM.settings.logRollsUp);
			} else if (targetView is UiView_ESection) {
				sC.AudioPlayerInstance.Play2DAudio(targetView.viewRollsUpSound.clip != null ? targetView.viewRollsUpSound : aM.settings.eSectionRollsUp);
			} else if (targetView is UiView_Matrix) {
				sC.AudioPlayerInstance.Play2DAudio(targetView.viewRollsUpSound.clip != null ? targetView.viewRollsUpSound : aM.settings.matrixRollsUp);
			} else if (targetView is UiView_Map) {
				sC.AudioPlayerInstance.Play2DAudio(targetView.viewRollsUpSound.clip != null ? targetView.viewRollsUpSound : aM.settings.mapRollsUp);
			} else if (!(targetView is UiView_StorySet) && !(targetView is UiView_Collectable)) {
				sC.AudioPlayerInstance.Play2DAudio(targetView.viewRollsUpSound.clip != null ? targetView.viewRollsUpSound : aM.settings.uiViewRollsUp);
			}
		}

		if (targetView != null) {
			targetView.OnViewDragBegun();

			if (targetView is UiView_StorySet) {
				if (eSectionView != null && eSectionView.activeStoryButton != null) {
					// Closing a story set unfocuses the e-section's active story button.
					eSectionView.activeStoryButton.UnFocus();
				}
				StorySet story = targetView.GetComponent<UiView_StorySet>().Story;
				if (fsmCloseSendbackStorySet.ContainsKey(story)) {
					foreach (FSMBundle bundle in fsmCloseSendbackStorySet[story]) {
						bundle.fsm.SendEvent(bundle.eventToSend);
					}
				}
				fsmCloseSendbackStorySet.Remove(story);
			} else if (targetView is UiView_Collectable) {
				Collectable collectable = targetView.GetComponent<UiView_Collectable>().collectable;
				if (fsmCloseSendbackCollectable.ContainsKey(collectable)) {
					foreach (FSMBundle bundle in fsmCloseSendbackCollectable[collectable]) {
						bundle.fsm.SendEvent(bundle.eventToSend);
					}
				}
				fsmCloseSendbackCollectable.Remove(collectable);
			} else if (targetView == settingsView) {
				settingsView.drag.CloseAll();
			}
		}

		bool onOff = true;
		float mTime = 0f;
		// Unpauses at once; if another view stays open, Update pauses again on the next frame.
		PauseGame(false);

		if (dragObjButton != null) {
			// While the name is in the set, clicks on menu buttons and drags of this button are
			// ignored.
			lerpingObjectNames.Add(dragObjButton.name);
			// As the first sibling, the button draws behind its siblings while it slides back.
			dragObjButton.transform.SetAsFirstSibling();
		} else {
			// With no button, clearing draggingObjButton stops a stale button being used by later
			// drags.
			draggingObjButton = null;
		}

		RectTransform buttonRect = null;
		if (dragObjButton != null) {
			buttonRect = dragObjButton.GetComponent<RectTransform>();
		}
		RectTransform viewRect = null;
		if (dragObj != null) {
			viewRect = dragObj.GetComponent<RectTransform>();
		}

		float buttonTargetY = dragObjButton != null ? GetMenuButtonAnchor(dragObjButton.GetComponent<Button>()).y : 0f;
		// A view of height 500 ends at anchored y 500, just above its resting place at 0.
		float viewTargetY = viewRect != null ? viewRect.rect.height : 0f;

		while (onOff) {
			// If the view object was destroyed, or was null from the start while a button was
			// given, the button is released from the set and the coroutine ends early.
			if (viewRect == null && dragObjButton != null) {
				lerpingObjectNames.Remove(dragObjButton.name);
				yield break;
			}

			// Doubling unscaled time makes the slide last about 0.5 s, even while timeScale is 0.
			mTime += Time.unscaledDeltaTime * 2f;
			if (mTime < 1f) {
				if (buttonRect != null) {
					buttonRect.anchoredPosition = new Vector2(buttonRect.anchoredPosition.x, Mathf.Lerp(buttonRect.anchoredPosition.y, buttonTargetY, mTime));
				}
				if (viewRect != null) {
					viewRect.anchoredPosition = new Vector2(viewRect.anchoredPosition.x, Mathf.Lerp(viewRect.anchoredPosition.y, viewTargetY, mTime));
				}
			} else {
				if (buttonRect != null) {
					if (buttonRect.anchoredPosition.y != buttonTargetY) {
						buttonRect.anchoredPosition = new Vector2(buttonRect.anchoredPosition.x, buttonTargetY);
					}
				}
				if (viewRect != null) {
					if (viewRect.anchoredPosition.y != viewTargetY) {
						viewRect.anchoredPosition = new Vector2(viewRect.anchoredPosition.x, viewTargetY);
					}
				}
				if (targetView != null) {
					targetView.CloseView();
				}
				// Clears draggingObjButton only if it still refers to this button, so a newer drag
				// target is left alone.
				if (draggingObjButton == dragObjButton) {
					draggingObjButton = null;
				}
				if (dragObjButton != null) {
					lerpingObjectNames.Remove(dragObjButton.name);
				}
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Slides a view down to anchored y 0 and its button to just below the view's bottom edge over
	/// about 0.5 s, then calls OnViewOpened. A null dragObj does nothing.
	/// </summary>
	private IEnumerator OpenViewTransition(GameObject dragObj, GameObject dragObjButton) {
		// Stops any iTween move on the button so it does not fight this slide.
		if (dragObjButton != null && dragObjButton.GetComponent<iTween>() != null) {
			iTween.Stop(dragObjButton, "MoveTo");
		}

		bool onOff = true;
		float mTime = 0f;

		if (dragObj != null) {
			if (dragObjButton != null) {
				lerpingObjectNames.Add(dragObjButton.name);
			}

			RectTransform buttonRect = null;
			if (dragObjButton != null) {
				buttonRect = dragObjButton.GetComponent<RectTransform>();
			}
			RectTransform viewRect = null;
			if (dragObj != null) {
				viewRect = dragObj.GetComponent<RectTransform>();
			}

			// View height 500 and button height 60 give a button target of -440; for settings, 50
			// more gives -490.
			float buttonTargetY = -viewRect.rect.height + (buttonRect != null ? buttonRect.rect.height : 0f);
			float viewTargetY = 0f;
			if (dragObj == settingsActiveObj) {
				buttonTargetY -= 50f;
			}

			while (onOff) {
				if (viewRect == null) {
					yield break;
				}

				mTime += Time.unscaledDeltaTime * 2f;
				if (mTime < 1f && !tempStopMenuCloser) {
					if (buttonRect != null) {
						buttonRect.anchoredPosition = new Vector2(buttonRect.anchoredPosition.x, Mathf.Lerp(buttonRect.anchoredPosition.y, buttonTargetY, mTime));
					}
					viewRect.anchoredPosition = new Vector2(viewRect.anchoredPosition.x, Mathf.Lerp(viewRect.anchoredPosition.y, viewTargetY, mTime));
				} else {
					if (buttonRect != null) {
						if (buttonRect.anchoredPosition.y != buttonTargetY) {
							buttonRect.anchoredPosition = new Vector2(buttonRect.anchoredPosition.x, buttonTargetY);
						}
					}
					if (viewRect.anchoredPosition.y != viewTargetY) {
						viewRect.anchoredPosition = new Vector2(viewRect.anchoredPosition.x, viewTargetY);
					}
					if (dragObjButton != null) {
						lerpingObjectNames.Remove(dragObjButton.name);
					}
					// Restores menuCloser once the snap triggered by tempStopMenuCloser is done,
					// but only while the menu is interactable.
					if (tempStopMenuCloser && interactable) {
						sC.uiCanvas.menuCloser.GetComponent<Button>().interactable = true;
						tempStopMenuCloser = false;
					}
					UiView openedView = dragObj.GetComponent<UiView>();
					if (openedView != null) {
						openedView.OnViewOpened();
					}
					yield break;
				}
				yield return null;
			}
		}
	}

	public void UseGrenadeImage() {
		grenadeImage.sprite = spriteGrenade;
	}

	public void UseSmokeGrenadeImage() {
		grenadeImage.sprite = spriteSmokeGrenade;
	}

	/// <summary>
	/// The new-grenade markers are cleared even when GrenadeLogic is missing.
	/// </summary>
	public void UseGrenade() {
		if (GrenadeLogic != null) {
			GrenadeLogic.UseGrenade();
		}
		NewGrenade(false);
	}

	public void UseGlasses() {
		if (GlassesLogic != null) {
			GlassesLogic.ToggleGlasses();
		}
		NewGlasses(false);
	}

	/// <summary>
	/// Shows the count of found ferrite core names with the ferrite icon; a count of 0 leaves the
	/// counter as it is. The red owl counter shares the same text and holder.
	/// </summary>
	public void FerritCounterUpdate() {
		int count = aM.FerriteCoresFoundNames.Count;
		if (count > 0) {
			ferritCounterText.text = count.ToString();
			ferritCounterImage.SetActive(true);
			redOwlCounterImage.SetActive(false);
			ShowCounter();
		}
	}

	public void RedOwlCounterUpdate() {
		int count = aM.RedOwlsFoundNames.Count;
		if (count > 0) {
			ferritCounterText.text = count.ToString();
			ferritCounterImage.SetActive(false);
			redOwlCounterImage.SetActive(true);
			ShowCounter();
		}
	}

	/// <summary>
	/// Restarting means a new update while the counter is up resets its 2.5 s display time.
	/// </summary>
	private void ShowCounter() {
		if (counterCoroutine != null) {
			StopCoroutine(counterCoroutine);
		}
		counterCoroutine = StartCoroutine(AnimateCounter());
	}

	/// <summary>
	/// A hidden counter is placed above its anchor and activated before sliding in; a visible one
	/// just slides back to the anchor.
	/// </summary>
	private IEnumerator AnimateCounter() {
		if (ferritCounter.activeSelf) {
			ShowButtonAnimate(ferritCounter, ferritCounterAnchor, false);
		} else {
			ShowButtonAnimate(ferritCounter, ferritCounterAnchor, true);
		}

		// Waits 2.5 s of unscaled time, counted once per frame end, then slides the counter up and
		// deactivates it.
		float counterDelay = 2.5f;
		while (counterDelay > 0f) {
			yield return new WaitForEndOfFrame();
			counterDelay -= Time.unscaledDeltaTime;
		}

		HideButtonAnimate(ferritCounter, ferritCounterAnchor, true);
		counterCoroutine = null;
	}

	/// <summary>
	/// Checks every *ActiveObj field except worldMapActiveObj; unlike Update, it includes credits.
	/// </summary>
	public bool AnyActiveMenu() {
		if (settingsActiveObj == null && eventLogActiveObj == null && eSectionActiveObj == null && matrixActiveObj == null
			&& mapActiveObj == null && storySetActiveObj == null && collectableActiveObj == null && enterCodeActiveObj == null
			&& creditsActiveObj == null) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Instant mode snaps the settings button to its new anchor; otherwise it slides there without
	/// changing its active state.
	/// </summary>
	public void SmallMenu(bool state, bool instant) {
		smallMenu = state;
		if (instant) {
			settingsButton.gameObject.GetComponent<RectTransform>().anchoredPosition = GetMenuButtonAnchor(MenuButtonType.MENU);
		} else {
			ShowMenuButton(MenuButtonType.MENU, true, false, false);
		}
	}
}
