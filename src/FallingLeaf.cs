/*
 * Animates a leaf from a launch velocity into a swinging fall onto the terrain. SetVars records
 * the start, sphere-casts along the fall direction to find a landing point, derives the fall
 * duration and reports it through the delegate. Update then blends from straight motion along the
 * start velocity into an eased path from the cast origin to the hit point, with a sideways swing
 * that dies out near landing. IsFalling turns false once the elapsed time passes MoveTime.
 */
using UnityEngine;

public class FallingLeaf : MonoBehaviour {
	private float  swingSize = 1.5f;
	private float frequency = 1;
	
	private float moveTime = 3;
	
	private float phase;
	private bool isFalling = true;
	private Vector3 startPos;
	private Vector3 zenitPos;
	private Vector3 endPos;
	
	private float fadeToFallTime;
	
	
	private float startTime;
	private Vector3 swingDir;
	
	
	private MeshRenderer myRenderer;
	
	private Vector3 startVelocity;
	
	public float MoveTime {
		get { return moveTime; }
	}
	
	public bool IsFalling {
		get { return isFalling; }
	}
	
	
	
	public MeshRenderer MyRenderer {
		get {
			if ( myRenderer == null) {
				myRenderer = gameObject.GetComponent<MeshRenderer>();
			}
			return myRenderer;
		}
	}
	
	void Start()
	{
		phase = Random.Range(0f, 2.0f*Mathf.PI);
	}
	
	void Update () 
	{
		
		float t = Time.time - startTime;
		// Visualize!
		Debug.DrawLine( startPos, zenitPos);
		Debug.DrawLine( zenitPos, endPos);
		
		if ( isFalling) 
		{
			Vector3 initPos = startPos + startVelocity * t;
			
			// fade runs from 0 to 1 over fadeToFallTime; a zero time means the fall path is used
			// from the first frame.
			float fade = fadeToFallTime == 0 ? 1.0f : Mathf.Clamp01(t/fadeToFallTime);
			
			// moveRate = sin(t/moveTime·π/2) rises from 0 to 1 at t = moveTime, fast at first and
			// slowing at the end; e.g. t = moveTime/2 gives about 0.71.
			float moveRate = Mathf.Sin( t/moveTime * 0.5f * Mathf.PI);
			
			Vector3 mainVelocity = Vector3.Lerp( zenitPos, endPos, moveRate) ;
			
			// d swings around 1.5π, where cos is 0 and 1+sin is 0, so the leaf sits on the path;
			// deviations push it sideways and lift it slightly like a pendulum, scaled by (1 -
			// moveRate²) so the swing reaches zero at landing.
			float d = 1.5f* Mathf.PI+ swingSize*Mathf.Sin(t*frequency*Mathf.PI*2.0f+phase) * (1-Mathf.Pow(moveRate,2));
			
			Vector3 dest = mainVelocity + swingDir*Mathf.Cos(d) + Vector3.up*(1+Mathf.Sin(d));
			
			transform.position = Vector3.Lerp( initPos, dest, fade);
			transform.LookAt(zenitPos);
			Quaternion q = Quaternion.LookRotation(Vector3.up, Vector3.forward);
			// The rotation blends toward a fixed orientation as moveRate² grows, then is tipped
			// 90° about local X.
			transform.rotation = Quaternion.Slerp( transform.rotation, q, moveRate*moveRate);
			transform.Rotate(Vector3.right, 90.0f,Space.Self);
		}
				
		if ( t > moveTime && isFalling)
		{
			isFalling = false;
			
		}
	}
	
	
	public void SetVars(Vector3 startVel, float fadeTimeFromVelocityToFall, Vector3 fallDirection, float transportSpeed, float swingFrequency, float swSize, FloatDelegate leafHitGroundInTimeDel)
	{
		isFalling = true;
		startTime = Time.time;
		startVelocity = startVel;
		startPos = transform.position;
		frequency = swingFrequency;
		swingSize = swSize;
		Ray r = new Ray(transform.position + startVelocity*fadeTimeFromVelocityToFall*0.5f, fallDirection );
		
		RaycastHit hit; 
		// Cast sphere so pivot effects not are ignored
		if ( Physics.SphereCast( r, 0.15f, out hit, 20, LayerManager.GetLayerMask(CustomLayers.TERRAIN)))
		{
			// If the cast misses, endPos and zenitPos keep their previous values.
			endPos = r.origin + r.direction * hit.distance;
			zenitPos = r.origin;
		}
		
		swingDir = Vector3.Cross( r.direction, Vector3.up).normalized;
		
		
		
		// moveTime = 0.7/speed + 0.3·distance/speed; e.g. speed 2 and distance 10 give 0.35 + 1.5
		// = 1.85 s.
		moveTime = ((1.0f/transportSpeed)*0.7f + Vector3.Distance( transform.position, endPos)/transportSpeed*0.3f		);
		
		// Capped at moveTime so the blend into the fall path finishes before the fall ends.
		fadeToFallTime =Mathf.Min(fadeTimeFromVelocityToFall, moveTime);
		
		if ( leafHitGroundInTimeDel != null)
			leafHitGroundInTimeDel(moveTime);
	}
	
	
   
}
