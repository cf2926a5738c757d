/*
 * Draws straight segments between consecutive RectTransforms. For each pair it clones a template
 * image, sizes it to the gap minus removeAtEnds, centres it between the pair and rotates it to the
 * angle between them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiDrawLine : MonoBehaviour
{
	public RectTransform imageRectTransform;
	[Tooltip("Transforms in order")]
	public RectTransform[] transforms;
	public float lineWidth = 1;
	public float removeAtEnds = 5;

	public void CreateLines()
	{
		// n transforms give n-1 segments, and fewer than two give none.
		for (int i = 1; i <= (transforms.Length-1); i++)
		{
			RectTransform rT = GameObject.Instantiate (imageRectTransform, transform);
			Vector2 diff = transforms [i - 1].anchoredPosition - transforms [i].anchoredPosition;
			// Example: points 100 apart with removeAtEnds 5 give a segment 95 long and lineWidth
			// thick.
			rT.sizeDelta = new Vector2(diff.magnitude - removeAtEnds, lineWidth);
			rT.pivot = new Vector2 (0.5f, 0.5f);
			rT.position = new Vector2 ((transforms [i - 1].position.x + transforms [i].position.x) / 2, (transforms [i - 1].position.y + transforms [i].position.y) / 2);
			float angle = Mathf.Atan2(diff.y,diff.x) * Mathf.Rad2Deg;
			rT.rotation = Quaternion.Euler (0, 0, angle);
			rT.gameObject.SetActive (true);
		}
	}
}
