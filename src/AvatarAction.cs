/*
 * Base class for a speech-bubble action tied to a puppet state and drawn with Unity's
 * immediate-mode GUI. Subclasses implement Draw and call DrawBubbleWithRectAndTail, which draws
 * the bubble as a button or label, then adds a tail texture aimed at the screen point the producer
 * reports. The constructor may register the face as an eyes look-at target and may ask a
 * PuppetController producer to recalculate its arrow offset. ForwardUpdate advances the elapsed
 * time that subclasses compare against their deadlines. ProgressFromBubble can deactivate the
 * action through the producer, then tells the puppet state the bubble may progress.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using System.Collections.Generic;
using UnityEngine;

public abstract class AvatarAction
{
    /// <summary>
    /// When false, AvatarAction_AutoActivate and AvatarAction_ClickBubbleWithPostMessage skip
    /// drawing and clicking, but their deadline checks still run.
    /// </summary>
    public bool enabled = true;

    /// <summary>
    /// Floors in GUI pixels for GetTextBubbleSize, and the starting size of the branch row total.
    /// </summary>
    protected const int minWidth = 350;
    protected const int minHeight = 150;

    /// <summary>
    /// Insets the screen by 50 px on each side; as a field initializer it is computed once at
    /// construction, so later resolution changes are not reflected.
    /// </summary>
    protected Rect bubblesAllowedScreenArea = new Rect(50, 50, (float)(Screen.width - 100), (float)(Screen.height - 100));
    protected WELVANIX_Character_PuppetState_Set myPuppetState;
    protected SpeechBubbleProducer mySpeechBubbleProducer;
    /// <summary>
    /// Integer-snapped rect of the most recent bubble passed to DrawBubbleWithRectAndTail, which
    /// subclasses return from Draw; it is set even when ShouldDraw hides the bubble.
    /// </summary>
    protected Rect lastDrawRect;
    /// <summary>
    /// ShouldDraw hides the bubble when the audio player says this priority should not play; only
    /// AvatarAction_WithDuration assigns it, from the state.
    /// </summary>
    protected AudioPriority audioPriority;

    /// <summary>
    /// Passed to GetTailTargetScreenPos to choose how the tail's target point is computed.
    /// </summary>
    protected abstract bool ArrowFollowsAnimation
    {
        get;
    }

    private Vector3 _debugPos = Vector3.zero;
    private Transform puppetTransformRoot;
    private Transform arrowTargetTransform;

    /// <summary>
    /// Lazily built on the first GetTailTexture call; each maps the left, right and straight base
    /// arrows to their active, thought or blank variant.
    /// </summary>
    private Dictionary<Texture2D, Texture2D> activeArrowTexturesForArrowTextures, thinkingTexturesForArrowTextures, noneTexturesForArrowTextures;

    /// <summary>
    /// Seconds accumulated from Time.deltaTime in ForwardUpdate, so it advances only while
    /// ForwardUpdate is called.
    /// </summary>
    private float timeElapsed = 0;

    public AvatarAction(WELVANIX_Character_PuppetState_Set state, SpeechBubbleProducer sBP)
    {
        myPuppetState = state;
        mySpeechBubbleProducer = sBP;

        var face = sBP.face;
        // Skipped when the producer has no face or the state sets dontAttractEyes.
        if (face != null && !myPuppetState.dontAttractEyes)
        {
            SceneController.Instance.PuppetMasterInstance.RegisterEyesLookatTarget(face.MyLookAtTrans, state.Fsm, false);
        }
        if (!myPuppetState.adaptBubbleTailToAnimation || !myPuppetState.adaptBubbleTailToAnimationPreClick)
        {
            var pC = MyPuppetController as PuppetController;
            // Producers that are not PuppetController skip the recalculation.
            if (pC != null)
            {
                pC.RecalcArrowTargetOffsetInPuppetRootSpace();
            }
        }
    }

    public SpeechBubbleProducer MyPuppetController
    {
        get { return mySpeechBubbleProducer; }
    }

    public float TimeElapsed
    {
        get { return timeElapsed; }
    }

    public abstract Rect Draw();

    public virtual void ForwardUpdate()
    {
        if (_debugPos != Vector3.zero)
        {
            var point = new CustomDebugPoint(Color.red, _debugPos, 0.5f, "speech bubble target");
            point.Draw();
        }

        // Deadlines in the subclasses are compared against this running total.
        timeElapsed += Time.deltaTime;
    }

    /// <summary>
    /// Estimates a roughly square bubble: about (fontSize·1.6)² square pixels per character, then
    /// the square root gives the width. Example: fontSize 20 and 50 characters give 1024·50 =
    /// 51200, whose root 226 is raised to 350. The height is then GUIStyle.CalcHeight at that
    /// width, floored at 150.
    /// </summary>
    protected Vector2 GetTextBubbleSize(GUIStyle usedStyle, string text)
    {
        int approxArea = (int)Mathf.Pow(usedStyle.fontSize * 1.6f, 2f) * text.Length;
        int approxBubbleWidth = Mathf.Max((int)Mathf.Pow(approxArea, 0.5f), minWidth);
        int approxBubbleHeight = Mathf.Max((int)usedStyle.CalcHeight(new GUIContent(text), approxBubbleWidth), minHeight);

        return new Vector2(approxBubbleWidth, approxBubbleHeight);
    }

    /// <summary>
    /// Deactivation, when requested, happens before the state is told to progress.
    /// </summary>
    protected virtual void ProgressFromBubble(bool deactivate)
    {
        if (deactivate)
        {
            DeactivateAction();
        }
        myPuppetState.RegisterBubbleReadyToProgress();
    }

    protected virtual void DeactivateAction()
    {
        MyPuppetController.Deactivate(this);
    }

    public virtual void OnRemove()
    {
    }

    protected bool DrawBubbleWithRectAndTail(Rect drawRect, GUIStyle style, string text, bool isButton, bool glow, Texture2D bubbleIcon)
    {
        // The rect is snapped and recorded before the ShouldDraw check, so Draw still reports a
        // position while the bubble is hidden.
        drawRect = RectTools.GetIntRect(drawRect);

        lastDrawRect = drawRect;

        bool retVal = false;

        var appMaster = AppMaster.Instance;
        var settings = appMaster.settings;

        Color origColor = Color.white;

        if (!ShouldDraw())
        {
            return false;
        }

        // The lerp factor (1+sin)·a·0.5 swings between 0 and the glow colour's original alpha,
        // speechBubbleGlowRate times per second; that alpha becomes the pulse strength, and the
        // colour itself is drawn opaque.
        if (glow)
        {
            Color glowColor = settings.SpeecBubbleGlowColor;
            float origGlowAlpha = glowColor.a;
            glowColor.a = 1f;

            GUI.color = Color.Lerp(GUI.color, glowColor, (1f + Mathf.Sin(Time.time * Mathf.PI * 2f * settings.speechBubbleGlowRate)) * origGlowAlpha * 0.5f);
        }

        if (isButton)
        {
            if (GUI.Button(drawRect, text, style))
            {
                retVal = true;
            }
        }
        else
        {
            GUI.Label(drawRect, text, style);
        }

        var icon = bubbleIcon;
        // An empty bubble with no icon blinks the press symbol during the first half of every
        // second.
        if (icon == null && text == string.Empty && (Time.time % 1f < 0.5f))
        {
            icon = settings.pressSymbol;
        }

        if (icon != null)
        {
            // The icon is drawn at its natural size, centred in the bubble.
            GUI.Label(new Rect(0, 0, icon.width, icon.height) { center = drawRect.center }, icon, settings.buubleIconStyle.style);
        }

        Vector2 tailTargetScreenPos = MyPuppetController.GetTailTargetScreenPos(ArrowFollowsAnimation);
        Vector2 screenDiffToTarget = tailTargetScreenPos - drawRect.center;

        // Direction from the bubble's bottom centre to the target, used only to choose a left,
        // right or straight tail texture.
        Vector2 screenBubblePointPos = screenDiffToTarget - new Vector2(0f, drawRect.height * 0.5f);
        screenBubblePointPos.Normalize();

        Vector3 dirToTargetFromCenter = screenDiffToTarget.normalized;
        Vector3 offsetDir = dirToTargetFromCenter;

        // Halving x before renormalizing steepens the direction, which shrinks the tail's sideways
        // shift along the bottom edge.
        offsetDir.x *= 0.5f;
        offsetDir.Normalize();

        float offsetAngle = Mathf.Acos(offsetDir.x) * Mathf.Rad2Deg - 90f;
        if (offsetDir.y < 0)
        {
            offsetAngle *= -1f;
        }

        // Where the ray from the bubble centre along offsetDir meets the bottom edge: x =
        // dx·(h/2)/dy. Example: offsetDir (0.6, 0.8) and height 150 give 90/1.6 = 56.25 px right
        // of centre.
        Vector2 screenBubbleArrowPos = new Vector2(offsetDir.x * drawRect.height / (2 * offsetDir.y), drawRect.height * 0.5f);

        var texture = GetTailTexture(isButton, screenBubblePointPos, myPuppetState.bubbleTailType);

        // The tail stays inside the bubble's border by one texture width on each side. On a bubble
        // too narrow for that, the limits cross and the tail is centred instead.
        float bubbleLimitLeft = -drawRect.width * 0.5f + style.border.left + texture.width;
        float bubbleLimitRight = drawRect.width * 0.5f - style.border.right - texture.width;

        screenBubbleArrowPos.x = Mathf.Clamp(screenBubbleArrowPos.x, bubbleLimitLeft, bubbleLimitRight);

        if (bubbleLimitLeft > bubbleLimitRight)
        {
            screenBubbleArrowPos.x = 0f;
        }

        screenBubbleArrowPos.x += drawRect.center.x;
        // The tail starts at the bottom edge, raised by bubbleArrowOffset so it overlaps the
        // bubble.
        screenBubbleArrowPos.y = drawRect.yMax;

        screenBubbleArrowPos.y -= settings.bubbleArrowOffset;

        Vector2 arrowDir = tailTargetScreenPos - screenBubbleArrowPos;

        // GUI y grows downward, so the tail is drawn only when the target lies below its start.
        if (arrowDir.y > 0)
        {
            arrowDir *= settings.bubbleArrowLengthFactor;

            // Fraction of the texture height to show, clamped to 0..1; values under 0.3 become
            // sqrt(0.3·factor). Example: 0.1 gives 0.1·√3 ≈ 0.173.
            float factor = Mathf.Abs(arrowDir.y / texture.height);

            factor = Mathf.Clamp01(factor);

            float minSize = 0.3f;
            if (factor < minSize)
            {
                float reciproc = minSize / factor;
                float reciprocByTwo = Mathf.Pow(reciproc, 0.5f);
                factor *= reciprocByTwo;
            }

            // The rect height is texture.height·factor and the texture coordinates cover the same
            // fraction, so the texture is cropped rather than squashed.
            Rect texCoords = new Rect(0f, 0f, 1f, factor);

            Rect arrowRect = new Rect(screenBubbleArrowPos.x + texture.width * factor * -0.5f, screenBubbleArrowPos.y, texture.width, texture.height * factor);
            arrowRect = RectTools.GetIntRect(arrowRect);

            GUI.DrawTextureWithTexCoords(arrowRect, texture, texCoords);
        }

        // Restores white rather than the GUI colour in effect before the call.
        GUI.color = origColor;

        return retVal;
    }

    /// <summary>
    /// Picks the base arrow by comparing the direction's x with ±bubbleArrowAngleThreshold. Then
    /// THOUGHT maps to the thought variant and NONE to the blank one; any other type maps to the
    /// active variant when isActive and keeps the base arrow otherwise. If two base arrow settings
    /// reference the same texture, the collection initializers throw ArgumentException.
    /// </summary>
    private Texture2D GetTailTexture(bool isActive, Vector3 dirFromBottomToPuppet, BubbleTailType tailType)
    {
        if (activeArrowTexturesForArrowTextures == null || thinkingTexturesForArrowTextures == null)
        {
            var appMaster = AppMaster.Instance;
            var settings = appMaster.settings;

            activeArrowTexturesForArrowTextures = new Dictionary<Texture2D, Texture2D>() { { settings.arrowLeft, settings.arrowActiveLeft }, { settings.arrowRight, settings.arrowActiveRight }, { settings.arrowStraight, settings.arrowActiveStraight } };
            thinkingTexturesForArrowTextures = new Dictionary<Texture2D, Texture2D>() { { settings.arrowLeft, settings.thinkBubbleLeft }, { settings.arrowRight, settings.thinkBubbleRight }, { settings.arrowStraight, settings.thinkBubbleStraight } };
            noneTexturesForArrowTextures = new Dictionary<Texture2D, Texture2D>() { { settings.arrowLeft, settings.arrowBlank }, { settings.arrowRight, settings.arrowBlank }, { settings.arrowStraight, settings.arrowBlank } };
        }

        Texture2D arrow;

        var alignedSettings = AppMaster.Instance.settings;
        if (dirFromBottomToPuppet.x < alignedSettings.bubbleArrowAngleThreshold * -1f)
        {
            arrow = alignedSettings.arrowLeft;
        }
        else if (dirFromBottomToPuppet.x > alignedSettings.bubbleArrowAngleThreshold)
        {
            arrow = alignedSettings.arrowRight;
        }
        else
        {
            arrow = alignedSettings.arrowStraight;
        }

        Dictionary<Texture2D, Texture2D> arrowTextures = null;

        if (tailType == BubbleTailType.THOUGHT)
        {
            arrowTextures = thinkingTexturesForArrowTextures;
        }
        else if (tailType == BubbleTailType.NONE)
        {
            arrowTextures = noneTexturesForArrowTextures;
        }
        else if (isActive)
        {
            arrowTextures = activeArrowTexturesForArrowTextures;
        }

        if (arrowTextures != null)
        {
            arrow = arrowTextures[arrow];
        }

        return arrow;
    }

    /// <summary>
    /// Hidden when speech bubbles are switched off globally, or when audio priority rules say no.
    /// It is also hidden while scene interaction is blocked and the menu is paused, unless the
    /// state allows drawing over UI or the producer is a PuppetController2D.
    /// </summary>
    private bool ShouldDraw()
    {
        if (!AppMaster.Instance.ShowSpeechBubbles)
        {
            return false;
        }

        var sC = SceneController.Instance;

        if (sC.SceneInteractionBlocked
            && sC.uiMenu.Paused
            && !myPuppetState.allowDrawOverOverUI
            && !(MyPuppetController is PuppetController2D))
        {
            return false;
        }

        if (!sC.AudioPlayerInstance.ShouldPlay(audioPriority))
        {
            return false;
        }
        return true;
    }
}
