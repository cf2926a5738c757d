using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Video;
using System.Collections.Generic; //used for lists

public class UiView_Collectable : UiView
{
	public RectTransform closeButtonSpawn;
	GameObject closeButtonObject;
	public Button CloseButtonButton { get { return closeButtonButton; } }
	Button closeButtonButton;

	public Image image;
	public UiLink uiLink;
	public Image backgroundImage;
	public GameObject quadrantText;
	public GameObject quadrantGFX;
	public Text locationQuadrant;
	public GameObject loadingText;
	public UiDialogAudioPlayer dialogPlayer;	//if dialog audio is in description
	[HideInInspector]	public Collectable collectable;
	[HideInInspector]	public InspectView inspectView;
	[HideInInspector]	public Ui_Radio uiRadio;

	public bool CameFromMatrix {
		set {
			cameFromMatrix = value;
		}
	}
	bool cameFromMatrix = true;
	public bool CameFromESection {
		set { 
			cameFromESection = value;
		}
	}
	bool cameFromESection = true;

	[Header("Description")]

	public Text headerTitle;
	public Text headerDescription;
	public GameObject descriptionObject;
	bool descriptionActive = true;			//if there is description active
	public TextExpand textExpand;

	[Header("Inspect")]

	public RectTransform inspectHolder;
	public GameObject inspectTextOverlay;

	[Header("Encryption")]

	public GameObject encryptionObject;
	public Image encryptionBG;
	public Text encryptionButtonText;
	public Text encryptionText;
	public Button encryptionButton;

	[Header("Menu")]

	public GameObject storySetHolder;	//parent game object of button element component and text
	public Button storySetButton;	//button for eSection
	public Text storySetIconText;
	public GameObject[] newInESection;

	public GameObject matrixHolder;		//parent game object of button element component and image
	public Button matrixButton;			//button for matrix
	public Image matrixImage;
	public GameObject[] newInMatrix;
	public Sprite[] matrixSprites = new Sprite[6];

	[Header("Flip Buttons")]

	public GameObject backButtonObj_StorySet;
	public Button backButton_StorySet;

	public GameObject forwardButtonObj_StorySet;
	public Button forwardButton_StorySet;

	public GameObject backButtonObj_Matrix;
	public Button backButton_Matrix;

	public GameObject forwardButtonObj_Matrix;
	public Button forwardButton_Matrix;

	[Header("Movie things")]
	public RectTransform movieRect;
	Vector2 movieRectStartSize = Vector2.zero;
	public Button playMovieButtonBig;
	public GameObject playMovieButtonBigGFX;
	public VideoPlayerManager videoPlayerManager;
	public GameObject movieHolder;
	public GameObject missingTranslationMessage;
	private GameObject moviePuppets;

	private bool matrixCompleted;	// true if the matrix has just been completed - fanfare to be played
	public bool MatrixCompleted {
		set {
			matrixCompleted = value;
		}
	}
	private bool storySetCompleted; // likewise
	public bool StorySetCompleted {
		set {
			storySetCompleted = value;
		}
	}
	private Collectable originalCol; // if the story set has been completed, the collectable clicked will be stored here so the matrix can be given as the next step
	public Collectable OriginalCol {
		set {
			originalCol = value;
		}
	}
	private FSMBundle fsm;
	public FSMBundle Fsm {
		get {
			return fsm;
		}
		set {
			fsm = value;
		}
	}
	private bool colOpenedBefore;
	public bool ColOpenedBefore {
		get {
			return colOpenedBefore;
		}
	}
	private bool shortCutUsed;	// used to avoid stopping music on closing the view
	private bool browseButtonsUsed; // used to stop forward and backward button sending UI back to menu when still in menu.
	private SceneController sC;
	/// <summary>
	/// These are cached in BuildCollectable; OnCloseView relies on them, so BuildCollectable has to
	/// run before the view is closed.
	/// </summary>
	private AppMaster aM;
	private AppSettings aS;
	private MenuBar mBar;

	
	protected override void OnBuildView()
	{
	}
	
