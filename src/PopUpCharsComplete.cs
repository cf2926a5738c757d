using UnityEngine;
using System.Collections;
using HutongGames.PlayMaker;
/// <summary>
/// This goes on the PopUp chars object and when hes done it sets them to active false but if the popup bool is set to true then its the pop down chars
/// that he is referring to
/// </summary>
public class PopUpCharsComplete : MonoBehaviour {
    public PlayMakerFSM fsm;
    public string eventToSend;
    public bool popUp;
    public void CompletePop() {
        // Only a null event is skipped; an empty string is still sent.
        if (fsm != null && eventToSend != null) {
            fsm.SendEvent(eventToSend);
        }
        // Pop-up characters stay active; the others hide themselves after the event.
        if (!popUp) {
            gameObject.SetActive(false);
        }
    }
    public void SpawnEffect(float delay) {
        StartCoroutine(Spawn(delay));
    }
    /// <summary>
    /// Picks the pop-up or pop-down effect; an unset prefab spawns nothing.
    /// </summary>
    IEnumerator Spawn (float delay) {
        yield return new WaitForSeconds(delay);
        var aS = AppMaster.Instance.settings;
        if (popUp) {
            if (aS.popUpCharsEffect != null) {
                Instantiate(aS.popUpCharsEffect, transform.position, aS.popUpCharsEffect.transform.rotation);
            }
        }
        else {
            if (aS.popDownCharsEffect != null) {
                Instantiate(aS.popDownCharsEffect, transform.position, aS.popDownCharsEffect.transform.rotation);
            }
        }
    }
}
