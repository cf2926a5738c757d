using System;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// The hub of one scene. It links the scene's UI, player and cameras (fields the scene sets),
/// owns the per-scene managers, keeps the blocks on scene interaction, the level phase, the
/// localised texts and the code-entry state, and rebuilds a loaded profile's progress when the
/// scene starts. It lives and dies with its scene.
/// </summary>
public class SceneController : MonoBehaviour {

	private static SceneController instance = null;

	public static SceneController Instance {
		get {
			// Components read the instance in their own Awake, which may run before this one's. A
			// miss therefore looks the scene up instead of returning null; a scene without a
			// SceneController still gives null.
			if (instance == null) {
				instance = FindObjectOfType (typeof(SceneController)) as SceneController;
			}
			return instance;
		}
	}

	// UI
	public MenuBar uiMenu;
	public UiCanvas uiCanvas;
	public Overlay uiOverlay;
	public LoadScreen uiLoadScreen;
	public SaveIcon uiSaveIcon;
	public UiCompass uiCompass;

	// Player and cameras
	public TController tController;
	public CamControlParented camControl;
	public Camera otherCam;

	// Level
	public LevelData currentLevel;
	public GoogleDataSheetWithKeysHolder dialogueTextDataBase;
	public SceneSettings sceneSettings = new SceneSettings();
	public CollectibleManager CollectibleObjects;
	public List<MiniGameData> MiniGameProgression = new List<MiniGameData>();
	public bool TLazyjumping = false;

	// Position saving: a free save stores where T stands, otherwise the last fixed position.
	public bool FreePositionSave = false;
	public Vector3 LastFixedPosition = Vector3.zero;

	[HideInInspector]
	public Endscreen activeEndScreen;

	[NonSerialized]
	public List<InvertableObject> glassesInvertableObjects = new List<InvertableObject>();
	[NonSerialized]
	public HashSet<Collider> objectGlowHulstrimmelColliders = new HashSet<Collider>();

	// Code entry: the entered characters and the active index, keyed by the code view's name, so
	// a view that is closed and opened again goes on where it was.
	[NonSerialized]
	public Dictionary<string, char[]> currentCodeChars = new Dictionary<string, char[]>();
	[NonSerialized]
	public Dictionary<string, int> currentActiveIndexes = new Dictionary<string, int>();
	// Hints: run on every key typed (or deleted) and on every finished code.
	[NonSerialized]
	public List<Action> hintActions = new List<Action>();
	[NonSerialized]
	public List<Action> hintCompleteActions = new List<Action>();

	private bool showEncryptionHints = false;
	private bool encryptionHintsWasShown = false;

	private HashSet<BlockingObject> sceneInteractionBlocks = new HashSet<BlockingObject>();

	private LevelPhase currentLevelPhase = LevelPhase.P0;
	private List<Action> levelPhaseChangedListeners = new List<Action>();

	private List<LocalizeText> registeredLocalizeTexts = new List<LocalizeText>();
	private List<PlayerSecretText> registeredPlayerSecretTexts = new List<PlayerSecretText>();

	#region Managers
	private PuppetMaster puppetMasterInstance;
	public PuppetMaster PuppetMasterInstance {
		get {
			if (puppetMasterInstance == null) {
				// First time accessed, instantiate
				puppetMasterInstance = new PuppetMaster ();
			}
			return puppetMasterInstance;
		}
	}

	private InteractiveObjectManager interactiveObjectManagerInstance;
	public InteractiveObjectManager InteractiveObjectManagerInstance {
		get {
			if (interactiveObjectManagerInstance == null) {
				// First time accessed, instantiate
				interactiveObjectManagerInstance = new InteractiveObjectManager ();
			}
			return interactiveObjectManagerInstance;
		}
	}

	private GUIManager guiMan;
	public GUIManager GUIMan {
		get {
			if (guiMan == null) {
				// First time accessed, instantiate
				guiMan = new GUIManager ();
			}
			return guiMan;
		}
	}

	private RisingPropsManager risingPropsManagerInstance;
	public RisingPropsManager RisingPropsManagerInstance {
		get {
			if (risingPropsManagerInstance == null) {
				// First time accessed, instantiate
				risingPropsManagerInstance = new RisingPropsManager ();
			}
			return risingPropsManagerInstance;
		}
	}

	private GrenadeTippingManager grenadeTippingManagerInstance;
	public GrenadeTippingManager GrenadeTippingManagerInstance {
		get {
			if (grenadeTippingManagerInstance == null) {
				// First time accessed, instantiate
				grenadeTippingManagerInstance = new GrenadeTippingManager ();
			}
			return grenadeTippingManagerInstance;
		}
	}