	public void BuildCollectable (Collectable ca) {

		collectable = ca;

		ClearInspectHolder();

		movieHolder.SetActive (false);

		shortCutUsed = false;
		browseButtonsUsed = false;

		//get data depending on language
		GoogleDataSheetWithKeysHolder database = AppMaster.Instance.settings.collectableTextDatabase;	//works for description, short description, encryption
		GoogleDataSheetWithKeysHolder database_menu = AppMaster.Instance.settings.menuTextDatabase;	//works for titles, collectable stamp, button text

		sC = SceneController.Instance;
		mBar = sC.uiMenu;
		aM = AppMaster.Instance;
		aS = aM.settings;

		// This must be read before the collectable is removed from collectablesFoundNotViewed
		// further down, otherwise every collectable would count as already opened.
		colOpenedBefore = ! aM.collectablesFoundNotViewed.Contains(ca);

		// to reset arrow whether it has been expanded before or not
		textExpand.ResetLayout(this);

		if(headerTitle != null && headerDescription != null)
		{	
			//SET TITLE
			headerTitle.font = aS.titleFont;
			headerTitle.fontSize = aS.titleSize;
			headerTitle.color = aS.titleColor;
			headerTitle.text = database.GetData(ca.titleID, aM.Language);

			if (string.IsNullOrEmpty (ca.descriptionID) == false)
			{
				//SET DESCRIPTION FOR FOCUS VIEW
				headerDescription.fontSize = aS.laierFontSize;
				headerDescription.color = aS.normalColor;
				headerDescription.text = database.GetData (ca.descriptionID, aM.Language);
				textExpand.localTrivialHeight = ca.localTrivialHeight;
				// long description; built for every collectable, so a reused view drops the last one's links
				uiLink.BuildUiLink (ca.links, headerDescription.transform.parent, database);
				if ((ca.links.Length > 0))
				{
					textExpand.uiLink = uiLink;
				}


				if (string.IsNullOrEmpty (headerDescription.text) == true)
				{
					descriptionObject.SetActive(false);
					descriptionActive = false;
				} else {
					descriptionObject.SetActive(true);
					descriptionActive = true;

					// Narration starts automatically only the first time a collectable is viewed;
					// after that it plays only when the user expands the text.
					if(colOpenedBefore)
					{
						textExpand.ColOpenedBefore = true;
						textExpand.startExpanded = false;
						textExpand.callbackExpand = CallBackExpand;
						textExpand.callbackContract = CallBackContract;


					} else {
						dialogPlayer.AddToQueue(ca.descriptionID, textExpand.Contract);
						textExpand.callbackExpand = CallBackExpand;
						textExpand.callbackContract = CallBackContract;
					}

				}


			} else {
				//no short description text found
				descriptionObject.SetActive(false);
				descriptionActive = false;
			}
		}

		//SET ENCRYPTION STUFF;
		if(ca.encrypted == true && ca.foundInLevelNumber == aM.MaxLevelReached && sC.ShowEncryptionHints == true)
		{
			// get number of matrix elements with same number as level
			int matrixCount = 0;
			foreach(Collectable matrixCa in aM.eSectionData.levelDataList[ca.foundInLevelNumber].matrixElements)
			{
				if(aM.collectablesFound.Contains(matrixCa))
				{
					matrixCount++;
				}
			}

			if(matrixCount >= 9)
			{
				encryptionButtonText.fontSize = aS.laierFontSize;
				encryptionButtonText.color = aS.normalColor;
				encryptionButtonText.text = database_menu.GetData("Collectable_EncryptionButton", aM.Language); 
				
				encryptionText.fontSize = aS.laierFontSize;
				encryptionText.color = aS.normalColor;
				encryptionText.text = database.GetData (ca.encryptionHintID, aM.Language); 
				encryptionText.gameObject.SetActive(false); // show and hide on button click
				
				encryptionBG.color = aS.inspectDecryptColor;
				
				
				if(string.IsNullOrEmpty(encryptionText.text))
				{
					encryptionObject.SetActive(false);
				} else {
					
					encryptionButton.interactable = true;
					encryptionButtonText.gameObject.SetActive(true);

					//add listener
					encryptionButton.onClick.RemoveAllListeners();
					encryptionButton.onClick.AddListener(() =>
					{
						encryptionText.gameObject.SetActive(true);
						encryptionButtonText.gameObject.SetActive(false);
						dialogPlayer.PlayDialogOverride(ca.encryptionHintID, 0f);
						encryptionButton.interactable = false;
					});

					//switch on encryption object
					encryptionObject.SetActive(true);
				} // string is not empty
			} else {
				// badge not complete, turn off encryption object
				encryptionObject.SetActive(false);
			}
		} else {
			// not an encrypted badge, turn off encryption obj
			encryptionObject.SetActive(false);
		}


		//SET IMAGE STUFF
		//check type of image
		switch (ca.collectableType)
		{
		case CollectableType.IMAGE :
				//load asset
				DynamicAssetLoader.Instance.assetsForCollectables.RequestAssetForObject (ca, RegisterCollectableLoaded, this);
			break;
		case CollectableType.MOVIE :
				// This bit sets the size of the collectable window according to aspect ratio of the video. Gets this by comparing aspect ratios. The bit outside of the else statements sets
				// the movieRect to the size that it was set in editor in case it has been changed.
				// calculate ratios
				float movieRatio = (float)collectable.movie.width / (float)collectable.movie.height;
				// The editor size is captured once, on the first movie shown, so that later movies
				// always start from that size rather than from the previous movie's shrunk rect.
				if(movieRectStartSize == Vector2.zero)
				{
					movieRectStartSize = movieRect.sizeDelta;
				}
				movieRect.sizeDelta = movieRectStartSize; // set back to start value
				float rectWidth = movieRect.rect.width;
				float rectHeight = movieRect.rect.height;
				// Worked example: a 1920x1080 movie has ratio 1.78; in an 800x600 rect (ratio
				// 1.33) the movie is wider, so the height becomes 800 / 1.78 = 450 and the width
				// stays 800.
				float startRatio = rectWidth / rectHeight;

				if (movieRatio > startRatio)
				{
					// set width to width ie shorten height
					movieRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, movieRect.rect.width / movieRatio);

				} else {
					// set height to height ie narrow width
					movieRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, movieRect.rect.height * movieRatio);
				}

