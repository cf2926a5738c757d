/*
 * Draws a grid of scaled IMGUI buttons, one per animation in the library, that play the chosen
 * animation on this object's TAnimator with a half-second fade, plus a Restart button that reloads
 * scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TAnimatorTest : MonoBehaviour
{
    public TAnimations animationLibrary;

	private TAnimator tAnimator;

    int buttonWidth = 100;
    int buttonHeight = 50;

    // Use this for initialization
    void Awake()
    {
		tAnimator = GetComponent<TAnimator>();
    }
	

    void OnGUI()
	{
		//Test Matrix
		Matrix4x4 restoreMatrix = GUI.matrix;
		// The scale is 1.5 at 2048 pixels of screen width and 0.75 at 1024.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * 1.5f * ((float)Screen.width / 2048f));
		
		// Buttons per row use the unscaled width: at 2048 pixels, (int)(2048 / 1.5) = 1365, and
		// 1365 / 100 gives 13.
		int buttonsPerRow = (int)(Screen.width / GUI.matrix.m00) / buttonWidth;
		for (int i = 0; i < animationLibrary.animations.Count; i++)
		{
			int column = i % buttonsPerRow;
			int row = i / buttonsPerRow;
			Rect pos = new Rect(column * buttonWidth, row * buttonHeight, buttonWidth, buttonHeight);
			WELVANIXAnimation cs = animationLibrary.animations[i];
			if (GUI.Button(pos, cs.name))
            {
				tAnimator.PlayWELVANIXAnimation(cs, 0.5f, null);
				// After a click, the remaining buttons are not drawn for this GUI pass.
				break;
			}
		}

		GUILayout.BeginHorizontal();


        // Restart goes in the cell after the last animation button: with 13 animations and 13 per
        // row, it lands at row 1, column 0.
        int row2 = animationLibrary.animations.Count / buttonsPerRow;
		int column2 = (animationLibrary.animations.Count + buttonsPerRow) % buttonsPerRow;
		Rect pos2 = new Rect(column2 * buttonWidth,  row2 * buttonHeight, buttonWidth, buttonHeight);

		if (GUI.Button(pos2, "Restart"))
        {
			SceneManager.LoadScene(0);
		}
		GUILayout.EndHorizontal();

		GUI.matrix = restoreMatrix;
	}
}
