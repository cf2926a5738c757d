/*
 * Debug menu with one on-screen button per expression, laid out in a grid, with the face's current
 * expression marked by dashes. A click applies that expression through SetExpressionExternally
 * with blinking allowed; a final button reloads scene 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChooseExpression : MonoBehaviour
{
    public List<FacialExpression> expressions;
    public CharacterFace face;

    int buttonWidth = 100;
    int buttonHeight = 50;

    void OnGUI()
    {
        Matrix4x4 backup = GUI.matrix;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one * 1.5f * (Screen.width / 2048f));

        // Columns come from the unscaled screen width. Example: a width of 1000 gives 10 columns,
        // so expression 13 sits at x 300, y 50; Restart takes the next free cell.
        int horizontalButtons = Screen.width / buttonWidth;
        for (int i = 0; i < expressions.Count; i++)
        {
            Rect buttonRect = new Rect((i + horizontalButtons) % horizontalButtons * buttonWidth,
                (i / horizontalButtons) * buttonHeight, buttonWidth, buttonHeight);
            FacialExpression e = expressions[i];
            string name = e == face.CurrentExpression ? "--" + e.name + "--" : "  " + e.name + "  ";
            if (GUI.Button(buttonRect, name))
            {
                face.SetExpressionExternally(e, false);
                break;
            }
        }
        GUILayout.BeginHorizontal();

        Rect restartButton = new Rect((expressions.Count + horizontalButtons) % horizontalButtons * buttonWidth,
                (expressions.Count / horizontalButtons) * buttonHeight, buttonWidth, buttonHeight);

        if (GUI.Button(restartButton, "Restart"))
        {
            SceneManager.LoadScene(0);
        }

        GUI.matrix = backup;
    }
}
