/*
 * Shows one clickable bubble per branch side by side and reports which one was chosen. The
 * constructor resolves each branch's text, pairs it with an optional icon, and precomputes each
 * bubble's size and the size of the whole row. Draw anchors the row at the producer's bubble
 * position, fits it into the allowed screen area, and lays the bubbles out left to right with
 * fixed spacing. A click calls the delegate with that branch's index, then progresses and
 * deactivates the action.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

public class AvatarAction_BranchDialogue : AvatarAction
{
    private Vector2[] bubbleSizes;
    private Vector2 bubblesSizesTotal;
    private Texture2D[] branchIcons;
    private string[] branchTexts;
    private int branches;

    private IntDelegate branchChosenDelegate;

    private bool arrowFollowsAnimation;

    private const int bubbleSpacing = 20;

    public AvatarAction_BranchDialogue(WELVANIX_Character_PuppetState_Set state, SpeechBubbleProducer pC, bool arrowFollowsAnim, IntDelegate branchChosenDel)
        : base(state, pC)
    {
        var scenC = SceneController.Instance;
        var appMaster = AppMaster.Instance;

        // The count follows the longer of icons and texts; branches beyond the end of branchTexts
        // or branchTextsIDs get an empty text and no text ID.
        branches = Mathf.Max(state.branchIcons.Length, state.branchTexts.Length);
        bubbleSizes = new Vector2[branches];
        branchIcons = new Texture2D[branches];
        branchTexts = new string[branches];

        // The total starts at the minimum size; each branch then adds its width plus spacing, and
        // the height keeps the maximum. Example: two 350-wide branches give 350 + 370 + 370 =
        // 1090.
        bubblesSizesTotal = new Vector2(minWidth, minHeight);

        branchChosenDelegate = branchChosenDel;

        for (int branchIter = 0; branchIter < branches; branchIter++)
        {
            string text = state.branchTexts.Length > branchIter ? state.branchTexts[branchIter] : string.Empty;
            string id = state.branchTextsIDs.Length > branchIter ? state.branchTextsIDs[branchIter] : null;

            string locText = null;
            // The database is consulted only when both it and an ID exist; a null result keeps the
            // inline text.
            if (scenC.dialogueTextDataBase != null && id != null)
            {
                locText = scenC.dialogueTextDataBase.GetData(id, AppMaster.Instance.Language);
            }
            if (locText != null)
            {
                text = locText;
            }

            text = text.Trim();

            branchTexts[branchIter] = text;

            Texture2D icon = state.branchIcons.Length > branchIter ? state.branchIcons[branchIter] : null;
            branchIcons[branchIter] = icon;

            var style = appMaster.settings.speechBubbleStyleActive.style;

            Vector2 textBubbleSize = GetTextBubbleSize(style, text);
            // Icon size includes the style borders so the icon fits inside them; the bubble takes
            // the larger of text estimate and icon on each axis.
            Vector2 iconSize = icon == null
                ? Vector2.zero
                : new Vector2(icon.width + style.border.left + style.border.right, icon.height + style.border.top + style.border.bottom);

            Vector2 bubbleSize = new Vector2(Mathf.Max(textBubbleSize.x, iconSize.x), Mathf.Max(textBubbleSize.y, iconSize.y));

            bubbleSizes[branchIter] = bubbleSize;

            bubblesSizesTotal.x += bubbleSize.x + bubbleSpacing;
            bubblesSizesTotal.y = Mathf.Max(bubblesSizesTotal.y, bubbleSize.y);
        }

        arrowFollowsAnimation = arrowFollowsAnim;
    }

    protected override bool ArrowFollowsAnimation
    {
        get { return arrowFollowsAnimation; }
    }

    public override Rect Draw()
    {
        var appMaster = AppMaster.Instance;

        Vector3 tmp = mySpeechBubbleProducer.GetBubbleScreenPos(bubblesSizesTotal, mySpeechBubbleProducer.notificationXOffset);
        Rect totalDrawRect = new Rect();
        totalDrawRect.width = bubblesSizesTotal.x;
        totalDrawRect.height = bubblesSizesTotal.y;
        // The centre sits half a height above the anchor, so the row's bottom edge lands on the
        // anchor point.
        totalDrawRect.center = (Vector2)tmp - new Vector2(0f, totalDrawRect.height * 0.5f);
        totalDrawRect = RectTools.FitRectIntoRect(totalDrawRect, bubblesAllowedScreenArea);

        float currentXOffset = 0f;
        for (int branchIter = 0; branchIter < branches; branchIter++)
        {
            Rect drawRect = new Rect(totalDrawRect.x + currentXOffset, totalDrawRect.y, bubbleSizes[branchIter].x, bubbleSizes[branchIter].y);
            currentXOffset += bubbleSizes[branchIter].x + bubbleSpacing;

            // Every branch is a glowing active-style button with its own tail to the same target;
            // Draw returns the last branch's rect.
            if (DrawBubbleWithRectAndTail(drawRect, appMaster.settings.speechBubbleStyleActive.style, branchTexts[branchIter], true, true, branchIcons[branchIter]))
            {
                ChoseBranch(branchIter);
            }
        }

        return lastDrawRect;
    }

    /// <summary>
    /// The delegate runs before the action progresses and deactivates.
    /// </summary>
    private void ChoseBranch(int branchIndex)
    {
        branchChosenDelegate(branchIndex);

        ProgressFromBubble(true);
    }
}
