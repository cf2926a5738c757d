/*
 * Builds a UI map of a grid of squares copied from the first QuadrantScene found, scaled by
 * quadrantScale and shifted by the UI offsets, plus one post marker per transform in the scene's
 * two post lists. CreateQuadrants calls ClearQuadrants first, so calling it again replaces the
 * objects instead of stacking them. Every created object is tracked in quadrantObjects or
 * postObjects, and those two lists are what ClearQuadrants destroys and what ToggleRenderers
 * walks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuadrantUi : MonoBehaviour
{
    private QuadrantScene quadrantScene;

	private List<GameObject> quadrantObjects = new List<GameObject>();

	private float quadrantSize;

	private float xOffset;
	private float yOffset;

	public float XOffset
	{
		get { return xOffset; }
	}
	public float YOffset
	{
		get { return yOffset; }
	}

	public float quadrantScale = 1f;
	public float xUiOffset;
	public float yUiOffset;

	private int xQuadrants = 1;
	private int yQuadrants = 1;

	public GameObject quadrantObject;
	public RectTransform quadrantHolder;

	public void CreateQuadrants()
	{
		ClearQuadrants();

		quadrantScene = FindObjectOfType<QuadrantScene>();
		if(quadrantScene != null)
		{
			if(quadrantHolder != null)
			{
				// Scene sizes are multiplied by quadrantScale, so the UI grid is a scaled copy: a
				// scene size of 100 with scale 0.5 gives 50-unit squares.
				quadrantSize = quadrantScene.quadrantSize * quadrantScale;
				xOffset = quadrantScene.xOffset * quadrantScale;
				yOffset = quadrantScene.yOffset * quadrantScale;
				xQuadrants = quadrantScene.xQuadrants;
				yQuadrants = quadrantScene.yQuadrants;
				if (quadrantObject != null)
				{
					// Starts at the centre of the top row, and rows go downward: with zero
					// offsets, 3 rows of size 50 give y = 125, then 75, then 25.
					float yPos = yOffset + yUiOffset + yQuadrants * quadrantSize - quadrantSize * 0.5f;
					for (int i = 1; i <= yQuadrants; i++)
					{
						// Every row restarts x at the centre of the leftmost column.
						float xPos = xOffset + xUiOffset + quadrantSize * 0.5f;

						for (int j = 1; j <= xQuadrants; j++)
						{
							GameObject quad = Instantiate(quadrantObject);
							// Passing false keeps world position from being preserved, so the
							// local position and size set next are relative to quadrantHolder.
							quad.transform.SetParent(quadrantHolder, false);
							quad.transform.localScale = Vector3.one;
							quad.GetComponent<RectTransform>().sizeDelta = new Vector2(quadrantSize, quadrantSize);
							quad.GetComponent<RectTransform>().localPosition = new Vector3(xPos, yPos, 0f);
							// Row and column are both 1-based here; the row index is cast to
							// LetterCode for the name.
							quad.name = "QuadrantUIObject " + (LetterCode)i + " " + j;

							quadrantObjects.Add(quad);

							xPos += quadrantSize;

						}

						yPos -= quadrantSize;
					}
				}
				else
				{
					Debug.Log("No quadrantObject set, can't create quadrants without it");
				}

				if(postImage != null)
				{
					foreach(Transform t in quadrantScene.postPositions)
					{
						GameObject post = new GameObject(t.name, typeof(Image));
						post.transform.SetParent(quadrantHolder, false);
						post.transform.localScale = Vector3.one;
						post.GetComponent<RectTransform>().sizeDelta = new Vector2(postImageSize, postImageSize);
						// The scene's x and z (ground plane) become UI x and y; unlike the grid,
						// the scene's xOffset and yOffset are not added, only quadrantScale and
						// the UI offsets.
						post.GetComponent<RectTransform>().localPosition = new Vector3(t.position.x * quadrantScale + xUiOffset, t.position.z * quadrantScale + yUiOffset, 0f);
						post.GetComponent<Image>().sprite = postImage;

						postObjects.Add(post);
					}

					foreach (Transform t in quadrantScene.dadsPostPositions)
					{
						GameObject post = new GameObject(t.name, typeof(Image));
						post.transform.SetParent(quadrantHolder, false);
						post.transform.localScale = Vector3.one;
						post.GetComponent<RectTransform>().sizeDelta = new Vector2(postImageSize, postImageSize);
						post.GetComponent<RectTransform>().localPosition = new Vector3(t.position.x * quadrantScale + xUiOffset, t.position.z * quadrantScale + yUiOffset, 0f);
						post.GetComponent<Image>().sprite = postImage;

						postObjects.Add(post);
					}
				}
				else
				{
					Debug.Log("No postImage was set");
				}
			}
			else
			{
				Debug.Log("No quadrantHolder reference set!");
			}
		}
		else
		{
			Debug.Log("Could not find any object with Quadrant Scene script on in scene!");
		}
	}

	/// <summary>
	/// DestroyImmediate removes the objects at once rather than at the end of the frame; entries
	/// already destroyed elsewhere are skipped by the null check.
	/// </summary>
	public void ClearQuadrants()
	{
		foreach(GameObject go in quadrantObjects)
		{
			if(go != null)
			{
				DestroyImmediate(go);
			}
		}
		quadrantObjects.Clear();

		foreach (GameObject go in postObjects)
		{
			if (go != null)
			{
				DestroyImmediate(go);
			}
		}
		postObjects.Clear();
	}

	private List<GameObject> postObjects = new List<GameObject>();

	public Sprite postImage;

	public float postImageSize = 20f;



	/// <summary>
	/// Flips the Image on each grid square only; post markers are not touched.
	/// </summary>
	public void ToggleRenderers()
	{
		foreach(GameObject go in quadrantObjects)
		{
			if(go.GetComponent<Image>() != null)
			{
				go.GetComponent<Image>().enabled = !go.GetComponent<Image>().enabled;
			}
		}
	}

	public void BombMarkerCoordinate(Vector3 worldPos)
	{

	}
}
