/*
 * Scrolls this renderer's material texture offset over time, at per-axis speeds set on the
 * component.
 */
using UnityEngine;

public class MatOffsetScrolling : MonoBehaviour
{
	private Material mat;
	private MeshRenderer render;
	public float xScroll;
	public float yScroll;

	// Use this for initialization
	void Start ()
	{
		render = GetComponent<MeshRenderer> ();

		if (render != null) {
			mat = render.material;
		} else {
			Debug.Log ("No mat assigned to MeshRenderer on: " + name);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (mat != null) {
			float offX = Time.time * xScroll;
			float offY = Time.time * yScroll;
			// Using % 1 keeps each offset under one texture repeat. For example, time 2.5 at speed
			// 0.5 gives 1.25, which becomes 0.25.
			mat.SetTextureOffset ("_MainTex", new Vector2 (offX % 1, offY % 1));
		}
	}
}
