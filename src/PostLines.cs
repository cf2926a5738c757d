/*
 * At start, adds a LineRenderer that draws one connected line through the posts' positions in list
 * order, using the given material and widths.
 */
using UnityEngine;
using System.Collections.Generic;

public class PostLines : MonoBehaviour {

	public Material lineMaterial;
	public List<GameObject> posts;
	public float startWidth = 1.0f;
	public float endWidth = 1.0f;
	// Use this for initialization
	void Start () {
		LineRenderer l = gameObject.AddComponent<LineRenderer>();
		l.material = lineMaterial;
		l.SetWidth(startWidth, endWidth);
		l.SetVertexCount(posts.Count);
		for (int i = 0; i < posts.Count; i++) {
			l.SetPosition(i, posts[i].transform.position);
		}
	}
}
