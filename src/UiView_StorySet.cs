using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using HutongGames.PlayMaker;


/// <summary>
/// Subclass to UiView that holds all UI-logic and data for the view-type StorySet
/// </summary>
public class UiView_StorySet : UiView
{
    /// <summary>
    /// The text object that holds the title
    /// </summary>
    public Text headerTitle;

    /// <summary>
    /// The text object that holds the description
    /// </summary>
    public Text headerDescription;

    /// <summary>
    /// The parent for the collectable list
    /// </summary>
    public RectTransform collectableListTrans;

    /// <summary>
    /// The button that triggers either movie, iamge or audio
    /// </summary>
    public Button playRewardButton;

    /// <summary>
    /// The text component on the playRewardButton
    /// </summary>
    public Text playRewardButtonText;

    /// <summary>
    /// The image component on the playRewardButton
    /// </summary>
    public Image playRewardImage;

    /// <summary>
    /// The GameObject that gets enabled once the playRewardButton is in place
    /// </summary>
    public GameObject playRewardNewEffect;

    /// <summary>
    /// The button that, in case of a movie, plays or resumes a movie
    /// </summary>
    public Button playRewardButtonBig;

    /// <summary>
    /// Reference to the pause button
    /// </summary>
    public Button pauseRewardButtonBig;

    /// <summary>
    /// The sound to play when the chunkOfStorySetdata have been succesfully found and the playButton moves down
    /// </summary>
    public AppSettings.AudioClipSetting rewardButtonMovesDownSound;

    /// <summary>
    /// The center line image
    /// </summary>
    public Image centerLine;

    /// <summary>
    /// Reference to the VideoPlayerManager in the scene
    /// </summary>
    public VideoPlayerManager videoPlayerManager;

    /// <summary>
    /// Holder for the movie itself
    /// </summary>
    public GameObject movieHolder;

    /// <summary>
    /// Holder for missing translation message
    /// </summary>
    public GameObject missingTranslationMessage;

    /// <summary>
    /// Holder for the image itself
    /// </summary>
    public GameObject imageHolder;

    /// <summary>
    /// The image component that shows the reward image
    /// </summary>
    public Image imageImage;

    /// <summary>
    /// Loading indicator
    /// </summary>
    public GameObject loadingText;
    
    /// <summary>
    /// Holder for the audio itself
    /// </summary>
    public GameObject audioHolder;

    /// <summary>
    /// Holder for Ferrit Core Story Set grid
    /// </summary>
    public GameObject ferritCoreGridHolder;

    /// <summary>
    /// Prefab for core gameobject to use inside ferrit core set grid
    /// </summary>
    public GameObject ferritCorePrefab;

    /// <summary>
    /// Holding RectTransform for each ferrit core subgrid
    /// </summary>
    public RectTransform[] ferritCoreSubGridHolders;

    /// <summary>
    /// Ferrit core Story Set button
    /// </summary>
    public Button ferritCoreButton;

    /// <summary>
    /// Holder for the red owls Story Set grid
    /// </summary>
    public GameObject redOwlGridHolder;

    /// <summary>
    /// The red owl gameobjects in order they should be activated
    /// </summary>
    [Tooltip("In the order they should be activated")]
    public GameObject[] redOwlImages;

    /// <summary>
    /// Red owl Story Set button
    /// </summary>
    public Button redOwlButton;

    /// <summary>
    /// GameObject on/off depending on if All or Nothing StorySet is completed
    /// </summary>
    public GameObject allOrNothing;

    /// <summary>
    /// Object that can expand longer text into a scrollable window
    /// </summary>
    public TextExpand textExpand;

    // The currently active StorySet
    private StorySet story;

    // Shortcut to AppMaster
    private AppMaster aM;

    // Shortcut to AppSettings
    private AppSettings aS;

    // Cached reference to SceneController
    private SceneController sC;

    /// <summary>
    /// The instance of the MoviePuppets cast
    /// </summary>
    private GameObject moviePuppets;

    /// <summary>
    /// The instance of the playmakerFSM in the MoviePuppets cast
    /// </summary>
    private PlayMakerFSM puppetFSM;

    // Bool for checking if collactables are unlocked
    private bool completed;

    // Link/Link field
    public UiLink uiLink;

    // Bool for unloading story set asset
    private bool unloadAsset;

    // Bool for if audio is playing
    private bool audioIsPlaying;

    // rewardAudio PlayMaker
    private PlayMakerFSM pFSM;

    
    /// <summary>
    /// The currently active StorySet
    /// </summary>
    public StorySet Story
    {
        get
        {
            return story;
        }
    }


