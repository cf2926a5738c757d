using UnityEngine;

#pragma warning disable 0414

public class Turbulence : MonoBehaviour {
	
	public float WindRotationSpeed = 1.0f;
	public float MaxWindSpeed = 20;
	
	
	
	//=============================================//
	//											   //
	//----------------- Animation -----------------//
	//											   //
	//=============================================//	
	#region Animation
	public float TMinHeight = 10.0f;
	public float TMaxHeight = 120.0f;
	
	//=============================================//
	//											   //
	//----------------- TURBULENCE ----------------//
	//											   //
	//=============================================//
	#region TURBULENCE
	
	/// <summary>
	/// Gets the height factor: T's height divided by TMaxHeight.
	/// </summary>
	/// <value>The height factor.</value>
	private float HeightFactor {
		get {
			// Not clamped: above TMaxHeight this exceeds 1 and the punch animations grow with it.
			return tCon.transform.position.y/TMaxHeight;
		}
	}
	
	[RangeAttribute(0, 5)]
	public float lowInterval = 0.5f;
	
	[RangeAttribute(1,6)]
	public float highInterval = 2f;
	
	// List of random turbulence sounds
	[Tooltip("List of random turbulence sounds")]
	public AudioClip[] windSounds;
	
	void Start () {
		sC = SceneController.Instance;
		tCon = sC.tController;
		camControl = sC.camControl;
		timeToChange = Random.Range (lowInterval, highInterval);
	}
	
	void Update () {
		
		// LookRotation needs a non-zero direction, so a stationary rigidbody leaves the yaw
		// unchanged.
		if ( tCon.MyRigidBody.velocity != Vector3.zero) 
		{
			Quaternion rotation = Quaternion.LookRotation(tCon.MyRigidBody.velocity);
			// Only yaw follows the velocity; pitch and roll are kept so the roll added below
			// accumulates.
			this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles.x, 
																					 rotation.eulerAngles.y, 
																					 transform.rotation.eulerAngles.z), 
										Time.deltaTime*5);
		}

		this.transform.Rotate(0.0f, 0.0f, Time.deltaTime*WindRotationSpeed, Space.Self);

		if (tCon.CurrentControlsState is ControlState_TAirplaneBase) 
		{
			timeToChange -= Time.deltaTime;
			if (timeToChange <= 0) // time to wind or stop wind
			{
				// Alternates between a one-second gust and a calm gap of lowInterval to
				// highInterval seconds.
				inTurb = !inTurb; // swap turbulence state
				if(inTurb) // just roll turbulence
				{
					// play sound
					int r = Random.Range(0, windSounds.Length); // integer that is not max so remember one is missing
					sC.AudioPlayerInstance.Play2DAudio(windSounds[r]);
					timeToChange = 1; // time to have force applied to character
					// The punch animations
					iTween.PunchPosition(tCon.gameObject,iTween.Hash("x", 2*HeightFactor, "y", 2*HeightFactor, "islocal", true, "time",1));
					iTween.PunchPosition(camControl.gameObject, iTween.Hash("y", 5*HeightFactor, "islocal", true, "time",3));
				}
				else // turb time is measured in seconds...
				{ 
					timeToChange = Random.Range (lowInterval, highInterval);
				}
			}

			// Gusts are skipped while inside an updraft.
			if (inTurb && ControlState_TAirplaneBase.ActiveUpdraft == null) 
			{
				tCon.MyRigidBody.AddForce(windArrow.transform.forward * WindSpeed());

			}
		}
	}
	
	float WindSpeed() 
	{
		if (tCon.transform.position.y <= TMaxHeight) 
		{	// Scales linearly with height, reaching max speed at TMaxHeight
			// Example: at height 60 with TMaxHeight 120 and MaxWindSpeed 20 this returns 10;
			// negative heights give negative speed.
			return ((tCon.transform.position.y) / TMaxHeight) * MaxWindSpeed;
		}
		else
		{
			return MaxWindSpeed;
		}
	}
	
	public Transform windArrow;
	SceneController sC;
	TController tCon;
	CamControlParented camControl;
	
	float timeToChange = 0;
	bool inTurb;
	float turbVel;
	
	#endregion
	#endregion
}
