/*
 * Starts the attached AudioSource in Start and fades its volume up from zero to the level it had
 * in Awake.
 */
using UnityEngine;

public class StartAndFadeUpAudioSourceOnAwake : MonoBehaviour
{
	[Range(0.1f,100f)]
	public float fadeTime = 2f;
	private float startTIme = -1f;
	private float endValue;
	private bool hasFadedUpFully;
	private AudioSource aSource;
	
	void Awake()
	{
		aSource  = GetComponent<AudioSource> ();
		endValue = aSource.volume;
		aSource.volume = 0f;
	}
	
	void Start()
	{
		startTIme = Time.time;
		aSource.Play ();
	}
	
	void Update()
	{
		if (!hasFadedUpFully) {
			float t = (Time.time - startTIme) / fadeTime;
			
			if(t > 1)
			{
				hasFadedUpFully = true;
				t = 1;
			}
			
			// Squared curve: at half of fadeTime, t is 0.5 and volume is a quarter of endValue.
			// After fadeTime it stays at endValue and updates stop.
			aSource.volume = endValue * Mathf.Pow(t,2);
		}
	}
}