				//activate movie holder
				movieHolder.SetActive (true);

				DoPlayMovie();
				loadingText.SetActive (false);
			break;
		case CollectableType.RADIO :
			// create inspect holder as invisible if it's not already
			inspectHolder.gameObject.SetActive(true);
			// spawn object
			GameObject radio = Instantiate(ca.radio, inspectHolder, false);
			RectTransform radioRect = radio.GetComponent<RectTransform>();
			radioRect.anchoredPosition = Vector2.zero;
			radioRect.localScale = Vector3.one;
			uiRadio = radio.GetComponent<Ui_Radio>();

			image.enabled = false;

			//build it, depending on whether unencrypted word revealed
			bool reveal = false;
			// The radio text is revealed once the player has moved past the item's level, or once
			// encryption hints have been shown.
			if(aM.MaxLevelReached > ca.foundInLevelNumber || sC.EncryptionHintsWasShown == true)
			{
				reveal = true;
			}
			uiRadio.BuildRadio(reveal);
			break;
		}


		//Set color of background holder depending on which level the collectable was found in
		switch (ca.foundInLevelNumber)
		{
		case 0 :
			backgroundImage.color = aS.levelColor0_C;
			break;
		case 1 :
			backgroundImage.color = aS.levelColor1_C;
			break;
		case 2 :
			backgroundImage.color = aS.levelColor2_C;
			break;
		case 3 :
			backgroundImage.color = aS.levelColor3_C;
			break;
		case 4 :
			backgroundImage.color = aS.levelColor4_C;
			break;
		case 5 :
			backgroundImage.color = aS.levelColor5_C;
			break;
		}





		// ------- SET MENU STUFF -------

		if(! mBar.HideShortcuts)
		{

			//set story set elements
			if(storySetIconText != null)
			{
				storySetIconText.text = database_menu.GetData("Menu_ESectionButton", aM.Language); 
			}
			
			if(storySetButton != null && ca.partOfStorySet != null)
			{
				//add  listener
				storySetButton.onClick.RemoveAllListeners();
				storySetButton.onClick.AddListener(() =>
				                                   {
					OpenStorySet(ca.partOfStorySet); 
				});
				
				//set story set used
				storySetButton.onClick.AddListener(() =>
				                                   {
					shortCutUsed = true;
				});
			} else {
				Debug.Log("Either storySetButton or storySetNumber has not been set or partOfStorySets on the collectable has not been set");
			}

			if(newInESection.Length > 0)
			{
				if(storySetCompleted == true)
				{
					foreach(GameObject go in newInESection)
					{
						if(go != null)
						{
							go.SetActive(true);
						}
					}

				} else {
					foreach(GameObject go in newInESection)
					{
						if(go != null)
						{
							go.SetActive(false);
						}
					}
				}

			}
			
			//set matrix elements
			if(matrixHolder != null)
			{
				bool foundInMatrix = false;
				foreach(LevelData ld in aM.eSectionData.levelDataList)
				{
					if(ld.matrixElements.Contains(ca))
					{
						foundInMatrix = true;
					}
				}
				
				if(foundInMatrix == true)
				{
					//make holder active
					matrixHolder.SetActive(true);
					
					//set image
					matrixImage.sprite = matrixSprites[ca.foundInLevelNumber];
					
					//add  listener
					matrixButton.onClick.RemoveAllListeners ();
					matrixButton.onClick.AddListener(() =>  
					                                 {
						OpenMatrix(ca.foundInLevelNumber);
					});
					
					matrixButton.onClick.AddListener(() =>  
					                                 {
						shortCutUsed = true;
					});

					//turn new in elements on or off
					if(newInMatrix.Length > 0)
					{
						if(matrixCompleted)
						{
							//turn on new in matrix element
							foreach(GameObject go in newInMatrix)
							{
								if(go != null)
								{
									go.SetActive(true);
								}
							}
						} else {
							//turn off new in matrix element
							foreach(GameObject go in newInMatrix)
							{
								if(go != null)
								{
									go.SetActive(false);
								}
							}
						}
						
						
					}
				} else {
					//not found in matrix so make matrix holder inactive
					matrixHolder.SetActive(false);
				}
			}

		} else {
			//turn off for going into kiosk
			storySetHolder.SetActive(false);
			matrixHolder.SetActive(false);	
		}


		//PLAY MATRIX OR STORY SET FANFARE
		if(originalCol == null)
		{
			if(matrixCompleted)
			{
				if(aS.completedMatrixCelebrationShort != null)
				{
					sC.AudioPlayerInstance.Play2DAudio(aS.completedMatrixCelebrationShort); 
				}
			} else if(storySetCompleted)
			{
				if(aS.completedStorySetCelebration != null)
				{
					sC.AudioPlayerInstance.Play2DAudio(aS.completedStorySetCelebration);
				}
			}
		}


		//remove badge from collectablesFoundNotViewed
		if(aM.collectablesFoundNotViewed.Contains(ca))
		{
			aM.collectablesFoundNotViewed.Remove(ca);
		}

			//CLOSE VIEW BUTTON
		closeButtonObject = Instantiate(aS.closeButton) as GameObject;
		closeButtonObject.transform.SetParent(closeButtonSpawn, false);
		closeButtonObject.transform.localScale = Vector3.one;
		closeButtonButton = closeButtonObject.GetComponent<Button>();
		closeButtonButton.onClick.RemoveAllListeners();
		closeButtonButton.onClick.AddListener(() =>  
		                           {
			//close within menubar instead
			mBar.CloseUiView(mBar.collectableActiveObj, null, mBar.collectableView);
		});
		// selectables gains one entry per build and is never cleared in this class.
		selectables.Add(closeButtonButton);


		//BROWSE BUTTONS FOR STORYSET AND MATRIX
		if(mBar.HideShortcuts == true)
		{
			forwardButtonObj_StorySet.SetActive(false);
			backButtonObj_StorySet.SetActive(false);
			forwardButtonObj_Matrix.SetActive(false);
			backButtonObj_Matrix.SetActive(false);
		} else {
			forwardButtonObj_StorySet.SetActive(true);
			backButtonObj_StorySet.SetActive(true);
			forwardButtonObj_Matrix.SetActive(true);
			backButtonObj_Matrix.SetActive(true);
			BrowseCollectableButtons(ca);
		}


		//set quadrant image if collectable is found in level
		if(collectable.foundInLevelID.Length > 0)
		{
			// there is a quadrant position
			if(collectable.quadrantPosition.Length > 0)
			{
				// show text
				locationQuadrant.font = aS.normalFont;
				locationQuadrant.text = collectable.quadrantPosition;

				//make letters white if collectable encrypted
				if(collectable.encrypted == true)
				{
					locationQuadrant.color = Color.white;
					quadrantGFX.GetComponent<Image>().color = new Color32(236,12, 212, 255);
				} else {
					locationQuadrant.color = aS.normalColor;
					quadrantGFX.GetComponent<Image>().color = Color.white;
				}
				
			} else {
				//no quadrant stuff at all
				quadrantText.SetActive(false);
				quadrantGFX.SetActive(false);
			}

		}

		// Once no found collectables remain unviewed, the "new" marker on the menu bar is turned
		// off.
		if (aM.collectablesFoundNotViewed.Count == 0) {
			mBar.NewInESection(false);
		}


		textExpand.colView = this;
		// The expand animation is switched off for descriptions the player has already seen.
		if (aM.collectableDescriptionSeen.Contains (collectable)) {
			textExpand.animator.enabled = false;
		}

		dialogPlayer.Build ();
		dialogPlayer.PlayDialog (0f);
	}




	protected override void OnCloseView()
	{
		if (videoPlayerManager != null && videoPlayerManager.videoPlayer.isPlaying)
		{
			videoPlayerManager.Stop ();
		}

		DynamicAssetLoader.Instance.assetsForCollectables.RegisterAssetNoLongerNeeded(this, collectable);

		dialogPlayer.StopDialog ();

		// Automatic navigation back to the matrix or story set happens only when the view is
		// closed normally; a shortcut or browse button has already chosen where to go next.
		if(shortCutUsed == false && mBar.HideShortcuts == false && browseButtonsUsed == false)
		{
			StorySet storySetTemp = collectable.partOfStorySet;

			//check if opened from matrix or storySet shortcut and if either were just completed - these takes precedence
			if(matrixCompleted == true && originalCol != null)
			{
				OpenMatrix(originalCol.foundInLevelNumber);
				matrixCompleted = false;
				
			} else if(matrixCompleted == true)
			{
				OpenMatrix(collectable.foundInLevelNumber);
				matrixCompleted = false;
				
			} else if(storySetCompleted == true)
			{
				mBar.OpenESection(storySetTemp);
				storySetCompleted = false;
			} else if(cameFromMatrix == true)
			{
				cameFromMatrix = false;
				if(originalCol != null)
				{
					mBar.OpenMatrixAtLevel(originalCol.foundInLevelNumber);
				} else {
					mBar.OpenMatrixAtLevel(collectable.foundInLevelNumber);
				}
			} else if(cameFromESection == true)
			{
				mBar.OpenESection(collectable.partOfStorySet);
				cameFromESection = false;
			}
		}


		ClearInspectHolder();

		if(inspectView != null)
		{
			inspectView.Reset();
		}

		gameObject.SetActive(false);
		// The view is unparented after it is deactivated, so it leaves the menu's hierarchy.
		gameObject.GetComponent<RectTransform>().SetParent(null, false);

		// During browsing, OnCloseView runs before mBar.OpenCollectable, so the menu bar's
		// references are left alone here; clearing them could wipe the view that is about to be
		// opened.
		if(browseButtonsUsed == false)
		{
			sC.uiMenu.collectableActiveObj = null;
			sC.uiMenu.collectableView = null;
		}

	}

	void ClearInspectHolder()
	{
		// reset inspect holder
		inspectHolder.gameObject.SetActive(false);
		// Destroy only takes effect at the end of the frame, so the children are detached straight
		// away to make childCount zero for any code that runs later in the same frame.
		for(int i=0;i<inspectHolder.childCount;i++)
		{
			Destroy(inspectHolder.GetChild(i).gameObject);
		}
		inspectHolder.DetachChildren();
		
		//reset close button holder
		for(int i=0;i<closeButtonSpawn.childCount;i++)
		{
			Destroy(closeButtonSpawn.GetChild(i).gameObject);
		}
		closeButtonSpawn.DetachChildren();
	}

	public void RegisterCollectableLoaded (Collectable ca, AssetHolder caHolder) {


		// safety measurement for if you exit the menu but badge callback gets there first
		if(this == null)
		{
			return;
		}

		// With no holder the inspect view is still built, and the image stays hidden by the else
		// branch below.
		if(caHolder == null)
		{
			CreateInspectView (ca, null);
		}

		// should only happen for normal image badge
		if(caHolder is CollectableAssetHolder){
			image.enabled = true;
			image.sprite = ((CollectableAssetHolder)caHolder).fullImage;

			CreateInspectView (ca, null);

		} else {
			image.enabled = false;
		}

		if(caHolder is CollectableAnimationAssetHolder)
		{
			//create prefab
			GameObject animatingGO = Instantiate (((CollectableAnimationAssetHolder)caHolder).prefabWithAnimation);
			//turn on inspect holder
			inspectHolder.gameObject.SetActive(true);
			//turn on prefab
			animatingGO.transform.SetParent(inspectHolder, false);

			//set prefab behind close button and inspect text
			animatingGO.GetComponent<RectTransform>().SetAsFirstSibling();

			CreateInspectView (ca, animatingGO.GetComponent<Animator>());
		}

		//add collage view if it is a collage
		CreateCollageView(ca);

		loadingText.SetActive (false);

	
	}

	void CreateInspectView (Collectable ca, Animator animator) {
		//set holder as visible
		inspectHolder.gameObject.SetActive (true);
		
		//if there is an inspectview
		if(ca.inspectView != null)
		{
			// create inspect view
			GameObject spawnedInspectView = Instantiate (ca.inspectView);
			spawnedInspectView.transform.SetParent(inspectHolder, false);
			spawnedInspectView.transform.localScale = Vector3.one;
			
			// build it
			inspectView = spawnedInspectView.GetComponent<InspectView> ();
			inspectView.ColView = this;
			inspectView.InspectTextOverlay = inspectTextOverlay;
			inspectView.Collect = ca;
			if(animator != null)
			{
				inspectView.GIFAnimator = animator;
			}
			inspectView.BuildInspectView ();
		}
	}

	void CreateCollageView (Collectable ca) {
		if(ca.collageView != null)
		{
			// create collage view
			GameObject spawnedCollageView = Instantiate (ca.collageView);
			inspectHolder.gameObject.SetActive (true);
			spawnedCollageView.transform.SetParent(inspectHolder, false);
			spawnedCollageView.transform.localScale = Vector3.one;
			
			CollageView colView = spawnedCollageView.GetComponent<CollageView> ();
			colView.BuildCollageView();
		}
	}

	
	
	public void OpenStorySet(StorySet ss)
	{
		mBar.OpenESection(ss);
	}
	
	public void OpenMatrix(int level)
	{
		mBar.OpenMatrixAtLevel(level);
	}

	void DoPlayMovie ()
	{
		if(collectable.movie == null)
		{
			Debug.LogWarning ("Movie was not found");
			return;
		}
		
		// The handler is added on every movie play, and OnMovieEnd does nothing when it runs.
		videoPlayerManager.onStop += OnMovieEnd;
		videoPlayerManager.LoadAndPlay (collectable.movie); 
	}

	void OnMovieEnd (VideoPlayer source)  
	{

	}

	public void ShowHideDescription(bool state)
	{
		// Only a description that actually has text can be shown again; empty ones stay hidden.
		if(descriptionActive == true)
		{
			descriptionObject.SetActive (state);
		}
	}

	public void DescriptionSeen ()
	{
		if (! aM.collectableDescriptionSeen.Contains (collectable)) {
			aM.collectableDescriptionSeen.Add (collectable);
		}
	}

	//sets up the browse buttons for the story set and the matrix
	void BrowseCollectableButtons (Collectable ca) {

		// STORY SET
		if(ca.partOfStorySet != null && ca.partOfStorySet.collectables.Count > 1)
		{
			//create list of collectables that are part of the story set and found
			List<Collectable> foundCaList = new List<Collectable>();

			foreach(Collectable caInList in ca.partOfStorySet.collectables)
			{
				if (aM.collectablesFound.Contains (caInList) == true) 
				{
					foundCaList.Add(caInList);
				}
			}

			// With a single found item both arrows would only lead back to the same collectable,
			// so they are hidden.
			if(foundCaList.Count > 1)
			{
				// IndexOf returns -1 if ca is not itself in the found list; next then resolves to
				// index 0 and prev to the last entry.
				int startForSetIndex = foundCaList.IndexOf(ca);

				//find next and previous
				Collectable nextCa;
				Collectable prevCa;

				// The browse wraps around: for 3 found items, next from index 2 is index 0 and
				// previous from index 0 is index 2.
				if(startForSetIndex + 1 > foundCaList.Count - 1)
				{
					nextCa = foundCaList[0];
				}else {
					nextCa = foundCaList[startForSetIndex + 1];
				}
				
				if(startForSetIndex - 1 < 0)
				{
					prevCa = foundCaList[foundCaList.Count - 1];
				}else {
					prevCa = foundCaList[startForSetIndex - 1];
				}
			
				//set up forward button
				forwardButton_StorySet.onClick.RemoveAllListeners();
				// Listeners run in the order they were added: first the flag is set so that
				// OnCloseView skips its auto-navigation, then the view closes, then the next item
				// opens.
				forwardButton_StorySet.onClick.AddListener(() =>
				                                           {
					browseButtonsUsed = true;
				});
				
				forwardButton_StorySet.onClick.AddListener(() =>
				                                           {
					OnCloseView();
				});
				
				forwardButton_StorySet.onClick.AddListener(() =>
				                                           {
					                       // The completion flags and the first collectable opened
					                       // are passed on, so the fanfare and the navigation on
					                       // final close still refer to the item that started the
					                       // browse.
					                       mBar.OpenCollectable(nextCa, matrixCompleted, storySetCompleted, originalCol ?? ca, cameFromMatrix, cameFromESection);
					
				});
				
				//set up back button
				backButton_StorySet.onClick.RemoveAllListeners();
				backButton_StorySet.onClick.AddListener(() =>
				                                        {
					browseButtonsUsed = true;
				});

				backButton_StorySet.onClick.AddListener(() =>
				                                        {
					OnCloseView();
				});
				
				backButton_StorySet.onClick.AddListener(() =>
				                                        {
					mBar.OpenCollectable(prevCa, matrixCompleted, storySetCompleted, originalCol ?? ca, cameFromMatrix, cameFromESection);
					
				});

			} else {
				//There are only one story set elements found - turn off
				forwardButtonObj_StorySet.SetActive(false);
				backButtonObj_StorySet.SetActive(false);
			}


		} else {
			//There are no story set elements in the story set
			forwardButtonObj_StorySet.SetActive(false);
			backButtonObj_StorySet.SetActive(false);
		}


		// MATRIX
		if(ca.objectiveCollectable == true)
		{
			//create list of collectables that are part of the matrix and found
			List<Collectable> foundCaList = new List<Collectable>();

			// The matrix list is indexed by foundInLevelNumber, which must be a valid index into
			// levelDataList; null entries are skipped.
			foreach(Collectable caInList in aM.eSectionData.levelDataList[ca.foundInLevelNumber].matrixElements)
			{
				if(caInList != null && aM.collectablesFound.Contains (caInList) == true) 
				{
					foundCaList.Add(caInList);
				}
			}

			if(foundCaList.Count > 1)
			{
				int startForSetIndex = foundCaList.IndexOf(ca);
				
				//find next and previous
				Collectable nextCa;
				Collectable prevCa;

				if(startForSetIndex + 1 > foundCaList.Count - 1)
				{
					nextCa = foundCaList[0];
				}else {
					nextCa = foundCaList[startForSetIndex + 1];
				}
				
				if(startForSetIndex - 1 < 0)
				{
					prevCa = foundCaList[foundCaList.Count - 1];
				}else {
					prevCa = foundCaList[startForSetIndex - 1];
				}

				//set up forward button
				forwardButton_Matrix.onClick.RemoveAllListeners();
				forwardButton_Matrix.onClick.AddListener(() =>
				                                         {
					browseButtonsUsed = true;
				});
				
				forwardButton_Matrix.onClick.AddListener(() =>
				                                         {
					OnCloseView();
				});
				
				forwardButton_Matrix.onClick.AddListener(() =>
				                                         {
					mBar.OpenCollectable(nextCa, matrixCompleted, storySetCompleted, originalCol ?? ca, cameFromMatrix, cameFromESection);

				});
				
				//set up back button
				backButton_Matrix.onClick.RemoveAllListeners();
				backButton_Matrix.onClick.AddListener(() =>
				                                      {
					browseButtonsUsed = true;
				});

				backButton_Matrix.onClick.AddListener(() =>
				                                      {
					OnCloseView();
				});
				
				backButton_Matrix.onClick.AddListener(() =>
				                                      {
					mBar.OpenCollectable(prevCa, matrixCompleted, storySetCompleted,originalCol ?? ca, cameFromMatrix, cameFromESection);
					
				});
			} else {
				//There are only one matrix elements found - turn off
				forwardButtonObj_Matrix.SetActive(false);
				backButtonObj_Matrix.SetActive(false);
			}
		} else {
			//Collectable is not part of matrix
			forwardButtonObj_Matrix.SetActive(false);
			backButtonObj_Matrix.SetActive(false);
		}
	}

	protected override void OnInteractableChanged()
	{
	}

	/// <summary>
	/// The extra callback collapses the text once narration finishes, which keeps the expand state
	/// and the audio in step.
	/// </summary>
	void CallBackExpand () {
		//play dialog, callback closes the textExpand
		dialogPlayer.PlayDialogOverride (collectable.descriptionID, -0.5f, textExpand.Contract);
	}

	void CallBackContract () {
		dialogPlayer.StopDialog (collectable.descriptionID);
	}
}
