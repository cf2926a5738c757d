/*
 * Drives the matrix menu view. It fills the description from the menu text database and hands
 * itself to MatrixDrag. It plays the selected level's movie through VideoPlayerManager, together
 * with an optional puppet prefab. DoPlayMovie hides menu bar buttons, damps audio and loads the
 * clip; OnMovieStart runs once when playback starts; OnMovieEnd undoes the hiding, damping and
 * puppet spawn. Matrix buttons are addressed by 1-based quadrant numbers, and the blink and
 * encrypted-text coroutines are tracked per number so that a new request replaces an old one and
 * restores the saved text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Video;

public class UiView_Matrix : UiView {
	public RectTransform closeButtonSpawn;
	public Text levelText;
	public CanvasGroup levelTextCanvas;
	public Text title;
	public CanvasGroup titleCanvasGroup;
	public Text description;
	public GameObject movieBG;
	public Button playMovieButton;
	public Text playMovieButtonText;
	public Image playMovieImage;
	public GameObject playMovieNewEffect;
	public Button playMovieButtonBig;
	public Button pauseMovieButtonBig;
	/// <summary>
	/// Indexed by quadrant number minus one throughout, so quadrant 1 is element 0.
	/// </summary>
	public ButtonMatrixCollectable[] matrixButtons;
	/// <summary>
	/// Filled by SetQuadrantStartRotations from each button background's local rotation;
	/// WiggleQuadrant resets backgrounds to these angles, so that method must run before any
	/// wiggle.
	/// </summary>
	[HideInInspector] public Vector3[] quadrantStartRotations;
	public Sprite playButtonPlay;
	public Sprite playButtonStop;
	public RawImage movieScreen;
	public RawImage tRenderImage;
	public Image tGuiBackground;
	public VideoPlayerManager videoPlayerManager;
	public MatrixDrag matrixDrag;
	[Tooltip("Animation component on the MatrixElementsHolder")] public Animator animator;

	private GameObject moviePuppets;
	private PlayMakerFSM puppetFSM;
	private SceneController sC;
	private MenuBar mBar;
	private AppMaster aM;
	private AppSettings aS;
	/// <summary>
	/// Keyed by 1-based quadrant number; holds the running blink coroutine and the text to put back
	/// when a blink is replaced.
	/// </summary>
	private Dictionary<int, BlinkInfo> blinkRoutines = new Dictionary<int, BlinkInfo>();
	/// <summary>
	/// One running encrypted-text coroutine per quadrant number; EncryptedAnimation removes an
	/// existing entry before adding, so Add never meets a duplicate key.
	/// </summary>
	private Dictionary<int, Coroutine> encryptedRoutines = new Dictionary<int, Coroutine>();
	/// <summary>
	/// Letter and number texts captured by the first encrypted animation of a quadrant; entries are
	/// never removed, so later runs reuse the texts captured the first time.
	/// </summary>
	private Dictionary<int, EncryptedInfo> encryptedText = new Dictionary<int, EncryptedInfo>();

	protected override void OnBuildView() {
		BuildMatrix();
	}
	//Build up the matrix ui view using google doc values. Initializes matrix drag
	public void BuildMatrix() {
		// Caches the singletons the movie methods rely on; BuildMatrix must run before
		// DoPlayMovie, OnMovieEnd or OnCloseView, which use sC, mBar, aM and aS.
		sC = SceneController.Instance;
		mBar = sC.uiMenu;
		aM = AppMaster.Instance;
		aS = aM.settings;
		GoogleDataSheetWithKeysHolder gsh = aS.menuTextDatabase;
		string lang = aM.Language;
		if (description != null) {
			description.fontSize = aS.laierFontSize;
			description.color = aS.normalColor;
			description.text = gsh.GetData("Matrix_Desc", lang); // get text data from googleDoc
		}

		// The back reference is set before building because OnMovieEnd reaches this view's
		// animator through matrixDrag.MatrixView.
		if (matrixDrag != null) {
			matrixDrag.MatrixView = this;
			matrixDrag.BuildMatrixDrag();
		}
	}
	//Closes the menu and matrix view and resets the matrix ui elements
	protected override void OnCloseView() {
		// Clears the menu bar's reference so it no longer points at this view, which is destroyed
		// below.
		mBar.matrixView = null;
		PlayMakerFSM.BroadcastEvent("MatrixMenuClosed");
		if (matrixDrag != null) {
			matrixDrag.Close();
		}

		// A movie still playing or paused is ended through OnMovieEnd so menu buttons, audio
		// damping and puppets are restored before the object goes away.
		if (videoPlayerManager != null && (videoPlayerManager.videoPlayer.time > 0 || videoPlayerManager.videoPlayer.isPlaying)) {
			OnMovieEnd();
		}
		Destroy(gameObject);
	}
	//Set interactable true for the movie buttons
	protected override void OnInteractableChanged() {
		// Enables all three movie buttons without reading any new state; the null checks let a
		// prefab leave any of them unassigned.
		if (playMovieButton != null) {
			playMovieButton.interactable = true;
		}
		if (playMovieButtonBig != null) {
			playMovieButtonBig.interactable = true;
		}
		if (pauseMovieButtonBig != null) {
			pauseMovieButtonBig.interactable = true;
		}
	}
	//Initializes and shows matrix ui elements when matrix menu is opened 
	public override void OnViewOpened() {
		LevelData lD = aM.eSectionData.levelDataList[matrixDrag.ShowingLevel];
 		matrixDrag.InitMatrixCubeView();
	}
	//Hide all matrix ui elements when the matrix gets dragged
	public override void OnViewDragBegun() {
		// A started movie, whether playing or paused (time above zero), is stopped before the
		// drag. ShowStuff then brings back the elements that HideStuff hid for playback.
		if (videoPlayerManager.videoPlayer.time > 0 || videoPlayerManager.videoPlayer.isPlaying)
		{
			StopMovie();
		}
		videoPlayerManager.ShowStuff();
	}
	//Resumes movie from a paused state, starts movie from the beginning 
	public void PlayOrResumeMovie() {
		// A time above zero means a paused movie, so the puppets and playback resume and the big
		// buttons swap to pause; at time zero the movie is started fresh.
		if (videoPlayerManager.videoPlayer.time > 0) {
			PausePuppets(false);
			playMovieButtonBig.gameObject.SetActive(false);
			pauseMovieButtonBig.gameObject.SetActive(true);
			videoPlayerManager.Play();
		}
		else
			DoPlayMovie();
	}
	//Stops the current movie, if any
	public void StopMovie() {
		// Only stops playback and hides the render image and its background; menu buttons, audio
		// damping, dragging and puppets stay as they are until OnMovieEnd.
		videoPlayerManager.Stop();
		tRenderImage.enabled = false;
		tGuiBackground.enabled = false;
	}
	//Starts to play the current movie, stops any current movies
	public void DoPlayMovie(bool firstTime = true) {
		// Works as a toggle: if a movie is already started, it plays the stop sound and stops it;
		// otherwise it loads the current level's movie. firstTime true hides the matrix's other
		// sides at once; false fades the matrix UI out when starting instead.
		sC.uiMenu.HideMenuButton(MenuButtonType.EVENTLOG);
		sC.uiMenu.HideMenuButton(MenuButtonType.E_SECTION);
		sC.uiMenu.HideMenuButton(MenuButtonType.MAP);
		sC.uiMenu.HideMenuButton(MenuButtonType.WORLDMAP);

		movieBG.SetActive(true);
		if (firstTime)
			matrixDrag.otherSides.alpha = 0;
		LevelData lD = aM.eSectionData.levelDataList[matrixDrag.ShowingLevel];
		pauseMovieButtonBig.gameObject.SetActive(true);
		// On the first play of a level, AppMaster records it as seen, the new-effect and big play
		// button are hidden and the small play button shown; later plays skip this.
		if (!aM.completedMatrixMovieHasBeenSeen.Contains(lD) ) {
			aM.completedMatrixMovieHasBeenSeen.Add(lD);
			playMovieNewEffect.SetActive(false);
			playMovieButtonBig.gameObject.SetActive(false);
			playMovieButton.gameObject.SetActive(true);
		}
		if (videoPlayerManager.videoPlayer.time > 0 || videoPlayerManager.videoPlayer.isPlaying) {
			sC.AudioPlayerInstance.Play2DAudio(aS.playButtonStopSound);
			StopMovie();	
		} else {
			mBar.CloseEsection();
			mBar.CloseEventlog();
			sC.AudioPlayerInstance.Play2DAudio(aS.playButtonPlaySound);
			videoPlayerManager.HideStuff();
			// Any puppet instance left from an earlier play is destroyed before the level's prefab
			// is spawned under this view, keeping its world position.
			if (moviePuppets != null) {
				Destroy(moviePuppets);
			}
			if (lD.puppetAnimationForMovie != null) {
				moviePuppets = Instantiate(lD.puppetAnimationForMovie);
				moviePuppets.transform.SetParent(transform, true);
				puppetFSM = moviePuppets.GetComponentInChildren<PlayMakerFSM>();
			}
			// Dragging stays blocked while the movie runs; OnMovieEnd turns it back on.
			matrixDrag.CanDrag = false;

			if (!firstTime) 
				matrixDrag.FadeMatrixUiOut();
			tRenderImage.enabled = true;
			tGuiBackground.enabled = true;
			// This view is the owner of the damping request; OnMovieEnd releases it with the same
			// key.
			aM.AudioControllerInstance.RegisterDampingRequest(VolumeDampMode.ALL, this, 0f);
			if (puppetFSM != null) {
				puppetFSM.Fsm.Event("PlayMovie");
			}
			PlayMakerFSM.BroadcastEvent("MatrixPlayMovie");
			playMovieImage.sprite = aM.settings.playButtonStop;
			// Subscribed before Load so the started event is caught; OnMovieStart unsubscribes
			// itself, so it fires once per play.
			videoPlayerManager.videoPlayer.started += OnMovieStart;
			videoPlayerManager.Load(lD.movie);
		}
	}
	/// <summary>
	/// Runs when playback actually starts: tells the puppet FSM the movie is ready, shows the movie
	/// screen and makes the menu interactable again.
	/// </summary>
	public void OnMovieStart(VideoPlayer source) {
		if (puppetFSM != null) {
			puppetFSM.Fsm.Event("MovieReady");
		}
		movieScreen.enabled = true;
		SceneController.Instance.uiMenu.Interactable = true;
		source.started -= OnMovieStart;

	}
	//Pause the current movie, if any
	public void PauseMovie() {
		// Does nothing unless the player is playing, so a call before start or a second call
		// leaves the buttons unchanged.
		if (videoPlayerManager.videoPlayer.isPlaying) {
			PausePuppets(true);
			videoPlayerManager.Pause();
			pauseMovieButtonBig.gameObject.SetActive(false);
			playMovieButtonBig.gameObject.SetActive(true);
		}
	}
	//Pauses the characters in the current movie
	public void PausePuppets(bool pause) {
		// Freezes or resumes the puppets by toggling their speech bubble producers, Animation
		// components and faces; with no puppet instance it returns at once.
		if (moviePuppets == null) {
			return;
		}

		SpeechBubbleProducer[] sbp = moviePuppets.GetComponentsInChildren<SpeechBubbleProducer>();
		for (int i=0; i < sbp.Length; i++) {
			sbp[i].enabled = !pause;
		} 
		Animation[] anim = moviePuppets.GetComponentsInChildren<Animation>();
		for (int i=0; i < anim.Length; i++) {
			anim[i].enabled = !pause;
		} 
		CharacterFace[] face = moviePuppets.GetComponentsInChildren<CharacterFace>();
		for (int i=0; i < face.Length; i++) {
			face[i].enabled = !pause;
		} 
	}
	//Deactivates the character speech bubbles in the current movie
	public void StopPuppets() {
		if (moviePuppets == null) {
			return;
		}
		SpeechBubbleProducer[] sbp = moviePuppets.GetComponentsInChildren<SpeechBubbleProducer>();
		for (int i=0; i < sbp.Length; i++) {
			sbp[i].Deactivate();
		} 
	}
	//Called after a movie has finished, resets matrix ui buttons etc.
	public void OnMovieEnd() {
		// Undoes DoPlayMovie: menu buttons come back, the puppets are told the movie was seen,
		// damping is released, dragging is re-enabled and the puppet instance is destroyed. Both
		// big buttons end hidden.
		sC.uiMenu.ShowMenuButton(MenuButtonType.EVENTLOG);
		sC.uiMenu.ShowMenuButton(MenuButtonType.E_SECTION);
		sC.uiMenu.ShowMenuButton(MenuButtonType.MAP);
		sC.uiMenu.ShowMenuButton(MenuButtonType.WORLDMAP);
		// matrixDrag.MatrixView is this view (set in BuildMatrix), so the first trigger hits this
		// view's animator and the second hits the MatrixScript's animator.
		matrixDrag.MatrixView.animator.SetTrigger("stop");
		matrixDrag.MatrixScript.animator.SetTrigger("stop");

		StopPuppets();
		
		if (puppetFSM != null) {
			puppetFSM.Fsm.Event("MovieSeen");
		}
		PlayMakerFSM.BroadcastEvent("MatrixMovieSeen");
		aM.AudioControllerInstance.UnRegisterDampingRequest(this);
		matrixDrag.CanDrag = true;
		movieScreen.enabled = false;

		matrixDrag.FadeMatrixUiIn();
		playMovieImage.sprite = aS.playButtonPlay;
		pauseMovieButtonBig.gameObject.SetActive(false);
		playMovieButtonBig.gameObject.SetActive(false);
		tRenderImage.enabled = false;
		tGuiBackground.enabled = false;
		movieBG.SetActive(false);
		if (moviePuppets != null) {
			Destroy(moviePuppets);
		}
	}

	//Set wiggle animation to a matrix button
	public void WiggleQuadrant(int number, bool wiggle) {
		// number is 1-based. A wiggle is not started if the background already has an iTween, so
		// repeated calls do not stack tweens. Example: quadrant 2 with a stored z of 30 is set to
		// 25, then ping-pongs a 10 degree rotation every 0.12 s, swinging between 25 and 35.
		if (matrixButtons[number-1] != null) {
			GameObject go = matrixButtons[number-1].background.gameObject;
			if (wiggle) {
				if(go.GetComponent<iTween>() == null) {
					Hashtable hash = new Hashtable();
					hash.Add("z", 10f);
					hash.Add("time", 0.12f);
					hash.Add("easetype", iTween.EaseType.linear);
					hash.Add("looptype", iTween.LoopType.pingPong);
					if (number-1 <= quadrantStartRotations.Length) {
						go.transform.localRotation = Quaternion.Euler(quadrantStartRotations[number-1] + new Vector3(0, 0, -5));
					}
					iTween.RotateAdd(go, hash);
				}
			} else {
				// Only acts if a tween is present; it stops the rotation and puts the background
				// back at its stored start angle.
				if(go.GetComponent<iTween>() != null) {
					iTween.Stop(go, "rotate");
					if (number-1 <= quadrantStartRotations.Length) {
						go.transform.localRotation = Quaternion.Euler(quadrantStartRotations[number-1]);
					}
				}
			}
		}
	}
	//Set blink animation to a matrix button
	public void BlinkQuadrant(int number,float blinkTime = 1.0f) {
		// A blink already running on this quadrant is stopped and its saved text restored first,
		// so the new blink captures the plain text rather than the highlighted one.
		if (blinkRoutines.ContainsKey(number)) {
			StopCoroutine(blinkRoutines[number].coroutine);
			if (matrixButtons[number-1] != null) {
				matrixButtons[number-1].quadrantNumberText.text = blinkRoutines[number].originalText;
			}
			blinkRoutines.Remove(number);
		}
		// The entry is added before StartCoroutine because the coroutine writes originalText into
		// it during its first step, which runs inside that call.
		blinkRoutines.Add(number, new BlinkInfo(null, ""));
		blinkRoutines[number].coroutine = StartCoroutine(StartBlinkQuadrant(number, blinkTime));
	}
	private IEnumerator StartBlinkQuadrant(int number, float blinkTime) {
		if (matrixButtons[number-1] != null) {
			blinkRoutines[number].originalText = matrixButtons[number-1].quadrantNumberText.text;
			// Wraps the number in rich-text colour and size tags for blinkTime seconds, then
			// restores it; the dictionary entry stays after the coroutine finishes.
			matrixButtons[number-1].quadrantNumberText.text = "<color=#ec0cd4><size=26>" + blinkRoutines[number].originalText + "</size></color>";
			yield return new WaitForSeconds(blinkTime);
			matrixButtons[number-1].quadrantNumberText.text = blinkRoutines[number].originalText;
		}
	}
	//Sets the rotation of the matrix buttons
	public void SetQuadrantStartRotations() {
		// Sized to matrixButtons, so each background angle is stored at its button's index.
		quadrantStartRotations = new Vector3[matrixButtons.Length];
		for (int i=0; i<quadrantStartRotations.Length; i++) {
			quadrantStartRotations[i] = matrixButtons[i].background.transform.localRotation.eulerAngles;
		}
	}
	//Set or remove the encrypted text animation of a button
	public void EncryptedAnimation(int number, bool active) {
		// Turning on restarts the animation from its 2 s delay, even if one is already running;
		// turning off restores the button.
		if (active) {
			if (encryptedRoutines.ContainsKey(number)) {
				StopEncryptedAnimation(number);
			}
			encryptedRoutines.Add(number, StartCoroutine(StartEncryptedAnimation(number)));
		}
		else {
			StopEncryptedAnimation(number);
		}
	}
	/// <summary>
	/// After a 2 s delay, the coroutine loops without end. Each pass squashes the background to
	/// zero width over 0.3 s, swaps between a "?" and the saved letter and number, and expands back
	/// over 0.3 s. It then waits 2 s and also waits while the video is playing. Only
	/// StopEncryptedAnimation ends it.
	/// </summary>
	private IEnumerator StartEncryptedAnimation(int number) {
		bool flip = true;
		float time = 0.3f;
		if (matrixButtons[number-1] != null) {
			var mButton = matrixButtons[number-1];
			var scaleObject = mButton.background.gameObject;
			if (!encryptedText.ContainsKey(number)) {
				encryptedText.Add(number, new EncryptedInfo(mButton.quadrantLetterText.text , mButton.quadrantNumberText.text));
			}
			yield return new WaitForSeconds(2.0f);
			var hash = new Hashtable();
			while (true) {
				hash.Clear();
				hash.Add("x", 0.0f);
				hash.Add("time", time);
				hash.Add("easetype", iTween.EaseType.easeInSine);
				hash.Add("looptype", iTween.LoopType.none);
				iTween.ScaleTo(scaleObject, hash);
				yield return new WaitForSeconds(time);
				// The text swap happens after the squash tween's duration has passed, while the
				// background is at zero width.
				yield return new WaitForEndOfFrame();
				if (flip) {
					mButton.quadrantText.text = "?";
					mButton.quadrantText.gameObject.SetActive(true);
					mButton.quadrantLetterText.gameObject.SetActive(false);
					mButton.quadrantNumberText.gameObject.SetActive(false);
				} else {
					mButton.quadrantLetterText.text = encryptedText[number].letterText;
					mButton.quadrantNumberText.text = encryptedText[number].numberText;
					mButton.quadrantText.gameObject.SetActive(false);
					mButton.quadrantLetterText.gameObject.SetActive(true);
					mButton.quadrantNumberText.gameObject.SetActive(true);
				}
				flip = !flip;
				hash.Clear();
				hash.Add("x", 1.0f);
				hash.Add("time", time);
				hash.Add("easetype", iTween.EaseType.easeOutSine);
				hash.Add("looptype", iTween.LoopType.none);
				iTween.ScaleTo(scaleObject, hash);
				yield return new WaitForSeconds(2.0f);
				// The flips pause here for as long as the movie is playing.
				yield return new WaitUntil(() => !videoPlayerManager.videoPlayer.isPlaying);
			}
		}
	}
	//Stops encrypted text animation of a button
	private void StopEncryptedAnimation(int number) {
		// Does nothing if no animation runs for this number. Otherwise it restores the saved
		// texts, the visibility and the full scale, since the coroutine may be stopped mid-squash.
		if (encryptedRoutines.ContainsKey(number)) {
			StopCoroutine(encryptedRoutines[number]);
			encryptedRoutines.Remove(number);
			if (matrixButtons[number-1] != null) {
				if (encryptedText.ContainsKey(number)) {
					matrixButtons[number-1].quadrantLetterText.text = encryptedText[number].letterText;
					matrixButtons[number-1].quadrantNumberText.text = encryptedText[number].numberText;
					matrixButtons[number-1].quadrantText.gameObject.SetActive(false);
					matrixButtons[number-1].quadrantLetterText.gameObject.SetActive(true);
					matrixButtons[number-1].quadrantNumberText.gameObject.SetActive(true);
				}
				matrixButtons[number-1].background.transform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Mutable, so the coroutine handle and the captured text can be filled in after the entry is
	/// already in the dictionary.
	/// </summary>
	private class BlinkInfo {
		public Coroutine coroutine;
		public string originalText;
		public BlinkInfo(Coroutine coroutine, string originalText) {
			this.coroutine = coroutine;
			this.originalText = originalText;
		}
	}
	private class EncryptedInfo {
		public string letterText;
		public string numberText;
		public EncryptedInfo(string letterText, string numberText) {
			this.letterText = letterText;
			this.numberText = numberText;
		}
	}
}
