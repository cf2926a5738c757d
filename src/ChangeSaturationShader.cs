/*
 * Fades the "_Sat" and "_Con" floats of this object's renderer material from their current values
 * to new targets over a set time. FadeToNewValues reads the start values and restarts progress,
 * and Update then advances the blend each frame until progress passes 1.
 */
using UnityEngine;

public class ChangeSaturationShader : MonoBehaviour {

	Renderer render;

	float startSat;
	float startCon;
  float TimeParam;

	float newSaturation = 1f;
	float newContrast = 1f;

  float time = 1f;

  void Update()
  {
      if (render != null && render.material != null)
      {
          if (TimeParam <= 1f)
          {
              // With time 2 at 60 frames per second, each frame adds about 0.0083, so the fade
              // lasts about 120 frames.
              TimeParam += Time.deltaTime / time;
              render.material.SetFloat("_Sat", Mathf.Lerp(startSat, newSaturation, TimeParam));
              render.material.SetFloat("_Con", Mathf.Lerp(startCon, newContrast, TimeParam));
          }
      }
  }

  public void FadeToNewValues(float newSat, float newCon, float newSpeed)
  {
      TimeParam = 0f;
      newSaturation = newSat;
      newContrast = newCon;
      time = newSpeed;

      if (render == null)
      {
          render = GetComponent<Renderer>();
      }

      if (render != null)
      {
          startSat = render.material.GetFloat("_Sat");
          startCon = render.material.GetFloat("_Con");
      }
      else
      {
          Debug.Log("No renderer on: " + gameObject.name);
      }
  }

  public void SetNewValues(float newSat, float newCon)
  {
      
      if(render == null)
      {
          render = GetComponent<Renderer>();
      }

      if(render != null)
      {
          newSaturation = newSat;
          newContrast = newCon;

          // Progress 1 still passes the check in Update, so on the next frame it goes past 1 and
          // Mathf.Lerp, which clamps, writes the new values at once.
          TimeParam = 1f;
      }
  }
}