    /// <summary>
    /// Sets up the initial values and state for a view.
    /// </summary>
    protected override void OnBuildView()
	{

	}

    /// <summary>
    /// Method for building a Storyset up from a StorySet
    /// </summary>
    /// <param name="ss">StorySet to build from</param>
    public void BuildStorySet(StorySet ss)
    {
        // Keep track of the currently active story object
        story = ss;

        // Text Datas
        GoogleDataSheetWithKeysHolder menuDatabase = AppMaster.Instance.settings.menuTextDatabase;
        GoogleDataSheetWithKeysHolder storySetDatabase = AppMaster.Instance.settings.storySetTextDatabase;
        GoogleDataSheetWithKeysHolder collectableDatabase = AppMaster.Instance.settings.collectableTextDatabase;
        string lang = AppMaster.Instance.Language;

        // Cache some Singleton Instances
        aM = AppMaster.Instance;
        aS = aM.settings;
        sC = SceneController.Instance;

        // Setup the StorySet with its header texts
        headerTitle.font = aS.titleFont;
        headerTitle.fontSize = aS.titleSize;
        headerTitle.text = storySetDatabase.GetData(ss.titleID, lang);

        headerDescription.fontSize = aS.laierFontSize;
        headerDescription.color = aS.normalColor;
        headerDescription.text = storySetDatabase.GetData(ss.descriptionID, lang);

        // Add trivial height if not enough text
        textExpand.localTrivialHeight = ss.localTrivialHeight;

        // Check for link and send
        if (ss.links.Length > 0)
        {
            uiLink.BuildUiLink(ss.links, headerDescription.transform.parent, storySetDatabase);
            textExpand.uiLink = uiLink;
        }

        // > Build the Collectable List

        int foundCnt = 0;

        // COLLECTABLE TYPE
        if (ss.storySetType == StorySetType.NORMAL)
        {
            // Activate the gridlayout constrain to fixed 3 per row if the amount of collectables are 3 or more
            if (ss.collectables.Count > 2)
            {
                // The grid only switches to three fixed columns once there are three or more
                // collectables, so one or two collectables keep the prefab's own layout.
                GridLayoutGroup gRID = collectableListTrans.GetComponent<GridLayoutGroup>();
                gRID.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                gRID.constraintCount = 3;
            }

            foreach (Collectable col in ss.collectables)
            {
                if (col == null)
                {
                    Debug.LogWarning("A Collectable in: " + ss + ", was null.");
                    // A null entry ends the whole loop, so no collectables after it get a button
                    // and foundCnt stays below the list count, which keeps a NORMAL set from ever
                    // counting as completed.
                    break;
                }

                // Create an UI-button for the collectable
                GameObject buttonGO = GameObject.Instantiate(aS.buttonCollectable);
                buttonGO.transform.SetParent(collectableListTrans);
                buttonGO.transform.localScale = Vector3.one;

                ButtonCollectable button = buttonGO.GetComponent<ButtonCollectable>();

                // Logic for setting the right background sprite image

                switch (col.foundInLevelNumber)
                {
                    // Only levels 0 to 5 pick a background sprite; any other level keeps the
                    // prefab's default sprite, and bgSprites needs at least six entries for level
                    // 5.
                    case 0:
                        button.background.sprite = button.bgSprites[0];
                        break;
                    case 1:
                        button.background.sprite = button.bgSprites[1];
                        break;
                    case 2:
                        button.background.sprite = button.bgSprites[2];
                        break;
                    case 3:
                        button.background.sprite = button.bgSprites[3];
                        break;
                    case 4:
                        button.background.sprite = button.bgSprites[4];
                        break;
                    case 5:
                        button.background.sprite = button.bgSprites[5];
                        break;
                }


                // Logic for if this Collectable has been acquired or not and set button accordingly

                // Found
                if (col.foundInLevelNumber <= aM.MaxLevelReached || aM.collectablesFound.Contains(col))
                {
                    // Logic for getting the right level color
                    switch (col.foundInLevelNumber)
                    {
                        // Levels outside 0 to 5 leave the prefab's background color unchanged.
                        case 0:
                            button.background.color = aS.levelColor0_C;
                            break;
                        case 1:
                            button.background.color = aS.levelColor1_C;
                            break;
                        case 2:
                            button.background.color = aS.levelColor2_C;
                            break;
                        case 3:
                            button.background.color = aS.levelColor3_C;
                            break;
                        case 4:
                            button.background.color = aS.levelColor4_C;
                            break;
                        case 5:
                            button.background.color = aS.levelColor5_C;
                            break;
                    }

                    if (button != null && col.thumbnail != null)
                    {
                        button.image.sprite = col.thumbnail;
                    }
                    button.imageTextField.font = aS.normalFont;
                    button.imageTextField.fontSize = aS.normalSize;

                    button.imageTextField.color = aS.normalColor;

                }
                // Not Found
                else
                {
                    button.background.color = button.fadedColor;
                    button.backgroundBottom.color = button.fadedColor;
                    button.image.gameObject.SetActive(false);

                    // Alpha 0 hides the label text for collectables that are not found.
                    button.imageTextField.color = new Color32(50, 50, 50, 0);
                }


                // Extra logic for if collectable is acquired

                // Collectables that is found
                if (aM.collectablesFound.Contains(col))
                {
                    // Add functionality to open collectable
                    if (col.assetID.Length > 0 || col.collectableType == CollectableType.MOVIE || col.collectableType == CollectableType.RADIO)
                    {
                        // Copy the loop variable so each listener opens its own collectable.
                        Collectable collect = col;
                        // Clearing first keeps a reused button from collecting duplicate listeners
                        // across rebuilds.
                        button.button.onClick.RemoveAllListeners();
                        button.button.onClick.AddListener(() => { sC.uiMenu.OpenCollectable(collect, false, true); });
                        button.button.onClick.AddListener(() => { sC.AudioPlayerInstance.Play2DAudio(aS.collectableStorySetClick); });
                    }

                    // Logic for already viewed state of collactables
                    if (aM.collectablesFoundNotViewed.Contains(col))
                    {
                        if (button.newGFX != null)
                        {
                            button.newGFX.SetActive(true);
                        }
                    }
                    else
                    {
                        if (button.newGFX != null)
                        {
                            button.newGFX.SetActive(false);
                        }

                    }

                    // Logic for setting the right title
                    button.imageTextField.text = collectableDatabase.GetData(col.titleID, lang);

                    // Counts only collected items, so a reached level alone never completes the
                    // set.
                    foundCnt++;
                }
                else
                {
                    // Add functionality to have found the collectable but not opened it for first time

                    button.image.color = Color.black;

                    // A "?" is shown when the pickup exists in the scene but is inactive;
                    // otherwise the quadrant hint is shown, including when no pickup object is
                    // found.
                    InteractiveObject_Pickup collectibleObj = sC.CollectibleObjects.GetCollectibleWithName(col.name);
                    if ((collectibleObj != null) && (!collectibleObj.gameObject.activeInHierarchy))
                    {
                        button.imageTextField.text = "?";
                    }
                    else
                    {
                        button.imageTextField.text = col.quadrantPosition;
                    }


                    if (button.newGFX != null)
                    {
                        button.newGFX.SetActive(false);
                    }
                    button.button.onClick.RemoveAllListeners();
                    button.button.onClick.AddListener(() => { sC.AudioPlayerInstance.Play2DAudio(aS.canNotRedactSound, 1.0f); });
                }

            }
        }

        // FERRIT CORES TYPE
        else if (ss.storySetType == StorySetType.FERRITCORES)
        {
            // Disable normal collectable holder and activate the ferritcore
            collectableListTrans.gameObject.SetActive(false);
            ferritCoreGridHolder.SetActive(true);

            // Turn of the center line
            centerLine.enabled = false;

            // Setup parameters for the subgrid hierarchy
            int subgridcnt = 0;
            // Each subgrid holds 16 cores, so cores 0 to 15 go in the first holder, 16 to 31 in
            // the second, and so on; ferritCoreSubGridHolders needs at least ceil(totalFerritCores
            // / 16) entries.
            int subgridoffest = 16;

            // Clamped to the set's total so extra found cores never add cells; for example 40
            // found with a total of 32 gives 32 cells.
            int coreToInstantiate = (aM.FerriteCoresFoundNames.Count > ss.totalFerritCores) ? ss.totalFerritCores : aM.FerriteCoresFoundNames.Count;

            for (int i = 0; i < coreToInstantiate; i++)
            {
                // Create an UI-object
                GameObject coreGO = GameObject.Instantiate(ferritCorePrefab);
                coreGO.transform.SetParent(ferritCoreSubGridHolders[subgridcnt], false);

                // Change subgrid value
                if (i == subgridoffest - 1)
                {
                    // After index 15, 31, 47 and so on, later cores move to the next holder.
                    subgridcnt++;
                    subgridoffest = subgridoffest + 16;
                }

            }

            // Add functionality to open collectable
            if (aM.FerriteCoresFoundNames.Count > 0 && ss.ferritCollectable != null)
            {
                Collectable ferritCollectable = ss.ferritCollectable;
                ferritCoreButton.onClick.RemoveAllListeners();
                ferritCoreButton.onClick.AddListener(() => { sC.uiMenu.OpenCollectable(ferritCollectable, false, false); });
            }
        }

        // TOTAL STORY SET TYPE 
        else if (ss.storySetType == StorySetType.TOTAL)
        {
            // Disable normal collectable holder and activate the total story set instead
            collectableListTrans.gameObject.SetActive(false);
            allOrNothing.SetActive(true);

            // The TOTAL set counts every found item across collectables, red owls and ferrite
            // cores together.
            foundCnt = aM.collectablesFound.Count + aM.RedOwlsFoundNames.Count + aM.FerriteCoresFoundNames.Count;
        }

        // REDOWLS TYPE
        else if (ss.storySetType == StorySetType.REDOWLS)
        {
            // Disable normal collectable holder and activate the redowl
            collectableListTrans.gameObject.SetActive(false);
            redOwlGridHolder.SetActive(true);

            // Clamped to the total, so redOwlImages needs at least GetTotalRedOwls() entries.
            int redOwlImagesToActivate = (aM.RedOwlsFoundNames.Count > aM.eSectionData.GetTotalRedOwls()) ? aM.eSectionData.GetTotalRedOwls() : aM.RedOwlsFoundNames.Count;

            for (int i = 0; i < redOwlImagesToActivate; i++)
            {
                // Activate red owl images
                redOwlImages[i].SetActive(true);
            }

            // Add functionality to open collectable
            if (aM.RedOwlsFoundNames.Count > 0 && ss.redOwlCollectable != null)
            {
                Collectable redOwlCollectable = ss.redOwlCollectable;
                redOwlButton.onClick.RemoveAllListeners();
                redOwlButton.onClick.AddListener(() => { sC.uiMenu.OpenCollectable(redOwlCollectable, false, false); });
            }
        }


        // SECTIONS WITH REDACT-FUNCTIONALITY
        Redact sectionRedact = headerDescription.GetComponent<Redact>();
        // The Redact on the description reports back to this view through DidUnRedact.
        sectionRedact.storySetView = this;

        // > Find out if the collectablelist should be unlocked
        switch (ss.storySetType)
        {
            case StorySetType.NORMAL:
                // Equality with the full list count, so any null or unfound entry keeps the set
                // locked.
                if (foundCnt == story.collectables.Count)
                {
                    completed = true;
                }
                break;

            case StorySetType.FERRITCORES:
                if (aM.FerriteCoresFoundNames.Count >= ss.totalFerritCores)
                {
                    completed = true;
                }
                break;

            case StorySetType.TOTAL:
                if (foundCnt >= aM.eSectionData.totalNumberOfCollectables)
                {
                    completed = true;
                }
                break;

            case StorySetType.REDOWLS:
                if (aM.RedOwlsFoundNames.Count >= aM.eSectionData.GetTotalRedOwls())
                {
                    completed = true;
                }
                break;

        }



        // completed is only ever set to true here and never reset, so it holds once the set is
        // finished.
        if (completed == true)
        {
            // Check if the collectablelist hasn't been set to seen by player and if the reward should be enabled

            if (!aM.StorySetCompletedHasBeenSeen.Contains(ss))
            {
                // The first view after completion lets the player un-redact the text; later views
                // start already faded.
                sectionRedact.canUnRedact = true;
                sectionRedact.currentUnredactingSS = ss;
            }
            else
            {
                sectionRedact.startFaded = true;
            }


            if (story.completionType == StorySetCompletionType.NONE)
            {
                // Remove the unused rewardbutton
                if (playRewardButton != null)
                {
                    playRewardButton.gameObject.SetActive(false);
                }
            }
            else
            {
                // Check if the rewardbutton hasn't been clicked
                if (!aM.StorySetCompletedHasBeenSeen.Contains(ss))
                {
                    // The reward button stays hidden until the un-redact marks the set as seen,
                    // and ShowPlayButton then animates it in.
                    playRewardButton.gameObject.SetActive(false);
                }
                else
                {
                    playRewardButton.gameObject.SetActive(true);

                    // Check if the movie has not been played and show new-effect if not
                    if (aM.StorySetCompletedMovieHasBeenSeen.Contains(ss))
                    {
                        playRewardNewEffect.SetActive(false);

                    }
                    else
                    {
                        playRewardNewEffect.SetActive(true);

                    }
                }
                // Listeners are cleared before adding, so rebuilding the view never stacks reward
                // handlers.
                playRewardButton.onClick.RemoveAllListeners();
                pauseRewardButtonBig.onClick.RemoveAllListeners();

                playRewardButtonText.font = aS.normalFont;
                playRewardButtonText.color = aS.normalColor;


                switch (story.completionType)
                {
                    case StorySetCompletionType.MOVIE:
                        // Setup the reward trigger
                        playRewardButton.onClick.AddListener(DoPlayMovie);
                        playRewardButtonText.text = menuDatabase.GetData("MovieButton", lang);
                        playRewardImage.sprite = aS.playButtonPlay;
                        playRewardButtonBig.onClick.AddListener(PlayOrResumeMovie);
                        pauseRewardButtonBig.onClick.AddListener(PauseMovieClick);
                        break;
                    case StorySetCompletionType.IMAGE:
                        // Setup the reward trigger
                        playRewardButton.onClick.AddListener(RewardImage);
                        playRewardButtonText.text = menuDatabase.GetData("ImageButton", lang);
                        playRewardImage.sprite = aS.playButtonPhoto;
                        break;
                    case StorySetCompletionType.AUDIO:
                        // Setup the reward trigger
                        playRewardButton.onClick.AddListener(RewardAudio);
                        playRewardButtonText.text = menuDatabase.GetData("AudioButton", lang);
                        playRewardImage.sprite = aS.playButtonPlay;
                        break;
                }
            }
        }
        else
        {
            // Remove/disable the playRewardButton
            if (playRewardButton != null)
            {
                playRewardButton.gameObject.SetActive(false);
            }
        }

        // Check if the StorySet description has been seen and if it has activate it and set the StorySet to be seen
        if (AppMaster.Instance.storySetDescriptionSeen.Contains(story))
        {
            // With the animator disabled, a description that was already read shows no intro
            // animation.
            textExpand.animator.enabled = false;
        }
        else
        {
            textExpand.storyView = this;
        }
    }

