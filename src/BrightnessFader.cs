/*
 * Enabling registers this object in a shared static list and adds a Brightness component to the
 * scene camera, and disabling undoes both. DoUpdate sets that component's level from a 0–1
 * closeness value.
 */
using System.Collections.Generic;
using UnityEngine;

public class BrightnessFader : MonoBehaviour
{
    public static List<BrightnessFader> brightFaders;
    private Brightness brightness;
    public float farValue = 1.0f;
    public float closeValue = 0.5f;

    private void OnEnable ()
    {
        if (brightFaders == null)
            brightFaders = new List<BrightnessFader> ();
        if (!brightFaders.Contains (this))
            brightFaders.Add (this);
        if (brightness == null)
            brightness = SceneController.Instance.camControl.cam.gameObject.AddComponent<Brightness> ();
    }

    private void OnDisable ()
    {
        if (brightness != null) {
            if (brightFaders.Contains (this))
                brightFaders.Remove (this);
            Destroy (brightness);
            brightness = null;
        }
    }

    public void DoUpdate (float closestVal)
    {
        // Lerp clamps its input to 0–1, so 0 gives farValue, 1 gives closeValue, and 0.5 with the
        // defaults gives 0.75.
        brightness.brightness = Mathf.Lerp (farValue, closeValue, closestVal);
    }
}
