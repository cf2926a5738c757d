/*
 * Runs a marching minigame in which a group of puppets steps along waypoint transforms while the
 * player's character either follows at TsPlace or leads at MomsPlace. Start creates the
 * MarchGameInput UI object that holds the game state, and Update dispatches on that state to
 * follow, lead or failing logic. Each of these advances one MarchingStep at a time from the
 * group's position toward the first remaining waypoint, and drops waypoints as they are reached.
 * The Start* methods reset the steps and the path and put the input into a waiting state.
 * MarchTrigger then calls MoveTInLine or MoveTToLead, whose tween ends in TReadyToMarch or
 * TReadyToLead, and stepping begins there. Each step sets the manual animation progress of the
 * marchers and of the character, alternating between the two halves of the march cycle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class MarchMove : MonoBehaviour
{
	/// <summary>
	/// Transform that every step moves; the marcher animators and cigarettes are collected from its
	/// children.
	/// </summary>
	public GameObject marchGroup;
	public Transform TsPlace;
	public Transform MomsPlace;
	/// <summary>
	/// Slots filled in array order by AttachMarchingPuppet, one puppet per slot.
	/// </summary>
	public Transform[] MarcherPlaces;

	public GameObject BackTriggerHighlight;
	public GameObject FrontTriggerHighlight;

	public WELVANIXAnimation tMarchAnimation;
	public WELVANIXAnimation tIdleAnimation;
	public WELVANIXAnimation[] tMistakeAnimation;
	public WELVANIXAnimation[] tFailAnimation;

	public WELVANIXAnimation LotteMarchAnimation;
	public WELVANIXAnimation LotteIdleAnimation;
	public WELVANIXAnimation LottePauseAnimation;

	public GameObject MarchInputPrefab;
	public MarchGameInput MarchInput;

	public PlayMakerFSM fSM;

	public AudioSource marchAudioSource;
	public AudioSource musicAudioSource;

	/// <summary>
	/// When set, the follow update snaps the character to TsPlace every frame and each step drives
	/// its march animation progress; StopMoving clears it.
	/// </summary>
	[NonSerialized] public bool isTMoving = false;

	/// <summary>
	/// Working copy of the waypoints: element 0 is the current target and is removed once reached,
	/// so the serialized path list keeps its contents.
	/// </summary>
	private List<Transform> currentPath;
	private float currentMarchspeed;
	private float currentMarchStepLength;

	private TController tCon;
	private SceneController sCon;

	/// <summary>
	/// The step being animated; nextMarchersStep is a single queued step that is promoted once this
	/// one finishes.
	/// </summary>
	private MarchingStep currentMarchersStep;
	private MarchingStep nextMarchersStep;
	private RaycastHit hit;

	private PlayMakerFSM playMakerObjectOnComplete;

	public List<Transform> path = new List<Transform>();
	public List<TAnimator> marchers = new List<TAnimator>();
	private List<LotteCigaret> cigarets = new List<LotteCigaret>();

	public float CurrentMarchSpeed { get { return currentMarchspeed; } }
	public float CurrentMarchStepLength { get { return currentMarchStepLength; } }

	/// <summary>
	/// Number of steps the group keeps walking in the FAILING state before the outcome is decided.
	/// </summary>
	private const int StepsAfterFail = 3;
	private int failSteps = 0;

	public float defaultMarchspeed = 2.5f;
	public float defaultMarchStepLength = 2f;

	private string playMakerEventOnComplete;

	/// <summary>
	/// Incremented by every MarchingStep constructor.
	/// </summary>
	public int TEMPStepCount;

	[NonSerialized] public bool MoveInCircle;

	/// <summary>
	/// currentPath starts as a copy of path so that Update can read currentPath[0] before any
	/// Start* call; the input prefab is parented to the UI canvas with worldPositionStays false and
	/// given a reference back to this component.
	/// </summary>
	private void Start()
	{
		LoadMarchers();
		sCon = SceneController.Instance;
		tCon = sCon.tController;
		currentPath = new List<Transform>(path);

		var marchInputGO = (GameObject)Instantiate(MarchInputPrefab);
		marchInputGO.GetComponent<RectTransform>().SetParent(sCon.uiCanvas.gameObject.transform, false);
		MarchInput = marchInputGO.GetComponent<MarchGameInput>();
		MarchInput.MarchGame = this;
	}

	/// <summary>
	/// The move tweens call back to this gameObject on completion, so tweens on the group and the
	/// character are stopped along with the coroutines.
	/// </summary>
	void OnDestroy()
	{
		StopAllCoroutines();
		if (marchGroup != null)
			iTween.Stop(marchGroup);
		if (tCon != null)
			iTween.Stop(tCon.gameObject);
	}

	#region Usable Functions
	/// <summary>
	/// Drops any half-finished or queued step, then applies the step length and speed, falling back
	/// to the defaults when a value is zero or negative (stepLength 0 gives 2, speed -1 gives 2.5).
	/// The path array is copied into a new list. The three Start methods differ only in the input
	/// state they enter.
	/// </summary>
	public void StartLeadMarchGame (Transform[] path, float stepLength, float speed)
	{
		currentMarchersStep = null;
		nextMarchersStep = null;
		if(stepLength > 0)
			currentMarchStepLength = stepLength;
		else
			currentMarchStepLength = defaultMarchStepLength;

		if(speed > 0)
			currentMarchspeed = speed;
		else
			currentMarchspeed = defaultMarchspeed;

		currentPath = new List<Transform>(path);

		MarchInput.GoToState(MarchGameInput.MARCH_STATE.WAITING_LEAD);
	}

	public void StartMarchGame (Transform[] path, float stepLength, float speed)
	{
		currentMarchersStep = null;
		nextMarchersStep = null;
		if(stepLength > 0)
			currentMarchStepLength = stepLength;
		else
			currentMarchStepLength = defaultMarchStepLength;

		if(speed > 0)
			currentMarchspeed = speed;
		else
			currentMarchspeed = defaultMarchspeed;

		currentPath = new List<Transform>(path);

		MarchInput.GoToState(MarchGameInput.MARCH_STATE.WAITING_FOLLOW);
	}

	public void StartAutoMarch(Transform[] path, float stepLength, float speed)
	{
		currentMarchersStep = null;
		nextMarchersStep = null;
		if (stepLength > 0)
			currentMarchStepLength = stepLength;
		else
			currentMarchStepLength = defaultMarchStepLength;

		if (speed > 0)
			currentMarchspeed = speed;
		else
			currentMarchspeed = defaultMarchspeed;

		currentPath = new List<Transform>(path);
		MarchInput.GoToState(MarchGameInput.MARCH_STATE.MARCH_AUTO);
	}

	/// <summary>
	/// Switches the controller into non-lead march mode with the current path, plays the input's
	/// call audio, then walks the character to its place in line.
	/// </summary>
	public void MoveTInLine()
	{
		tCon.GoToMarchMode(false,currentPath.ToArray());

		SceneController.Instance.AudioPlayerInstance.Play2DAudio(MarchInput.momComeOnAudio);

		StartCoroutine(MoveToLine());
	}

	public void MoveTToLead()
	{
		tCon.GoToMarchMode(true, currentPath.ToArray());
		StartCoroutine(MoveToLead());
	}

	/// <summary>
	/// Tween completion callback once the character reaches TsPlace. Both animations go to manual
	/// mode first so that steps can drive them; a game still in WAITING_FOLLOW gets its intro
	/// state, and any other state goes straight to MARCH_FOLLOW.
	/// </summary>
	public void TReadyToMarch()
	{
		SetupStepAnimation();
		SetupTStepAnimation();

		if(MarchInput.CurrentState == MarchGameInput.MARCH_STATE.WAITING_FOLLOW)
		{
			MarchInput.GoToState(MarchGameInput.MARCH_STATE.MARCH_INTRO);
		}
		else
		{
			MarchInput.GoToState(MarchGameInput.MARCH_STATE.MARCH_FOLLOW);
		}
	}

	public void TReadyToLead()
	{
		SetupStepAnimation();
		SetupTStepAnimation();
		MarchInput.GoToState(MarchGameInput.MARCH_STATE.MARCH_LEAD);
	}

	/// <summary>
	/// Queues a step only when none is queued and a waypoint remains. The step starts where the
	/// current step ends, so strides chain without a gap. Its end is at most one step length toward
	/// the waypoint: with the group at (0,0,0), a waypoint at (5,0,0) and length 2, it ends at
	/// (2,0,0); a waypoint 1 unit away becomes the end itself. Queuing while a step plays doubles
	/// that step's speed so the new one starts sooner.
	/// </summary>
	public void TakeLeadStep()
	{
		if(nextMarchersStep == null && currentPath.Count > 0)
		{
			nextMarchersStep = new MarchingStep(this);
			nextMarchersStep.transToMove = marchGroup.transform;
			nextMarchersStep.startPos = (currentMarchersStep == null) ? marchGroup.transform.position : currentMarchersStep.endPos;
			nextMarchersStep.endPos = Vector3.MoveTowards(nextMarchersStep.startPos, currentPath[0].position, currentMarchStepLength);
			nextMarchersStep.speed = currentMarchspeed;

			if(currentMarchersStep != null)
				currentMarchersStep.QuickStep();
		}
	}

	/// <summary>
	/// Polls every 0.01 s until the controller has actually entered ControlState_TMarch, then
	/// tweens the character linearly to TsPlace at half the default speed and faces it like the
	/// marchers.
	/// </summary>
	private IEnumerator MoveToLine()
	{
		FadeInMusic();
		do
		{
			yield return new WaitForSeconds(0.01f);
		}while(!(tCon.CurrentControlsState is ControlState_TMarch));
		tCon.tAnimator.PlayWELVANIXAnimation(tMarchAnimation, 0.5f);
		iTween.MoveTo(tCon.gameObject, iTween.Hash("name", "march", 
			"position", TsPlace,
			"speed", defaultMarchspeed/2f,
			"easetype", "linear",
			"oncomplete", "TReadyToMarch",
			"oncompletetarget", gameObject));
		RotatePuppet(tCon.transform);
	}

	private IEnumerator MoveToLead()
	{
		FadeInMusic();
		do
		{
			yield return new WaitForSeconds(0.01f);
		}while(!(tCon.CurrentControlsState is ControlState_TMarch));
		tCon.tAnimator.PlayWELVANIXAnimation(tMarchAnimation, 0.5f);
		iTween.MoveTo(tCon.gameObject, iTween.Hash("name", "march", 
			"position", MomsPlace,
			"speed", defaultMarchspeed/2f,
			"easetype", "linear",
			"oncomplete", "TReadyToLead",
			"oncompletetarget", gameObject));
		RotatePuppet(tCon.transform);
	}

	public void StopMarch()
	{
		this.MarchInput.GoToState(MarchGameInput.MARCH_STATE.COMPLETED);
	}

	/// <summary>
	/// Exits march mode only if the controller is in it; completed selects the idle and smoking
	/// animations, otherwise the pause animation.
	/// </summary>
	public void StopMoving(bool completed)
	{
		if(tCon.CurrentControlsState is ControlState_TMarch)
		{
			tCon.ExitMarchMode();
			tCon.tAnimator.PlayWELVANIXAnimation(tIdleAnimation, 0.5f);
		}
		SceneController.Instance.camControl.EnableAutoCamControl();
		isTMoving = false;
		if(completed)
			DoIdleAnimation();
		else
			DoWaitingAnimation();
	}

	public void DoIdleAnimation()
	{
		foreach (var marcher in marchers)
		{
			marcher.PlayWELVANIXAnimation(LotteIdleAnimation, 0.5f);
		}
		foreach (var item in cigarets)
		{
			item.StartSmoking();
		}
	}

	public void DoWaitingAnimation()
	{
		foreach (var marcher in marchers)
		{
			marcher.PlayWELVANIXAnimation(LottePauseAnimation, 0.5f);
		}
	}

	/// <summary>
	/// Manual mode lets SetMarchersAnimationProgress set the march pose directly; cigarettes stop
	/// smoking while marching.
	/// </summary>
	public void SetupStepAnimation()
	{
		foreach (var item in cigarets)
		{
			item.StopSmoking();
		}
		foreach (var marcher in marchers)
		{
			marcher.SetManualAnimation(LotteMarchAnimation);
		}
	}

	public void SetupTStepAnimation()
	{
		tCon.tAnimator.SetManualAnimation(tMarchAnimation);
	}

	/// <summary>
	/// Progress is a 0..1 position in the march animation; each step uses one half of that range.
	/// </summary>
	public void SetMarchersAnimationProgress(float progress)
	{
		foreach (var marcher in marchers)
		{
			marcher.SetAnimationProgress(LotteMarchAnimation.name, progress);
		}
	}

	public void SetTAnimationProgress(float progress)
	{
		tCon.tAnimator.SetAnimationProgress(tMarchAnimation.name, progress);
	}

	/// <summary>
	/// Clearing the completion target first means a later GameComplete sends no PlayMaker event.
	/// </summary>
	public void EndMarch()
	{
		playMakerObjectOnComplete = null;
		playMakerEventOnComplete = string.Empty;
		MarchEndReached();
	}
	#endregion

	private void MarchEndReached()
	{
		Debug.LogWarning("MARCH ENDED");
		this.MarchInput.GoToState(MarchGameInput.MARCH_STATE.COMPLETED);
	}

	/// <summary>
	/// Rebuilds only the animator list; the cigarette list is left as it is.
	/// </summary>
	private void UpdateMarchers()
	{
		marchers.Clear();
		marchers = new List<TAnimator>(marchGroup.GetComponentsInChildren<TAnimator>());
	}

	/// <summary>
	/// Copies this object's rotation, zeroes the pitch so the puppet stays upright on slopes, then
	/// turns it 180° about Y.
	/// </summary>
	private void RotatePuppet(Transform puppetTransform)
	{
		puppetTransform.rotation = transform.rotation;
		var xRotation = puppetTransform.eulerAngles;
		xRotation.x = 0;
		puppetTransform.eulerAngles = xRotation;
		puppetTransform.Rotate(0f, 180f, 0f);
	}

#region Input News
	/// <summary>
	/// AUTO and FOLLOW share the follow logic; other states move nothing. The highlight parents
	/// follow 1.2 units above both places every frame, in every state.
	/// </summary>
	private void Update()
	{
		switch(MarchInput.CurrentState)
		{
		case MarchGameInput.MARCH_STATE.MARCH_AUTO:
			UpdateMarchFollow();
			GroundAllMarchers();
			break;
		case MarchGameInput.MARCH_STATE.MARCH_FOLLOW:
			UpdateMarchFollow();
			GroundAllMarchers();
			break;

		case MarchGameInput.MARCH_STATE.MARCH_LEAD:
			UpdateMarchLead();
			GroundAllMarchers();
			break;

		case MarchGameInput.MARCH_STATE.FAILING:
			UpdateMarchFailing();
			GroundAllMarchers();
			break;
		}

		FrontTriggerHighlight.transform.parent.position = new Vector3(MomsPlace.position.x, MomsPlace.position.y + 1.2f, MomsPlace.position.z);
		BackTriggerHighlight.transform.parent.position = new Vector3(TsPlace.position.x, TsPlace.position.y + 1.2f, TsPlace.position.z);
	}

	private void UpdateMarchAuto()
	{

	}

	/// <summary>
	/// Only one branch runs per frame: advance the current step, else promote the queued one, else
	/// create a new one. A finished step is therefore followed by one frame that builds a step and
	/// one that promotes it before movement resumes. In the creation branch the current step is
	/// always null, so the new step starts at the group's position.
	/// </summary>
	private void UpdateMarchFollow()
	{
		if(currentMarchersStep != null)
		{
			bool updateComplete = currentMarchersStep.Update();
			if(updateComplete)
			{
				currentMarchersStep = null;
			}
		}
		else if(nextMarchersStep != null)
		{
			currentMarchersStep = nextMarchersStep;
			nextMarchersStep = null;
		}
		else
		{
			nextMarchersStep = new MarchingStep(this);
			nextMarchersStep.transToMove = marchGroup.transform;
			nextMarchersStep.startPos = (currentMarchersStep == null) ? marchGroup.transform.position : currentMarchersStep.endPos;
			nextMarchersStep.endPos = Vector3.MoveTowards(nextMarchersStep.startPos, currentPath[0].position, currentMarchStepLength);
			nextMarchersStep.speed = currentMarchspeed;
		}

		if(isTMoving)
		{
			tCon.transform.position = TsPlace.position;
			RotatePuppet(tCon.transform);
		}

		// The animator's parent is the attached puppet; it is re-faced each frame because the
		// group turns during steps.
		foreach (TAnimator marcher in marchers)
		{
			RotatePuppet(marcher.transform.parent);
		}

		// Check if they reached the waypoint start and move them to the next waypoint.
		CheckAndRemoveWaypoints();

	}

	/// <summary>
	/// Walks StepsAfterFail (3) more strides, each starting at the group's position and at most one
	/// step length toward the waypoint, counting each finished stride. After that, if only the last
	/// waypoint remains within 5 units the march completes, otherwise it fails. failSteps is reset
	/// for the next failure. Waypoints are not removed here, so the strides stop at the current
	/// waypoint.
	/// </summary>
	private void UpdateMarchFailing()
	{
		if(currentMarchersStep != null)
		{
			bool updatecomplete = currentMarchersStep.Update();
			if(updatecomplete)
			{
				currentMarchersStep = null;
				failSteps++;
			}
		}
		else
		{
			if(failSteps < StepsAfterFail)
			{
				currentMarchersStep = new MarchingStep(this);
				currentMarchersStep.transToMove = marchGroup.transform;
				currentMarchersStep.startPos = marchGroup.transform.position;
				currentMarchersStep.endPos = Vector3.MoveTowards(currentMarchersStep.startPos, currentPath[0].position, currentMarchStepLength);
				currentMarchersStep.speed = currentMarchspeed;
			}else
			{
				if(currentPath.Count == 1 && Vector3.Distance(currentPath[0].position, marchGroup.transform.position) < 5.0f)
				{
					Debug.Log("Failed march close to end point. Completing March.");
					MarchInput.GoToState(MarchGameInput.MARCH_STATE.COMPLETED);
				}
				else
					MarchInput.GoToState(MarchGameInput.MARCH_STATE.FAILED);
				failSteps = 0;
			}
		}
	}

	/// <summary>
	/// No step is created here; steps come only from TakeLeadStep, so the group stands still until
	/// input calls it. A finished step also plays the march sound. The character is held 0.2 units
	/// above MomsPlace.
	/// </summary>
	private void UpdateMarchLead()
	{
		if(currentMarchersStep != null)
		{
			bool updateComplete = currentMarchersStep.Update();
			if(updateComplete)
			{
				currentMarchersStep = null;
				marchAudioSource.Play();
			}
		}
		else if(nextMarchersStep != null)
		{
			currentMarchersStep = nextMarchersStep;
			nextMarchersStep = null;
		}

		foreach (TAnimator marcher in marchers)
		{
			RotatePuppet(marcher.transform.parent);
		}

		tCon.transform.position = new Vector3(MomsPlace.transform.position.x, MomsPlace.transform.position.y+0.2f, MomsPlace.transform.position.z);
		// Check if they reached the waypoint start and move them to the next waypoint.
		CheckAndRemoveWaypoints();

		RotatePuppet(tCon.transform);
	}

	float MoveToAnimationSpeed(float moveSpeed)
	{
		return moveSpeed / 10f;
	}

	/// <summary>
	/// A waypoint counts as reached when it is closer than one step length (length 2, distance 1.5
	/// reached). The last waypoint is never removed, so currentPath[0] stays valid, and reaching it
	/// completes the march; the list must hold at least one waypoint.
	/// </summary>
	void CheckAndRemoveWaypoints()
	{
		if (Vector3.Distance(currentPath[0].position, marchGroup.transform.position) < currentMarchStepLength)
		{
			if(currentPath.Count > 1)
				currentPath.RemoveAt(0);
			else
				MarchInput.GoToState(MarchGameInput.MARCH_STATE.COMPLETED);
		}
	}
#endregion

	/// <summary>
	/// Lifts each waypoint to 0.1 above the ground hit, but only when the hit object is on the
	/// Terrain layer, not on the climbable layer that the ray also accepts.
	/// </summary>
	private void GroundAllPathPoints()
	{
		foreach (Transform item in currentPath)
		{
			if(RayCastTerrain(item.position))
			{
				if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Terrain"))
				{
					item.position = new Vector3(hit.point.x, hit.point.y + 0.1f, hit.point.z);
				}
			}
		}
	}

	/// <summary>
	/// Editor view of the grounding: a yellow ray down from each puppet and a blue marker at the
	/// ground hit.
	/// </summary>
	private void OnDrawGizmos()
	{
		foreach (TAnimator marcher in marchers)
		{
			Transform marcherPuppet = marcher.transform.parent;
			Gizmos.color = Color.yellow;
			Gizmos.DrawRay(marcherPuppet.position + Vector3.up * 2, -Vector3.up * 100);
			Gizmos.color = Color.blue;
			if(RayCastTerrain(marcherPuppet.position))
			{
				Gizmos.DrawCube(new Vector3(hit.point.x, hit.point.y + 0.1f, hit.point.z), new Vector3(0.1f, 0.02f, 0.1f));
			}
		}
	}

	/// <summary>
	/// Moves the puppet's grandparent (the slot) and TsPlace only vertically, keeping x and z, to
	/// 0.1 above the ground under them.
	/// </summary>
	private void GroundAllMarchers()
	{
		foreach (TAnimator marcher in marchers)
		{
			Transform marcherPuppet = marcher.transform.parent.parent;
			if(RayCastTerrain(marcherPuppet.position))
			{
				marcherPuppet.position = new Vector3(marcherPuppet.position.x, hit.point.y + 0.1f, marcherPuppet.position.z);
			}
		}
		if(RayCastTerrain(TsPlace.position))
		{
			TsPlace.position = new Vector3(TsPlace.position.x, hit.point.y + 0.1f, TsPlace.position.z);
		}
	}

	/// <summary>
	/// Casts from 1 unit above the point straight down for up to 20 units against the two layers.
	/// The hit is stored in the shared hit field, which callers read right after a true result.
	/// </summary>
	public bool RayCastTerrain(Vector3 fromPosition)
	{
		Debug.DrawRay(fromPosition + Vector3.up * 2, -Vector3.up, Color.red);
		return Physics.Raycast(fromPosition + Vector3.up*1, Vector3.down*10f, out hit, 20f, LayerMask.GetMask(new string[]{"Terrain", "Scene Static Obstacles Climbable"}));
	}

#region Core Functions
	/// <summary>
	/// The slot holds one puppet: an empty slot takes it, the same puppet is re-centred, and any
	/// other puppet is rejected with a warning. Each success refreshes the marcher and cigarette
	/// lists.
	/// </summary>
	public void AttachPuppetToTPlace(Transform puppetTransform)
	{
		if(TsPlace.childCount == 0)
		{
			puppetTransform.SetParent(TsPlace, false);
			puppetTransform.localPosition = Vector3.zero;
			RotatePuppet(puppetTransform);
			LoadMarchers();
		}
		else if(TsPlace.GetChild(0) == puppetTransform)
		{
			puppetTransform.localPosition = Vector3.zero;
			RotatePuppet(puppetTransform);
			LoadMarchers();
		}
		else
			Debug.LogWarning("Trying to add more marchers than there's room for");
	}

	public void AttachMomPuppet(Transform puppetTransform)
	{
		if(MomsPlace.childCount == 0)
		{
			puppetTransform.SetParent(MomsPlace, false);
			puppetTransform.localPosition = Vector3.zero;
			RotatePuppet(puppetTransform);
			LoadMarchers();
		}else
		{
			Debug.LogWarning("Trying to add more marchers than there's room for");
		}
	}

	public void DetachPuppet(Transform puppetTransform)
	{
		puppetTransform.SetParent(null);
		LoadMarchers();
	}
		

	/// <summary>
	/// Puts the puppet in the first empty slot in array order and warns when every slot is taken.
	/// </summary>
	public void AttachMarchingPuppet(Transform puppetTransform)
	{
		for (int i = 0; i < MarcherPlaces.Length; i++) 
		{
			if(MarcherPlaces[i].childCount == 0)
			{
				puppetTransform.SetParent(MarcherPlaces[i], false);
				puppetTransform.localPosition = Vector3.zero;
				RotatePuppet(puppetTransform);
				LoadMarchers();
				return;
			}
		}
		Debug.LogWarning("Trying to add more marchers than there's room for");
		return;
	}

	#endregion
	/// <summary>
	/// Replaces both lists with the animators and cigarettes under the group; by default
	/// GetComponentsInChildren returns only active components.
	/// </summary>
	private void LoadMarchers ()
	{
		marchers = new List<TAnimator>(marchGroup.GetComponentsInChildren<TAnimator>());
		cigarets = new List<LotteCigaret>(marchGroup.GetComponentsInChildren<LotteCigaret>());
	}

	#region Event Functions
	/// <summary>
	/// Stores the PlayMaker target and event that GameComplete sends.
	/// </summary>
	public void SetOnCompletePlaymaker(PlayMakerFSM pmObject, string pmEvent)
	{
		playMakerObjectOnComplete = pmObject;
		playMakerEventOnComplete = pmEvent;
	}

	/// <summary>
	/// The event is sent only when both an object and a non-empty event name are set.
	/// </summary>
	public void GameComplete()
	{
		FadeOutMusic();
		if(playMakerObjectOnComplete != null && !string.IsNullOrEmpty(playMakerEventOnComplete))
			playMakerObjectOnComplete.SendEvent(playMakerEventOnComplete);
	}
	#endregion
#region Music
	/// <summary>
	/// Restarts from silence and replaces any running fade; at 0.2 per second, reaching 0.6 takes
	/// about 3 s.
	/// </summary>
	private void FadeInMusic()
	{
		musicAudioSource.volume = 0f;
		if (!musicAudioSource.isPlaying)
			musicAudioSource.Play();
		if(fadeMusicRoutine != null)
		{
			StopCoroutine(fadeMusicRoutine);
			fadeMusicRoutine = null;
		}
		fadeMusicRoutine = StartCoroutine(FadeVolume(0.2f,0.6f, false));
	}

	/// <summary>
	/// Fades from the current volume to 0 at 0.2 per second and then stops the source.
	/// </summary>
	private void FadeOutMusic()
	{
		if(fadeMusicRoutine != null)
		{
			StopCoroutine(fadeMusicRoutine);
			fadeMusicRoutine = null;
		}

		fadeMusicRoutine = StartCoroutine(FadeVolume(0.2f,0f, true));

	}

	Coroutine fadeMusicRoutine;
	/// <summary>
	/// The direction is chosen once from the starting volume. Each change waits one frame first,
	/// the final assignment removes any overshoot, and the handle is cleared so the next fade does
	/// not stop a finished routine.
	/// </summary>
	private IEnumerator FadeVolume(float speed, float target, bool stopAtEnd)
	{
		if(musicAudioSource.volume < target)
			while (musicAudioSource.volume < target) 
			{
				yield return 0;
				musicAudioSource.volume += (speed * Time.deltaTime);
			}
		else
			while (musicAudioSource.volume > target) 
			{
				yield return 0;
				musicAudioSource.volume -= (speed * Time.deltaTime);
			}

		musicAudioSource.volume = target;
		if(stopAtEnd)
			musicAudioSource.Stop();
		fadeMusicRoutine = null;
	}
#endregion
	/// <summary>
	/// One stride of the group from startPos to endPos, advanced by calling Update once per frame
	/// until it returns true.
	/// </summary>
	public class MarchingStep
	{
		/// <summary>
		/// Static, so it is shared by every step; each constructor flips it, which makes
		/// consecutive steps alternate left and right.
		/// </summary>
		private static bool currentIsLeftStep = false;

		private MarchMove marchGame;

		public Transform transToMove;
		public Vector3 startPos;
		public Vector3 endPos;
		public float speed;
		public float currentLerpTime;
		public float completeLerpTime;

		/// <summary>
		/// Captured on the first Update rather than in the constructor, so it holds the rotation
		/// left by the previous step.
		/// </summary>
		Quaternion startRotation = Quaternion.identity;

		//Plays between 0 and 0.5.
		private bool thisIsLeftStep = false;
		private bool hasPlayedSound = false;

		public MarchingStep(MarchMove owner)
		{
			marchGame = owner;
			currentIsLeftStep = !currentIsLeftStep;
			thisIsLeftStep = currentIsLeftStep;
			owner.TEMPStepCount++;
		}

		/// <summary>
		/// Speed is distance per second along the stride, so doubling it halves the remaining time.
		/// </summary>
		public void QuickStep ()
		{
			speed *= 2;
		}

		/// <summary>
		/// Updates the position of the group, and returns true if it's completed.
		/// </summary>
		public bool Update()
		{
			if(startRotation == Quaternion.identity)
			{
				startRotation = transToMove.rotation;
			}
			// A zero-length step finishes at once, which also avoids a zero division and a zero
			// look direction below.
			if(startPos == endPos)
				return true;
			
			// Progress advances speed × deltaTime against the stride length, so a 2-unit stride at
			// speed 2.5 takes 0.8 s. The clamp makes the ratio reach exactly 1, which the return
			// value tests.
			completeLerpTime = Vector3.Distance(startPos, endPos);
			currentLerpTime += Time.deltaTime * speed;
			if (currentLerpTime > completeLerpTime)
				currentLerpTime = completeLerpTime;

			float lerpVar0to1 = currentLerpTime / completeLerpTime;
			// Position follows the eased curve, while rotation turns toward the stride direction
			// on the linear ratio.
			float interpolatedVar0To1 = Interpolators.SmootherStep(lerpVar0to1);
			
			Vector3 currentPos = Vector3.LerpUnclamped(startPos, endPos, interpolatedVar0To1);
			transToMove.position = currentPos;
			Quaternion lookRotation = Quaternion.LookRotation(endPos - startPos);
			transToMove.rotation = Quaternion.Lerp(startRotation, lookRotation, lerpVar0to1);

			//animations
			float animationVar0To1 = thisIsLeftStep ? interpolatedVar0To1 /2: interpolatedVar0To1/2+0.5f;
			marchGame.SetMarchersAnimationProgress(animationVar0To1);
			if(marchGame.isTMoving)
			{
				marchGame.SetTAnimationProgress(animationVar0To1);
			}
			// The footstep sound plays once, after 65% of the stride.
			if(!hasPlayedSound && lerpVar0to1 > 0.65f)
			{
				marchGame.marchAudioSource.Play();
				hasPlayedSound = true;
			}

			return (lerpVar0to1 == 1);
		}
	}
}