    /// <summary>
    /// Hook for operations to be dome when the view is being closed.
    /// </summary>
    protected override void OnCloseView()
    {

        // Stop movie if playing
        if ((videoPlayerManager != null) && ((videoPlayerManager.videoPlayer.isPlaying) || (videoPlayerManager.videoPlayer.time > 0.0)))
        {
            // Menu buttons are hidden while a movie plays, so they are shown again when the view
            // closes mid-movie.
            videoPlayerManager.Stop();
            sC.uiMenu.ShowMenuButton(MenuButtonType.EVENTLOG, true);
            sC.uiMenu.ShowMenuButton(MenuButtonType.MATRIX, true);
            sC.uiMenu.ShowMenuButton(MenuButtonType.MAP, true);
            sC.uiMenu.ShowMenuButton(MenuButtonType.WORLDMAP, true);
        }

        // Stop audioholder if playing
        if (audioIsPlaying)
            RewardAudioStop();

        // The story set asset is only released when RegisterStorySetLoaded has taken it.
        if (unloadAsset)
            DynamicAssetLoader.Instance.assetsForStorySets.RegisterAssetNoLongerNeeded(this, story);

        sC.uiMenu.storySetActiveObj = null;


        // Kickoff the closing of the window first
        gameObject.SetActive(false);

        // Then destroy the view
        Destroy(gameObject);
    }

