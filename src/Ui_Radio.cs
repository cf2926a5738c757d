using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ui radio.
/// This sets up and manages all elements of the radio tuner, based off the radio wheel and checks if the response is
/// correct by passing to an fsm, checks it locally and also checks it against the particular channel object
/// when it is limited to volume or a specific audio source.
/// </summary>
public class Ui_Radio : MonoBehaviour
{	
	public RadioWheel			radioWheel;				// The script interfacing with the wheel of the radio
	public Channel[]			channels;				// Information about each channel (they are order by highest freq first)
	public Text					freqText;				// The text object showing the frequency
	public GameObject			correctLight;			// The light turning on when the target freq is found
	public GameObject			newEffect;				// The new icon GO to show when tuner unlocked (nothing changed)
	[Tooltip("Wiggle anim curve")]
	public AnimationCurve		wiggleCurve;			// Wiggle anim curve
	[Tooltip("The amount the wheel will wiggle before turning it")]
	public float				wiggleAmount = 5;		// The amount of rotation at the moment
	[Tooltip("The speed of the wiggle")]
	public float				wiggleTime = 2;			// The speed of the change to the wiggle animation curve
	private float				wiggleT;				// changes from 0-1
	private	bool				wiggle = true;			// Is the radio wiggling?
	public GameObject			wheel;					// Wheel is used to rotate without influencing RadioWheel
	private Vector2				center;					// The center of the wheel
	private float	 			speed;					// The current angular speed
	private float				lastAngle;				// record last angle to see how far to rotate
	public float				startFreq;				// The set start position of the tuner
	private float				currentFreq;			// The current freq of the tuner
	public float				freqMultiplier = 1;		// The multiplier of the freq
	public PlayMakerFSM			fsm;					// Facilitates sending events
	[HideInInspector]
	public PlayMakerFSM			fsmRotate;				// FSM to send event, set only because it needs to be set after creation
	[HideInInspector]
	public string				rotateEventToSend;		// The event
	private bool				fsmSend;				// Only send event once
	private AudioSource			aSource;				// Used when off or tuned to another channel
	private AudioDistortionFilter aDistortion;			// Audio distortion when moving the radio

	// Setup this radio based on some visual
	public void BuildRadio (bool active = true)
	{
		aSource = GetComponent<AudioSource>();
		aDistortion = GetComponent<AudioDistortionFilter>();

		currentFreq = startFreq;
		freqText.text = currentFreq + " MHz";
		newEffect.SetActive(false);

		wiggle = active;

		if (active)
		{
			TestAudioFreq(currentFreq);
			WheelRotating(0, false);
		}

		radioWheel.enabled = active; // disableOnStart of whole object messes this up for some reason?
	}

	private void Update ()
	{
		// Wiggle dat arse
		if (wiggle)
		{
			// wiggleT climbs from 0 to 1 over wiggleTime seconds, then wraps to 0 and the curve
			// plays again.
			wiggleT += Time.deltaTime / wiggleTime;
			float amount = wiggleCurve.Evaluate(Mathf.Lerp(0, 1, wiggleT)) * wiggleAmount;

			// Test for t reset
			if (wiggleT >= 1)
			{
				wiggleT = 0;
			}

			WheelRotating(amount, false);
		}
	}

	// Play the sound track that is attached if the freq ranges are correct
	public void WheelRotating (float angle)
	{
		// A user turn stops the wiggle for good and hides the new icon.
		wiggle = false;
		newEffect.SetActive(false);

		WheelRotating(angle, true);
	}

	public void WheelRotating (float angle, bool user)
	{		
		speed = angle;
		// Turning the wheel forward lowers the frequency; with multiplier 1, an angle of 2 moves
		// 10.0 down to 8.0.
		currentFreq += -speed * freqMultiplier;

		// The frequency is held in 0..30; at either limit the wheel does not turn and distortion
		// is left as it was.
		if (currentFreq < 0)
		{
			currentFreq = 0;
		}
		else if (currentFreq > 30)
		{
			currentFreq = 30;
		}
		else
		{
			wheel.transform.Rotate(Vector3.forward, speed);
			// Distortion follows the speed and is capped at 0.7, so an angle of 20 or more gives
			// the full cap.
			aDistortion.distortionLevel = Mathf.Clamp(Mathf.Abs(speed/20), 0, 0.7f);
		}

		TestAudioFreq(currentFreq);
		freqText.text = currentFreq.ToString("f1") + " MHz";

		// Only the first user turn sends the rotate event; the wiggle never sends it.
		if (user && fsmRotate != null && !fsmSend)
		{
			fsmRotate.SendEvent(rotateEventToSend);
			fsmSend = true;
		}
	}

	// Decrease audio distortion to normal
	public void WheelStopped ()
	{
		aDistortion.distortionLevel = 0;
	}

	// Only play audio on the required channels
	private void TestAudioFreq (float freq)
	{

		// Loop through audio clips and if within the required range play using external
		foreach(Channel channel in channels)
		{
			if (channel.endFreq >= freq)
			{
				// Play channel
				// Show the light if in correct place
				if (channel.targetChannel)
				{
					if (!correctLight.activeSelf)
					{
						correctLight.SetActive(true);
					}
				}
				else if (correctLight.activeSelf)
				{
					correctLight.SetActive(false);
				}

				// Play the track
				if (aSource.clip != channel.channelSound)
				{
					aSource.clip = channel.channelSound;
					aSource.volume = channel.volume;
					aSource.Play();
					fsm.SendEvent(channel.eventToSend);
				}

				// we're there, get out, don't contine through the audio clips or will play the others
				break;
			}
		}
	}

	private void OnDestroy ()
	{
		SpeechBubbleProducer[] bps = GetComponentsInChildren<SpeechBubbleProducer>();
		foreach(SpeechBubbleProducer bp in bps)
		{
			bp.Deactivate(null);
		}
	}
}
