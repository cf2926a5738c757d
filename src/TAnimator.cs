// A wrapper for the Unity Standard animation playback
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TAnimator : MonoBehaviour
{

    public Transform upperBodyBone;
    public Transform lowerBodyBone;
    public Transform shoulderRightBone;
    public Transform shoulderLeftBone;
    public Transform hipLeftBone;
    public Transform hipRightBone;
    public Transform headBone;

	/// <summary>
	/// first animation played on startup
	/// </summary>
    public WELVANIXAnimation startAnimation;


	/// <summary>
	/// Reference to the animation component
	/// </summary>
	public Animation myAnim;

	/// <summary>
	/// The audio  source.
	/// </summary>
    private AudioSource aSource;
    /// <summary>
    /// Filled in Awake from the bone fields; FULL_BODY maps to null and is never looked up, because
    /// EnsureWELVANIXAnimationIsAdded skips the mixing transform for that anchor.
    /// </summary>
    private Dictionary<AnimationAnchor, Transform> transformsForAnchors;

	/// <summary>
	/// Keeps track of the last played animation in random selection, needed to avoid infinte loop on very low time animations
	/// </summary>
    private int lastAnimIndex;

	/// <summary>
	/// Multplier applied on the sound volume of the animations.
	/// </summary>
	[Header("Sound Settings")]
	[Tooltip("Value that multiplies the animation sound volume")]
	public float volumeMulti = 1.0f;

	/// <summary>
	/// Max audio distance for the animations
	/// </summary>
	public float maxDistance = 20;

	private Dictionary<string, WELVANIXAnimation> welvanixAnimaitonsForNames = new Dictionary<string, WELVANIXAnimation>();
	private Dictionary<string, AnimationState> animationStatesForNames = new Dictionary<string, AnimationState>();
	/// <summary>
	/// Keyed by asset and used as the "already registered" check, so each WELVANIXAnimation adds
	/// its clip at most once.
	/// </summary>
	private Dictionary<WELVANIXAnimation, AnimationState> animationStatesForWELVANIXAnimations = new Dictionary<WELVANIXAnimation, AnimationState>();
	/// <summary>
	/// Records the bones added per animation name by StopAnimatingTransform, so
	/// ResumeAnimatingTransform only removes bones that were added here.
	/// </summary>
	private Dictionary<string, HashSet<Transform>> mixingTransforms = new Dictionary<string, HashSet<Transform>>();

	/// <summary>
	/// The anchor map must be built before any clip is registered, because
	/// EnsureWELVANIXAnimationIsAdded reads it, including for the start animation below.
	/// </summary>
	void Awake() {
		transformsForAnchors = new Dictionary<AnimationAnchor, Transform>() {
			{AnimationAnchor.FULL_BODY, null},
			{AnimationAnchor.HEAD, headBone},
			{AnimationAnchor.HIP_LEFT, hipLeftBone},
			{AnimationAnchor.HIP_RIGHT,  hipRightBone},
			{AnimationAnchor.UPPER_BODY,  upperBodyBone},
			{AnimationAnchor.LOWER_BODY, lowerBodyBone},
			{AnimationAnchor.SHOULDER_LEFT, shoulderLeftBone},
			{AnimationAnchor.SHOULDER_RIGHT, shoulderRightBone}
		};

		myAnim = GetComponent<Animation> ();


		if (aSource == null) {
            // Rolloff curve, doppler level and spread come from the shared app settings, while
            // maxDistance is copied from this component once here, so later edits to the field do
            // not reach the audio source.
            AppSettings appSettings = AppMaster.Instance.settings;

			aSource = gameObject.AddComponent<AudioSource> ();
			aSource.playOnAwake = false;
			aSource.loop = false;
			aSource.volume = 1;
			aSource.spatialBlend = 1; // 3D sound sounds like crap, but no 3D is sucking
            aSource.rolloffMode = AudioRolloffMode.Custom;
            aSource.SetCustomCurve(AudioSourceCurveType.CustomRolloff, appSettings.customFallOffCurve);
			aSource.maxDistance = maxDistance;
            aSource.dopplerLevel = appSettings.dopplerLevel;
            aSource.spread = appSettings.soundSpread;
		}

		// States are copied to a list first, so RemoveClip does not change the Animation
		// collection while it is being enumerated.
		List<AnimationState> existingStates = new List<AnimationState> ();
		foreach(AnimationState existingState in myAnim)
		{
			existingStates.Add(existingState);
		}

		foreach(AnimationState existingState in existingStates)
		{
			// All clips set in the inspector are dropped, so only clips added through
			// EnsureWELVANIXAnimationIsAdded exist and each has its layer and mixing transform set.
			myAnim.RemoveClip (existingState.name);
		}


		// The start animation plays with no fade and no queued follow-up, and it is the first clip
		// registered after the inspector clips are removed.
		if (startAnimation != null) {
			PlayWELVANIXAnimation (startAnimation, 0, null);
		}

		// When mobs transform are touched for some reason, the animations freezes, this fixes it
		foreach (AnimationState animState in myAnim) {
			myAnim.clip = animState.clip;
			break;
		}

	}


	void Update()
	{
	}

	/// <summary>
	/// Starts the clip and freezes it at speed 0, so its pose can then be driven through
	/// SetAnimationTime or SetAnimationProgress.
	/// </summary>
	public void SetManualAnimation(WELVANIXAnimation cTSA) {
		EnsureWELVANIXAnimationIsAdded(cTSA);

		myAnim.Play(cTSA.name);
		myAnim[cTSA.name].speed = 0.0f;
    }


	/// <summary>
	/// Plays a WELVANIXAnimation
	/// </summary>
    public void PlayWELVANIXAnimation(WELVANIXAnimation cTSA, float fadeLength = 0f, WELVANIXAnimation nextAnim = null, bool playsound = true, PlayMode playMode = PlayMode.StopSameLayer)
    {
        // The public overload always passes stopCoroutines as true, so a direct call cancels any
        // running sequence, group or looping sound coroutine.
        PlayWELVANIXAnimation(cTSA, fadeLength, nextAnim, playsound,true, playMode);
    }



    /// <summary>
    /// Plays a WELVANIXAnimation
    /// </summary>
    private void PlayWELVANIXAnimation(WELVANIXAnimation cTSA, float fadeLength, WELVANIXAnimation nextAnim, bool playSound, bool stopCoroutines = true,  PlayMode playMode = PlayMode.StopSameLayer)
    {
        // A disabled component returns before registering the clip, so nothing changes.
        if (!enabled)
        {
            return;
        }

		EnsureWELVANIXAnimationIsAdded (cTSA);

        // The sequence and group coroutines pass false here, so they do not stop themselves each
        // time they play an element.
        if (stopCoroutines)
        {
            StopAllCoroutines();
        }

		// When sound is off or the object is inactive, the previous clip's sound is stopped, so it
		// does not keep playing over the new animation.
		if (playSound && this.isActiveAndEnabled) {
            
			StartCoroutine (PlayAnimationSound (cTSA));
		} else {
		

            StopAnimationSound();
		}

        // Resets the speed to 1, which undoes the freeze set by SetManualAnimation.
        myAnim[cTSA.name].speed = 1.0f;
		myAnim.CrossFade (cTSA.name, fadeLength, playMode);
        if (nextAnim != null)
        {
			// The follow-up clip starts only after the other animations have completed, with a 0.1
			// second fade.
			myAnim.CrossFadeQueued (nextAnim.name,0.1f, QueueMode.CompleteOthers);
            
        }
    }

	/// <summary>
	/// For a looping clip, the sound restarts every anim.length seconds until the coroutines are
	/// stopped; any other wrap mode plays the sound once.
	/// </summary>
	private IEnumerator PlayAnimationSound(WELVANIXAnimation cTSA) {



			if (cTSA.anim.wrapMode == WrapMode.Loop) {


				while (true) {
					
					PlaySound (cTSA);
					yield return new WaitForSeconds (cTSA.anim.length);
				}
			} else {
				PlaySound (cTSA);
			}
	}

	/// <summary>
	/// The volume is the asset's volume times volumeMulti, for example 0.5 × 2 = 1; when GetClip
	/// returns null, the source is stopped instead.
	/// </summary>
	private void PlaySound(WELVANIXAnimation cTSA) {
		AudioClip clip = cTSA.GetClip ();

		if (clip != null) {
			aSource.clip = clip;
			aSource.volume = cTSA.GetVolume () * volumeMulti;
			aSource.Play ();
		} else {
			aSource.Stop ();
		}
	}

    private void StopAnimationSound()
    {
        aSource.Stop();

    }

    public void SetAnimationSpeed(WELVANIXAnimation cTSA, float speed, bool rewind)
    {

		EnsureWELVANIXAnimationIsAdded(cTSA);
        if (rewind)
        {
			myAnim.Rewind (cTSA.name);
        }
		myAnim[cTSA.name].normalizedSpeed = speed;
    }

    public void RewindAnimation(string name)
    {
        myAnim.Rewind(name);
    }

    /// <summary>
    /// The time is in seconds; the name must be one registered by EnsureWELVANIXAnimationIsAdded,
    /// which is the asset's name.
    /// </summary>
    public void SetAnimationTime(string name, float time)
    {
        myAnim[name].time = time;
    }

    /// <summary>
    /// Progress is normalized, so 0.5 on a 2 second clip is the same as SetAnimationTime with 1.
    /// </summary>
    public void SetAnimationProgress(string name, float progress)
    {
        myAnim[name].normalizedTime = progress;
    }

    /// <summary>
    /// Allows tracking pausing etc.
    /// </summary>
    public void PauseAnimation(bool paused)
    {
        // Only the Animation component is toggled; the audio source and running coroutines keep
        // going.
        myAnim.enabled = !paused;
    }

	/// <summary>
	/// Adds the bone as a mixing transform and records it; an unknown animation name leaves both
	/// unchanged.
	/// </summary>
	public void StopAnimatingTransform(string animationName, Transform bone) {
		AnimationState animState = myAnim[animationName];
        
		if (animState != null) {
            
			animState.AddMixingTransform (bone);
			if (mixingTransforms.ContainsKey (animationName)) {
				HashSet<Transform> set = mixingTransforms [animationName];
				set.Add (bone);
			} else {
				HashSet<Transform> set = new HashSet<Transform> () { bone };
				mixingTransforms.Add (animationName, set);
			}
		}
	}

	/// <summary>
	/// Removes only bones recorded by StopAnimatingTransform, and drops the name's entry once its
	/// set is empty.
	/// </summary>
	public void ResumeAnimatingTransform(string animationName, Transform bone) {
		AnimationState animState = myAnim[animationName];
		if (animState != null && mixingTransforms.ContainsKey(animationName)) {
			HashSet<Transform> set = mixingTransforms [animationName];
			if (set.Contains(bone)) {
				animState.RemoveMixingTransform(bone);
				set.Remove (bone);
				if (set.Count == 0) {
					mixingTransforms.Remove (animationName);
				}
			}

		}
	}


    /// <summary>
    /// Manages timing and actual invoating of the WELVANIX-Animations
    /// </summary>
    public void PlayBodyAnimationSequence(BodyAnimationSequence bAS, bool loop, bool playSound = true, PlayMode playMode = PlayMode.StopSameLayer)
    {
        
        // Stops any earlier sequence, group or sound coroutine before the new sequence starts.
        StopAllCoroutines();
        StartCoroutine(PlaySequenceCoroutine(bAS, loop,playSound, playMode));
    }

    private IEnumerator PlaySequenceCoroutine(BodyAnimationSequence bAS, bool loop, bool playsound,  PlayMode playMode)
    {
        yield return new WaitForSeconds(bAS.sequenceDelay);
        bool doLoop = true;
        while (doLoop)
        {
            // The loop flag is read at the start of each pass, so with loop false the elements
            // play exactly once.
            doLoop = loop;
            foreach (BodyAnimationSequenceElement elem in bAS.animations)
            {
                PlayWELVANIXAnimation(elem.welvanixAnim, elem.elementFade, null, playsound,false, playMode);
                // An elementDelay of -1 means wait the clip's full length, for example 1.5 seconds
                // for a 1.5 second clip; any other value is used as seconds.
                float actualWaitTime = elem.elementDelay == -1 ? elem.welvanixAnim.anim.length : elem.elementDelay;
                yield return new WaitForSeconds(actualWaitTime);
            }
        }
    }

	/// <summary>
	/// Plays a reanimated grouop of WELVANIXAnimations
	/// </summary>
	public void PlayBodyAnimationGroup(BodyAnimationGroup bAS, bool playSound = true, PlayMode playMode = PlayMode.StopSameLayer){

		StopAllCoroutines ();
		StartCoroutine (PlayGroupCoroutine(bAS, playSound, playMode));
	}

	/// <summary>
	/// Handles manamgemnt of animationgroups and playing the WELVANIXAnimations
	/// </summary>
	private IEnumerator PlayGroupCoroutine(BodyAnimationGroup bAG, bool playSound,  PlayMode playMode){

		// Starting at -1 makes the first sequential step (Count - 1 + 1) % Count = 0; with 3
		// animations the order is 0, 1, 2, 0.
		int currentAnimIndex = -1;


		while (true) {
			// Random order applies only with more than one animation; a single entry always takes
			// the sequential branch.
			if (bAG.randomOrder && bAG.groupAnimations.Count > 1) {
				
				int newRandomIndex = bAG.GetWightedRandomIndex ();
			
				// A dontLoop entry drawn twice in a row is moved to a neighbour: index 0 becomes
				// 1, and index 2 becomes 1.
				if (lastAnimIndex == newRandomIndex && bAG.groupAnimations[newRandomIndex].dontLoop) {
					newRandomIndex = newRandomIndex > 0 ? newRandomIndex - 1 : newRandomIndex + 1;
				}

				currentAnimIndex = newRandomIndex;




				lastAnimIndex = currentAnimIndex;

			} else {
				currentAnimIndex = (bAG.groupAnimations.Count + currentAnimIndex + 1) % bAG.groupAnimations.Count;
			}


			PlayWELVANIXAnimation (bAG.groupAnimations [currentAnimIndex].animation, bAG.fadeTime, null, playSound,false, playMode);

			// A dontLoop entry waits for its full clip; other entries stay a random time between
			// minTimeInPhase and maxTimeInPhase.
			if (bAG.groupAnimations [currentAnimIndex].dontLoop) {

				yield return new WaitForSeconds(bAG.groupAnimations[currentAnimIndex].animation.anim.length); 
			} else {
				yield return new WaitForSeconds (UnityEngine.Random.Range(bAG.minTimeInPhase, bAG.maxTimeInPhase));
			}
		}

	}


	/// <summary>
	/// Registers a clip once per WELVANIXAnimation; later calls do nothing, so changing anim or
	/// animAnchor on an already added asset has no effect here.
	/// </summary>
	private void EnsureWELVANIXAnimationIsAdded(WELVANIXAnimation cTSA) {
		if (!animationStatesForWELVANIXAnimations.ContainsKey(cTSA)) {
			myAnim.AddClip(cTSA.anim, cTSA.name);
			welvanixAnimaitonsForNames[cTSA.name] = cTSA;

			AnimationState state = myAnim[cTSA.name];
			animationStatesForNames[state.name]  = state;
			animationStatesForWELVANIXAnimations[cTSA] = state;

			// The anchor's enum value becomes the layer; every anchor except FULL_BODY also gets
			// its bone added as a mixing transform, with its children included.
			state.layer = (int)cTSA.animAnchor;
			if (cTSA.animAnchor != AnimationAnchor.FULL_BODY) {
				state.AddMixingTransform(transformsForAnchors[cTSA.animAnchor], true);
			}
		}
	}

}
