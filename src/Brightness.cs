/*
 * Full-screen image effect that copies each rendered frame to the output through a material built
 * from the Brightness Effect shader.
 */
using UnityEngine;
 
[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Color Adjustments/Brightness")] 
public class Brightness : MonoBehaviour {

	Material material;
	[Range(0,5)]
	public float brightness = 1.0f;
	
	void Start () {
	}
	
	void Update () {
	
	}
	 
	void Awake ()
	{
		material = new Material (Shader.Find ("Brightness Effect"));
	}
	
	
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		
		// Set every frame, so slider changes apply live.
		material.SetFloat("_Brightness", brightness);
				 
		Graphics.Blit (source, destination, material);
	}
}
