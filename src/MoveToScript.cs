/*
 * Draws a debug row of buttons at three times scale. Each button snaps this object to a listed
 * pose's position and rotation, and a Restart button loads build scene 0.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;


public class MoveToScript : MonoBehaviour {

    public List<Transform> camPoses;
    
    void OnGUI () {
        Matrix4x4 m = GUI.matrix;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * 3f);

        GUILayout.BeginHorizontal ();
        foreach(Transform t in camPoses) {
            if (GUILayout.Button ("   " + t.name + "   "))
            {
                transform.position = t.position;
                transform.rotation = t.rotation;
            }
        }
        if (GUILayout.Button ("Restart"))
        {
            SceneManager.LoadScene(0);
        }
        GUILayout.EndHorizontal ();
        // Restores the saved matrix so later GUI drawing is not scaled.
        GUI.matrix = m;
    }
}
