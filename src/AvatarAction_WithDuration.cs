/*
 * Adds timing, audio and animation to a bubble action. The constructor reads settings from the
 * puppet state, builds a runtime sequence from unique animations, looks up a dialogue clip and
 * computes the minimum duration; nothing plays yet. PerformDurationAction, called by subclasses
 * when the bubble should start, plays the clip and animations and sets deadlines relative to
 * TimeElapsed. Subclasses then poll IsPastProgressTime and IsPastDieTime in Draw. DrawBubble
 * smooths the bubble position and restores the earlier facial expression once speech ends;
 * ProgressFromBubble and OnRemove stop the clip.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

public abstract class AvatarAction_WithDuration : AvatarAction
{
    /// <summary>
    /// Lower bound on the time from PerformDurationAction to the die time.
    /// </summary>
    private float minimumDuration;
    /// <summary>
    /// The deadlines are in TimeElapsed seconds and stay at MaxValue until PerformDurationAction,
    /// so the IsPast properties are false before then.
    /// </summary>
    private float continueTime = float.MaxValue;
    private float dieTime = float.MaxValue;
    private float stopFacialAnimTime = float.MaxValue;
    private float postAudioWait;
    private WELVANIXAnimationBaseObject bodyAnimations;
    private float bodyAnimationFadeLength;
    private SequentialFacialElement facialAnimations;
    protected AudioClip audioClip;
    protected float audioVolume;
    protected float speakDelay;
    /// <summary>
    /// Smoothed bubble anchor; zero means no anchor has been recorded yet.
    /// </summary>
    private Vector2 lastScreenPoint = Vector2.zero;
    /// <summary>
    /// Captured at construction and restored once the facial animation time has passed.
    /// </summary>
    private FacialExpression expressionBeforeAction;
    private bool preventBlinking;
    private bool preventLookAtTalker;
    private bool waitForAnimToFinish;
    protected bool preventSkipping;

    public AvatarAction_WithDuration(WELVANIX_Character_PuppetState_Set state, SpeechBubbleProducer pC)
        : base(state, pC)
    {
        var appMaster = AppMaster.Instance;
        expressionBeforeAction = pC.face.CurrentExpression;
        audioVolume = appMaster.settings.dialogueVolulme;
        audioPriority = state.priority;
        bodyAnimations = state.bodyAnimations;
        bodyAnimationFadeLength = state.bodyAnimationFadeLength;
        // Non-empty unique animations replace the state's body animations with a new sequence
        // built from a copy of that list.
        if (state.uniqueAnims.Length != 0)
        {
            var seq = ScriptableObject.CreateInstance<BodyAnimationSequence>();
            seq.animations = new List<BodyAnimationSequenceElement>(state.uniqueAnims);
            seq.loop = state.loopUniqueAnims;
            bodyAnimations = seq;
        }
        AudioClip clip = null;

        // The lookup depends on the text sheet, and DIALOGUE also needs the scene database. Each
        // branch retries with "DK" in place of the current language when the first lookup returns
        // null; other sheets, or no dialogueAudio, leave no clip.
        if (state.textSheet == AppSettings.TextReferenceType.DIALOGUE && appMaster.settings.dialogueAudio != null && SceneController.Instance.dialogueTextDataBase != null)
        {
            clip = appMaster.settings.dialogueAudio.GetClipFromScene(SceneController.Instance.dialogueTextDataBase, appMaster.Language, state.textID);
            if (clip == null)
            {
                clip = appMaster.settings.dialogueAudio.GetClipFromScene(SceneController.Instance.dialogueTextDataBase, "DK", state.textID);
            }
        }
        else if (state.textSheet == AppSettings.TextReferenceType.CROSS_LEVEL && appMaster.settings.dialogueAudio != null)
        {
            clip = appMaster.settings.dialogueAudio.GetClipFromCrossScenes(appMaster.Language, state.textID);
            if (clip == null)
            {
                clip = appMaster.settings.dialogueAudio.GetClipFromCrossScenes("DK", state.textID);
            }
        }
        else if (state.textSheet == AppSettings.TextReferenceType.MENU && appMaster.settings.dialogueAudio != null)
        {
            clip = appMaster.settings.dialogueAudio.GetClipFromMenu(appMaster.Language, state.textID);
            if (clip == null)
            {
                clip = appMaster.settings.dialogueAudio.GetClipFromMenu("DK", state.textID);
            }
        }

        // if this is still null, there won't be sound
        if (clip == null)
        {
        }
        else
        {
            audioClip = clip;
        }

        facialAnimations = state.facialSequence;

        postAudioWait = state.postAudioWaitTime;

        preventBlinking = state.preventBlinking;
        preventLookAtTalker = state.preventLookAtTalker;

        // minDurationLogic:
        if (state.adaptMinimumDurationToSoundLength && clip != null) // udpate minimum duration based on audioClip
        {
            minimumDuration = clip.length;
        }
        else // manual extra duration
        {
            if (state.extraBubbleDuration > 0)
            {
                minimumDuration = (clip != null ? clip.length : 0f) + state.extraBubbleDuration;
            }
            else
            {
                minimumDuration = state.minimumDuration;
            }
        }

        waitForAnimToFinish = state.waitForAnimToFinish;

        // delayByFixedAmount:
        speakDelay = state.preAudioWaitTime;

        preventSkipping = myPuppetState.preventSkipBubble;
    }

    protected bool IsPastProgressTime
    {
        get { return TimeElapsed > continueTime; }
    }

    protected bool IsPastDieTime
    {
        get { return TimeElapsed > dieTime; }
    }

    /// <summary>
    /// Example with a clip: TimeElapsed 1, speakDelay 0.5, clip 3, postAudioWait 1 and
    /// puppetTPostAudioWait 0.2 give a continue time of 5.7 and a facial stop of 4.5. A
    /// minimumDuration of 6 then gives a die time of max(5.7, 7) = 7.
    /// </summary>
    protected void PerformDurationAction()
    {
        var sC = SceneController.Instance;
        var appMaster = AppMaster.Instance;

        if (audioClip != null)
        {
            sC.AudioPlayerInstance.Play2DAudio(audioClip, audioVolume, audioPriority, true);
            this.continueTime = TimeElapsed + speakDelay + audioClip.length + postAudioWait + appMaster.settings.puppetTPostAudioWait;
            stopFacialAnimTime = TimeElapsed + speakDelay + audioClip.length;
            // Music stays damped under a request keyed on this action, which ProgressFromBubble
            // withdraws.
            appMaster.AudioControllerInstance.RegisterDialogueDampingRequest(VolumeDampMode.MUSIC, this, appMaster.settings.dialogueMusicDampening);
        }
        else
        {
            this.continueTime = TimeElapsed + speakDelay + postAudioWait;
            stopFacialAnimTime = continueTime;
        }

        if (waitForAnimToFinish && bodyAnimations != null)
        {
            // Keeps the state from progressing before the body animation's Duration has elapsed.
            continueTime = Mathf.Max(continueTime, TimeElapsed + bodyAnimations.Duration);
        }

        // Die time is never earlier than continue time.
        dieTime = Mathf.Max(continueTime, TimeElapsed + minimumDuration);

        if (bodyAnimations != null)
        {
            // Dispatches on the asset's runtime type; any other subtype only logs.
            var welvanixAnim = bodyAnimations as WELVANIXAnimation;
            var bodySeq = bodyAnimations as BodyAnimationSequence;
            var bodyGroup = bodyAnimations as BodyAnimationGroup;

            if (welvanixAnim != null)
            {
                mySpeechBubbleProducer.characterAnimator.PlayWELVANIXAnimation(welvanixAnim, bodyAnimationFadeLength, null, true, PlayMode.StopSameLayer);
            }
            else if (bodySeq != null)
            {
                mySpeechBubbleProducer.characterAnimator.PlayBodyAnimationSequence(bodySeq, bodySeq.loop, true, PlayMode.StopSameLayer);
            }
            else if (bodyGroup != null)
            {
                mySpeechBubbleProducer.characterAnimator.PlayBodyAnimationGroup(bodyGroup, true, PlayMode.StopSameLayer);
            }
            else
            {
                Debug.Log("Body animations was null!");
            }
        }

        if (facialAnimations != null)
        {
            // Tried in order: sequence, then group, then single expression.
            var expr = facialAnimations as FacialExpression;
            var seq = facialAnimations as FacialElementSequence;
            var group = facialAnimations as SequentialFacialElementGroup;


            if (seq != null)
            {
                mySpeechBubbleProducer.face.PlaySequence(seq, true, null, preventBlinking, preventLookAtTalker);
            }
            else if (group != null)
            {
                mySpeechBubbleProducer.face.PlayFacialExpressionGroup(group, preventBlinking, preventLookAtTalker);
            }
            else if (expr != null)
            {
                mySpeechBubbleProducer.face.SetExpressionExternally(expr, preventBlinking, preventLookAtTalker);
            }
        }

        // Reports to the puppet master that a bubble was shown in this state.
        SceneController.Instance.PuppetMasterInstance.RegisterBubbleShownInState(myPuppetState.State);
    }

    protected bool DrawBubble(GUIStyle style, string text, bool isButton, bool doGlow, Texture2D bubbleIcon)
    {
        // Every call after the stop time resets the face again; this happens only when a facial
        // animation was configured.
        if (TimeElapsed > stopFacialAnimTime && facialAnimations != null)
        {
            mySpeechBubbleProducer.face.SetExpressionExternally(expressionBeforeAction, preventBlinking, preventLookAtTalker);
        }

        Vector2 textBubbleSize = GetTextBubbleSize(style, text);
        Vector3 tmp = mySpeechBubbleProducer.GetBubbleScreenPos(textBubbleSize, mySpeechBubbleProducer.notificationXOffset);

        // The first call jumps to the anchor; later calls move 10·deltaTime of the way toward it,
        // about a sixth per frame at 60 fps.
        if (lastScreenPoint == Vector2.zero)
        {
            lastScreenPoint = tmp;
        }
        else
        {
            tmp = Vector2.Lerp(lastScreenPoint, tmp, Time.deltaTime * 10);
            lastScreenPoint = tmp;
        }

        var border = style.border;
        Vector2 iconSize = bubbleIcon != null
            ? new Vector2(bubbleIcon.width + border.left + border.right, bubbleIcon.height + border.top + border.bottom)
            : Vector2.zero;

        Rect drawRect = new Rect();
        drawRect.width = Mathf.Max(textBubbleSize.x, iconSize.x);
        drawRect.height = Mathf.Max(textBubbleSize.y, iconSize.y);
        drawRect.center = (Vector2)tmp - new Vector2(0f, drawRect.height * 0.5f);
        // The fitting area is inset 50 px and scaled by GUIScaleReciproc into GUI units,
        // recomputed each call.
        drawRect = RectTools.FitRectIntoRect(drawRect, new Rect(50, 50, Screen.width * AppMaster.Instance.GUIScaleReciproc.x - 100, Screen.height * AppMaster.Instance.GUIScaleReciproc.y - 100));

        return DrawBubbleWithRectAndTail(drawRect, style, text, isButton, doGlow, bubbleIcon);
    }

    /// <summary>
    /// The clip is stopped and the skip sound played only when deactivating. Every call marks a
    /// click this frame and withdraws the music damping before the base progression.
    /// </summary>
    protected override void ProgressFromBubble(bool stopAudioAndDeactivate)
    {
        if (stopAudioAndDeactivate)
        {
            var sC = SceneController.Instance;

            sC.AudioPlayerInstance.StopAudioWithSound(audioClip);

            var alignedSettings = AppMaster.Instance.settings;

            if (alignedSettings.speechBubbleSkipClip != null)
            {
                sC.AudioPlayerInstance.Play2DAudio(alignedSettings.speechBubbleSkipClip);
            }
        }

        AppMaster.Instance.SpeechBubbleClickedThisFrame = true;

        AppMaster.Instance.AudioControllerInstance.UnRegisterDampingRequest(this);

        base.ProgressFromBubble(stopAudioAndDeactivate);
    }

    public override void OnRemove()
    {
        // Stops this action's dialogue clip when the action is removed.
        SceneController.Instance.AudioPlayerInstance.StopAudioWithSound(audioClip);

        base.OnRemove();
    }
}