	private ObjectDatabase objectDatabaseInstance;
	public ObjectDatabase ObjectDatabaseInstance {
		get {
			if (objectDatabaseInstance == null) {
				// First time accessed, instantiate
				objectDatabaseInstance = new ObjectDatabase ();
			}
			return objectDatabaseInstance;
		}
	}

	private Inventory inventoryInstance;
	public Inventory InventoryInstance {
		get {
			if (inventoryInstance == null) {
				// First time accessed, instantiate
				inventoryInstance = new Inventory ();
			}
			return inventoryInstance;
		}
	}

	private DebugMenu debugMenuInstance;
	public DebugMenu DebugMenuInstance {
		get {
			if (debugMenuInstance == null) {
				// The debug menu draws itself, so it is a component on this object.
				debugMenuInstance = gameObject.AddComponent<DebugMenu> ();
			}
			return debugMenuInstance;
		}
	}

	/// <summary>
	/// The audio player lives under AppMaster and outlasts the scene; the scene hands it on.
	/// </summary>
	public AudioPlayer AudioPlayerInstance {
		get {
			AppMaster aM = AppMaster.Instance;
			return aM != null ? aM.AudioPlayerInstance : null;
		}
	}
	#endregion

	/// <summary>
	/// The camera the scene is seen through: the player's camera, else the scene's other camera,
	/// else the main camera.
	/// </summary>
	public Camera ActiveCamera {
		get {
			if (camControl != null) {
				return camControl.cam;
			}
			if (otherCam != null) {
				return otherCam;
			}
			return Camera.main;
		}
	}

	void Awake() {
		instance = this;
		// The debug menu is made with the scene, so its console holds the log from the start.
		if (debugMenuInstance == null) {
			debugMenuInstance = gameObject.AddComponent<DebugMenu> ();
		}
	}

	void Start() {
		// Reaching a level raises the furthest level reached; the setter never lowers it.
		if (currentLevel != null) {
			AppMaster.Instance.MaxLevelReached = currentLevel.levelNumber;
		}
		// The scene's menu bar is built once the scene's objects are set up.
		if (uiMenu != null) {
			uiMenu.BuildMenuBar ();
		}
		StartCoroutine (RestoreProgressWhenSceneIsReady ());
	}

	/// <summary>
	/// A profile load (AppProgressionManager.InitializeGameLoad) leaves the scene's reached
	/// progression and the saved position on AppMaster before the scene loads; a plain scene load
	/// leaves the list empty. The restore waits one frame, so every object of the new scene has
	/// run its Start and registered itself. It replays the progression, then restores the saved
	/// state over it, puts T back where it was saved and lets saving go on. The state the level
	/// starts with is kept as the restart copy.
	/// </summary>
	IEnumerator RestoreProgressWhenSceneIsReady() {
		yield return null;

		AppMaster aM = AppMaster.Instance;
		if (aM.ProgressToReconstruct != null && aM.ProgressToReconstruct.Count > 0) {
			SceneProgressionManager.Instance.GoToProgression (aM.ProgressToReconstruct);
			AppProgressionManager.LoadPlayerAndSceneProgress (aM.ProgressFromRestartProfile);

			// A zero position means none was saved, and T stays where the scene put it.
			if (tController != null && aM.positionToReconstruct != Vector3.zero) {
				tController.TeleportToPosition (aM.positionToReconstruct);
			}

			aM.ProgressToReconstruct = new List<string> ();
			aM.positionToReconstruct = Vector3.zero;
			aM.ProgressFromRestartProfile = false;
		}

		if (currentLevel != null && AppProgressionManager.ActiveProfileIsSaved ()) {
			AppProgressionManager.SaveRestartProfile ();
		}
	}

	void Update() {
		InteractiveObjectManagerInstance.DoUpdate ();
		RisingPropsManagerInstance.DoUpdate ();
		GUIMan.ForwardUpdate ();
	}

	void OnGUI() {
		GUIMan.ForwardOnGUI ();
	}

	void OnDestroy() {
		if (instance == this) {
			instance = null;
		}
	}

	#region Scene interaction blocking
	/// <summary>
	/// The scene is blocked while any blocker is registered. Each blocker counts once, so blocking
	/// twice with the same object needs a single removal.
	/// </summary>
	public bool SceneInteractionBlocked {
		get { return sceneInteractionBlocks.Count != 0; }
	}

	public void BlockSceneInteraction(BlockingObject blocker) {
		sceneInteractionBlocks.Add (blocker);
	}

	/// <summary>
	/// Removes only this blocker; blocks set by others remain.
	/// </summary>
	public void RemoveSceneInteractionBlock(BlockingObject blocker) {
		sceneInteractionBlocks.Remove (blocker);
	}
	#endregion

