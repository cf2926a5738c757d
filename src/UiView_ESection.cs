/*
 * Builds the E-section list of story-set buttons from the app's E-section data, each showing a
 * found/total count, completion badges and a redacted or unredacted state. Objective sets are
 * built first and optional sets second. Each created button is recorded in a dictionary keyed by
 * its story set. OpenStorySet, SnapToStorySet and OpenStoryAfterRedact look buttons up in that
 * dictionary, so they require the set's button to have been built. OpenStorySet opens, swaps or
 * closes a single story-set sub-view through the menu bar, and closing the section destroys the
 * buttons and clears the menu bar's references to it.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI;

public class UiView_ESection : UiView
{
	GameObject closeButton;
	public RectTransform closeButtonSpawn;
	public Text headerTitle;
	public Text headerDescription;
	public RectTransform storyListTrans;
	public RectTransform objectiveTextHolder;
	public Text objectiveText;
	public RectTransform optionalTextHolder;
	public Text optionalText;

	private GameObject       storySetView;
	public GameObject        StorySetView { get { return storySetView;} }

	[HideInInspector]
	public ButtonStorySet    activeStoryButton;

	private AppMaster aM;
	private AppSettings aS;
	private SceneController sC;

	/// <summary>
	/// Holds every button built by BuildStorySetButton, keyed by its set; lookups by a set with no
	/// button throw KeyNotFoundException.
	/// </summary>
	Dictionary<StorySet, ButtonStorySet> storySetButtons = new Dictionary<StorySet, ButtonStorySet>(); 

	protected override void OnBuildView()
	{
		BuildESection();
	}

	public void BuildESection()
	{
		// Clears any sub-view reference so the next OpenStorySet call takes the "open new view"
		// branch.
		storySetView = null;
		aM = AppMaster.Instance;
		aS = aM.settings;
		sC = SceneController.Instance;
		GoogleDataSheetWithKeysHolder menuTexts = aS.menuTextDatabase;
		GoogleDataSheetWithKeysHolder setTexts = aS.storySetTextDatabase;

		// Start with the header...
		headerTitle.font  = aS.titleFont;
		headerTitle.fontSize = aS.titleSize;
		headerTitle.color = aS.titleColor;
		headerTitle.text  = menuTexts.GetData("ESection_Title", aM.Language);

		headerDescription.gameObject.SetActive(false);

		// Then start on the objective story sets...
		objectiveTextHolder.gameObject.SetActive(true);
		// SetAsFirstSibling places the holder ahead of its current siblings, while buttons added
		// later with SetParent go to the end of their parent.
		objectiveTextHolder.SetAsFirstSibling();
		objectiveText.text = menuTexts.GetData("ESection_Objective", aM.Language);

		// Build each objective story set...
		foreach(StorySet ss in aM.eSectionData.objectiveStorySets)
		{
			BuildStorySetButton(ss);
		}

		// Finally build the optional story sets...
		optionalTextHolder.gameObject.SetActive(true);
		// The holder is moved to the end before the optional buttons are created, so those buttons
		// follow it in their parent.
		optionalTextHolder.SetAsLastSibling();
		optionalText.text   = menuTexts.GetData("ESection_Optional", aM.Language);

		// Build each optional story set...
		foreach(StorySet ss in aM.eSectionData.optionalStorySets)
		{
			BuildStorySetButton(ss);
		}
	}

	private void BuildStorySetButton(StorySet ss)
	{
		GoogleDataSheetWithKeysHolder setTexts = aS.storySetTextDatabase;

		int foundPieceCount = 0;

		// Counts found pieces per set type; TOTAL sums collectables, red owls and ferrite cores,
		// e.g. 5 collectables, 2 owls and 0 cores give 7.
		switch(ss.storySetType)
		{
			case StorySetType.FERRITCORES:
				foundPieceCount = aM.FerriteCoresFoundNames.Count;
				break;
			case StorySetType.NORMAL:
				foreach(Collectable c in ss.collectables)
				{
					if(aM.collectablesFound.Contains(c))
					{
						foundPieceCount += 1;
					}
				}
				break;
			case StorySetType.TOTAL:
				foundPieceCount = (aM.collectablesFound.Count + aM.RedOwlsFoundNames.Count);
				if(aM.FerriteCoresFoundNames.Count > 0)
				{
					foundPieceCount += aM.FerriteCoresFoundNames.Count;
				}
				break;
			case StorySetType.REDOWLS:
				foundPieceCount = aM.RedOwlsFoundNames.Count;
				break;
		}

		// The TOTAL set gets no button at all before any level has been reached, unless
		// unredacting it is explicitly allowed.
		if(ss.storySetType == StorySetType.TOTAL && aM.MaxLevelReached == 0 && !aM.canUnredactTotalStorySet)
		{
			return;
		}

		// A button is created once its level has been reached or a piece is found; TOTAL always
		// passes. For example, with firstFoundInLevel 3, MaxLevelReached 2 and nothing found, no
		// button is made.
		if(aM.MaxLevelReached >= ss.firstFoundInLevel || foundPieceCount > 0 || ss.storySetType == StorySetType.TOTAL)
		{
			GameObject storyButtonObj = Instantiate(aS.buttonStorySet); 
			storyButtonObj.transform.SetParent(storyListTrans);
			// SetParent keeps world scale by default, so local scale is reset to match the list.
			storyButtonObj.transform.localScale = Vector3.one;

			ButtonStorySet storyButton = storyButtonObj.GetComponent<ButtonStorySet>();
				storyButton.titleField.font = aS.normalFont;
				storyButton.titleField.fontSize = aS.normalSize;
				storyButton.titleField.color = aS.normalColor;

				storyButton.titleField.text = setTexts.GetData(ss.titleID, aM.Language);

				bool storySetIsCompleted = false;

				// NORMAL completes only on an exact match with its collectable count; the other
				// types complete at or above their target.
				switch(ss.storySetType)
				{
					case StorySetType.NORMAL:
						if(foundPieceCount == ss.collectables.Count)
						{
							storySetIsCompleted = true;
						}
						storyButton.countField.text = foundPieceCount.ToString() + "/" + ss.collectables.Count.ToString();
						break;
					case StorySetType.FERRITCORES:
						if(foundPieceCount >= ss.totalFerritCores)
						{
							storySetIsCompleted = true;
						}
						storyButton.countField.text = aM.FerriteCoresFoundNames.Count.ToString() + "/" + ss.totalFerritCores.ToString();
						break;
					case StorySetType.TOTAL:
						if(foundPieceCount >= aM.eSectionData.totalNumberOfCollectables)
						{
							storySetIsCompleted = true;
							SocialManager.RegisterAchievement(SocialManager.Achievement.AllPiecesOfIntel, 100.0);
						}
						storyButton.countField.text = foundPieceCount.ToString() + "/" + aM.eSectionData.totalNumberOfCollectables.ToString();
						// The count text has already been written (e.g. "0/40"), so bumping TOTAL
						// to 1 only makes the unlock step below treat it as unlocked.
						if(foundPieceCount == 0)
						{
							foundPieceCount += 1;
						}
						break;
					case StorySetType.REDOWLS:
						if(foundPieceCount >= aM.eSectionData.GetTotalRedOwls())
						{
							storySetIsCompleted = true;
						}
						storyButton.countField.text = aM.RedOwlsFoundNames.Count.ToString() + "/" + aM.eSectionData.GetTotalRedOwls().ToString();
						break;
				}

				// A completed set that has already been clicked shows the seen style; otherwise it
				// shows the completed style plus the "new" effect.
				if(storySetIsCompleted)
				{
					storyButton.completedGFX.SetActive(true);

					if(aM.StorySetButtonCompletedHasBeenClicked.Contains(ss))
						storyButton.CompletedSeen(true);
					else
					{
						storyButton.Completed(true);
						storyButton.completedNewEffect.SetActive(true);
					}
				}

				// The set is only unlocked once pieces have been found
				if(foundPieceCount == 0)
				{
					// Sets with nothing found are non-interactive, and any click listener only
					// plays the cannot-redact sound.
					if(storyButton.canvasGroup != null)
					{
						storyButton.canvasGroup.interactable = false;
						storyButton.canvasGroup.blocksRaycasts = false;
					}

					storyButton.button.onClick.RemoveAllListeners();
					storyButton.button.onClick.AddListener(() => PlayRedactAudio());
				}
				else if(foundPieceCount > 0)
				{
					StorySet story = ss;

					// Already unredacted sets start with faded redaction and open directly on
					// click.
					if(aM.StorySetButtonUnRedacted.Contains(ss))
					{
						if(storyButton.titleField.GetComponent<RedactAll>() != null)
						{
							storyButton.titleField.GetComponent<RedactAll>().startFaded = true;
						}
						if(storyButton.countField.GetComponent<RedactAll>() != null)
						{
							storyButton.countField.GetComponent<RedactAll>().startFaded = true;
						}

						storyButton.button.onClick.RemoveAllListeners();
						storyButton.button.onClick.AddListener(() => OpenStorySet(story));
					}

					else
					{
						// Still-redacted sets get no open listener here; the RedactAll components
						// are given the set and this view, and OpenStoryAfterRedact installs the
						// listener later.
						RedactAll tempRedactTitle = storyButton.titleField.GetComponent<RedactAll>();
						if(tempRedactTitle != null)
						{
							tempRedactTitle.currentUnredactingSS = story;
							tempRedactTitle.eSection = this;
							tempRedactTitle.canUnRedact = true;
						}
						RedactAll tempRedactCount = storyButton.countField.GetComponent<RedactAll>();
						if(tempRedactCount != null)
						{
							tempRedactCount.currentUnredactingSS = story;
							tempRedactCount.eSection = this;
							tempRedactCount.canUnRedact = true;
						}
					}
					if(storyButton.canvasGroup != null)
					{
						storyButton.canvasGroup.interactable = true;
						storyButton.canvasGroup.blocksRaycasts = true;
					}
				}

				storyButton.countField.font = aS.normalFont;
				storyButton.countField.fontSize = aS.normalSize;
				storyButton.countField.color = aS.normalColor;

				// The "new" badge is shown only for NORMAL sets that are flagged as having new
				// things.
				if(aM.StorySetHasNewThings.Contains(ss) && ss.storySetType == StorySetType.NORMAL)
				{
					if(storyButton.newGFX != null)
					{
						storyButton.newGFX.SetActive(true);
					}
				}
			// Using the indexer means a set listed twice keeps only its last button here.
			storySetButtons[ss] = storyButton;
		}
	}

	protected override void OnCloseView()
	{
		// Clears the menu bar's reference to this view; the "new" indicator is turned off only
		// when no found collectable remains unviewed.
		SceneController.Instance.uiMenu.eSectionView = null;

		if(AppMaster.Instance.collectablesFoundNotViewed.Count == 0)
		{
			SceneController.Instance.uiMenu.NewInESection(false);
		}

		// Each button is deactivated and unparented before Destroy, which takes effect only at the
		// end of the frame.
		foreach(KeyValuePair<StorySet, ButtonStorySet> storyButton in storySetButtons)
		{
			storyButton.Value.gameObject.SetActive(false);
			storyButton.Value.gameObject.transform.SetParent(null);
			Destroy(storyButton.Value.gameObject);
		}
		// The section itself is detached and deactivated rather than destroyed.
		gameObject.GetComponent<RectTransform>().SetParent(null, false);
		gameObject.SetActive(false);

		if(storySetView != null)
		{
			storySetView = null;
		}

		// Relies on sC having been cached by BuildESection.
		sC.uiMenu.eSectionActiveObj = null;
	}

	public void OpenStorySet(StorySet ss)
	{
		MenuBar menuBar = SceneController.Instance.uiMenu;
		AppMaster aM = AppMaster.Instance;

		// A set that is not yet unredacted only has its button focus the redaction, and no view
		// opens.
		if(!aM.StorySetButtonUnRedacted.Contains(ss))
		{
			activeStoryButton = storySetButtons[ss];
			activeStoryButton.FocusRedact();

			return;
		}

		if(aM.StorySetButtonUnRedacted.Count >= 1)
		{
			SocialManager.RegisterAchievement(SocialManager.Achievement.FirstDossier, 100.0);
		}

		// FSM events queued for this set are sent once and then dropped, so reopening the set does
		// not resend them.
		if(menuBar.fsmSendbackStorySet.ContainsKey(ss))
		{
			foreach(FSMBundle bundle in menuBar.fsmSendbackStorySet[ss])
			{
				bundle.fsm.SendEvent(bundle.eventToSend);
			}
		}

		menuBar.fsmSendbackStorySet.Remove(ss);

		SceneController.Instance.AudioPlayerInstance.Play2DAudio(aM.settings.storySetButtonClick);

		// Three cases follow: no sub-view is open, so one is opened; a different set's view is
		// open, so it is replaced; otherwise the same set was clicked again, so its view is
		// closed.
		if(storySetView == null)
		{
			// StartUiView fills draggingObj and draggingView, which are then stored as the menu
			// bar's story-set view.
			menuBar.StartUiView(aM.settings.uiStorySet, SceneController.Instance.uiCanvas.subMenuHolder, null, menuBar.storySetView);
			menuBar.OpenUiView(menuBar.draggingObj, null, false, menuBar.draggingView);
			menuBar.storySetActiveObj = menuBar.draggingObj;
			menuBar.storySetView = menuBar.draggingView;

			storySetView = menuBar.draggingView.gameObject;
			menuBar.draggingView.GetComponent<UiView_StorySet>().BuildStorySet(ss);

			activeStoryButton = storySetButtons[ss];
			activeStoryButton.Focus();

			aM.StorySetHasNewThings.Remove(ss);

			if(activeStoryButton.newGFX != null)
			{
				activeStoryButton.newGFX.SetActive(false);
			}

			if(activeStoryButton.completedGFX.activeSelf)
			{
				activeStoryButton.CompletedSeen(false);
			}

			if(activeStoryButton.completedNewEffect.activeSelf)
			{
				activeStoryButton.completedNewEffect.SetActive(false);

				// The completed effect counts as clicked only while the set's completion movie has
				// not been seen.
				if(!aM.StorySetCompletedMovieHasBeenSeen.Contains(ss))
				{
					aM.StorySetButtonCompletedHasBeenClicked.Add(ss);
				}
			}
		}
		else if(storySetView != null && storySetView.GetComponent<UiView_StorySet>().Story != ss && activeStoryButton != null)
		{
			if(menuBar.storySetActiveObj != null && menuBar.storySetView != null)
			{
				menuBar.CloseUiView(menuBar.storySetActiveObj, null, menuBar.storySetView);
			}

			menuBar.StartUiView(aM.settings.uiStorySet, SceneController.Instance.uiCanvas.subMenuHolder, null, menuBar.storySetView);
			menuBar.OpenUiView(menuBar.draggingObj, null, false, menuBar.draggingView);
			menuBar.storySetActiveObj = menuBar.draggingObj;
			menuBar.storySetView = menuBar.draggingView;

			storySetView = menuBar.draggingView.gameObject;
			menuBar.draggingView.GetComponent<UiView_StorySet>().BuildStorySet(ss);

			activeStoryButton.UnFocus();
			activeStoryButton = storySetButtons[ss];

			activeStoryButton.Focus();

			aM.StorySetHasNewThings.Remove(ss);

			if(activeStoryButton.newGFX != null)
			{
				activeStoryButton.newGFX.SetActive(false);
			}

			if(activeStoryButton.completedGFX.activeSelf)
			{
				activeStoryButton.CompletedSeen(false);
			}

			if(activeStoryButton.completedNewEffect.activeSelf)
			{
				activeStoryButton.completedNewEffect.SetActive(false);

				if(!aM.StorySetCompletedMovieHasBeenSeen.Contains(ss))
				{
					aM.StorySetButtonCompletedHasBeenClicked.Add(ss);
				}
			}

		}
		else
		{
			// Clicking the set whose view is already open closes that view and clears the focus.
			if(menuBar.storySetActiveObj != null && menuBar.storySetView != null)
			{
				menuBar.CloseUiView(menuBar.storySetActiveObj, null, menuBar.storySetView);
			}

			menuBar.storySetActiveObj = null;
			menuBar.storySetView = null;

			if(activeStoryButton != null)
			{
				activeStoryButton.UnFocus();
				activeStoryButton = null;
			}
		}
	}

	/// <summary>
	/// Scrolls the list so the set's button sits near the top of the view.
	/// </summary>
	public void SnapToStorySet(StorySet ss)
	{
		ScrollRect tempRect = GetComponent<ScrollRect>();

		if(tempRect != null)
		{
			RectTransform tempContent = tempRect.content;
			RectTransform tempFocus = storySetButtons[ss].GetComponent<RectTransform>();

			// Forces a layout pass so the positions used below are current.
			Canvas.ForceUpdateCanvases();

			// Takes the vertical gap between the content and the button in the scroll rect's local
			// space, minus a 300-unit margin. For example, content at y 100 and the button at y
			// -400 give 200; a negative result is clamped to 0, the top.
			Vector2 targetAnchorPos = new Vector2(0, tempRect.transform.InverseTransformPoint(tempContent.position).y - tempRect.transform.InverseTransformPoint(tempFocus.position).y - 300.0f);

			if(targetAnchorPos.y < 0)
			{
				targetAnchorPos = Vector2.zero;
			}

			tempContent.anchoredPosition = targetAnchorPos;
		}
	}

	void PlayRedactAudio()
	{
		SceneController.Instance.AudioPlayerInstance.Play2DAudio(AppMaster.Instance.settings.canNotRedactSound, 1.0f);
	}

	public void OpenStoryAfterRedact(StorySet story)
	{
		// Replaces the redaction handling with a direct open listener, then opens the set;
		// OpenStorySet only opens it if the set is already in StorySetButtonUnRedacted.
		storySetButtons[story].button.onClick.RemoveAllListeners();
		storySetButtons[story].button.onClick.AddListener(() => OpenStorySet(story));

		OpenStorySet(story);
	}

	public override void OnViewDragBegun()
	{
		if(storySetView != null)
		{
			// Forwards the drag to the open story-set view before the base handling runs.
			storySetView.GetComponent<UiView_StorySet>().OnViewDragBegun();
		}

		base.OnViewDragBegun();
	}
}
