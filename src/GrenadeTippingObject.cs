/*
 * Tips an object to a set local X angle, either animated through iTween after a short delay or
 * snapped at once, and can reset it to its starting rotation. Each instance registers itself with
 * the scene's tipping manager in Awake, and a grenade hit also reports the active scene name and
 * object name to AppMaster. The ready flag lets Tipping fire once until ForceReset or the Ready
 * setter re-arms it, and an optional PlayMaker event goes out on tipping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GrenadeTippingObject : MonoBehaviour
{
	#region Variables and references
	private bool ready = true;
	/// <summary>
	/// Seconds waited before the rotation tween and its sound begin.
	/// </summary>
	private float initialDelay = 0.3f;
	[Tooltip("x angle to rotate to")]
	public float rotateTo;
	[Tooltip("The time it will take for the object to animate after being hit")]
	public float time = 1f;
	[Tooltip("Easetype for the animation to use")]
	public iTween.EaseType easeType = iTween.EaseType.easeOutBounce;
	[Tooltip("Should the event be send when the objects starts tipping? - if false the event will be send when the object is done tipping")]
	public bool sendEventWhenStarting;
	[Tooltip("Should the event be send if the objects is tipped from progression?")]
	public bool sendEventFromProgression = true;
	[Tooltip("Set if an event should be send to the fsm when the object is tipped")]
	public PlayMakerFSM fsm;
	public string eventToSend;
	[Tooltip("the length of the line that shows where the object will tip to")]
	public float rayLength = 15f;
	[Header ("Sound")]
	[Tooltip ("Clip to be played when tipping object")]
	public AudioClip soundClip;
	[Range(0.0f, 1.0f)]
	public float volume = 1f;
	[Header ("3D settings")]
	[Range(0.0f, 1.0f)]
	[Tooltip("0 is 2D, 1 is full 3D sound")]
	public float spatialBlend = 1f;
	public AudioRolloffMode volumeRolloff;
	public float minDistance = 3f; 
	public float maxDistance = 15f;
		
	private Transform trans;
	private Quaternion startAngle;
	/// <summary>
	/// Lets ForceTipping and ForceReset run Start themselves when Start has not yet run, so trans
	/// and startAngle are set before they are read.
	/// </summary>
	private bool started; // If Start() has been called
	#endregion
	
	#region Initialization
	private void Awake()
	{	
		SceneController sc = SceneController.Instance;
		sc.GrenadeTippingManagerInstance.RegisterTippingObject( this );
	}

	// Start
	void Start ()
	{
		if(!started)
		{
			trans = transform;
			startAngle = trans.localRotation;
			started = true;
		}
	}
	#endregion
	
	#region Public methods
	// Setting a new state
	public bool Ready{ set{ ready = value; } }

	// Tipping with grenade
	public void Tipping()
	{
		if(ready)
		{
			AppMaster.Instance.AddGrenadeTippingObject (SceneManager.GetActiveScene().name, name);
			ready = false;
			Tipping(rotateTo, false);
		}
	}
	
	// Tipping function
	private void Tipping(float angle, bool fromReset = false)
	{
		StartCoroutine (TippingWithDelay( angle, fromReset ) );
	}
	private IEnumerator TippingWithDelay(float angle, bool fromReset = false )
	{
		yield return new WaitForSeconds (initialDelay);
		
		// ITween
		Hashtable args = new Hashtable();
		args.Add("x", angle);
		args.Add("islocal", true);
		args.Add("time", time);
		args.Add ("easetype", easeType);
		// Resets never attach the FSM callback; otherwise iTween calls FSM on this GameObject at
		// the start or at the end of the rotation, as sendEventWhenStarting selects.
		if(fsm != null && !fromReset)
		{
			if(sendEventWhenStarting)
			{
				args.Add ("onstart", "FSM");
				args.Add ("onstarttarget", gameObject);
			}
			else
			{
				args.Add ("oncomplete", "FSM");
				args.Add ("oncompletetarget", gameObject);
			}
		}
		iTween.RotateTo (gameObject, args);
		
		// Sound
		if( soundClip != null )
		{
			SceneController.Instance.AudioPlayerInstance.PlayAudio( soundClip, volume, gameObject, spatialBlend, volumeRolloff, minDistance, maxDistance, AudioPriority.NONE, false );
		}
	}
	
	// Fsm event
	public void FSM()
	{
		if(fsm != null)
		{
			fsm.SendEvent (eventToSend);
		}
	}
	#endregion
	
	#region Manual control
	
	// Forcing the tipping
	public void ForceTipping(bool animate, bool fromProgression = false)
	{
		if(!started)
		{
			Start ();
		}
		if(animate)
		{
			Tipping(rotateTo);
		}
		else 
		{
			// An instant tip keeps the starting Y and Z angles and replaces only X, so a rotateTo
			// of 90 with a start of (0, 45, 0) gives (90, 45, 0).
			trans.localRotation = Quaternion.Euler (rotateTo, startAngle.eulerAngles.y, startAngle.eulerAngles.z);
			if( fsm != null )
			{
				// Outside progression the event always fires; from progression it fires only when
				// sendEventFromProgression is set.
				if(!fromProgression || (fromProgression && sendEventFromProgression))
				{
					FSM ();
				}
			}
			
		}
		ready = false;
	}
	
	// Forcing negative tipping
	public void ForceReset(bool animate)
	{
		if(!started)
		{
			Start ();
		}
		if(animate)
		{
			Tipping(startAngle.eulerAngles.x, true);
		}
		else
		{
			trans.localRotation = startAngle;
		}
		ready = true;
	}
	#endregion

	#region Gizmos

	void OnDrawGizmosSelected()
	{	
		// Draw red line, direction grenade will push object
		Transform tempTrans = transform;
		// Rotates Vector3.up by the gap between rotateTo and the current local X angle, then
		// converts it to world space, showing where the object's top will point after tipping.
		Vector3 direction = tempTrans.TransformDirection ( Quaternion.Euler( rotateTo - tempTrans.localRotation.eulerAngles.x, 0, 0 ) * Vector3.up );
		Gizmos.color = Color.red;
		Gizmos.DrawRay (tempTrans.position, direction * rayLength);
	}
	#endregion
}
