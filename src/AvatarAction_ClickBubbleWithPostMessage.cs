/*
 * A two-phase clickable bubble. It first shows the pre-click text with the active style, glow and
 * pre-click image. A click switches it to the post-click text, the inactive style and the state's
 * image, and starts the duration action. No deadline is set before that click, so the bubble waits
 * indefinitely. Afterwards Draw progresses the state at the continue time and removes the bubble
 * at the die time, and a further click progresses early unless skipping is prevented.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

public class AvatarAction_ClickBubbleWithPostMessage : AvatarAction_WithDuration
{
    private string currentText;
    private string afterText;
    private bool bubbleIsInPrePhase;
    private bool arrowFollowsAnimationPreClick, arrowFollowsAnimationPostClick;

    public AvatarAction_ClickBubbleWithPostMessage(WELVANIX_Character_PuppetState_Set pS, SpeechBubbleProducer pC, bool useArrowFollowsAnimPreClick, bool useArrowFollowsAnimPostClick)
        : base(pS, pC)
    {
        var sC = SceneController.Instance;
        var appMaster = AppMaster.Instance;

        bubbleIsInPrePhase = true;

        // Without a database, or when a lookup returns null, the inline pre- and post-click texts
        // are used.
        if (sC.dialogueTextDataBase != null)
        {
            currentText = sC.dialogueTextDataBase.GetData(pS.preClickTextID, AppMaster.Instance.Language);
            afterText = sC.dialogueTextDataBase.GetData(pS.textID, AppMaster.Instance.Language);
        }

        if (currentText == null)
        {
            currentText = pS.preClickText;
        }
        if (afterText == null)
        {
            afterText = pS.text;
        }

        currentText = currentText.Trim();
        afterText = afterText.Trim();

        arrowFollowsAnimationPreClick = useArrowFollowsAnimPreClick;
        arrowFollowsAnimationPostClick = useArrowFollowsAnimPostClick;

        // The pop-up sound plays when the action is constructed, if one is configured.
        if (appMaster.settings.clickableSpeechBubblePopUpClip != null)
        {
            sC.AudioPlayerInstance.Play2DAudio(appMaster.settings.clickableSpeechBubblePopUpClip);
        }
    }

    protected override bool ArrowFollowsAnimation
    {
        // The tail behaviour is chosen separately for each phase.
        get { return bubbleIsInPrePhase ? arrowFollowsAnimationPreClick : arrowFollowsAnimationPostClick; }
    }

    private bool IsShowingSomething
    {
        get
        {
            return !SceneController.Instance.SceneInteractionBlocked && bubbleIsInPrePhase;
        }
    }

    public override Rect Draw()
    {
        if (IsPastProgressTime)
        {
            ProgressFromBubble(false);
        }

        if (IsPastDieTime)
        {
            DeactivateAction();
        }
        else if (enabled)
        {
            var appMaster = AppMaster.Instance;

            GUIStyle style = bubbleIsInPrePhase ? appMaster.settings.speechBubbleStyleActive.style : appMaster.settings.speechBubbleStyleInactive.style;
            Texture2D bubbleIcon = bubbleIsInPrePhase ? myPuppetState.preClickImage : myPuppetState.image;

            // A button in both phases; it glows only before the first click.
            if (DrawBubble(style, currentText, true, bubbleIsInPrePhase, bubbleIcon))
            {
                if (bubbleIsInPrePhase)
                {
                    Activate();
                }
                else
                {
                    if (!preventSkipping)
                    {
                        ProgressFromBubble(true);
                    }
                }
            }
        }
        return lastDrawRect;
    }

    /// <summary>
    /// Timers start from the click, because PerformDurationAction runs only here.
    /// </summary>
    private void Activate()
    {
        AppSettings alignedSettings = AppMaster.Instance.settings;
        if (alignedSettings.clickableSpeechBubbleClickClip != null)
        {
            SceneController.Instance.AudioPlayerInstance.Play2DAudio(alignedSettings.clickableSpeechBubbleClickClip);
        }

        bubbleIsInPrePhase = false;
        currentText = afterText;
        PerformDurationAction();
    }
}