    void PlayOrResumeMovie()
    {

        // A time above zero means a paused movie, so it resumes from there; otherwise it starts
        // from the beginning.
        if (videoPlayerManager.videoPlayer.time > 0.0)
        {
            PausePuppets(false);
            playRewardButtonBig.gameObject.SetActive(false);
            pauseRewardButtonBig.gameObject.SetActive(true);

            videoPlayerManager.Play();
        }
        else
        {
            DoPlayMovie();
        }

    }

    void PauseMovieClick()
    {

        if (videoPlayerManager.videoPlayer.isPlaying)
        {
            PausePuppets(true);
            videoPlayerManager.Pause();
            pauseRewardButtonBig.gameObject.SetActive(false);
            playRewardButtonBig.gameObject.SetActive(true);

        }

    }

    /// <summary>
    /// Setup pausing of the puppets here, since we are pausing them all and don't want the slight overhead in investigating if the clicked object has an animator attatched (than a MoviePuppet) prior to pausing
    /// </summary> 
    public void PausePuppets(bool pause)
    {
        // Nothing to pause when no puppet cast was created for the movie.
        if (moviePuppets == null)
        {
            return;
        }
        SpeechBubbleProducer[] puppetSpeechBubbles = moviePuppets.GetComponentsInChildren<SpeechBubbleProducer>();
        foreach (SpeechBubbleProducer speechB in puppetSpeechBubbles)
        {
            speechB.enabled = !pause;
        }

        Animation[] puppetsAnimation = moviePuppets.GetComponentsInChildren<Animation>();
        foreach (Animation animation in puppetsAnimation)
        {
            animation.enabled = !pause;
        }

        CharacterFace[] puppetsFaces = moviePuppets.GetComponentsInChildren<CharacterFace>();
        foreach (CharacterFace puppetsFace in puppetsFaces)
        {
            puppetsFace.enabled = !pause;
        }

    }

