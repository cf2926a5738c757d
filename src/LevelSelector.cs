using UnityEngine;

// << - DRAG & DROP THIS SCRIPT ONTO A GAME OBJECT TO BE ABLE TO SWITCH LEVELS ON PLAY - >>
public class LevelSelector : MonoBehaviour
{
	/// <summary>
	/// Draws one button per scene in the build settings; clicking one loads the scene at that build
	/// index.
	/// </summary>
	void OnGUI () {
		GUILayout.BeginHorizontal();
		for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCountInBuildSettings; i++) {
			if (GUILayout.Button("Level: " + i)) {
				UnityEngine.SceneManagement.SceneManager.LoadScene(i);
			}
		}
		GUILayout.Label("Loaded level: \n" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		GUILayout.EndHorizontal();
	}
}
