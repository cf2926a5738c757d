/*
 * PlayMaker state actions that let FSMs drive the game's UI: opening menu views, showing and
 * hiding the overlay, popups, mission checks, "new" markers and matrix quadrant effects. Each
 * action reads the SceneController and AppMaster singletons when it runs, so it needs a loaded
 * scene with its uiMenu, uiCanvas, uiOverlay and uiCompass in place. Most actions make one call
 * and then Finish, but some leave their state running. MenuClosedSpecific registers an FSMBundle
 * in a MenuBar dictionary and waits, PlayMatrixMovie waits for the video's onStop callback, and
 * BlinkQuadrant can wait out a timer in OnUpdate before it finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Video;

namespace HutongGames.PlayMaker.Actions
{
	///<summary>
	///Waits for the Matrix to close and sends and event afterwards
	///</summary>
	[ActionCategory(ActionCategory.Ui)]
	[Tooltip("waits for the menu to close and then sends an event")]
    public class WELVANIX_Ui_MenuClosedSpecific : FsmStateAction
    {
	    /// <summary>
	    /// Plain string, not an FsmEvent; it is stored in the FSMBundle and is also what the
	    /// duplicate check below compares.
	    /// </summary>
	    [Tooltip("Use if you want a specific event to be send when the menu is opened, otherwise it will just send the FINISHED event")]
        public string finishEvent;
        [Tooltip("Should be either a storySet or collectable")]
	    public FsmObject objectToCheck;
        /// <summary>
        /// Cached in OnEnter from SceneController so the registration branches share one MenuBar
        /// reference.
        /// </summary>
        private MenuBar mBar;

        public override void OnEnter()
        {
            mBar = SceneController.Instance.uiMenu;

            // With no menu bar nothing is registered and Finish is not called here, so the state
            // stays entered.
            if (mBar == null)
            {
                return;
            }
            
            // The bundle pairs the owning FSM with the event name; the `as` cast yields null when
            // the owner is not a PlayMakerFSM.
            FSMBundle fb = new FSMBundle(Fsm.Owner as PlayMakerFSM, finishEvent);
            
            // Dispatch is on the runtime type of the stored object, and StorySet is tested before
            // Collectable.
            if (objectToCheck.Value is StorySet)
            {
                StorySet st = (StorySet) objectToCheck.Value;
	            // The list for each key is created on first use, so any number of FSMs can wait on
	            // the same StorySet.
	            if (!mBar.fsmCloseSendbackStorySet.ContainsKey(st))
	            {
		            mBar.fsmCloseSendbackStorySet.Add(st, new List<FSMBundle>());
	            }
	            else
	            {
		            foreach (FSMBundle b in mBar.fsmCloseSendbackStorySet[st])
		            {
			            if (b.fsm == fb.fsm && b.eventToSend == fb.eventToSend)
				            //if we have the same fsm and event in the list already, we will skip over this current frame as it will give problems with the removal of the object
				            return;
		            }
	            }
	            
	            // OnEnter returns without Finish after registering, so the state stays active
	            // while the bundle sits in the dictionary.
	            mBar.fsmCloseSendbackStorySet[st].Add(fb);

            }
            else if (objectToCheck.Value is Collectable)
            {
	            Collectable c = (Collectable) objectToCheck.Value;
	            // Same lazy list creation and duplicate check as the StorySet branch, keyed by
	            // Collectable instead.
	            if (!mBar.fsmCloseSendbackCollectable.ContainsKey(c))
	            {
		            mBar.fsmCloseSendbackCollectable.Add(c, new List<FSMBundle>());
	            }
	            else
	            {
		            foreach (FSMBundle b in mBar.fsmCloseSendbackCollectable[c])
		            {
			            if (b.fsm == fb.fsm && b.eventToSend == fb.eventToSend)
				            //if we have the same fsm and event in the list already, we will skip over this current frame as it will give problems with the removal of the object
				            return;
		            }
	            }

	            mBar.fsmCloseSendbackCollectable[c].Add(fb);
            }
            else
            {
	            // Also reached when the value is null, because `is` is false for null; the state
	            // then finishes at once instead of waiting.
	            Debug.LogWarning("Object is not of type Collectable or StorySet!");
	            Finish();
            }
        }

        public override string ErrorCheck()
        {
	        // Editor-side validation: an unset (null) object passes, and only a non-null object of
	        // another type yields a message.
	        if (objectToCheck.Value != null && !(objectToCheck.Value is Collectable) && !(objectToCheck.Value is StorySet))
	        {
		        return "Object must be of type 'Collectable'!";
	        }

	        return null;
        }
    }

    ///<summary>
    ///Open Ui Menu
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
    [Tooltip("Open the UI Menu")]
    public class WELVANIX_Ui_OpenMenu : FsmStateAction
    {
	    /// <summary>
	    /// Values are numbered from 0, so SETTINGS is what an unconfigured field holds.
	    /// </summary>
	    public enum MenuTypes
	    {
		    SETTINGS,
		    MATRIX,
            E_SECTION,
            EVENTLOG,
            MAP,
            COLLECTABLE,
            ENTERCODE,
            WORLDMAP
	    }

	    /// <summary>
	    /// Numbering starts at 1, so a field left at 0 matches no named value and falls to the
	    /// default branch, which only logs.
	    /// </summary>
	    public enum CollectableParent
	    {
		    MATRIX = 1,
		    E_SECTION
	    }

        public MenuTypes openMenu;
        [Tooltip("If true, it will open the SETTINGS view with a sub menu open")]
        public FsmBool openMenuWithSubMenu = false;
        [Tooltip("Should be set if E-Section should open with an active storySet open or if Collectable should open with E-Section set as parent")]
        public FsmObject storySet;
        public CollectableParent collectableParent;
        [Tooltip("Should be set if openMenu has been set to COLLECTABLE, otherwise nothing will happen")]
        public FsmObject ca;
        [Tooltip("If ENTERCODE is chosen, set an enterCodePrefab to spawn and use")]
        public GameObject enterCodePrefab;
        public MenuViewType menuViewType;
        [Tooltip("Should the matrix open when opening entercode?")]
        public FsmBool enterCodeOpenMatrix = true;

	    /// <summary>
	    /// Runs the base reset first, then restores enterCodeOpenMatrix to true.
	    /// </summary>
	    public override void Reset()
	    {
		    base.Reset();

		    enterCodeOpenMatrix = true;
	    }

	    public override void OnEnter()
        {
            MenuBar mb = SceneController.Instance.uiMenu;

            // With no menu bar nothing opens and the action does not finish.
            if (mb != null)
            {
                switch (openMenu)
                {
                    case MenuTypes.COLLECTABLE:
                        // This checks the FsmObject wrapper, not its Value; a null Value is caught
                        // by the type test below instead.
                        if (ca != null)
                        {
	                        if (!(ca.Value is Collectable))
	                        {
		                        Debug.LogWarning("Object is not of type Collectable!");
		                        Finish();
		                        return;
	                        }

	                        Collectable c = (Collectable) ca.Value;
	                        // Both parent values lead to the same call: the collectable opens only
	                        // if it is in AppMaster's found list. If it is not found the action
	                        // logs and does not finish, so the state stays active.
	                        switch (collectableParent)
	                        {
		                        case CollectableParent.MATRIX:
			                        if (AppMaster.Instance.collectablesFound.Contains(c))
			                        {
										mb.OpenCollectable(c);
				                        Finish();
			                        }
			                        else
			                        {
				                        Debug.Log("The chosen collectable has not been found yet");
			                        }
			                        break;
		                        case CollectableParent.E_SECTION:
			                        if (AppMaster.Instance.collectablesFound.Contains(c))
			                        {
				                        mb.OpenCollectable(c);
				                        Finish();
			                        }
			                        else
			                        {
				                        Debug.Log("The chosen collectable has not been found yet");
			                        }
			                        break;
		                        default:
			                        Debug.Log("collectableParent was not set to matrix or e-section");
			                        break;
	                        }
                        }
                        else
                        {
	                        Debug.Log("ca has not been set");
                        }
                        break;
                    case MenuTypes.ENTERCODE:
                        // The enter-code view is opened with the prefab first, and the matrix is
                        // opened after it only when enterCodeOpenMatrix is true.
                        mb.OpenEnterCode(enterCodePrefab);
                        if (enterCodeOpenMatrix.Value)
                        {
	                        mb.OpenMatrix();
                        }
                        Finish();
                        break;
                    case MenuTypes.EVENTLOG:
                        mb.OpenEventLog();
                        Finish();
                        break;
                    case MenuTypes.E_SECTION:
						mb.OpenESection((StorySet)storySet.Value);
                        Finish();
                        break;
                    case MenuTypes.MAP:
                        mb.OpenMap();
                        Finish();
                        break;
                    case MenuTypes.MATRIX:
                        mb.OpenMatrix();
                        Finish();
                        break;
                    case MenuTypes.SETTINGS:
                        mb.OpenSettings();
                        // The sub menu opens only after OpenSettings has run and only when
                        // settingsView is set; otherwise only the main settings view opens.
                        if (openMenuWithSubMenu.Value)
                            if (mb.settingsView != null)
                            {
                                mb.settingsView.OpenMenu(menuViewType);
                            }

                        Finish();
                        break;
                    case MenuTypes.WORLDMAP:
                        mb.OpenWorldMap();
                        Finish();
                        break;

                }
            }

        }
    }

    ///<summary>
    ///Show the overlay
    ///</summary>
    public class WELVANIX_Ui_Show_Overlay : FsmStateAction
    {
	    /// <summary>
	    /// Only VIEWFINDER is acted on in OnEnter; any other value just finishes.
	    /// </summary>
	    public Overlay.Overlay_Type type;


        public override void OnEnter()
        {
           
            SceneController sc = SceneController.Instance;

            switch (type)
            {
                case Overlay.Overlay_Type.VIEWFINDER:
                    //Shows the viewfinder
                    sc.uiOverlay.ShowOverlay(Overlay.Overlay_Type.VIEWFINDER);
                    break;
            }

            Finish();
        }
    }

	///<summary>
	///Hide the overlay
	///</summary>
    public class WELVANIX_Ui_Hide_Overlay : FsmStateAction
    {
	    public override void OnEnter()
        {
           
            SceneController sc = SceneController.Instance;

            // Hides whatever overlay is showing, with no type argument.
            sc.uiOverlay.HideOverlay();

            Finish();
        }
    }

	///<summary>
	///Play the overlay snap effect
	///</summary>
    public class WELVANIX_Ui_Overlay_Snap : FsmStateAction
    {
	    public override void OnEnter()
        {
           
            SceneController sc = SceneController.Instance;

            // Searched among the overlay's children each time; if no viewfinder is found the
            // action simply finishes.
            UiView_Viewfinder ovViewFinder = sc.uiOverlay.gameObject.GetComponentInChildren<UiView_Viewfinder>();
            if (ovViewFinder != null)
            {
                ovViewFinder.PlayEffect();
            }

            Finish();
        }
    }

    ///<summary>
    ///Plays the Matrix video loop if one is in the menu.
    ///</summary>
    [Tooltip("Play video in matrix menu (only works if menu is already open!)")]
    public class WELVANIX_Ui_PlayMatrixMovie : FsmStateAction
    {
        public override void OnEnter()
        {
            UiView_Matrix matrix = SceneController.Instance.uiMenu.matrixView;
            // A null matrixView is taken to mean the matrix menu is not open, and the action
            // finishes at once.
            if (matrix == null)
            {
                Debug.LogWarning("Tried starting Matrix movie from Playmaker, but the matrix menu isn't open.");
                Finish();
            }
            else
            {
                VideoPlayerManager vp = matrix.videoPlayerManager;

                // If the player is already running, the action finishes without subscribing, so
                // OnMovieEnd is not hooked up for that run.
                if (vp.videoPlayer.isPlaying)
                {
                    Debug.LogWarning("Tried starting Matrix movie from Playmaker, but it's already running.");
                    Finish();
                }
                else
                {
                    // The handler is subscribed before Prepare is called; the state then stays
                    // active until onStop invokes OnMovieEnd.
                    vp.onStop += OnMovieEnd;
                    vp.videoPlayer.Prepare();
                }
            }
        }

        /// <summary>
        /// The matrix view is looked up again here because the menu may have closed while the video
        /// ran; Finish runs either way.
        /// </summary>
        public void OnMovieEnd(VideoPlayer source)
        {
            UiView_Matrix matrix = SceneController.Instance.uiMenu.matrixView;
            if (matrix != null)
            {
                matrix.OnMovieEnd();
            }

            Finish();
        }
    }


    ///<summary>
    ///Show pop up text on player view
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
    [Tooltip("Show a popup text for x seconds")]
    public class WELVANIX_Ui_PopUpText : FsmStateAction
    {
        public FsmString textID;
        public FsmFloat time;
        public override void OnEnter()
        {
            // Finishes immediately; the time value is handed to the popup handler and the action
            // does not wait for it.
            SceneController.Instance.uiCanvas.popupHanderText.ShowPopUpText(textID.Value, time.Value);
            Finish();
        }
    }

    ///<summary>
    ///Show a pop up with three answer possibilities. eg: CANCEL, SKIP and PURCHASE 
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
	[Tooltip("Show a popup text for x seconds")]
    public class WELVANIX_Ui_PopUpPrompt : FsmStateAction
	{
		public FsmString titleID;
		public FsmString postiveID;
		public FsmString negativeID;
		public FsmEvent positiveEvent;
		public FsmEvent negativeEvent;

		/// <summary>
		/// The two methods are passed as callbacks and the action finishes at once; the chosen
		/// answer later calls Positive or Negative.
		/// </summary>
		public override void OnEnter()
		{
			SceneController.Instance.ShowPopUp(titleID.Value, this.Positive, this.Negative, postiveID.Value, negativeID.Value);
			Finish();
		}

		/// <summary>
		/// Sends positiveEvent to this action's FSM whenever the popup calls back, after the action
		/// has already finished.
		/// </summary>
		public void Positive()
		{
			Fsm.Event(positiveEvent);
		}

		public void Negative()
		{
			Fsm.Event(negativeEvent);
		}

	}

	///<summary>
	///Send event when the Radio wheel it rotated
	///</summary>
    [ActionCategory(ActionCategory.Ui)]
	[Tooltip("Send event when the Radio wheel it rotated")]
    public class WELVANIX_Ui_RadioRotated : FsmStateAction
    {
	    /// <summary>
	    /// Plain string handed to the radio, defaulting to "FINISHED".
	    /// </summary>
	    [RequiredField]
		public string eventToSend = "FINISHED";

        public override void OnEnter()
        {
            MenuBar mb = SceneController.Instance.uiMenu;

	        // Only does anything when the collectable view is open; in every case the action
	        // finishes at once.
	        if (mb.collectableView != null)
	        {
		        Ui_Radio r = mb.collectableView.GetComponent<UiView_Collectable>().uiRadio;

		        if (r != null)
		        {
			        // Stores the FSM on this action's GameObject and the event name on the radio,
			        // for the radio to use when it rotates.
			        r.fsmRotate = Fsm.GameObject.GetComponent<PlayMakerFSM>();
			        r.rotateEventToSend = eventToSend;
			        
			        // The radio's newEffect object is switched on only once SceneController
			        // reports that the encryption hints were shown.
			        if (SceneController.Instance.EncryptionHintsWasShown)
					{
						r.newEffect.SetActive(true);
					}
		        }
	        }


	        Finish();

        }

    }

	///<summary>
	///Set a part mission to be completed in the event log
	///</summary>
    [ActionCategory(ActionCategory.Ui)]
	[Tooltip("Set a part mission to be completed in the event log")]
    public class WELVANIX_Ui_SetCompletedMission : FsmStateAction
    {
	    public string missionID = string.Empty;

        public override void OnEnter()
        {
			// The mission is recorded against the current level's number, so the same ID can be
			// tracked separately per level.
			AppMaster.Instance.CompleteMission(SceneController.Instance.currentLevel.levelNumber, missionID);

        	// Missions are saved only when CanSave(true) allows it; otherwise the completion stays
        	// only in AppMaster's in-memory state.
        	if (AppProgressionManager.CanSave(true))
        	{
		        AppProgressionManager.SaveMissions();
	        }

	        Finish();
        }

    }

	///<summary>
	///Check if the eventlog has an ongoing mission id
	///</summary>
    [ActionCategory(ActionCategory.Ui)]
	[Tooltip("Check if given mission ID is among active missions")]
    public class WELVANIX_Ui_CheckCurrentMission : FsmStateAction
    {
	    public FsmEvent trueEvent;
	    public FsmEvent falseEvent;
	    public string missionID = string.Empty;

        public override void OnEnter()
        {
	        // The new list is replaced by TryGetValue; a level with no entry sets it to null,
	        // which the check below handles.
	        List<string> missions = new List<string>();
	        
	        AppMaster.Instance.partMissions.TryGetValue(SceneController.Instance.currentLevel.levelNumber, out missions);

	        if (missions != null)
	        {
		        foreach (string id in missions)
		        {
			        // string.Equals compares ordinally and is case-sensitive. Example: level 3
			        // holds ["intro", "radio"] and missionID is "radio", so the loop sends
			        // trueEvent on the second item and returns.
			        if (id.Equals(missionID))
			        {
				        Fsm.Event(trueEvent);
				        return;
			        }
		        }
	        }

	        // Reached on a missing level entry or no match. No Finish is called; the sent event
	        // moves the FSM on.
	        Fsm.Event(falseEvent);
        }

    }

    // Check for completed missions
    ///<summary>
    ///Check if the event log has a completed mission ID
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
	[Tooltip("Check if given mission ID is among completed missions")]
    public class WELVANIX_Ui_CheckCompletedMission : FsmStateAction
    {
	    public FsmEvent trueEvent;
	    public FsmEvent falseEvent;
	    public string missionID = string.Empty;

        public override void OnEnter()
        {
	        List<string> missions = new List<string>();

	        // Same lookup as the current-mission check, but in completedMissions; a missing level
	        // entry leaves missions null.
	        AppMaster.Instance.completedMissions.TryGetValue(SceneController.Instance.currentLevel.levelNumber, out missions);

	        if (missions != null)
	        {
		        foreach (string id in missions)
		        {
			        if (id.Equals(missionID))
			        {
				        Fsm.Event(trueEvent);
				        return;
			        }
		        }
	        }
	        
	        // Sent when the level has no completed list or the ID is not in it.
	        Fsm.Event(falseEvent);
        }

    }

    ///<summary>
    ///Show/Hide the compass UI
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
	[Tooltip("Show/Hide the Compass")]
    public class WELVANIX_Ui_ShowCompass : FsmStateAction
	{

		public bool showCompass = true;
	
		public override void OnEnter()
		{
			// The flag is passed straight to the compass, so one action both shows and hides it.
			SceneController.Instance.uiCompass.ShowCompass(showCompass);
			Finish();
		}

	}

    ///<summary>
    ///Used ONLY in Target Practice, to scale down the menu when watching messages after the rounds
    ///</summary>
	[Tooltip("")]
    public class WELVANIX_Ui_SmallMenu : FsmStateAction
    {
        public FsmBool small;
	    public FsmBool instant;

        public override void OnEnter()
        {
            // Both flags go straight to MenuBar.SmallMenu, which decides how the menu scales and
            // whether it animates.
            SceneController.Instance.uiMenu.SmallMenu(small.Value,instant.Value);
	        Finish();
        }
    }

    ///<summary>
    ///Spawn an object in a open UiView
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
	[Tooltip("Spawn an object in a open UiView")]
    public class WELVANIX_Ui_SpawnObjectInView : FsmStateAction
    {
	    /// <summary>
	    /// Numbering starts at 1, so a stored 0 matches no case and goes to the empty default; the
	    /// field itself defaults to COLLECTABLE.
	    /// </summary>
	    public enum MenuTypes
	    {
		    SETTINGS = 1,
		    MATRIX,
            E_SECTION,
            EVENTLOG,
            MAP,
            COLLECTABLE,
            ENTERCODE,
            STORYSET, 
			OVERLAY
	    }

        public MenuTypes menuType = MenuTypes.COLLECTABLE;
	    [RequiredField]
        public GameObject gameObject;
        public Vector2 position;
        public float rotation;
        [UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

        public override void OnEnter()
        {
            SceneController sc = SceneController.Instance;
            MenuBar mb = sc.uiMenu;

            // With no prefab nothing is spawned, but the action still finishes.
            if (gameObject != null)
            {
                // Each menu case spawns only when that menu's active object is non-null and logs
                // otherwise. OVERLAY has no such check and always uses the canvas's OverlayHolder.
                switch (menuType)
                {
                    case MenuTypes.SETTINGS:
                        if (mb.settingsActiveObj != null)
                        {
                            Create(mb.settingsActiveObj);
                        }
                        else
                        {
	                        Debug.Log("Settings is not open!, so can't create gameObject");
                        }

                        break;
                    case MenuTypes.MATRIX:
                        if (mb.matrixActiveObj != null)
                        {
                            Create(mb.matrixActiveObj);
                        }
                        else
                        {
	                        Debug.Log("Matrix is not open!, so can't create gameObject");
                        }
                        break;
                    case MenuTypes.E_SECTION:
                        if (mb.eSectionActiveObj != null)
                        {
                            Create(mb.eSectionActiveObj);
                        }
                        else
                        {
	                        Debug.Log("E-Section is not open!, so can't create gameObject");
                        }
                        break;
                    case MenuTypes.EVENTLOG:
                        if (mb.eventLogActiveObj != null)
                        {
                            Create(mb.eventLogActiveObj);
                        }
                        else
                        {
	                        Debug.Log("EventLog is not open!, so can't create gameObject");
                        }
                        break;
                    case MenuTypes.MAP:
                        if (mb.mapActiveObj != null)
                        {
                            Create(mb.mapActiveObj);
                        }
                        else
                        {
	                        Debug.Log("Map is not open!, so can't create gameObject");
                        }
                        break;
                    case MenuTypes.COLLECTABLE:
                        if (mb.collectableActiveObj != null)
                        {
                            Create(mb.collectableActiveObj);
                        }
                        else
                        {
	                        Debug.Log("Collectable is not open!, so can't create gameObject");
                        }
                        break;
                    case MenuTypes.ENTERCODE:
                        if (mb.enterCodeActiveObj != null)
                        {
                            Create(mb.enterCodeActiveObj);
                        }
                        else
                        {
	                        Debug.Log("EnterCode is not open!, so can't create gameObject");
                        }
                        break;
                    case MenuTypes.STORYSET:
                        if (mb.storySetActiveObj != null)
                        {
                            Create(mb.storySetActiveObj);
                        }
                        else
                        {
	                        Debug.Log("StorySet is not open!, so can't create gameObject");
                        }
                        break;
                    case MenuTypes.OVERLAY:
                        Create(sc.uiCanvas.OverlayHolder.gameObject);
                        break;
					default:
						break;
                }
            }

            Finish();
        }

        /// <summary>
        /// The prefab must have a RectTransform, since it is used without a null check.
        /// </summary>
        private void Create(GameObject parent)
        {
            GameObject g = GameObject.Instantiate(gameObject);
            
            RectTransform t = g.GetComponent<RectTransform>();
            // SetParent with one argument keeps the world position, which is why anchoredPosition
            // and localScale are set after it.
            t.SetParent(parent.transform);
            t.anchoredPosition = position;
            t.localScale = Vector3.one;
            // Sets world rotation about Z only; for example rotation 90 gives Euler(0, 0, 90) no
            // matter how the parent is rotated.
            t.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));

            // When the parent has a UiView, the spawned object is recorded as its AttachedObject,
            // replacing any earlier one.
            UiView view = parent.GetComponent<UiView>();

            if (view != null)
            {
                view.AttachedObject = g;
            }
            
            // storeObject receives the instance whether or not a variable was chosen for it.
            storeObject.Value = g;
        }

    }

	///<summary>
	///Stop the reward audio from playing in menu
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
	[Tooltip("Will stop the reward audio from playing")]
	public class WELVANIX_Ui_StopRewardAudio : FsmStateAction
	{

		public override void OnEnter()
		{
			SceneController sc = SceneController.Instance;

			// Each link is checked in turn (menu bar, story set object, UiView_StorySet
			// component), so the stop is skipped quietly when any is missing.
			if (sc.uiMenu != null && sc.uiMenu.storySetActiveObj != null && sc.uiMenu.storySetActiveObj.GetComponent<UiView_StorySet>() != null)
			{
				sc.uiMenu.storySetActiveObj.GetComponent<UiView_StorySet>().RewardAudioStop();
			}

			Finish();
		}
	}

    ///<summary>
    ///Use new effect for the chosen UI object in the matrix or E-Section
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
	[Tooltip("Use new effect for the chosen UI object")]
    public class WELVANIX_Ui_UseNewEffect : FsmStateAction
    {
	    public enum NewEffectCandidate
	    {
		    ESECTION,
		    MATRIX,
            GRENADE,
            GLASSES,
            EVENTLOG,
            MAP,
            WORLDMAP
	    }

        public NewEffectCandidate newEffectCandidate;
        public bool active = true;
        public FsmBool playSound = false;

        public override void OnEnter()
        {  
	        // Each candidate maps to one MenuBar method, and active sets the marker on or off.
	        switch (newEffectCandidate)
	        {
		        case NewEffectCandidate.ESECTION:
			        SceneController.Instance.uiMenu.NewInESection(active);
			        break;
		        case NewEffectCandidate.MATRIX:
			        SceneController.Instance.uiMenu.NewInMatrix(active);
			        break;
		        case NewEffectCandidate.GRENADE:
			        SceneController.Instance.uiMenu.NewGrenade(active);
			        break;
		        case NewEffectCandidate.GLASSES:
			        SceneController.Instance.uiMenu.NewGlasses(active);
			        break;
		        case NewEffectCandidate.EVENTLOG:
			        SceneController.Instance.uiMenu.NewInEventLog(active);
			        break;
		        case NewEffectCandidate.MAP:
			        SceneController.Instance.uiMenu.NewInMap(active);
			        break;
                case NewEffectCandidate.WORLDMAP:
                    SceneController.Instance.uiMenu.NewInWorldMap(active);
                    break;
	        }

	        // The menu sound plays only when a marker is switched on and playSound is set;
	        // switching one off is silent.
	        if (active && playSound.Value)
	        {
		        AppMaster am = AppMaster.Instance;
		        am.AudioPlayerInstance.Play2DAudio(am.settings.newEffectInMenuSound);
	        }

	        Finish();
        }
    }

    ///<summary>
	///Wiggle and quadrant in the matrix
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
    [Tooltip("Wiggle a quadrant in the matrix")]
    public class WELVANIX_Ui_Wiggle : FsmStateAction
    {
	    /// <summary>
	    /// The number is passed straight to WiggleQuadrant with no range check here.
	    /// </summary>
	    [Tooltip("Should be between 1 and 9")]
        public FsmInt number = 1;
        public FsmBool wiggle = true;
        
        public override void OnEnter()
        {
            MenuBar mb = SceneController.Instance.uiMenu;
            // With no open matrix view nothing wiggles, but the action still finishes.
            if (mb.matrixView != null)
            {
	            mb.matrixView.WiggleQuadrant(number.Value, wiggle.Value);
            }

	        Finish();
        }
    }

    
    ///<summary>
    ///Blink a quadrant in the matrix
    ///</summary>
    [ActionCategory(ActionCategory.Ui)]
    [Tooltip("Blink a quadrant number in the matrix")]
    public class WELVANIX_Ui_BlinkQuadrant : FsmStateAction
    {
        [Tooltip("Should be between 1 and 9")]
        public FsmInt number = 1;
        [Tooltip("Leave at none to use the stadard blink time")]
        public FsmFloat blinkTime;
        /// <summary>
        /// false: blink at once and finish. true: wait blinkTime seconds (1 if none) in OnUpdate,
        /// then blink and finish.
        /// </summary>
        public FsmBool adaptFinnish = false;
        private MenuBar mBar;
        private float counter;

        /// <summary>
        /// Makes blinkTime a variable that starts as none, so IsNone is true and the 1-second
        /// default applies until a value is set.
        /// </summary>
        public override void Reset()
        {
	        blinkTime = new FsmFloat {UseVariable = true};
        }

        public override void OnEnter()
        {
	        mBar = SceneController.Instance.uiMenu;
	        // The counter is cleared on each entry, so a re-entered state waits the full time
	        // again.
	        counter = 0f;
	        
            if (!adaptFinnish.Value)
            {
	            if (mBar.matrixView != null)
	            {
		            if (blinkTime.IsNone)
		            {
			            mBar.matrixView.BlinkQuadrant(number.Value, 1f);
		            }
		            else
		            {
			            mBar.matrixView.BlinkQuadrant(number.Value, blinkTime.Value);
		            }
	            }

	            Finish();
            }
	        
        }

        public override void OnUpdate()
        {
	        // If matrixView is null the counter does not advance, so the state waits until the
	        // matrix view exists.
	        if (adaptFinnish.Value && mBar.matrixView != null)
	        {
		        // The counter is tested before it is increased, so the blink fires on the first
		        // frame after the time is reached. Example: with no blinkTime at 60 fps (about
		        // 0.0167 s per frame), it fires after about 60 frames with a 1-second blink.
		        if (counter >= (blinkTime.IsNone ? 1f : blinkTime.Value))
		        {
			        if (blinkTime.IsNone)
			        {
				        mBar.matrixView.BlinkQuadrant(number.Value, 1f);
			        }
			        else
			        {
				        mBar.matrixView.BlinkQuadrant(number.Value, blinkTime.Value);
			        }
			        
			        Finish();
		        }
		        else
		        {
			        counter += Time.deltaTime;
		        }
	        }
        }
    }

    
}
