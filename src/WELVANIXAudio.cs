/*
 * Singleton audio player that starts its AudioSource in Awake. Each frame it moves a 0–1 fade
 * value at a per-second rate and sets the volume to fullVolume times that value.
 */
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class WELVANIXAudio : MonoBehaviour
{
	private static WELVANIXAudio instance;
	
	public static WELVANIXAudio Instance
    { 
        get{
		if(instance == null)
		{
			// A scene instance is found before one is created, so a placed WELVANIXAudio keeps its
			// inspector settings.
			instance = FindObjectOfType<WELVANIXAudio>();
			if(instance == null)
			{
				GameObject go = new GameObject("WELVANIXAudio");
				instance = go.AddComponent<WELVANIXAudio>();
			}
		}
		return instance;
        }
    }

	AudioSource myAudioSrc;
	
	float currentFadeVal;
	
	public float fullVolume = 0.7f;
	
	
	/// <summary>
	/// The fade starts at 0 and rises at 0.3 per second, so sound goes from silence to full in
	/// about 3.3 seconds.
	/// </summary>
	FadeState currentFadeState = FadeState.FADING_UP;
	float currentFadePrSecond = 0.3f;
	
	void Awake()
	{
		currentFadeVal = 0.0f;
		myAudioSrc = this.gameObject.GetComponent<AudioSource>();
		myAudioSrc.Play();
	}
	
	/// <summary>
	/// A fadeTime of 0 makes the rate infinite, so the next Update jumps straight to the end state.
	/// </summary>
	public void FadeOut(float fadeTime)
	{
		currentFadeState = FadeState.FADING_DOWN;
		currentFadePrSecond = fullVolume/fadeTime;
	}
	
	public void FadeIn(float fadeTime)
	{
		currentFadeState = FadeState.FADING_UP;
		currentFadePrSecond = fullVolume/fadeTime;
	}
	
	void Update()
	{
		switch(currentFadeState){
		case FadeState.FADING_DOWN:
			
			currentFadeVal -= currentFadePrSecond*Time.deltaTime;
					
			if(currentFadeVal <= 0.0f)
			{
				currentFadeState = FadeState.FULL_OFF;
				currentFadeVal = 0.0f;		
			}
			
			
			break;
		
		case FadeState.FADING_UP:
			currentFadeVal += currentFadePrSecond*Time.deltaTime;
			
			if(currentFadeVal >= 1.0f)
			{
				currentFadeState = FadeState.FULL_ON;
				currentFadeVal = 1.0f;						
			}
			
			
			break;
			
			
		}
		
		// The volume is written in every state, so changing fullVolume still takes effect once the
		// fade has finished.
		myAudioSrc.volume = fullVolume*currentFadeVal;
		
	}
}
