/*
 * Draws a trailing line of density points. The first point sits on the transform, and each later
 * point eases toward the transform plus its own offset and a shared random sway, which a coroutine
 * re-picks every turbulenceFreq seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LineRendererFollow : MonoBehaviour {
	
	public int density = 5;
	public float length = 1.0f;
	public float speed = 2f;
	public float turbulenceFreq = 0.1f;
	LineRenderer lineR;
	float amount;
	float interval;
	[HideInInspector]
	public Vector3 curVel;
	[HideInInspector]
	public List<Vector3> positions;
	[HideInInspector]
	public List<Vector3> startPositions;
	[HideInInspector]
	public List<Vector3> offsets;
	public bool useForward = false;
	private Vector3 dir;
	public Vector3 turbulence;
	private Vector3 turbRef;
	private Vector3 rndTurb;
	void Start () {
		lineR = GetComponent<LineRenderer>();
		lineR.SetVertexCount(density);
		// Points are length/density apart: length 1 and density 5 give 0.2.
		interval = length/density;
		for (int i = 0; i < density; i++) {
			if(i == 0) {
				positions.Add(transform.position);
				startPositions.Add(transform.position);
			} else if (!useForward) {
				positions.Add(positions[0] + new Vector3(-1*i*interval,0,0));
				startPositions.Add(positions[0] + new Vector3(-1*i*interval,0,0));
			} else {
				positions.Add(positions[0] + Vector3.forward*(i*interval));
				startPositions.Add(positions[0] + Vector3.forward*(i*interval));
			}
			// The rest offset is positions[0] minus the start point, which in the x layout comes
			// to +i·interval on x.
			offsets.Add(new Vector3((positions[0] - startPositions[i]).x,(positions[0] - startPositions[i]).y,(positions[0] - startPositions[i]).z));
			lineR.SetPosition(i,positions[i]);
		}
		StartCoroutine(RandomTurb());
	}

	void Update () {
		for (int i = 0; i < positions.Count; i++) {
			positions[0] = transform.position;
			if (useForward) {
				// With useForward the offset is set again each frame to +i·interval along world
				// forward.
				offsets[i] = Vector3.forward * (float)i * interval;
			}
			if (i != 0) {
				turbRef.x = Mathf.Sin(Time.time*turbulenceFreq) * (rndTurb.x);
				turbRef.y = Mathf.Sin(Time.time*turbulenceFreq) * (rndTurb.y);
				turbRef.z = Mathf.Sin(Time.time*turbulenceFreq) * (rndTurb.z);
				// The lerp factor deltaTime·speed/i makes farther points lag more: speed 2, point
				// 4 and 0.02 s give 0.01.
				positions[i] = Vector3.Lerp(positions[i],new Vector3(transform.position.x + offsets[i].x + turbRef.x,transform.position.y + offsets[i].y + turbRef.y,transform.position.z + offsets[i].z + turbRef.z), Time.deltaTime/(i/speed));
			}
			positions[0] = transform.position;
			lineR.SetPosition(i, positions[i]);
		}
	}
	IEnumerator RandomTurb () {
		while (true) {
			rndTurb = new Vector3(Random.Range(-turbulence.x,turbulence.x), Random.Range(-turbulence.y,turbulence.y), Random.Range(-turbulence.z,turbulence.z));
			yield return new WaitForSeconds(turbulenceFreq);
		}
	}
}
