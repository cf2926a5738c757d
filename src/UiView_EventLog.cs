/*
 * Builds the event log panel for the current level from localized text: the main mission, the
 * motto, open part missions, completed missions and the conversation log. OnBuildView calls
 * BuildEventLog, which caches the singletons and looks up each text by key and language in the
 * menu text database. A section's parent is hidden when its text comes back empty. Part and
 * completed missions are made from one mission prefab into two lists, in reverse of their stored
 * order; completed ones get their hint buttons hidden and a strike-through started. OnCloseView
 * destroys those entries, detaches the view and clears the menu bar's references to it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UiView_EventLog : UiView {

	private GameObject closeButton;
	public RectTransform closeButtonSpawn;
	public Text mainMissionTitle;
	public Text mainMissionText;
	public Text partMissionTitle;
	public Text mottoTitle;
	public Text mottoText;
	public Text dialogueLogTitle;
	public Text dialogueLogText;
	public RectTransform partMissionsListTrans;
	public Text completedMissionTitle;
	public RectTransform completedMissionsListTrans;
	public GameObject missionCompleted;
	public UiDialog uiDialog;
	public ScrollCheck scrollCheck;

	private SceneController sC;
	private AppMaster aM;
	private AppSettings aS;
	private MenuBar mBar;

	[Tooltip("ID's for the main mission for each level")]
	public string[] mainMissionIDs = new string[6];
	[Tooltip("ID's for the motto for each level")]
	public string[] mottoIDs = new string[6];


	protected override void OnBuildView(){
		BuildEventLog();
	}

	public void BuildEventLog(){

		// The singletons are cached here, so OnCloseView and UpdateConversationLog depend on this
		// method having run first.
		aM = AppMaster.Instance;
		aS = aM.settings;
		sC = SceneController.Instance;
		mBar = sC.uiMenu;

		// The dialog is built before the part-mission loop, which passes it to each
		// EventLogMission.BuildHint.
		uiDialog.Build ();

		string lang = aM.Language;
		GoogleDataSheetWithKeysHolder gSheet = aS.menuTextDatabase;

		// Main mission title and texts

		mainMissionTitle.text = gSheet.GetData ("MainMissionTitle", lang);
		// An empty lookup hides the whole parent group instead of leaving a blank heading.
		if(string.IsNullOrEmpty (mainMissionTitle.text)){
			mainMissionTitle.transform.parent.gameObject.SetActive (false);
		} else {
			mainMissionTitle.font = aS.titleFont;
			mainMissionTitle.color = aS.titleColor;
		}

		mainMissionText.text = gSheet.GetData (mainMissionIDs [sC.currentLevel.levelNumber], lang);
		if (string.IsNullOrEmpty (mainMissionText.text)) {
			mainMissionText.transform.parent.gameObject.SetActive (false);
		} else {
			mainMissionText.fontSize = aS.laierFontSize;
		}

		// Motto title & texts
		mottoTitle.text = gSheet.GetData ("MottoTitle", lang);
		if(string.IsNullOrEmpty (mottoTitle.text)){
			mottoTitle.transform.parent.gameObject.SetActive (false);
		} else {
			mottoTitle.font = aS.titleFont;
			mottoTitle.color = aS.titleColor;
		}
			
		mottoText.text = gSheet.GetData (mottoIDs [sC.currentLevel.levelNumber], lang);
		// An empty motto also hides the motto title, even when the title text was found, so the
		// heading never stands alone.
		if (string.IsNullOrEmpty (mottoText.text)){
			mottoText.transform.parent.gameObject.SetActive (false);
			mottoTitle.transform.parent.gameObject.SetActive (false);
		} else {
			mottoText.fontSize = aS.laierFontSize;
		}

		// Part missions

		List<string> sMissions = new List<string>();
		if(aM.partMissions.ContainsKey (sC.currentLevel.levelNumber)){
			sMissions.AddRange (aM.partMissions [sC.currentLevel.levelNumber]);
		}

		// The missions are copied into a new list, so reversing leaves aM's stored list unchanged;
		// stored [A, B, C] is shown as C, B, A.
		sMissions.Reverse ();

		// The title and the list are shown or hidden together, so an empty list leaves no orphan
		// heading.
		if (sMissions.Count > 0) {
			partMissionTitle.font = aS.titleFont;
			partMissionTitle.color = aS.titleColor;
			partMissionTitle.text = gSheet.GetData ("PartMissionTitle", lang);
			partMissionTitle.gameObject.SetActive (true);
			partMissionsListTrans.gameObject.SetActive (true);
		} else {
			partMissionTitle.gameObject.SetActive (false);
			partMissionsListTrans.gameObject.SetActive (false);
		}

		foreach(string sMissionString in sMissions){
	
			GameObject missionGo = Instantiate (missionCompleted) as GameObject;
			Transform tr = missionGo.transform;
			tr.SetParent (partMissionsListTrans);
			tr.localScale = Vector3.one;
			// Each entry gets a random tilt between -2 and 2 degrees around Z.
			tr.localRotation = Quaternion.Euler (0,0,Random.Range (-2f,2f));

			EventLogMission eLmission = missionGo.GetComponent<EventLogMission> ();
			eLmission.missionText.fontSize = aS.laierFontSize;
			eLmission.missionText.text = gSheet.GetData (sMissionString, lang);
			// BuildHint receives the mission key, not the localized text.
			eLmission.BuildHint (sMissionString, uiDialog);
		}

		// Completed missions

		List<string> cMissions = new List<string>();
		if(aM.completedMissions.ContainsKey (sC.currentLevel.levelNumber)){
			cMissions.AddRange (aM.completedMissions [sC.currentLevel.levelNumber]);

		}
		cMissions.Reverse ();

		if (cMissions.Count > 0) {
			completedMissionsListTrans.gameObject.SetActive (true);
		} else {
			completedMissionsListTrans.gameObject.SetActive (false);
		}

		foreach(string cMission in cMissions){

			GameObject missionGo = Instantiate (missionCompleted) as GameObject;
			Transform tr = missionGo.transform;
			tr.SetParent (completedMissionsListTrans);
			tr.localScale = Vector3.one;
			tr.localRotation = Quaternion.Euler (0,0,Random.Range (-2f,2f));

			EventLogMission eLmission = missionGo.GetComponent<EventLogMission> ();
			eLmission.missionText.fontSize = aS.laierFontSize;
			eLmission.missionText.text = gSheet.GetData (cMission, lang);

			// Completed missions keep their text but lose every hint button.
			foreach (Button btn in eLmission.hintButtons) {
				btn.gameObject.SetActive (false);
			}

			StrikeThrough strike = eLmission.missionText.GetComponent<StrikeThrough> ();
			// StrikeThrough is optional on the prefab's text; without it the entry shows no line
			// through it.
			if (strike != null) {
				strike.DoStart ();
			}
		}



		// The close button is spawned only when both the spawn point and the settings prefab
		// exist. Its click asks the menu bar to close this view, passing the event log's active
		// object and button.
		if (closeButtonSpawn != null && aS.closeButton != null) {
			closeButton = Instantiate (aS.closeButton)as GameObject;
			closeButton.transform.SetParent (closeButtonSpawn, false);
			closeButton.transform.localScale = Vector3.one;
			if (closeButton.GetComponent<Button> () != null) {
				closeButton.GetComponent<Button> ().onClick.AddListener (() => {
					mBar.CloseUiView (mBar.eventLogActiveObj, mBar.eventLogButton, this);
				});
			}
		}

		// The conversation log and the scroll check run last, so the scroll check sees every
		// section already filled in.
		UpdateConversationLog ();

		scrollCheck.CheckRectChanges ();
	}



	protected override void OnCloseView(){
		mBar.eventLogView = null;
		// BuildEventLog adds entries without removing old ones, so this cleanup keeps repeated
		// opens from stacking duplicates.
		foreach(EventLogMission eLogMission in completedMissionsListTrans.GetComponentsInChildren<EventLogMission> ()){
			Destroy (eLogMission.gameObject);
		}
		foreach(EventLogMission eLogMission in partMissionsListTrans.GetComponentsInChildren<EventLogMission> ()){
			Destroy (eLogMission.gameObject);
		}
		// The view is hidden and unparented rather than destroyed, unlike UiView_Map.
		gameObject.SetActive (false);
		gameObject.GetComponent<RectTransform> ().SetParent (null, false);
		sC.uiMenu.eventLogActiveObj = null;
	}


	public override void OnViewDragBegun(){
		// INACTIVE is sent only while the dialog's state machine object is active.
		if (uiDialog.playMakerFSM.gameObject.activeSelf) {
			uiDialog.playMakerFSM.SendEvent ("INACTIVE");
		}
	}
		

	public void UpdateConversationLog(){
		// The whole log is read as one string; the title and the text are disabled together when
		// it is empty.
		dialogueLogText.text = aM.conversationLog.GetLogAsString ();
		bool active = !string.IsNullOrEmpty (dialogueLogText.text);
		dialogueLogText.enabled = active;
		dialogueLogTitle.enabled = active;
	}
}
