using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Builds the world map: one progress widget and one prompt-bound button per level, plus the
/// behind-the-scenes and diploma buttons.
/// </summary>
public class UiView_WorldMap : UiView {

	#region Variables

	// Promt
	public GameObject promtObject;
	public Text promtTitle;
	public Text promtYesText;
	public Text promtNoText;
	public Button promtYesButton;
	public Button promtNoButton;

	// Prefab for progress buttons
	public GameObject progressObject;

	[Header("Behind the scenes")]
	[Tooltip("Button to load the behind the scenes scene")]
	public Button behindTheScenesButton;
	public string behindTheScenesLevelName;

	/// <summary>
	/// The loop reads indices 0 to 5 of progressSpawns, levelButtons and levelLoadNames, so each
	/// array needs at least six entries.
	/// </summary>
	[Tooltip("Must be in order from level 0 to level 5")]
	public RectTransform[] progressSpawns = new RectTransform[6];
	[Tooltip("Must be in order from level 0 to level 5")]
	public Button[] levelButtons = new Button[6];
	public string[] levelLoadNames = new string[6];

	// Diploma
	[Header("Diploma")]
	public Button diplomaButton;

	// Endscreen prefab, to instantiate when user clicks the diploma button
	public GameObject endScreenPrefab;

	// Local GameController and AppMaster
	SceneController sC;
	AppMaster aM;
	/// <summary>
	/// Null until BuildWorlMap runs; LoadLevelPromt reads it, so the prompt only works after the
	/// view is built.
	/// </summary>
	AppSettings aS; // Assigned on BuildWorldMap()

	MenuBar mBar;

	#endregion

	protected override void OnBuildView()
	{
		BuildWorlMap();
	}

	public void BuildWorlMap() {

		// Get necessary some instances
		aM = AppMaster.Instance;
		aS = aM.settings;
		sC = SceneController.Instance;
		mBar = sC.uiMenu;

		// Init progress UI
		for (int i = 0; i < 6; i++) {
			// A new widget is created per call, so building the map twice leaves duplicate
			// progress bars and duplicate click listeners.
			GameObject go = (GameObject)Object.Instantiate (progressObject);
			RectTransform rT = (RectTransform)go.GetComponent<RectTransform> ();
			rT.SetParent (progressSpawns [i]);

			rT.localPosition = Vector2.zero;
			rT.localRotation = Quaternion.identity;
			rT.localScale = Vector3.one;

			// Use progressbar.class to set the progress on the ui bar
			go.GetComponent<UiProgress>().BuildLevelProgress(i);

			// Copied into locals inside the loop so each lambda captures its own level name and
			// number.
			var sceneToLoadName = levelLoadNames[i];
			var sceneToLoadNumber = i;

			// Bind Buttons of WorldMap to actual loading
			levelButtons[i].onClick.AddListener(() => LoadLevelPromt(sceneToLoadName, sceneToLoadNumber));
		}

		// Button for the behind-the-scenes level
		behindTheScenesButton.onClick.AddListener(() => LoadLevelPromt(behindTheScenesLevelName, 7));

		// Uses 7 as the marker number; LoadLevelPromt checks for 7 to show the credits title
		// instead of a level number.
		diplomaButton.onClick.AddListener(() => ShowDiploma());
	}

	// When level-button is clicked, user will be asked if he really wants to really load the level
	void LoadLevelPromt(string levelName, int levelNumber)
	{
		// Add loading method to ok-button
		promtYesButton.onClick.RemoveAllListeners();
		// Earlier listeners are removed first, so only the most recently clicked level is loaded
		// on yes.
		promtYesButton.onClick.AddListener(() => AppProgressionManager.InitializeGameLoad(levelName, ""));

		promtNoButton.onClick.RemoveAllListeners();
		promtNoButton.onClick.AddListener(() => {
			promtObject.SetActive(false);
		});

		// Set text
		if (levelNumber == 7) {
			promtTitle.text = aS.menuTextDatabase.GetData("WorldMap_Promt_Credits", aM.Language);
		} else {
			promtTitle.text = aS.menuTextDatabase.GetData("WorldMap_Promt_Title", aM.Language) + " " + levelNumber + "?";
		}
		promtYesText.text = aS.menuTextDatabase.GetData("WorldMap_Promt_Yes", aM.Language);
		promtNoText.text = aS.menuTextDatabase.GetData("WorldMap_Promt_No", aM.Language);
			
		// Open popup
		promtObject.SetActive(true);
	}

	// Activates or Builds (and activates) the endScreen
	private void ShowDiploma()
	{
		// Close Menu
		mBar.CloseMenu();

		// Instantiates the end screen only when the scene controller holds none; otherwise the
		// existing one is reopened.
		if (sC.activeEndScreen == null) {
			GameObject endScreenInstance = (GameObject)Instantiate (endScreenPrefab);
			endScreenInstance.SetActive (true);
			PlayMakerFSM playMakerFSM = endScreenInstance.GetComponent<PlayMakerFSM> ();
			playMakerFSM.SendEvent ("Open");
		} else {
			sC.activeEndScreen.pmFSM.SendEvent ("Open");
		}
	}

	/// <summary>
	/// The view destroys itself on close and clears the menu bar's reference to it.
	/// </summary>
	protected override void OnCloseView ()
	{
		mBar.worldMapView = null;
		gameObject.SetActive (false);
		Destroy (gameObject);
	}

}
