/*
 * Sends an event to a PlayMaker FSM on every physics step in which the scene's controlled
 * character stays in this trigger while standing or rolling.
 */
using UnityEngine;

public class InteractiveObject_AutoActivate : MonoBehaviour
{
    // Play Maker receiver if needed...
    public PlayMakerFSM playMakerBehavior;
    public string eventToSend = "NEXT";

    private TController tCon;

    void Start () {
        tCon = SceneController.Instance.tController;
    }

    void OnTriggerStay (Collider col) {
        // The character is matched by its collider's parent being the controller's transform.
        if(col.transform.parent != null && col.transform.parent.Equals(tCon.transform)) {
            if (tCon.TState.Equals(TStateType.STANDING) || (tCon.TState.Equals(TStateType.ROLLING) && !tCon.TState.Equals(TStateType.MARCH))) {
                if (playMakerBehavior != null) {
                    playMakerBehavior.Fsm.Event(eventToSend);
                }
            }
        }
    }
}
