/*
 * Tips a prop over when the player enters its trigger and stands it back up once the tracked
 * tTrans object is far enough away. Start reads the rotation and facing axes from the initial
 * orientation and precomputes the start rotation and two fallen rotations. OnTriggerEnter picks
 * the fall direction by which side of the facing axis the player is on. FallDown and RiseUp both
 * run RotateTo, which eases between rotations along an AnimationCurve; after a fall it starts
 * RiseUpChecker, which polls the distance and clears triggered before rising so the prop can fall
 * again.
 */
using UnityEngine;
using System.Collections;

public class FallingSmallProps: MonoBehaviour {

	#region Public Fields
	public bool active = true;
	
	[Tooltip("The axis to rotate around (x is default)")]
	public Angle axis;
	
	[Tooltip("What axis should the script use as the forward axis to determine what direction the player triggers from (z is default, but some models might have strange axis')")]
	public Angle forward = Angle.Z;
	
	public float fallFrontAngle = 90f;
	public float fallBackAngle = -90f;
	
	[Tooltip("How long away T needs to be before the prop rises again after falling")]
	public float riseAgainDistance = 15f;
	
	public enum Angle
	{
		X,
		Y,
		Z
	}
	#endregion Public Fields
	#region Private Fields
	private AppSettings aS;
	private bool triggered;
	
	private Transform trans;
	private Vector3 rotateAround;
	private Vector3 transForward;
	
	/// <summary>
	/// Squared so it compares directly with the squared distance in RiseUpChecker; e.g. 15 becomes
	/// 225.
	/// </summary>
	private float riseAgainDistanceCalculated;
	private Transform tTrans;
	
	/// <summary>
	/// Handle for RiseUpChecker so a restart stops the earlier run; StopAllCoroutines in FallDown
	/// and RiseUp also ends it.
	/// </summary>
	private Coroutine coroutine;
	
	private Quaternion startRotation;
	private Quaternion fallFrontRotation;
	private Quaternion fallBackRotation;
	#endregion Private Fields
    #region Unity Callbacks
    //=================================================
	private void Start () {
		aS = AppMaster.Instance.settings;
		tTrans = SceneController.Instance.tController.Trans;
		
		trans = transform;
		
		// Axes are read once from the start rotation, so they stay fixed world-space directions
		// even while the prop is tipped.
		switch (axis)
		{
		case Angle.X:
			rotateAround = trans.right; break;
		case Angle.Y:
			rotateAround = trans.up; break;
		case Angle.Z:
			rotateAround = trans.forward; break;
		default:
			rotateAround = trans.right;
			break;
		}
		switch (forward)
		{
		case Angle.X:
			transForward = trans.right; break;
		case Angle.Y:
			transForward = trans.up; break;
		case Angle.Z:
			transForward = trans.forward; break;
		default:
			transForward = trans.forward;
			break;
		}
		
		riseAgainDistanceCalculated = riseAgainDistance*riseAgainDistance;
		
		startRotation = trans.rotation;
		// Rotation about the world-space axis applied on top of the start rotation; with the
		// defaults the prop tips 90° one way or -90° the other.
		fallFrontRotation = Quaternion.AngleAxis(fallFrontAngle, rotateAround) * trans.rotation;
		fallBackRotation = Quaternion.AngleAxis(fallBackAngle, rotateAround) * trans.rotation;
	}
	
	void OnTriggerEnter(Collider other){
		// triggered blocks further falls until RiseUpChecker clears it, so the prop ignores the
		// player while fallen.
		if (active && !triggered){
			if(other.CompareTag("Player"))
			{
				triggered = true;
				Vector3 dirToPlayer = other.transform.position - trans.position;

				// player in front of obj
				if(Vector3.Dot(transForward, dirToPlayer) >= 0)
				{
					FallDown(false);
				}
				
				// player behind obj
				if(Vector3.Dot(transForward, dirToPlayer) < 0)
				{
					FallDown(true);
				}
			}
		}
	}
    //=================================================
    #endregion Unity Callbacks
    #region Custom Events
    //=================================================
	private void FallDown(bool fallFront)
	{
		if (aS.fallingFallSound.clip != null)
		{
			SceneController.Instance.AudioPlayerInstance.Play2DAudio(aS.fallingFallSound);
		}
		
		// Only one RotateTo drives the rotation at a time, and each starts from the current
		// rotation, so interrupting a motion does not jump.
		StopAllCoroutines();
		StartCoroutine(RotateTo(trans.rotation, fallFront ? fallFrontRotation : fallBackRotation , aS.fallingFallTime, aS.fallingFallDownCurve));
	}
	
	private void RiseUp()
	{
		if (aS.fallingRiseSound.clip != null)
		{
			SceneController.Instance.AudioPlayerInstance.Play2DAudio(aS.fallingRiseSound);
		}

		StopAllCoroutines();
		StartCoroutine(RotateTo(trans.rotation, startRotation, aS.fallingRiseTime, aS.fallingRiseUpCurve));
	}
	
	private IEnumerator RotateTo(Quaternion start, Quaternion target, float time, AnimationCurve curve)
	{
		float t = 0;
		float ease = 0;
		while (true)
		{
			// t advances by the fraction of the duration elapsed this frame and is clamped, so the
			// last step lands exactly on curve(1); LerpUnclamped lets curves overshoot beyond
			// 0..1.
			t += Time.deltaTime / time;
			if (t > 1)
				t = 1;
			
			ease = curve.Evaluate(t);
			
			trans.rotation = Quaternion.LerpUnclamped(start, target, ease);
			
			if (t == 1)
			{
				break;
			}
			yield return new WaitForEndOfFrame();
		}
		
		// Runs only after falling (triggered is still set), so a finished fall restarts the distance
		// check.
		if (triggered)
			RiseUpCheckerStart();
	}
	
	private void RiseUpCheckerStart()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		
		coroutine = StartCoroutine(RiseUpChecker());
	}
	
	private IEnumerator RiseUpChecker()
	{
		// Waits the configured time first, then checks once per second.
		yield return new WaitForSeconds(aS.fallingRiseAgainWaitTime);
		
		while (true)
		{
			if (MathUtils.GetDistanceSquared(trans.position, tTrans.position) > riseAgainDistanceCalculated)
			{
				triggered = false;
				RiseUp();
				break;
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
	#endregion Custom Events
}
