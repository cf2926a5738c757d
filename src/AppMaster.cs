/*
 * Holds the game's persistent player progress and app-wide services in one object that survives
 * scene loads. Callers reach it through the static Instance property, which finds or creates it
 * and marks it to survive scene loads. Awake then discards any later copy and loads the data and
 * settings assets. Progress lives in sets and per-level counters that the Add methods fill and
 * ClearProgress empties. Audio and atmosphere helpers are created on first access. Scene changes
 * go through LoadScene, which blocks interaction and fades out before loading asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class AppMaster : MonoBehaviour {

	public enum ControlType {
		TOUCH=0,
		MOUSE=1,
	}

	public enum CursorType {
		Normal=0,
		Rolling=1,
		Camera=2,
		Hover=3
	}

	public ESectionData eSectionData;
	public AppSettings settings;

	public bool createNewProfile = false;

	private bool progressFromDebug = false;
	public bool ProgressFromRestartProfile = false;

	public const string fallbackLanguage = "DK";
	private string language = null;
	private int maxLevelReached = 0;

	public bool canUnredactTotalStorySet = false;

	private bool hasGrenade = false;
	private bool hasGlasses = false;
	private bool hasFastFlying = false;
	private bool hasWorldMap = false;

	private bool useCustomCursor = true;
    private bool showSpeechBubbles = true;

	[HideInInspector]
	public ConversationLog conversationLog = new ConversationLog();

	public Texture2D testTexture;

	public bool DebugEnabled = true;
	
	/// <summary>
	/// Read and replaced whole through ProgressToReconstruct.
	/// </summary>
	private List<string> progressToReconstruct = new List<string> ();
	[Space(20)]
	public Vector3 positionToReconstruct = Vector3.zero;

	public HashSet<Collectable>  collectablesFound = new HashSet<Collectable>();
	public HashSet<string> FerriteCoresFoundNames = new HashSet<string>();
	public HashSet<string> RedOwlsFoundNames = new HashSet<string>();
	public HashSet<string> GrenadeTippingObjectNames = new HashSet<string>();
	public HashSet<Collectable> collectablesFoundNotViewed = new HashSet<Collectable> ();
	public HashSet<string> inspectButtonsInspected = new HashSet<string>();
	public HashSet<Collectable> collectableDescriptionSeen = new HashSet<Collectable> ();
	public HashSet<StorySet> storySetDescriptionSeen = new HashSet<StorySet> ();

	public HashSet<StorySet> StorySetHasNewThings = new HashSet<StorySet> ();

	public HashSet<StorySet> StorySetCompletedHasBeenSeen = new HashSet<StorySet> ();
	public HashSet<StorySet> StorySetCompletedMovieHasBeenSeen = new HashSet<StorySet> ();
	public HashSet<StorySet> StorySetButtonCompletedHasBeenClicked = new HashSet<StorySet> ();
	public HashSet<StorySet> StorySetButtonUnRedacted = new HashSet<StorySet> ();
	public HashSet<LevelData> completedMatrixHasBeenSeen = new HashSet<LevelData> ();
	public HashSet<LevelData> completedMatrixMovieHasBeenSeen = new HashSet<LevelData> ();

	public HashSet<Collectable> mapCollectablesSeen = new HashSet<Collectable> ();

	public HashSet<string> inspectButtonsNowActive = new HashSet<string>();

	/// <summary>
	/// Maps a level number to how many collectables were found in it; the count grows by one per
	/// newly added collectable, keyed by the collectable's foundInLevelNumber.
	/// </summary>
	public Dictionary <int, int> collectablesFoundInLevels = new Dictionary<int, int> ();
	public Dictionary <int, int> ferritCoresFoundInLevels = new Dictionary<int, int> ();
	public Dictionary <int, int> redOwlsFoundInLevels = new Dictionary<int, int> ();

	/// <summary>
	/// Both dictionaries map a level number to mission ids; NewPartMission and CompleteMission keep
	/// an id out of partMissions once it is in completedMissions.
	/// </summary>
	public Dictionary<int, List<string> > partMissions = new Dictionary<int, List<string>> ();
	public Dictionary<int, List<string> > completedMissions = new Dictionary<int, List<string>> ();

	public List<string> ProgressToReconstruct {
		get {
			return progressToReconstruct;
		}
		set {
			progressToReconstruct = value;
		}
	}

	public bool ProgressFromDebug {
		get {
			return progressFromDebug;
		}
		set {
			progressFromDebug = value;
		}
	}

	/// <summary>
	/// The getter loads the stored language the first time it is read. The setter reads Language
	/// first, so a stored value is loaded before comparing. The setter changes nothing when the
	/// value is unchanged or when AppProgressionManager.SetLanguage reports failure, so the cached
	/// field and the stored setting stay in step.
	/// </summary>
	public string Language {
		get {
			if (language == null) {
				language = AppProgressionManager.GetLanguage ();
			}
			return language;
		}
		set {
			if (value != Language) {
				bool success = AppProgressionManager.SetLanguage(value);
				if (success) {
					language = value;
					LanguageChanged();
				}
			}
		}
	}

	/// <summary>
	/// Calls SceneController.Instance without a null check, so a scene controller must exist when
	/// the language changes; the menu and compass are optional and skipped when absent.
	/// </summary>
	private void LanguageChanged() {
		LocalizeText[] localTexts = SceneController.Instance.localizeTexts;
		foreach (LocalizeText localText in localTexts) {
			localText.SetLocalizedText ();
		}

		foreach (PlayerSecretText playerSecret in SceneController.Instance.playerSecretTexts) {
			playerSecret.SetText ();
		}

		if (SceneController.Instance.uiMenu != null)
			SceneController.Instance.uiMenu.UpdateLanguageForMenu ();
		if (SceneController.Instance.uiCompass != null)
			SceneController.Instance.uiCompass.UpdateLanguage ();
	}

	
	public bool UseCustomCurser {
		get {return useCustomCursor;} set { useCustomCursor = value; }
	}

    public bool ShowSpeechBubbles {
        get { return showSpeechBubbles; } set { showSpeechBubbles = value; }
    }



	public static string BuildVersion {
		get {
			return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}
	}

	/// <summary>
	/// Turns the assembly version into a timestamp: Build counts days and Revision counts
	/// two-second steps after a fixed base date. For example, Build 100 and Revision 1800 give 100
	/// days plus 3600 seconds, one hour into the hundredth day after the base.
	/// </summary>
	public static string BuildVersionReadable {
		get {
			Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			System.DateTime dt = new System.DateTime(2000, 1, 1, 0, 0, 0);
			TimeSpan ts = new TimeSpan(version.Build, 0, 0, version.Revision*2);
			System.DateTime converted = dt.Add(ts);
			return converted.ToString("dd/MM-yyyy HH:mm");
		}
	}

	/// <summary>
	/// The setter only ever raises the value, so assigning a lower level is ignored; ClearProgress
	/// resets the field directly to get back to zero.
	/// </summary>
	public int MaxLevelReached {
		get {
			return maxLevelReached;
		}
		set {
			if (value > maxLevelReached) {
				maxLevelReached = value;
			}
		}
	}

	/// <summary>
	/// An empty id is ignored. An id already listed for that level, whether as part or as
	/// completed, is not added again, so a finished mission cannot return to the part list.
	/// </summary>
	public void NewPartMission(int level, string id) {
		// Don't add the missions we already have!
		if (id != string.Empty) {
			if (partMissions.ContainsKey (level) && partMissions [level].Contains (id))
				return;
			if (completedMissions.ContainsKey (level) && completedMissions [level].Contains (id))
				return;

			if (partMissions.ContainsKey (level)) {
				partMissions [level].Add (id);
			} else {
				partMissions.Add (level, new List<string> () { id });
			}
		}
	}

	/// <summary>
	/// Moves the id from the level's part list to its completed list, creating the completed list
	/// on first use. An id that was never registered as part is still recorded as completed, and
	/// repeat calls add no duplicate.
	/// </summary>
	public void CompleteMission(int level, string id) {
		if (id != string.Empty) {
			if (partMissions.ContainsKey (level) && partMissions [level].Contains (id))
				partMissions [level].Remove (id);

			if (completedMissions.ContainsKey (level)) {
				if (!completedMissions [level].Contains (id))
					completedMissions [level].Add (id);
			} else {
				completedMissions.Add (level, new List<string> () { id });
			}
		}
	}

	/// <summary>
	/// The grenade, glasses and world-map setters also show or hide the matching menu button when a
	/// scene with a menu exists; fast flying has no button and only stores the flag.
	/// </summary>
	public bool HasGrenade {
		get {
			return hasGrenade;
		}
		set {
			hasGrenade = value;
			if (SceneController.Instance != null && SceneController.Instance.uiMenu != null) {
				SceneController.Instance.uiMenu.ShowMenuButton (MenuButtonType.GRENADE, value, false, true);
			}
		}
	}

	public bool HasGlasses {
		get {
			return hasGlasses;
		}
		set {
			hasGlasses = value;
			if (SceneController.Instance != null && SceneController.Instance.uiMenu != null) {
				SceneController.Instance.uiMenu.ShowMenuButton (MenuButtonType.GLASSES, value, false, true);
			}
		}
	}

	public bool HasFastFlying {
		get {
			return hasFastFlying;
		}
		set {
			hasFastFlying = value;
		}
	}

	public bool HasWorldMap {
		get {
			return hasWorldMap;
		}
		set {
			hasWorldMap = value;
			if (SceneController.Instance != null && SceneController.Instance.uiMenu != null) {
				SceneController.Instance.uiMenu.ShowMenuButton (MenuButtonType.WORLDMAP, value, false, true);
			}
		}
	}

	private ControlType editorControlType = ControlType.MOUSE;
	public ControlType EditorControlType {
		get {
			return editorControlType;
		}
		set {
			editorControlType = value;
		}
	}

	/// <summary>
	/// Flips between the two control types; with only two members, calling it twice restores the
	/// start value.
	/// </summary>
	public void ToggleNextEditorControlType ()
	{
		switch (editorControlType) {
		    case ControlType.TOUCH:
				editorControlType = ControlType.MOUSE;
			break;
		    case ControlType.MOUSE:
				editorControlType = ControlType.TOUCH;
			break;
		}	
	}

	/// <summary>
	/// Set after the first successful lookup, so that once the object is gone, for example on
	/// leaving play mode, Instance returns null instead of building a new one.
	/// </summary>
	static bool appMasterFoundOnce = false;
	private static AppMaster instance = null;
	private float resSetting = 1;
	private Vector3 guiScale = Vector3.zero;
	private float lastScreenWidth = Screen.width;
	private Vector3 guiScaleReciproc = Vector3.zero;

	/// <summary>
	/// One shared block object, so the block added before a scene load is the same one removed
	/// after it.
	/// </summary>
	private static BlockingObject loadingInteractionBlock = new BlockingObject ("Level Load Blocking Interaction");

	/// <summary>
	/// Looks for an existing component in the scene and creates one only if none was ever found.
	/// The object is moved to the root first because DontDestroyOnLoad only keeps root objects
	/// alive across loads.
	/// </summary>
	public static AppMaster Instance { 
		get {
			if (instance == null) {
				instance = FindObjectOfType (typeof(AppMaster)) as AppMaster;
				if (instance == null) {
					if (appMasterFoundOnce == true) {
						// this is set when exiting play mode, destroying AppMaster!
						return null;
					}
				
					instance = CreateAppMaster ();
				}
				

				instance.transform.parent = null;
				DontDestroyOnLoad (instance.gameObject);
		
			}

			appMasterFoundOnce = true;
			return instance;
		}
	}

	private static AppMaster CreateAppMaster() {
		GameObject appMasterGo = new GameObject ("AppMaster");
		AppMaster appMaster = appMasterGo.AddComponent<AppMaster> ();
		return appMaster;
	}
	

	private MusicController musicControllerInstance;
	public MusicController MusicControllerInstance {
		get {
			if (musicControllerInstance == null) {
				// First time accessed, instantiate
				musicControllerInstance = MusicController.FabricateNew();
			}
			
			return musicControllerInstance;
		}
	}

	private AudioController audioControllerInstance;
	public AudioController AudioControllerInstance {
		get {
			if (audioControllerInstance == null) {
				// First time accessed, instantiate
				audioControllerInstance = new AudioController();
			}
			
			return audioControllerInstance;
		}
	}

	private AudioPlayer audioPlayerInstance;
	/// <summary>
	/// The player is parented to this object, so it survives scene loads together with it.
	/// </summary>
	public AudioPlayer AudioPlayerInstance {
		get {
			if (audioPlayerInstance == null) {
				// First time accessed, instantiate
				audioPlayerInstance = AudioPlayer.FabricateNewPlayer();
				audioPlayerInstance.transform.SetParent(transform);
			}

			return audioPlayerInstance;
		}
	}

	private AtmosphereController atmosphereControllerInstance;
	public AtmosphereController AtmosphereControllerInstance {
		get {
			if (atmosphereControllerInstance == null) {
				// First time accessed, instantiate
				atmosphereControllerInstance = AtmosphereController.FabricateNew();
			}
			
			return atmosphereControllerInstance;
				
		}
	}

	private double audioLatency;
	public double AudioLatency { get { return audioLatency; } }
	
	/// <summary>
	/// Both assets must exist under a Resources folder; a missing data prefab makes GetComponent
	/// fail on null.
	/// </summary>
	private void LoadSettingsAndData() {
		GameObject esecGo = Resources.Load("ESectionData") as GameObject;
		eSectionData = esecGo.GetComponent<ESectionData>();
		settings = Resources.Load("AppSettings") as AppSettings;
	}
	
	/// <summary>
	/// On every focus change, the cursor is confined to the window when the stored mouse-snap
	/// setting is on and freed otherwise.
	/// </summary>
	void OnApplicationFocus (bool hasFocus) {
		if (AppProgressionManager.GetMouseSnapped ()) {
			Cursor.lockState = CursorLockMode.Confined;
		} else {
			Cursor.lockState = CursorLockMode.None;
		}
	}
	
	public static float ElapsedGameTime = 0f;
	public static float startWidth;
	public static float startHeight;
	
	/// <summary>
	/// A second copy destroys its own game object and stops, so only the first instance keeps
	/// running.
	/// </summary>
	void Awake() {		
		if (instance != null && instance != this) {
			Destroy (this.gameObject);

			return;
		} 
		LoadSettingsAndData();

        if (Application.isEditor) {
            Application.targetFrameRate = 60;
            // In the editor, a nonzero "Simulate 30 FPS" preference waits two vertical blanks per
            // frame, which on a 60 Hz display gives about 30 frames per second.
            if (PlayerPrefs.GetInt("Simulate 30 FPS") != 0) {
                QualitySettings.vSyncCount = 2;
            }
            else {
                QualitySettings.vSyncCount = 1;
            }
       }
        else {
            QualitySettings.vSyncCount = 1;
        }

		if (Application.platform == RuntimePlatform.Android) {
			startWidth = Screen.width;
			startHeight = Screen.height;
		}
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// Only the iPhone player gets a nonzero latency value; AudioLatency exposes it to
			// other code.
			audioLatency = 0.09f;
		}
		else {
			audioLatency = 0.0f;
		}

		// On PC the stored resolution, refresh rate and fullscreen choice are applied at startup.
		if (PlatformInfo.ActivePlatform == PlatformInfo.Platform.PC) {
			Resolution resolution = AppProgressionManager.GetScreenResolution();
			Screen.SetResolution(resolution.width, resolution.height, AppProgressionManager.GetScreenFullscreen(), resolution.refreshRate);
		}

		SetCursor (CursorType.Normal);		  
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	
	/// <summary>
	/// Drives the audio controller once per frame and adds frame time to ElapsedGameTime, which
	/// ClearProgress resets and the bug report sends.
	/// </summary>
	void Update() {
		AudioControllerInstance.DoUpdate ();
		ElapsedGameTime += Time.deltaTime;

		// Screenshot
		if (Input.GetKeyDown (KeyCode.O) && Application.isEditor) {
			StartCoroutine (TakeScreenShot ());
		}
	}
	
	
	/// <summary>
	/// Runs after every Update, so a click flag set during a frame is cleared before the next one
	/// and never lasts more than one frame.
	/// </summary>
	void LateUpdate() {
		SpeechBubbleClickedThisFrame = false;
	}
	
	/// <summary>
	/// Does nothing off PC or when the custom cursor is off. Rolling, Camera and Hover leave the
	/// current cursor as it is; every other value sets the normal pointer with software rendering.
	/// </summary>
	public void SetCursor (CursorType type) {
		if (PlatformInfo.ActivePlatform != PlatformInfo.Platform.PC || !useCustomCursor)
			return;

		switch(type) {
			case CursorType.Rolling:
				break;
			case CursorType.Camera:				
				break;
			case CursorType.Hover:				
				break;
			default:
				Cursor.SetCursor(settings.normalPointer, settings.normalActivePoint, CursorMode.ForceSoftware);
				break;
		}
	}
	
	
	/// <summary>
	/// Waits for the end of the frame so the capture holds the fully rendered image. Spaces,
	/// slashes and colons are removed from the current time to build the file name.
	/// </summary>
	IEnumerator TakeScreenShot() {
		yield return new WaitForEndOfFrame();
		ScreenCapture.CaptureScreenshot ("Screenshot" + System.DateTime.Now.ToString().Replace(" ", string.Empty).Replace("/", string.Empty).Replace(":", string.Empty ) + ".png");
	}

	/// <summary>
	/// Scales GUI so that a screen 1536 pixels tall maps one to one; a screen 768 pixels tall gives
	/// a scale of 0.5. A zero vector marks the cache as empty, which is how ResetGuiScale forces
	/// recomputation.
	/// </summary>
	public Vector3 GUIScale {
		get {
			if (Screen.width != lastScreenWidth || guiScale == Vector3.zero) {
				guiScale = new Vector3(Screen.height / 1536f, Screen.height / 1536f, 1);
				lastScreenWidth = Screen.width;
			}
			return guiScale;
		}
	}

	/// <summary>
	/// Inverse of GUIScale: for a screen 768 pixels tall it gives 2.
	/// </summary>
	public Vector3 GUIScaleReciproc {
		get {
			if (Screen.width != lastScreenWidth || guiScaleReciproc == Vector3.zero) {
				guiScaleReciproc = new Vector3(1536f / Screen.height, 1536f / Screen.height, 1);
				lastScreenWidth = Screen.width;
			}
			return guiScaleReciproc;
		}
	}

	public void ResetGuiScale() {
		guiScale = Vector3.zero;
		guiScaleReciproc = Vector3.zero;
	}
	
	public bool MouseInWorld () {
		return !mouseIsOnGUI;
	}
	
	private Matrix4x4 oldGUIMat;
	private bool mouseIsOnGUI = false;
	
	/// <summary>
	/// Must be paired with CleanUpAfterGUI in the same OnGUI pass, because it replaces the GUI
	/// matrix and only the saved copy restores it. On a mouse press it records whether the press
	/// hit a GUI rect, which MouseInWorld then reports. On repaint it clears the rect list.
	/// </summary>
	public void PrepareOnGUI () {
		oldGUIMat = ManagedGUI.Matrix;
		
		ManagedGUI.Matrix = Matrix4x4.Scale(GUIScale);
		
		if ( Event.current.type == EventType.MouseDown ) {
			AppMaster.Instance.mouseIsOnGUI = ManagedGUI.MouseOnGUI(Event.current.mousePosition);
		}
		
		if ( Event.current.type == EventType.Repaint ) {
			ManagedGUI.ClearRects();	
		}
	}
	
	public void CleanUpAfterGUI () {
		ManagedGUI.Matrix = oldGUIMat;
	}
	
	public bool SpeechBubbleClickedThisFrame = false;

	public void AddCollectableWithName (string colName)
	{		
		AddCollectableWithName (colName, true);
	}
	
	/// <summary>
	/// Looks the collectable up by name; an unknown name only logs a warning and changes no
	/// progress.
	/// </summary>
	public void AddCollectableWithName (string colName, bool viewed)
	{		
		Collectable collectable = eSectionData.GetCollectable (colName);

		if (collectable == null) {
			Debug.LogWarning ("Couldn't find collectable in storysets with name : " + colName);
			return;
		}
		
		AddCollectable (collectable, viewed);
	}
	
	/// <summary>
	/// A collectable already found is ignored, so counters are never raised twice for it. This
	/// requires SceneController.Instance and its current level to exist. When the collectable
	/// belongs to the current level's matrix and this find completes its story set, the menu is
	/// told that something new is in the section.
	/// </summary>
	public void AddCollectable (Collectable collectable, bool viewed)
	{
		if (collectablesFound.Contains(collectable)) {
			return;
		}
		
		collectablesFound.Add(collectable);

		if (!viewed) {
			collectablesFoundNotViewed.Add (collectable);
		}

		SceneController scene = SceneController.Instance;
		if (scene.currentLevel.matrixElements.Contains(collectable)) {
			int numOfStorySetsFound = 0;
			foreach (Collectable c in collectable.partOfStorySet.collectables) {
				if (collectablesFound.Contains(c)) {
					numOfStorySetsFound++;
				}
			}
			
			if (scene.uiMenu != null && numOfStorySetsFound == collectable.partOfStorySet.collectables.Count) {
				scene.uiMenu.NewInESection (true);
			}
		}
		
		if (collectablesFoundInLevels.ContainsKey (collectable.foundInLevelNumber)) {
			collectablesFoundInLevels[collectable.foundInLevelNumber]++;
		} else {
			collectablesFoundInLevels.Add(collectable.foundInLevelNumber, 1);
		}
	}

	
	/// <summary>
	/// The key joins level name and object name with "|", so equal names in different levels stay
	/// apart. The level number comes from the first character of the level name: a name starting
	/// with '3' counts under level 3, and a non-digit first character gives -1. The per-level count
	/// rises on every call, even when the key is already in the set.
	/// </summary>
	public void AddFerriteCore (string levelName, string name, bool save)
	{
		FerriteCoresFoundNames.Add(levelName + "|" + name);

		int levelNum = (int)char.GetNumericValue(levelName[0]);
		if (ferritCoresFoundInLevels.ContainsKey (levelNum)) {
			ferritCoresFoundInLevels[levelNum]++;
		} else {
			ferritCoresFoundInLevels.Add(levelNum, 1);
		}

		SceneController scene = SceneController.Instance;
		if (scene != null && scene.uiMenu != null) {
			scene.uiMenu.FerritCounterUpdate();
		}

		if (save)
		{
			AppProgressionManager.SaveCollectedFerriteCores ();
		}
	}

	
	/// <summary>
	/// The given collectable is marked as not viewed only while no red owl has been recorded yet,
	/// that is, on the first owl. Keys and per-level counts work as in AddFerriteCore.
	/// </summary>
	public void AddRedOwl (string levelName, string name, Collectable collectable = null)
	{
		if (collectable != null && RedOwlsFoundNames.Count < 1) {
			collectablesFoundNotViewed.Add (collectable);
		}

		RedOwlsFoundNames.Add(levelName + "|" + name);
		
		int levelNum = (int)char.GetNumericValue(levelName[0]);
		if (redOwlsFoundInLevels.ContainsKey (levelNum)) {
			redOwlsFoundInLevels[levelNum]++;
		} else {
			redOwlsFoundInLevels.Add(levelNum, 1);
		}

		SceneController scene = SceneController.Instance;
		if (scene != null && scene.uiMenu != null) {
			scene.uiMenu.RedOwlCounterUpdate();
		}
	}

	
	public void AddGrenadeTippingObject (string levelName, string name)
	{
		GrenadeTippingObjectNames.Add(levelName + "|" + name);
	}
	
	/// <summary>
	/// Reads the property before the field so the music controller exists before it is used.
	/// </summary>
	public void LoadScene (string levelName) {
		MusicControllerInstance.FadeToClip (musicControllerInstance.LastNonTemporaryTrack, 1, 0f, true);
		StartCoroutine (AsyncLoad (levelName));
	}
	
	/// <summary>
	/// Before loading, it closes the menu, blocks interaction, shows the load screen and fades out.
	/// It then waits for the fade time plus pause so the screen is dark when the load starts. After
	/// the load it removes the block through the scene controller captured before loading and
	/// clears the conversation log.
	/// </summary>
	IEnumerator AsyncLoad(string levelName) {
		SceneController sC = SceneController.Instance;
		if (sC != null) {
			if (sC.uiMenu != null) {
				sC.uiMenu.CloseMenu ();
				sC.uiMenu.HideAllMenu (true, false, true);
			}
			sC.BlockSceneInteraction (loadingInteractionBlock);
			if (sC.uiLoadScreen != null) {
				sC.uiLoadScreen.ShowLoadScreen (levelName);
			}
			ScreenFade screenFadeEffect = Camera.main.GetComponent<ScreenFade> ();
			if (screenFadeEffect != null) {
				screenFadeEffect.FadeOut (true, null);
				yield return new WaitForSeconds (screenFadeEffect.Settings.fadeInTime + screenFadeEffect.Settings.fadeOutPause);
			}
		}

		AsyncOperation async = SceneManager.LoadSceneAsync(levelName);
		yield return async;

		if (sC != null) {
			sC.RemoveSceneInteractionBlock (loadingInteractionBlock);
		}

		conversationLog.ClearLog ();
	}

	/// <summary>
	/// Grenade, glasses and fast flying are reset through their properties, so the menu buttons
	/// update. The world map flag is assigned to the field, so its button is not updated here.
	/// </summary>
	public void ClearProgress () {
		collectablesFound.Clear ();
		collectablesFoundNotViewed.Clear ();
		FerriteCoresFoundNames.Clear();
		RedOwlsFoundNames.Clear();
		inspectButtonsInspected.Clear ();
		collectableDescriptionSeen.Clear ();
		storySetDescriptionSeen.Clear ();
		StorySetHasNewThings.Clear ();
		StorySetCompletedHasBeenSeen.Clear ();
		StorySetCompletedMovieHasBeenSeen.Clear ();
		StorySetButtonCompletedHasBeenClicked.Clear ();
		StorySetButtonUnRedacted.Clear ();	
		completedMatrixHasBeenSeen.Clear ();
		completedMatrixMovieHasBeenSeen.Clear ();
		mapCollectablesSeen.Clear ();
		GrenadeTippingObjectNames.Clear ();

		HasGrenade = false;
		HasGlasses = false;
		HasFastFlying = false;
		hasWorldMap = false;

		maxLevelReached = 0;

		collectablesFoundInLevels.Clear ();
		ferritCoresFoundInLevels.Clear();
		redOwlsFoundInLevels.Clear();
		partMissions.Clear ();
		completedMissions.Clear ();
		
		ElapsedGameTime = 0f;
	}

	/// <summary>
	/// Marks every collectable of levels 0 up to levelNumber minus one as found and viewed;
	/// levelNumber 2 covers levels 0 and 1. With haveSeen, descriptions and completed matrices are
	/// marked as seen as well. Then, going by the sets filled above, each completed story set gets
	/// every seen flag. Each other set with a found collectable is unredacted. The TOTAL set is
	/// unredacted once anything at all was found.
	/// </summary>
	public void GivePreviousCollectables (int levelNumber, bool haveSeen) {
		List<StorySet> hadFoundAtLeastOne = new List<StorySet> ();
		
		for (int i = 0; i < levelNumber; i++) {
			List<Collectable> collectables = eSectionData.GetCollectablesForLevel (i);
			foreach (Collectable c in collectables) {
				AddCollectable (c, true);
				if (haveSeen) {
					collectableDescriptionSeen.Add (c);
					if(!hadFoundAtLeastOne.Contains (c.partOfStorySet)) {
						hadFoundAtLeastOne.Add(c.partOfStorySet);
					}
				}
			}

			if (haveSeen) {
				completedMatrixHasBeenSeen.Add(eSectionData.levelDataList[i]);
				completedMatrixMovieHasBeenSeen.Add(eSectionData.levelDataList[i]);
			}
		}

		
		if (haveSeen) {
			foreach (StorySet s in eSectionData.storySets) {

				if (s.Completed) {
					StorySetButtonUnRedacted.Add(s);
					StorySetCompletedHasBeenSeen.Add(s);
					StorySetButtonCompletedHasBeenClicked.Add(s);
					storySetDescriptionSeen.Add (s);
					StorySetCompletedMovieHasBeenSeen.Add(s);
				}
				// Has previous collectables been seen, and is the story-set not already unredacted?
				else if(hadFoundAtLeastOne.Contains (s)) {
					StorySetButtonUnRedacted.Add(s);
				}
				// If this is the TOTAL set, redact the whole thing if there are not collectables
				else if(s.storySetType == StorySetType.TOTAL) {
					if (collectablesFound.Count > 0 ||
					FerriteCoresFoundNames.Count > 0 ||
					RedOwlsFoundNames.Count > 0)
						StorySetButtonUnRedacted.Add(s);
				}
			}
		}
		
	}
	
	/// <summary>
	/// Sends a custom analytics event carrying the current profile name and that profile's secret.
	/// </summary>
	public void UploadProfileDataToAnalytics() {
		string type = "Player Secret";
		Dictionary<string, object> parameters = new Dictionary<string, object>() {
			{"Type", "Profile"},
			{"Profile", AppProgressionManager.GetCurrentProfileName()},
			{"Secret", AppProgressionManager.GetCurrentProfileSecret()}
		};
		AnalyticsEvent.Custom(type, parameters);
	}
	
	/// <summary>
	/// Sends the report together with device, play time, current level, version and language. It
	/// needs SceneController.Instance and its current level to exist, and it logs the result the
	/// analytics call returns.
	/// </summary>
	public void UploadBugReportToAnalytics(string message, string email) {
		Dictionary<string, object> parameters = new Dictionary<string, object>() {
			{"Profile", AppProgressionManager.GetCurrentProfileName()},
			{"Message", message},
			{"Email", email},
			{"Device", "Type: " + SystemInfo.deviceType + ", Model: " + SystemInfo.deviceModel + ", OS: " + SystemInfo.operatingSystem},
			{"Time played", ElapsedGameTime + ""},
			{"Level", SceneController.Instance.currentLevel.levelNumber + " - " + SceneController.Instance.currentLevel.name},
			{"Version", Application.version},
			{"Build GUID", Application.buildGUID},
			{"Language", Language}
		};
		AnalyticsResult result = AnalyticsEvent.Custom("Bug Report", parameters);
		Debug.Log("Analytics result:  " + result); 
	}
}