    public void StopPuppets()
    {
        if (moviePuppets == null)
        {
            return;
        }
        SpeechBubbleProducer[] puppetSpeechBubbles = moviePuppets.GetComponentsInChildren<SpeechBubbleProducer>();
        foreach (SpeechBubbleProducer speechB in puppetSpeechBubbles)
        {
            speechB.Deactivate(null);
        }
    }


    /// <summary>
    /// Callback for the playButton
    /// </summary>
    void DoPlayMovie()
    {
        SceneController sC = SceneController.Instance;
        AppMaster aM = AppMaster.Instance;
        AppSettings aS = aM.settings;

        movieHolder.SetActive(true);
        playRewardNewEffect.SetActive(false);


        sC.uiMenu.HideMenuButton(MenuButtonType.EVENTLOG);
        sC.uiMenu.HideMenuButton(MenuButtonType.MATRIX);
        sC.uiMenu.HideMenuButton(MenuButtonType.MAP);
        sC.uiMenu.HideMenuButton(MenuButtonType.WORLDMAP);

        // Image and audio rewards use this same list, so it means the reward was opened at all.
        if (!aM.StorySetCompletedMovieHasBeenSeen.Contains(story))
        {
            aM.StorySetCompletedMovieHasBeenSeen.Add(story);
            playRewardNewEffect.SetActive(false);
        }

        // Logic for toggling between play and stop
        if (videoPlayerManager.videoPlayer.isPlaying || (videoPlayerManager.videoPlayer.time > 0.0))
        {
            sC.AudioPlayerInstance.Play2DAudio(aS.playButtonStopSound);
            videoPlayerManager.Stop();
        }
        else
        {
            sC.AudioPlayerInstance.Play2DAudio(aS.playButtonPlaySound);
            pauseRewardButtonBig.gameObject.SetActive(true);

            // pauseRewardButtonBig is already shown when a missing movie returns early here.
            if (story.rewardMovie == null)
            {
                Debug.LogWarning("Story file name not found");
                return;
            }

            if (moviePuppets != null)
            {
                // Any previous cast is destroyed so each play starts with a fresh instance.
                Destroy(moviePuppets);
            }

            if (story.puppetAnimationForMovie != null)
            {
                moviePuppets = GameObject.Instantiate(story.puppetAnimationForMovie);
                moviePuppets.transform.SetParent(movieHolder.transform, true);
                puppetFSM = moviePuppets.GetComponentInChildren<PlayMakerFSM>();
            }

            playRewardImage.sprite = aM.settings.playButtonStop;
            // A damping value of 0 for all other audio lets the movie sound play alone; OnMovieEnd
            // removes it.
            aM.AudioControllerInstance.RegisterDampingRequest(VolumeDampMode.ALL, this, 0f);

            videoPlayerManager.onStop += OnMovieEnd;
            // OnMovieStart removes itself on its first call, so it runs once for each play.
            videoPlayerManager.videoPlayer.started += OnMovieStart;
            videoPlayerManager.LoadAndPlay(story.rewardMovie);
        }
    }

