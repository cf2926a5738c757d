/*
 * On the first Player-tagged entry while the plane carries a Moon_Rocket, releases its next
 * rocket; later entries are ignored.
 */
using UnityEngine;

public class Moon_RocketTrigger : MonoBehaviour {
    bool triggered;
    void OnTriggerEnter(Collider col) {
        if (col.CompareTag("Player") && !triggered) {
            var tC = SceneController.Instance.tController;
            if (tC.TAirPlane.GetComponent<Moon_Rocket>()) {
                tC.TAirPlane.GetComponent<Moon_Rocket>().ReleaseRocket();
                triggered = true;
            }
        }
    }
}
