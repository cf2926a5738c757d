/*
 * A timed bubble whose constructor resolves and trims its text, then starts the duration action at
 * once, so audio, animations and deadlines begin on creation. Each Draw progresses the puppet
 * state once the continue time passes and removes the bubble after the die time. Until then,
 * clicking it progresses and deactivates early, unless skipping is prevented.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

public class AvatarAction_AutoActivate : AvatarAction_WithDuration
{
    private string text;

    private bool arrowFollowsAnimation;

    public AvatarAction_AutoActivate(WELVANIX_Character_PuppetState_Set state, SpeechBubbleProducer pC, bool arrowFollowAnim)
        : base(state, pC)
    {
        arrowFollowsAnimation = arrowFollowAnim;

        var sC = SceneController.Instance;
        var alignedSettings = AppMaster.Instance.settings;

        text = alignedSettings.GetDialogueText(state.textSheet, state.textID, string.Empty);
        // A null result from the text lookup falls back to the state's inline text.
        if (text == null)
        {
            text = state.text;
        }
        text = text.Trim();

        PerformDurationAction();
    }

    protected override bool ArrowFollowsAnimation
    {
        get { return arrowFollowsAnimation; }
    }

    public override Rect Draw()
    {
        var appMaster = AppMaster.Instance;

        if (IsPastProgressTime)
        {
            ProgressFromBubble(false);
        }

        if (IsPastDieTime)
        {
            DeactivateAction();
        }
        else if (enabled && DrawBubble(appMaster.settings.speechBubbleStyleInactive.style, text, !preventSkipping, false, myPuppetState.image))
        {
            ProgressFromBubble(true);
        }
        return lastDrawRect;
    }
}