	#region Pop-up
	public bool IsShowingPopUp() {
		return uiCanvas != null && uiCanvas.popupHandler != null && uiCanvas.popupHandler.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Shows the canvas's yes/no pop-up. The texts are keys of the menu text database; volume is
	/// the alpha of the overlay behind the pop-up.
	/// </summary>
	public void ShowPopUp(string messageID, Action onOkButton, Action onCancelButton, string okButtonText, string cancelButtonText, float volume = 0.5f) {
		uiCanvas.popupHandler.ShowPopUp (messageID, onOkButton, onCancelButton, okButtonText, cancelButtonText, volume);
	}
	#endregion

	#region Level phase
	public LevelPhase CurrentLevelPhase {
		get { return currentLevelPhase; }
	}

	public void RegisterLevelPhaseChangedListener(Action listener) {
		levelPhaseChangedListeners.Add (listener);
	}

	/// <summary>
	/// Sets the phase and calls every listener, in the order they registered.
	/// </summary>
	public void SetLevelPhase(LevelPhase phase) {
		currentLevelPhase = phase;

		// Listeners never unregister, so those whose object has been destroyed are dropped here.
		levelPhaseChangedListeners.RemoveAll (ListenerIsDestroyed);
		foreach (Action listener in levelPhaseChangedListeners.ToArray ()) {
			listener ();
		}
	}

	private bool ListenerIsDestroyed(Action listener) {
		UnityEngine.Object owner = listener.Target as UnityEngine.Object;
		return !ReferenceEquals (owner, null) && owner == null;
	}
	#endregion

	#region Encryption hints
	/// <summary>
	/// Once the hints have been switched on, they count as shown for the rest of the level.
	/// </summary>
	public bool ShowEncryptionHints {
		get { return showEncryptionHints; }
		set {
			showEncryptionHints = value;
			if (value) {
				encryptionHintsWasShown = true;
			}
		}
	}

	public bool EncryptionHintsWasShown {
		get { return encryptionHintsWasShown; }
	}
	#endregion

	#region Localised texts
	/// <summary>
	/// The registered texts that take their text from a database, so a language change can set
	/// them again. A text of type NONE has no database and is left out, as its own Awake does.
	/// </summary>
	public LocalizeText[] localizeTexts {
		get {
			return registeredLocalizeTexts.FindAll (t => t.textDatabaseType != LocalizeText.TextDatabaseType.NONE).ToArray ();
		}
	}

	public List<PlayerSecretText> playerSecretTexts {
		get { return registeredPlayerSecretTexts; }
	}

	public void RegisterLocalizeText(LocalizeText t) {
		if (!registeredLocalizeTexts.Contains (t)) {
			registeredLocalizeTexts.Add (t);
		}
	}

	public void UnregisterLocalizeText(LocalizeText t) {
		registeredLocalizeTexts.Remove (t);
	}

	public void RegisterPlayerSecretText(PlayerSecretText t) {
		if (!registeredPlayerSecretTexts.Contains (t)) {
			registeredPlayerSecretTexts.Add (t);
		}
	}

	public void UnregisterPlayerSecretText(PlayerSecretText t) {
		registeredPlayerSecretTexts.Remove (t);
	}
	#endregion

	#region Puppet scenes
	/// <summary>
	/// Puppet mode: T loses its controls and unfolds to stand, while the camera stays
	/// controllable. The FSM of the action becomes the current puppet scene, and the skippable one
	/// when enableSkip is set.
	/// </summary>
	public void EnterIntoPuppetScene(FsmStateAction action, bool enableSkip, bool closeMenu) {
		PuppetMasterInstance.UpdateCurrentCutOrPuppetScene (action, enableSkip);
		if (closeMenu && uiMenu != null) {
			uiMenu.CloseMenu ();
		}
		if (tController != null) {
			tController.EnterIntoCutScene (true);
		}
	}

	public void ExitFromPuppetScene() {
		PuppetMasterInstance.ClearCurrentCutOrPuppetScene ();
		if (tController != null) {
			tController.ExitFromCutScene ();
		}
	}

	/// <summary>
	/// Takes down every puppet bubble that is showing in the scene, except the given one (null
	/// takes down all).
	/// </summary>
	public void DeactivateAllActivePuppetBubbles(AvatarAction except) {
		foreach (SpeechBubbleProducer producer in FindObjectsOfType<SpeechBubbleProducer> ()) {
			foreach (AvatarAction aA in producer.avatarActionsForPuppetStates.ToArray ()) {
				if (aA != except && aA.enabled) {
					producer.Deactivate (aA);
				}
			}
		}
	}
	#endregion
}
