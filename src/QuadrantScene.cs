/*
 * Lays a grid of trigger boxes over the scene and names each cell with a letter-and-number
 * coordinate. CreateQuadrants clears earlier cells and instantiates the trigger prefab row by row.
 * Rows start at the far y edge and step back toward yOffset, while x grows from xOffset. Each cell
 * is scaled to quadrantSize by quadrantHeight, parented here and given one of two materials in a
 * checkerboard. Created triggers are kept in quadrantMapTriggers, so ClearQuadrants and
 * ToggleRenderers can reach them later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuadrantScene : MonoBehaviour
{

    public GameObject quadrantTriggerObject;

    public float xOffset;
    public float yOffset;
    public float heightOffset;

    [Space(20)]
    [Tooltip("List of posts, should be set in order, starting with the first post and ending with the last")]
    public List<Transform> postPositions;

    [Tooltip("List of dads posts, should be set in order, starting with the first post and ending with the last")]
    public List<Transform> dadsPostPositions;
	
	
	
    private int postsFound = 0;
    private int postsSeen = 0;
	
    public int PostsFound
    {
        get { return postsFound; }
        set { postsFound = value; }
    }

    public int PostsSeen
    {
        get { return postsSeen; }
        set { postsSeen = value; }
    }

    [HideInInspector] public MapPhases mapPhase = MapPhases.PHASE_ONE;

    public float quadrantSize = 20;
    public float quadrantHeight = 20;

    [Range(1, 20)] public int xQuadrants = 1;
    [Range(1, 20)] public int yQuadrants = 1;

    [Tooltip("The letter the coordinates should start from in the y direction")]
    public LetterCode startLetter = LetterCode.A;
    [Tooltip("The number the coordinates should start from in the x direction")]
    public int startNumber = 1;

    [HideInInspector] public List<QuadrantSceneTrigger> quadrantMapTriggers = new List<QuadrantSceneTrigger>();

    public void CreateQuadrants()
    {
        if (quadrantTriggerObject != null)
        {
            ClearQuadrants();

            // This is the first row's centre: with yOffset 0, 3 rows and size 20, yPos = 0 + 60 -
            // 10 = 50, then 30 and 10.
            float yPos = yOffset + (yQuadrants * quadrantSize) - (0.5f * quadrantSize);

            for (var y = 0; y < yQuadrants; y++)
            {
                //Set starting position for start of row
                float xPos = xOffset + (0.5f * quadrantSize);

                for (var x = 0; x < xQuadrants; x++)
                {
                    var go =
                        Instantiate(quadrantTriggerObject, new Vector3(xPos, heightOffset, yPos), Quaternion.Euler(0, 0, 0));
                    go.transform.localScale = new Vector3(quadrantSize, quadrantHeight, quadrantSize);

                    go.transform.SetParent(transform);

                    QuadrantSceneTrigger quadrantTrigger = go.GetComponent<QuadrantSceneTrigger>();
                    quadrantMapTriggers.Add(quadrantTrigger);
                    // Row adds to startLetter and column to startNumber: starting from A and 1,
                    // row 1, column 2 is named "B 3".
                    quadrantTrigger.quadrantName = ((LetterCode) (y + (int) startLetter)) + " " + (x + startNumber);
                    go.name = go.name + "_" + ((LetterCode) (y + (int) startLetter)) + " " + (x + startNumber);

                    Material mat;
                    // Cells whose x and y share parity get mat1 and the others get mat2, which
                    // forms the checkerboard.
                    if (y % 2 == 0)
                    {
                        if (x % 2 == 0)
                        {
                            mat = quadrantTrigger.mat1;
                        }
                        else
                        {
                            mat = quadrantTrigger.mat2;
                        }
                    }
                    else
                    {
                        if (x % 2 == 0)
                        {
                            mat = quadrantTrigger.mat2;
                        }
                        else
                        {
                            mat = quadrantTrigger.mat1;
                        }
                    }

                    quadrantTrigger.GetComponent<Renderer>().material = mat;

                    //Increment starting position for next box
                    xPos += quadrantSize;
                }

                //Increment height level in negative direction
                yPos -= quadrantSize;
            }
        }
        else
        {
            Debug.Log("No quadrantTriggerObject set, can't create quadrants without it");
        }
    }

    public void ClearQuadrants()
    {
        foreach (QuadrantSceneTrigger qst in quadrantMapTriggers)
        {
            if (qst != null)
            {
                // DestroyImmediate removes cells at once, so a following CreateQuadrants never
                // overlaps old ones; null entries are skipped.
                DestroyImmediate(qst.gameObject);
            }
        }

        quadrantMapTriggers.Clear();
    }

    public void ToggleRenderers()
    {
        foreach (QuadrantSceneTrigger qst in quadrantMapTriggers)
        {
            if (qst.GetComponent<Renderer>() != null)
            {
                // Each renderer is flipped on its own, so cells that differ stay different.
                qst.GetComponent<Renderer>().enabled = !qst.GetComponent<Renderer>().enabled;
            }
        }
    }
}
