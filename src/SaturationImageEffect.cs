/*
 * Post-processes the camera image with a brightness and saturation that depend on how close T is
 * to two transforms. OnRenderImage uses the dad effect when T is within its range, otherwise the
 * light effect, and leaves both values at 1 elsewhere. FadeToNewValues records the current range,
 * saturation and brightness settings as start points along with their targets, and Update then
 * blends them over the fade time, which changes what later frames render.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SaturationImageEffect : MonoBehaviour
{
	public Transform dadTrans;
	public Transform lightTrans;
	TController tCon;
	Material material;
	[Tooltip("brightness close to dad, below 1 will make the screen darker")]
	public float brightnessDad = 0.7f;
	[Tooltip("the range where the effects of dad will start, effect will grow stronger the closer T is to dad")]
	public float rangeDad = 15;
	[Tooltip("saturation close to dad")]
	public float saturationDad;
	[Tooltip("brightness close to light")]
	public float brightnessLight = 1.8f;
	[Tooltip("the range where the effects of the light will start, effect will grow stronger the closer T is to the light")]
	public float rangeLight = 50;
	[Tooltip("saturation close to light")]
	public float saturationLight = 3;

    private bool lightActive = true;
    
	bool fade;
	
	float targetRangeDad;
	float targetSatDad;
	float targetBrightDad;
	
	float targetRangeLight;
	float targetSatLight;
	float targetBrightLight;
	
	float startRangeDad;
	float startSatDad;
	float startBrightDad;
	
	float startRangeLight;
	float startSatLight;
	float startBrightLight;
	
	float fadeTime;
	float timeParam;

    public bool LightActive { get { return lightActive; } set { lightActive = value; } }
    
    private bool dadActive = true;
    public bool DadActive { get { return dadActive; } set { dadActive = value; } }

	void Awake ()
	{
		// Needs SceneController.Instance and its tController at Awake, because OnRenderImage reads
		// T's position every frame.
		tCon = SceneController.Instance.tController;
        material = new Material(Shader.Find("Hidden/Saturation"));

	}

	// Postprocess the image
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		float brightness = 1;
		float saturation = 1;
		// A missing transform gives float.MaxValue, which never falls within range, so that effect
		// is skipped.
		float distDad = dadTrans == null ? float.MaxValue : Vector3.Distance(tCon.Trans.position, dadTrans.position);
		float distLight = lightTrans == null ? float.MaxValue : Vector3.Distance(tCon.Trans.position, lightTrans.position);

		// Dad takes precedence, and the light effect applies only when the dad effect does not.
		if(dadActive && distDad <= rangeDad)
		{
			// Param is 0 at the transform and 1 at the range edge; with rangeDad 15 and distance
			// 7.5, brightness is Lerp(0.7, 1, 0.5) = 0.85.
			float param = distDad / rangeDad;
			brightness = Mathf.Lerp(brightnessDad, 1, param);
			saturation = Mathf.Lerp(saturationDad, 1, param);
		}
        else if (lightActive && distLight <= rangeLight)
		{
			float param = distLight / rangeLight;
			brightness = Mathf.Lerp(brightnessLight, 1, param);
			saturation = Mathf.Lerp(saturationLight, 1, param);
		}
		
		material.SetFloat("_Bright", brightness);
        material.SetFloat("_Sat", saturation);
        Graphics.Blit(source, destination, material);
	}
	
	void Update()
	{
		if(fade && material != null)
		{
			// A fade time of 0 or less ends the fade at once without changing any value.
			if(timeParam < 1 && fadeTime > 0)
			{
				timeParam += Time.deltaTime / fadeTime;
				// A negative target leaves that setting untouched, so callers can fade only some
				// values by passing negatives for the rest.
				if(targetRangeDad >= 0)
				{
					// Mathf.Lerp clamps the progress, so the last step lands exactly on the target
					// even when timeParam passes 1.
					rangeDad = Mathf.Lerp(startRangeDad, targetRangeDad, timeParam);
				}
				if(targetSatDad >= 0)
				{
					saturationDad = Mathf.Lerp(startSatDad, targetSatDad, timeParam);
				}
				if(targetBrightDad >= 0)
				{
					brightnessDad = Mathf.Lerp(startBrightDad, targetBrightDad, timeParam);
				}
				if(targetRangeLight >= 0)
				{
					rangeLight = Mathf.Lerp(startRangeLight, targetRangeLight, timeParam);
				}
				if(targetSatLight >= 0)
				{
					saturationLight = Mathf.Lerp(startSatLight, targetSatLight, timeParam);
				}
				if(targetBrightLight >= 0)
				{
					brightnessLight = Mathf.Lerp(startBrightLight, targetBrightLight, timeParam);
				}
			}
			else
			{
				// The fade ends on the frame after progress reaches 1.
				fade = false;
				timeParam = 0;
			}
		}
	}
	
	public void FadeToNewValues(float newRangeDad, float newSatDad, float newBrightDad, float newRangeLight, float newSatLight, float newBrightLight, float newFadeTime)
	{
		targetRangeDad = newRangeDad;
		targetSatDad = newSatDad;
		targetBrightDad = newBrightDad;
		
		targetRangeLight = newRangeLight;
		targetSatLight = newSatLight;
		targetBrightLight = newBrightLight;
		
		fadeTime = newFadeTime;
		
		startRangeDad = rangeDad;
		startSatDad = saturationDad;
		startBrightDad = brightnessDad;
		
		startRangeLight = rangeLight;
		startSatLight = saturationLight;
		startBrightLight = brightnessLight;
		
		fade = true;
		// Because progress restarts, a new call during a running fade starts from the current,
		// partly faded values.
		timeParam = 0;
	}
}
