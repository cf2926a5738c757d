/*
 * Each frame moves a value back and forth between about 0 and 2 at one unit per second and writes
 * it to both "_Sat" and "_Con" of the target material.
 */
using UnityEngine;

public class SaturationAnimation : MonoBehaviour {

public Material TargetMateriel;
	
	float saturation;
	float contrast;

	bool goingUp;

	// Use this for initialization
	void Start ()
	{
		saturation = TargetMateriel.GetFloat("_Sat");
		contrast = TargetMateriel.GetFloat("_Con");
	}
	void Update ()
	{
		if(goingUp)
			saturation+= Time.deltaTime;
		else
			saturation-= Time.deltaTime;

		// The direction flips only after a bound is crossed, so the value can overshoot by one
		// frame's delta.
		if(saturation > 2)
			goingUp = false;
		if(saturation < 0)
			goingUp = true;

		TargetMateriel.SetFloat("_Sat", saturation);
		TargetMateriel.SetFloat("_Con", saturation);
	}
}
