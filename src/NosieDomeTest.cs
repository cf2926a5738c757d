using UnityEngine;

/// <summary>
/// Test screen toggling this object's mesh renderer and showing the frame rate.
/// </summary>
public class NosieDomeTest : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 100, 100, 100), "Noise Dome"))
        {
            MeshRenderer mr = GetComponent<MeshRenderer>();
            mr.enabled = !mr.enabled;

        }

        // Instantaneous rate from one frame, so it jumps every frame.
        GUI.Label(new Rect(100, 200, 100, 100), "FrameRate: " + 1 / Time.deltaTime);

    }

}