    public void OnMovieStart(VideoPlayer source)
    {
        // Get veatherfronts Playmaker setup start command
        if (story.puppetAnimationForMovie != null)
        {
            if (puppetFSM != null)
            {
                puppetFSM.Fsm.Event("PlayMovie");
            }

            // Assumes moviePuppets was created, which holds whenever puppetAnimationForMovie is
            // set.
            MoviePuppet moviePuppet = moviePuppets.GetComponent<MoviePuppet>();
            // If theres a missing translation for the chosen language for the movie, disable it and show a message
            if (moviePuppet != null && AppMaster.Instance.Language != "DK" && moviePuppet.MissingTranslations == true)
            {
                missingTranslationMessage.SetActive(true);
                moviePuppets.SetActive(false);
            }
        }

        source.started -= OnMovieStart;
    }

    public void OnMovieEnd(VideoPlayer source)
    {
        sC.uiMenu.ShowMenuButton(MenuButtonType.EVENTLOG, true);
        sC.uiMenu.ShowMenuButton(MenuButtonType.MATRIX, true);
        sC.uiMenu.ShowMenuButton(MenuButtonType.MAP, true);
        sC.uiMenu.ShowMenuButton(MenuButtonType.WORLDMAP, true);

        // Stop meshpuppets routine
        StopPuppets();

        AppMaster.Instance.AudioControllerInstance.UnRegisterDampingRequest(this);

        movieHolder.SetActive(false);
        playRewardButtonBig.gameObject.SetActive(false);
        pauseRewardButtonBig.gameObject.SetActive(false);

        playRewardImage.sprite = AppMaster.Instance.settings.playButtonPlay;

        if (moviePuppets != null)
        {
            Destroy(moviePuppets);
        }
    }

