/*
 * Caches the RectTransform of each assigned image into a parallel array, index for index, when
 * BuildDangerZone is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class DangerZone : MonoBehaviour 
{
	public Image[] images;
	[HideInInspector]
	public RectTransform[] rectTrans;

	public void BuildDangerZone()
	{
		rectTrans = new RectTransform[images.Length];
		for (int i = 0; i < images.Length; i++) 
		{
			rectTrans[i] = images[i].GetComponent<RectTransform>();
		}
	}
}
