/*
 * Passes every rendered camera image through a material built from the "Hidden/Negative" shader,
 * with "_bwBlend" at 1, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NegativeEffect : MonoBehaviour
{
    Material material;
  
    void Awake ()
    {
        material = new Material(Shader.Find("Hidden/Negative"));
    }
  
    // Postprocess the image
    void OnRenderImage (RenderTexture source, RenderTexture destination)
    {
    	material.SetFloat("_bwBlend", 1);
        Graphics.Blit (source, destination, material);
    }
}