    void RewardImage()
    {
        SceneController sC = SceneController.Instance;
        AppMaster aM = AppMaster.Instance;
        AppSettings aS = aM.settings;

        playRewardNewEffect.SetActive(false);

        if (!aM.StorySetCompletedMovieHasBeenSeen.Contains(story))
        {
            aM.StorySetCompletedMovieHasBeenSeen.Add(story);
            playRewardNewEffect.SetActive(false);
        }

        // Logic for toggling imageholder
        if (imageHolder.activeSelf)
        {
            sC.AudioPlayerInstance.Play2DAudio(aS.playButtonStopSound);
            imageHolder.SetActive(false);
            playRewardImage.sprite = aM.settings.playButtonPhoto;
        }
        else
        {
            sC.AudioPlayerInstance.Play2DAudio(aS.playButtonPlaySound);

            loadingText.SetActive(true);
            imageHolder.SetActive(true);

            // Loads asynchronously; RegisterStorySetLoaded fills in the image and hides the
            // loading text.
            DynamicAssetLoader.Instance.assetsForStorySets.RequestAssetForObject(story, RegisterStorySetLoaded, this);
        }
    }

    public void RegisterStorySetLoaded(StorySet ss, StorySetAssetHolder ssHolder)
    {
        unloadAsset = true;
        imageImage.sprite = ssHolder.fullImage;
        // Forces the layout to refresh so ImageLayout reads the size of the new sprite.
        Canvas.ForceUpdateCanvases();

        //Make sure the image is shown to the player in the right proportion
        LayoutElementImageOverride imageDimensions = imageImage.GetComponent<LayoutElementImageOverride>();
        if (imageDimensions != null)
        {
            imageDimensions.ImageLayout();
        }

        playRewardImage.sprite = aM.settings.playButtonStop;
        loadingText.SetActive(false);
    }

    void RewardAudio()
    {
        SceneController sC = SceneController.Instance;
        AppMaster aM = AppMaster.Instance;
        AppSettings aS = aM.settings;

        playRewardNewEffect.SetActive(false);

        if (!aM.StorySetCompletedMovieHasBeenSeen.Contains(story))
        {
            aM.StorySetCompletedMovieHasBeenSeen.Add(story);
            playRewardNewEffect.SetActive(false);
        }

        if (story.rewardAudioPrefab != null)
        {
            // The audio prefab is created only once and is reused later by reactivating it.
            if (pFSM == null)
            {
                GameObject puppetAnimtaion = GameObject.Instantiate(story.rewardAudioPrefab);
                Transform anim = puppetAnimtaion.GetComponent<Transform>();
                anim.SetParent(audioHolder.transform);
                anim.localScale = Vector3.one;
                anim.localRotation = Quaternion.identity;
                anim.localPosition = Vector3.zero;

                pFSM = puppetAnimtaion.GetComponent<PlayMakerFSM>();
                if (pFSM == null)
                {
                    Debug.Log("Could not find a PlayMakerFSM on " + story.rewardAudioPrefab.name + ", so can't play the reward audio");
                    return;
                }
            }
            else
            {
                // Reactivated even on a stop press; RewardAudioStop then deactivates it again.
                pFSM.gameObject.SetActive(true);
            }

            // Logic for toggling audioholder
            if (audioIsPlaying)
            {
                sC.AudioPlayerInstance.Play2DAudio(aS.playButtonStopSound);
                RewardAudioStop();
            }
            else
            {
                sC.uiMenu.HideMenuButton(MenuButtonType.EVENTLOG);
                sC.uiMenu.HideMenuButton(MenuButtonType.MATRIX);
                sC.uiMenu.HideMenuButton(MenuButtonType.MAP);
                sC.uiMenu.HideMenuButton(MenuButtonType.WORLDMAP);

                sC.AudioPlayerInstance.Play2DAudio(aS.playButtonPlaySound);
                AppMaster.Instance.AudioControllerInstance.RegisterDampingRequest(VolumeDampMode.ALL, this, 0f);
                audioHolder.SetActive(true);
                playRewardImage.sprite = aM.settings.playButtonStop;

                pFSM.SendEvent("ACTIVE");

                audioIsPlaying = true;
            }
        }
        else
        {
            Debug.Log("rewardAudio not found");
        }
    }

