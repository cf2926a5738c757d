/*
 * Moves an object from startPos to endPos on an eased path with a fading sideways swing, and
 * removes this component after moveTime. SetVars starts each fall.
 */
using UnityEngine;

public class LeafMotion : MonoBehaviour {
	public float phase;
	public Vector3 startPos;
	public Vector3 endPos;
	float startTime;
	float timeInFall;
	public float swingSize = 1.5f;
	public float frequency = 1.0f;
	float moveTime = 3f;
	Vector3 startVelocity;

	bool isFalling = true;
	void Start () {
		phase = Random.Range(0f, Mathf.PI*2);
	}

	void Update () {
		timeInFall = Time.time - startTime;
		Debug.DrawRay(startPos, endPos - startPos);
		if (isFalling) {
			// Eases out from 0 to 1 and reaches 1 at moveTime.
			float fallLerp = (Mathf.Sin(timeInFall/moveTime * 0.5f * Mathf.PI));
			Vector3 posInFall = Vector3.Lerp(startPos, endPos, fallLerp);
			// At 1.5π the offset below is zero; the swing shrinks by 1 − fallLerp², so the object
			// settles on endPos.
			float rotary = (Mathf.PI * 1.5f) + swingSize * Mathf.Sin(timeInFall * frequency * Mathf.PI * 2 + phase) * (1f - Mathf.Pow(fallLerp,2));
			Vector3 swingPosition = posInFall + (Vector3.right * Mathf.Cos(rotary) + Vector3.up * (1 + Mathf.Sin(rotary)));
			transform.position = swingPosition;
			transform.LookAt(posInFall);
		}
		if (timeInFall > moveTime) {
			isFalling = false;
			// Only this component is destroyed; the object stays.
			Destroy(this);
		}
	}

	public void SetVars (Vector3 fromPos, Vector3 toPos, Vector3 startVel, float transportSpeed, float swingFrequency, float swSize) {
		isFalling = true;
		startTime = Time.time;
		startPos = fromPos;
		endPos = toPos;
		// This equals (1 + distance)/(2·speed): 5 units at speed 2 take 1.5 s.
		moveTime = 1.0f/transportSpeed*0.5f + (Vector3.Distance(fromPos,toPos) / transportSpeed*0.5f);
		frequency = swingFrequency;
		swingSize = swSize;
	}

}
