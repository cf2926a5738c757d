/*
 * Runs a left/right tapping marching minigame as a state machine. GoToState runs the entry actions
 * for a state, after an optional delay, and Update dispatches per-frame input handling for the
 * current state. In the intro and follow phases two self-rescheduling coroutines count beats and
 * alternate which TimerButton is expected every ButtonTiming seconds. In the lead phase, the
 * player's alternating presses advance MarchGame directly. Mistakes reported through
 * RegisterMistake accumulate until MistakesAllowed triggers FAILING, and entering intro or lead
 * blocks menu and scene interaction until FAILED or COMPLETED lifts it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MarchGameInput : MonoBehaviour {

	public enum MARCH_STATE { WAITING_FOLLOW = 0, WAITING_LEAD, IDLE, MARCH_INTRO, MARCH_AUTO, MARCH_FOLLOW, MARCH_LEAD, FAILING, FAILED, COMPLETED }

	/// <summary>
	/// Static, so all instances share it, and the same object is passed to both block and unblock
	/// so the removal matches the block.
	/// </summary>
	private static BlockingObject gameBlockInteraction = new BlockingObject("Marching Game");

	/// <summary>
	/// Number of extra beats PlayMarchIntro waits: with 4, the chain runs five ButtonTiming waits
	/// (counts 4 down to 0) before switching to follow.
	/// </summary>
	public int IntroCount = 4;

	public int FailLimit = 3;
	/// <summary>
	/// Reaching this count while following sends the game to FAILING; two correct clicks in a row
	/// reset it to zero.
	/// </summary>
	public int MistakesAllowed = 3;

	public GameObject PcGraphicsParent;

	public TimerButton LeftButton;
	public TimerButton RightButton;

	public AudioClip[] mistakeAudio;
	public AudioClip failAudio;
	public AudioClip momComeOnAudio;
	public AudioClip oneAudio;
	public AudioClip twoAudio;
	public AudioClip footStepAudio;
	public AudioClip tOneAudio;
	public AudioClip tTwoAudio;
	public AudioClip buttonClickOne;
	public AudioClip buttonClickTwo;

	/// <summary>
	/// The side expected next; PlayFollowGame flips it every beat in intro and follow,
	/// UpdateMarchLead flips it after each correct lead press, and PlayOneTwoAudio reads it.
	/// </summary>
	private TimerButton buttonToPress;


	private MARCH_STATE currentState = MARCH_STATE.IDLE;
	/// <summary>
	/// Set by any press during the intro, so PlayMarchIntro ends the intro at its next beat.
	/// </summary>
	private bool introInterrupted;

    [HideInInspector]
	public MarchMove MarchGame;

	private TController tCon; //Cumbersome, but I need this reference to animtor and local p-pos
	private SceneController sC;

	private int mistakes;
	private int correctInRow;

	/// <summary>
	/// Accumulates only during the intro and follow states, and is reset when the intro is entered.
	/// </summary>
	private float PlayedTime;
	
	/// <summary>
	/// Seconds per beat, read fresh at every use, e.g. a step length of 1.5 at speed 3 gives 0.5 s.
	/// </summary>
	public float ButtonTiming {
		get {
            return MarchGame.CurrentMarchStepLength / MarchGame.CurrentMarchSpeed;
		} 
	}

	public MARCH_STATE CurrentState {
		get { return currentState; }
	}

	private bool InputLeft {
		// A click exactly on the integer midpoint (512 for a 1025-pixel-wide screen) counts as
		// neither left nor right.
		get { return (Input.GetMouseButtonDown(0) && Input.mousePosition.x < Screen.width / 2) || Input.GetKeyDown(KeyCode.LeftArrow); }
	}
	private bool InputRight {
		get { return (Input.GetMouseButtonDown(0) && Input.mousePosition.x > Screen.width / 2) || Input.GetKeyDown(KeyCode.RightArrow); }
	}

	void Awake() {
		sC = SceneController.Instance;
		tCon = sC.tController;
	}

	void Start() { //Using start so that level script can init march game properly

		// MarchGame must be assigned before this runs, since both trigger highlights are read
		// here.
		ShowButtons(false);
        MarchGame.BackTriggerHighlight.SetActive(false);
        MarchGame.FrontTriggerHighlight.SetActive(false);
	}

	/// <summary>
	/// Switching the layout group off and back on across the end of a frame makes it lay out the
	/// buttons again after their visibility changes.
	/// </summary>
	private IEnumerator updateHorLayout() {
		
        this.GetComponentInChildren<HorizontalLayoutGroup>().enabled = false;

		yield return new WaitForEndOfFrame();
        
        this.GetComponentInChildren<HorizontalLayoutGroup>().enabled = true;

	}

	void Update() {
		// WAITING_LEAD has no case, and WAITING_FOLLOW and MARCH_AUTO do nothing, so none of these
		// three read input.
		switch (currentState) {
			case MARCH_STATE.WAITING_FOLLOW:
			break;
			case MARCH_STATE.IDLE:
			UpdateIdle();
			break;
			case MARCH_STATE.MARCH_AUTO:
			break;
			case MARCH_STATE.MARCH_INTRO:
                PlayedTime += Time.deltaTime;
				UpdateMarchIntro();
			break;
			case MARCH_STATE.MARCH_FOLLOW:
                PlayedTime += Time.deltaTime;
				UpdateMarchFollow();
			break;
			case MARCH_STATE.MARCH_LEAD:
				UpdateMarchLead();
			break;
			case MARCH_STATE.FAILING:
				UpdateFailing();
			break;
			case MARCH_STATE.FAILED:
				UpdateFailed();
			break;
			case MARCH_STATE.COMPLETED:
				UpdateCompleted();
			break;
		}
	}

	private void UpdateIdle() {

	}

	private void UpdateMarchIntro() {
		if (InputRight) {
			introInterrupted = true;
			RightButton.ResetButton();
		}
		if (InputLeft) {
			introInterrupted = true;
			LeftButton.ResetButton();
		}
	}

	/// <summary>
	/// A correct press clicks the expected button; a wrong press calls FailClick on the other
	/// button, which is the expected one. Both checks run, so pressing both keys in the same frame
	/// is judged twice.
	/// </summary>
	private void UpdateMarchFollow() {
		if(InputRight){
			if (buttonToPress == RightButton) {
				sC.AudioPlayerInstance.Play2DAudio(buttonClickTwo);
				RightButton.Click();
			} else {
				LeftButton.FailClick();
			}
		}
		if(InputLeft){
			if (buttonToPress == LeftButton) {
				sC.AudioPlayerInstance.Play2DAudio(buttonClickOne);
				LeftButton.Click();
			} else {
				RightButton.FailClick();
			}
		}
	}

	/// <summary>
	/// Wrong presses are ignored here, with no mistake counted. Because the second check reads
	/// buttonToPress after the first may have flipped it, a left and a right press in the same
	/// frame take two steps.
	/// </summary>
	private void UpdateMarchLead() {
		if (InputLeft && buttonToPress == LeftButton) {
            sC.AudioPlayerInstance.Play2DAudio(tOneAudio, 1f);
            sC.AudioPlayerInstance.Play2DAudio(buttonClickOne, 1f);
			LeftButton.SetActive(false);
			RightButton.SetActive(true);
            MarchGame.TakeLeadStep();
			buttonToPress = RightButton;
		}
		if (InputRight && buttonToPress == RightButton) {
            sC.AudioPlayerInstance.Play2DAudio(tTwoAudio, 1f);
            sC.AudioPlayerInstance.Play2DAudio(buttonClickTwo, 1f);
			LeftButton.SetActive(true);
			RightButton.SetActive(false);
            MarchGame.TakeLeadStep();
			buttonToPress = LeftButton;
		}
	}

	private void UpdateFailing() {

	}

	private void UpdateFailed() {

	}

	private void UpdateCompleted() {

	}

	/// <summary>
	/// With zero delay the coroutine runs through without yielding, so the state change completes
	/// before this call returns.
	/// </summary>
	public void GoToState(MARCH_STATE state, float delay = 0f) {
		StartCoroutine(GoToStateDelayed(state, delay));
	}

	private IEnumerator GoToStateDelayed(MARCH_STATE state, float delay) {
		if (delay != 0f) {
			yield return new WaitForSeconds(delay);
		}

		// Compared after the delay, so a request for the state already current at that moment does
		// nothing.
		if (state != currentState) {
			switch (state) {
                case MARCH_STATE.IDLE:
                    MarchGame.BackTriggerHighlight.SetActive(false);
                    MarchGame.FrontTriggerHighlight.SetActive(false);
                    break;
				case MARCH_STATE.MARCH_INTRO:
                    MarchGame.BackTriggerHighlight.SetActive(false);
					LeftButton.ResetButton();
					RightButton.ResetButton();
					buttonToPress = LeftButton;
					introInterrupted = false;
					ShowButtons(true);
					FadeUpButtons();
                    MarchGame.fSM.SendEvent("Begin");
					BlockMenuAndGameInteraction();
					// Both chains start together: PlayMarchIntro counts beats, while
					// PlayFollowGame times the first button at once and keeps alternating into the
					// follow state.
					StartCoroutine(PlayMarchIntro(IntroCount));
					StartCoroutine(PlayFollowGame());
                    PlayedTime = 0f;
				break;
				case MARCH_STATE.MARCH_FOLLOW:
                    MarchGame.BackTriggerHighlight.SetActive(false);
                    MarchGame.isTMoving = true;
				break;
				case MARCH_STATE.MARCH_LEAD:
                    MarchGame.FrontTriggerHighlight.SetActive(false);
					RightButton.ResetButton();
					LeftButton.ResetButton();
					buttonToPress = LeftButton;
					ShowButtons(true);
					FadeUpButtons();
					LeftButton.SetActive(true);
                    MarchGame.isTMoving = true;
                    MarchGame.fSM.SendEvent("Lead");
					BlockMenuAndGameInteraction();
				break;
				case MARCH_STATE.WAITING_FOLLOW:
                    MarchGame.FrontTriggerHighlight.SetActive(false);
                    MarchGame.BackTriggerHighlight.SetActive(true);
				break;
				case MARCH_STATE.WAITING_LEAD:
                    MarchGame.BackTriggerHighlight.SetActive(false);
                    MarchGame.FrontTriggerHighlight.SetActive(true);
				break;
				case MARCH_STATE.FAILING:
					ShowButtons(false);
					sC.AudioPlayerInstance.Play2DAudio(failAudio);
                    MarchGame.fSM.SendEvent("Fail");
                    MarchGame.isTMoving = false;

                    // The fail animation plays after a 0.1 s wait.
                    StartCoroutine(TestAnimation());
                break;
				case MARCH_STATE.FAILED:
					ResetMistakes();
                    MarchGame.StopMoving(false);
					// Delayed by one second, so this nested change runs after currentState is set
					// to FAILED below rather than being overwritten by it.
					GoToState(MARCH_STATE.WAITING_FOLLOW, 1f);
					UnblockMenuAndGameInteraction();
				break;
				case MARCH_STATE.COMPLETED:
					ShowButtons(false);
                    MarchGame.FrontTriggerHighlight.SetActive(false);
                    MarchGame.BackTriggerHighlight.SetActive(false);
					ResetMistakes();
                    MarchGame.StopMoving(true);
					// currentState is assigned only after this switch, so CurrentState still holds
					// the previous state; coming from MARCH_AUTO leaves the interaction block in
					// place.
					if (CurrentState != MARCH_STATE.MARCH_AUTO) {
						UnblockMenuAndGameInteraction();
					}
                    MarchGame.GameComplete();
				break;
				case MARCH_STATE.MARCH_AUTO:
                    MarchGame.SetupStepAnimation();
                    MarchGame.FrontTriggerHighlight.SetActive(false);
                    MarchGame.BackTriggerHighlight.SetActive(false);
				break;
			}
			currentState = state;
		}
	}

	public void RegisterMistake() {
		// Counted only while following, e.g. with MistakesAllowed at 3, the third mistake without
		// two correct clicks in between starts FAILING.
		if (currentState == MARCH_STATE.MARCH_FOLLOW) {
			mistakes++;
			correctInRow = 0;
			if (mistakes >= MistakesAllowed) {
				GoToState(MARCH_STATE.FAILING);
			}
		}
	}

	public void RegisterCorrectClick() {
		if (currentState == MARCH_STATE.MARCH_FOLLOW) {
			correctInRow++;
			if (correctInRow >= 2) {
				ResetMistakes();
			}
		}
	}

	public void ResetMistakes() {
		mistakes = 0;
		correctInRow = 0;
	}

	/// <summary>
	/// Each link waits one beat and stops if the state has left the intro meanwhile.
	/// </summary>
	private IEnumerator PlayMarchIntro(int introCount) {
		yield return new WaitForSeconds(ButtonTiming);
		if (currentState != MARCH_STATE.MARCH_INTRO) { yield break; }
		if (introCount > 0 && !introInterrupted) {
			StartCoroutine(PlayMarchIntro(introCount - 1));
		} else {
			GoToState(MARCH_STATE.MARCH_FOLLOW);
		}
	}

	/// <summary>
	/// Times the current button, waits one beat, swaps sides, then reschedules while in follow or
	/// intro; once the state leaves them, the chain ends after its current beat.
	/// </summary>
	private IEnumerator PlayFollowGame() {
		buttonToPress.StartTime(ButtonTiming);
		yield return new WaitForSeconds(ButtonTiming);
		if (buttonToPress == LeftButton) {
			buttonToPress = RightButton;
		} else {
			buttonToPress = LeftButton;
		}
		if (CurrentState == MARCH_STATE.MARCH_FOLLOW || CurrentState == MARCH_STATE.MARCH_INTRO) {
			StartCoroutine(PlayFollowGame());
		}
	}

	/// <summary>
	/// Always ends by fading to 0.2 alpha, so callers wanting bright buttons call FadeUpButtons
	/// afterwards, as the intro and lead entries do.
	/// </summary>
	public void ShowButtons(bool visible) {

		StartCoroutine (updateHorLayout ());

		LeftButton.gameObject.SetActive(visible);
		RightButton.gameObject.SetActive(visible);


		PlatformInfo.Platform platform = PlatformInfo.ActivePlatform;

		switch (platform) {
		case PlatformInfo.Platform.IOS:
			break;

		case PlatformInfo.Platform.Android:
			break;

		case PlatformInfo.Platform.PC:
			PcGraphicsParent.SetActive (visible);
			break;

		default:
			break;
		}



		FadeDownButtons();
	}

	public void FadeUpButtons() {
		// Fades to 0.9 alpha over 0.5 s, ignoring the time scale.
		LeftButton.Button.CrossFadeAlpha(0.9f, 0.5f, true);
		RightButton.Button.CrossFadeAlpha(0.9f, 0.5f, true);
	}
	public void FadeDownButtons() {
		LeftButton.Button.CrossFadeAlpha(0.2f, 1f, true);
		RightButton.Button.CrossFadeAlpha(0.2f, 1f, true);
	}

	public void ShowMistakeAnimation() {
		if (currentState == MARCH_STATE.MARCH_FOLLOW) {
            // Random.Range with ints excludes the maximum, so any index of the array can be
            // picked.
            WELVANIXAnimation anim = MarchGame.tMistakeAnimation[UnityEngine.Random.Range(0, MarchGame.tMistakeAnimation.Length)];
			StartCoroutine(PlayMistakeAnimation(anim));
		}
	}

	private void ShowFailAnimation() {
		tCon.tAnimator.PlayWELVANIXAnimation(MarchGame.tFailAnimation[UnityEngine.Random.Range(0, MarchGame.tFailAnimation.Length)]);
	}

	public void PlayOneTwoAudio() {
		AudioClip clip = (buttonToPress == LeftButton) ? oneAudio : twoAudio;
		sC.AudioPlayerInstance.Play2DAudio(clip);
	}

	public void PlayMarchersStepAudio() {
	}

	private IEnumerator TestAnimation() {

		yield return new WaitForSeconds(0.1f);

		ShowFailAnimation();
	}

	private IEnumerator PlayMistakeAnimation(WELVANIXAnimation animation) {
		tCon.tAnimator.PlayWELVANIXAnimation(animation);
		sC.AudioPlayerInstance.Play2DAudio(mistakeAudio[UnityEngine.Random.Range(0, mistakeAudio.Length)]);

		yield return WaitForAnimation(animation);

		// The step animation is restored only if the mistake count stayed below the fail threshold
		// during the animation.
		if (mistakes < MistakesAllowed) {
            MarchGame.SetupTStepAnimation();
		}
	}

	private IEnumerator WaitForAnimation(WELVANIXAnimation animation) {
		// Yields at least one frame, then polls the clip's enabled flag until it stops playing.
		do {
			yield return null;
		} while (tCon.tAnimator.myAnim[animation.name].enabled);
	}

	/// <summary>
	/// Closes and hides the menu, disables it, and blocks scene interaction under this game's
	/// shared blocking object.
	/// </summary>
	private void BlockMenuAndGameInteraction() {
		sC.uiMenu.CloseMenu();
		sC.uiMenu.Interactable = false;
		sC.uiMenu.HideAllMenu(true, false, true);
		sC.BlockSceneInteraction(gameBlockInteraction);
	}

	private void UnblockMenuAndGameInteraction() {
		sC.uiMenu.Interactable = true;
		sC.uiMenu.HideAllMenu(false, false, true);
		sC.RemoveSceneInteractionBlock(gameBlockInteraction);
	}
}
