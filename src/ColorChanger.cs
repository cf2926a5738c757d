/*
 * Each frame swings the material color between two colors and scrolls two texture offsets over
 * time, all scaled by frequency.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour {

	public Color32 color1;
	public Color32 color2;

	public float frequency = 1;
	public float phase;

	Material myMaterial;

	// Use this for initialization
	void Start () {
		myMaterial = GetComponent<MeshRenderer>().material;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The sine runs at twice the frequency and is mapped to 0..1, so with frequency 1 a full
		// color cycle takes 0.5 seconds.
		myMaterial.color = Color.Lerp(color1, color2, Mathf.Sin((Time.time * 2 * Mathf.PI * frequency * 2))*0.5F + 0.5F);
		myMaterial.SetVector("_SecondOffset", new Vector4(1 - Time.time * frequency * .5f, 1 - Time.time * frequency, 0, 0));
		myMaterial.SetTextureOffset("_MainTex", new Vector2(1,0)*(Time.time * frequency));
	}
}