    public void RewardAudioStop()
    {
        sC.uiMenu.ShowMenuButton(MenuButtonType.EVENTLOG, true);
        sC.uiMenu.ShowMenuButton(MenuButtonType.MATRIX, true);
        sC.uiMenu.ShowMenuButton(MenuButtonType.MAP, true);
        sC.uiMenu.ShowMenuButton(MenuButtonType.WORLDMAP, true);

        if (pFSM != null)
        {
            // Make sure we stop the speechbubbles if aborting before completing the sequence
            SpeechBubbleProducer[] puppetSpeechBubbles = pFSM.GetComponentsInChildren<SpeechBubbleProducer>();
            foreach (SpeechBubbleProducer speechB in puppetSpeechBubbles)
            {
                speechB.Deactivate(null);
            }
            pFSM.gameObject.SetActive(false);
        }

        AppMaster.Instance.AudioControllerInstance.UnRegisterDampingRequest(this);
        audioIsPlaying = false;
        audioHolder.SetActive(false);
        playRewardImage.sprite = aM.settings.playButtonPlay;
    }

    /// <summary>
    /// expand the text a small amount
    /// </summary>
    /// <param name="wasRedacted">if the redaction was complete and shold be expanded</param>
    public void DidUnRedact(bool wasRedacted)
    {
        if (textExpand)
            textExpand.UnRedact();

        // Runs only once per set, the first time a completed set is un-redacted.
        if (completed && !aM.StorySetCompletedHasBeenSeen.Contains(story))
        {
            aM.StorySetCompletedHasBeenSeen.Add(story);

            if (wasRedacted)
                textExpand.Expand(true);

            if (playRewardNewEffect != null)
            {
                playRewardNewEffect.SetActive(true);
            }

            switch (story.completionType)
            {
                case StorySetCompletionType.MOVIE:
                    StartCoroutine(ShowPlayButton());
                    break;
                case StorySetCompletionType.IMAGE:
                    StartCoroutine(ShowPlayButton());
                    break;
                case StorySetCompletionType.AUDIO:
                    StartCoroutine(ShowPlayButton());
                    break;
                case StorySetCompletionType.NONE:
                    break;
            }
        }
    }

    // Make the rewardplaybutton appear
    private IEnumerator ShowPlayButton()
    {
        float time = 0f;
        // The speed is 1 / 0.7, so the slide from 0 to 1 lasts about 0.7 seconds.
        float actTime = 1 / 0.7f;

        RectTransform rTrans = playRewardButton.GetComponent<RectTransform>();
        Vector2 anchor = rTrans.anchoredPosition;
        // The button starts 80 units above its layout position and slides down to it.
        Vector2 startPos = anchor + (Vector2.up * 80f);

        rTrans.anchoredPosition = startPos;

        playRewardButton.gameObject.SetActive(true);

        if (rewardButtonMovesDownSound.clip != null)
        {
            sC.AudioPlayerInstance.Play2DAudio(rewardButtonMovesDownSound);
        }

        while (time < 1f)
        {
            time += Time.deltaTime * actTime;
            float tInt = Interpolators.SmootherStep(time);
            // Sets localPosition toward anchoredPosition values, which line up only when the
            // anchors sit at the pivot.
            rTrans.localPosition = Vector2.Lerp(startPos, anchor, tInt);
            yield return null;
        }
    }


    /// <summary>
    /// Set that the description is read
    /// </summary>
    public void DescriptionSeen()
    {
        if (!AppMaster.Instance.storySetDescriptionSeen.Contains(story))
            AppMaster.Instance.storySetDescriptionSeen.Add(story);
    }


    /// <summary>
    /// Used for stopping the video if dragging
    /// </summary>
    public override void OnViewDragBegun()
    {
        // A movie that is paused at time greater than zero is stopped as well as one that is
        // playing.
        if ((videoPlayerManager.videoPlayer.time > 0.0) || (videoPlayerManager.videoPlayer.isPlaying))
        {
            videoPlayerManager.Stop();
        }
    }
}
