using UnityEngine;

/// <summary>
/// Used to store data about the rockets in the timeline, so that we can start and stop each rocket as we change chapter.
/// </summary>
public class Moon_Rocket : MonoBehaviour {
    /// <summary>
    /// Rocket i and camSettings[i] go together; counter is the rocket currently waiting to launch.
    /// </summary>
    [Tooltip("List of rockets, in order from first to release to last")]
    public Moon_RocketRelease[] rockets;
    /// <summary>
    /// Build and ReleaseRocket read an index only while it lies within the array; a missing entry leaves the camera as it is.
    /// </summary>
    [Tooltip("List of camSettings, in the same order and size as rockets (leave individual fields empty if they don't need to change)")]
    public CamControlParentedSettings[] camSettings;
    SceneController sC;
    int counter;
    bool build;
    public void Build () {
        sC = SceneController.Instance;
        // The first call resets rockets and camera; later calls only reapply the camera for the
        // current rocket.
        if (!build) {
            if (camSettings[0] != null)
                sC.camControl.camSettings = camSettings[0];
            for (int i = 0; i < rockets.Length; i++) {
                if (i == 0)
                    rockets[i].Active();
                else
                    rockets[i].InActive();
            }
            build = true;
        }
        else {
            if (counter < camSettings.Length && camSettings[counter] != null)
                sC.camControl.camSettings = camSettings[counter];
        }
    }
    /// <summary>
    /// Reads index counter + 1 only when it lies within the arrays, so a call on the last rocket
    /// only releases it.
    /// </summary>
    public void ReleaseRocket() {
        if (rockets[counter] != null) {
            rockets[counter].Release();
        }
        if (counter + 1 < rockets.Length && rockets[counter+1] != null) {
            rockets[counter + 1].gameObject.SetActive(true);
            rockets[counter + 1].Active();
        }
        if (counter + 1 < camSettings.Length && camSettings[counter+1] != null) {
            sC.camControl.camSettings = camSettings[counter + 1];
        }
        counter += 1;
    }
}
