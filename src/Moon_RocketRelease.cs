/*
 * Switches a rocket's effects between states. Active shows the trails, and InActive hides both
 * trails and effects. Release plays the optional animation and sound, swaps the trails for release
 * effects, and after half a second detaches the rocket from its parent.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Component attached to the Moon rockets
/// </summary>
public class Moon_RocketRelease : MonoBehaviour {
    public GameObject[] releaseEffects;
    public GameObject[] trails;
    public AudioClip releaseSound;
    public Animation anim;
    public void Active() {
        foreach (GameObject go in trails) {
            go.SetActive(true);
        }
        foreach (GameObject go in releaseEffects) {
            go.SetActive(false);
        }
    }
    public void InActive() {
        foreach (GameObject go in trails) {
            go.SetActive(false);
        }
        foreach (GameObject go in releaseEffects) {
            go.SetActive(false);
        }
    }
    public void Release() {
        StartCoroutine(StartRelease());
    }
    public IEnumerator StartRelease() {
        if (anim != null) {
            anim.Play();
        }
        if (releaseSound != null) {
            SceneController.Instance.AudioPlayerInstance.Play2DAudio(releaseSound);
        }
        foreach (GameObject go in trails) {
            go.SetActive(false);
        }
        foreach (GameObject go in releaseEffects) {
            go.SetActive(true);
        }
        yield return new WaitForSeconds(0.5f);
        // Unparenting waits 0.5 s, so the release starts while the rocket still follows its
        // parent.
        transform.SetParent(null);
    }
}
