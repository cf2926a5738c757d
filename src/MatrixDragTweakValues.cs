/*
 * Debug panel that toggles MatrixDrag between swipe and drag modes and nudges its swipe threshold
 * and wait time, echoing the values into three texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatrixDragTweakValues : MonoBehaviour
{
    public MatrixDrag matrixDrag;

    public Text swipeModeText;
    public Text swipeSpeedText;
    public Text swipeWaitText;

    // Use this for initialization
    void Start()
    {
        if (matrixDrag.useSwipe == true)
        {
            swipeModeText.text = "SWIPE";
        }
        else
        {
            swipeModeText.text = "DRAG";
        }

        swipeSpeedText.text = matrixDrag.swipeSpeed.ToString();
        swipeWaitText.text = matrixDrag.swipeWait.ToString();
    }

    public void ChangeControlMode()
    {
        // Flips the mode and relabels it the same way Start does.
        matrixDrag.useSwipe = !matrixDrag.useSwipe;

        if (matrixDrag.useSwipe == true)
        {
            swipeModeText.text = "SWIPE";
        }
        else
        {
            swipeModeText.text = "DRAG";
        }
    }

    public void SwipeSpeedValue(float value)
    {
        if (swipeSpeedText != null && matrixDrag != null)
        {
            // Adds the value to the current threshold instead of replacing it, so a button passing
            // -5 turns 20 into 15.
            matrixDrag.swipeSpeed += value;
            swipeSpeedText.text = matrixDrag.swipeSpeed.ToString();
        }
    }

    public void SwipeWaitValue(float value)
    {
        if (swipeWaitText != null && matrixDrag != null)
        {
            matrixDrag.swipeWait += value;
            swipeWaitText.text = matrixDrag.swipeWait.ToString();
        }
    }


}
