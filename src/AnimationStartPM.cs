/*
 * Turns an integer state into one of two named events on a PlayMaker FSM, so a caller that can
 * only pass an int or a string can drive that FSM.
 */
using UnityEngine;

/// <summary>
/// Helper class to trigger events on a playmakerbehavior based in the animationstart
/// </summary>
public class AnimationStartPM : MonoBehaviour
{
    public PlayMakerFSM playMakerBehavior;

    [Tooltip("Event to send when StartPM int is 1 or higher")]
    public string activeEvent = "ACTIVE";
    [Tooltip("Event to send when StartPM int is 0 or lower")]
    public string inActiveEvent = "INACTIVE";

    public void StartPM(int state)
    {
        if (playMakerBehavior != null)
        {
            // Any positive value sends activeEvent; zero and negatives send inActiveEvent.
            if (state > 0)
            {
                playMakerBehavior.Fsm.Event(activeEvent);

            }
            else if (state <= 0)
            {
                playMakerBehavior.Fsm.Event(inActiveEvent);
            }
        }
    }

    /// <summary>
    /// Forwards any event name to the FSM, with no check that playMakerBehavior is set.
    /// </summary>
    public void SendEvent(string fsmEvent)
    {
        playMakerBehavior.Fsm.Event(fsmEvent);
        

    }
}
