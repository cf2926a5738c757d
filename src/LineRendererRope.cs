using UnityEngine;

[ExecuteInEditMode]
public class LineRendererRope : MonoBehaviour {

/* This script generates a configurable rope line for use as interface element via a Unity Line Renderer. 
 * 
 * USAGE:
 * On editor: Add a Line Renderer to any object and it will generate start and end point
 * On play: It will use the provided start and end positions to generate a line.
*/	
	public Material lineMaterial;
	[Range(0,20)]
	public int extraVertex;
	public float verticalSway;
	public GameObject start;
	public GameObject end;
	public LineRenderer lineRenderer;
	public float startWidth = 1;
	public float endWidth = 1;

	void Start () {
		
		// Missing parts are created only in the editor; in play mode the assigned ones must
		// already exist.
		if (!Application.isPlaying) { //Generate Objects in Unity Editor
			//Generate Line Renderer
			if (lineRenderer == null) {
				Debug.Log("Added a LineRenderer");
				lineRenderer = gameObject.AddComponent<LineRenderer>();
			}
			// Generate Start Position
			if(start == null) {
				Debug.Log("Added a Start Point");
				start = new GameObject ("StartPoint");
				start.transform.parent = transform;
				start.transform.localPosition = new Vector3(0,0,0);
			}
			//Generate End Position
			if(end == null) {
				Debug.Log("Added a End Point");
				end = new GameObject ("EndPoint");
				end.transform.parent = transform;
				end.transform.localPosition = new Vector3(2,0,0);
			}

		}
	}

	void Update () {
	
		// The line is rebuilt only outside play mode, so at runtime it keeps the last editor
		// layout.
		if (!Application.isPlaying) { //Generate line in Unity Editor
			//Overwrite Layout to exposed settings
			lineRenderer.material = lineMaterial;
			lineRenderer.SetWidth(startWidth, endWidth);
			lineRenderer.SetVertexCount (2 + extraVertex);
			//Generate extra intermediate vertices
			if (extraVertex > 0) {
				Vector3 fromP = start.transform.position;
				Vector3 toP = end.transform.position;
				for(int i = 0; i < extraVertex; i++) {
					// Interior points at fractions i+1 over extraVertex+1; with 3 extras they are
					// 0.25, 0.5 and 0.75, and the sway peaks at 0.5.
					float pos = (float)(i+1) / (extraVertex + 1);
					Vector3 positionPoint = Vector3.Lerp(fromP, toP, pos);
					positionPoint.y = positionPoint.y + Mathf.Sin(pos * Mathf.PI) * verticalSway;
					lineRenderer.SetPosition (i+1, positionPoint);
				}
			 }
			// Apply start and end points
			lineRenderer.SetPosition (0, start.transform.position);
			lineRenderer.SetPosition (1 + extraVertex, end.transform.position);
		}
	}
}
