/*
 * Shows a glow over an InteractiveObject. Start instantiates the glow prefab from AppMaster
 * settings under glowEffectSpawn with its material _Alpha at 0. Update fades _Alpha toward 0
 * inside the radius and toward alphaUpdate * targetAlpha outside it, and hides the glow while the
 * object is inactive or unseen. LateUpdate turns the glow toward the camera transform.
 */
using UnityEngine;


[RequireComponent(typeof(InteractiveObject))]
public class InteractiveObject_Glow : Object_Glow {
    public Transform glowEffectSpawn;
    public bool useUniqueSclae = false;
    public float uniqueScale = 1;
    GameObject effect;
    InteractiveObject iObject;
    Renderer render;
    // Use this for initialization
    public override void Start () {
        base.Start();
        if(AppMaster.Instance.settings.glowEffect != null)
        {
            effect = (GameObject)GameObject.Instantiate(AppMaster.Instance.settings.glowEffect);
            if (useUniqueSclae)
            {
                effect.transform.localScale = Vector3.one * uniqueScale;
            }
            // Scale is set before parenting with world position kept, so the world scale stays
            // uniqueScale whatever the parent's scale; localPosition then centres the glow on the
            // spawn point.
            effect.transform.SetParent(glowEffectSpawn,true);
            effect.transform.localPosition = Vector3.zero;
            render = effect.GetComponentInChildren<Renderer>();
            glowMat = render.material;
            if(glowMat != null)
            {
                glowMat.SetFloat("_Alpha", 0);

            }
        }
        iObject = GetComponent<InteractiveObject>();
        
	}
	
	// Update is called once per frame
	public override void Update () {

        // No glow prefab was configured, so there is nothing to fade.
        if (effect == null)
        {
            return;
        }

        if (iObject.isActive)
        {
			if (render.isVisible ||iObject.HasVisibleRenderers)
			{

				effect.SetActive(true);
				if (glowMat != null)
				{
					if (iObject.IsInsideRadius)
					{
						// Lerp by fadeSpeed * deltaTime closes a fraction of the gap each frame:
						// alpha 1, fadeSpeed 2 and deltaTime 0.02 give 0.96.
						glowMat.SetFloat("_Alpha", Mathf.Lerp(glowMat.GetFloat("_Alpha"), 0, fadeSpeed * Time.deltaTime));

					}
					else
					{
						glowMat.SetFloat("_Alpha", Mathf.Lerp(glowMat.GetFloat("_Alpha"), alphaUpdate * targetAlpha, fadeSpeed * Time.deltaTime));
					}
				}
			}
			else
			{
				if (effect.activeSelf)
				{
					effect.SetActive(false);
				}
			}
        }
        else
        {
            if (effect.activeSelf)
            {
                effect.SetActive(false);
            }
        }
	}

    private void LateUpdate()
    {
        if (effect != null && SceneController.Instance.camControl != null)
        {
			if (render.isVisible || iObject.HasVisibleRenderers)
			{
				effect.transform.LookAt(SceneController.Instance.camControl.camTransMaxDistance, Vector3.up);
			}
        }
    }
}
