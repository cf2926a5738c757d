using UnityEngine;

public class InvertableWithMaterial : InvertableObject 
{
	[Header("Materials")]
	public Material normalMaterial;
	public Material invertedMaterial;

	protected override void Start()
	{
		// Assigned before base.Start so the comparison in ToggleInversion has a known starting
		// material.
		myRenderer.sharedMaterial = normalMaterial;
		base.Start();
	}

	public override void ToggleInversion ()
	{
		base.ToggleInversion();

		// sharedMaterial is assigned directly, so it holds the normalMaterial or invertedMaterial
		// asset itself and this comparison matches.
		if(myRenderer.sharedMaterial == normalMaterial)
		{
			myRenderer.sharedMaterial = invertedMaterial;
		}
		else
		{
			myRenderer.sharedMaterial = normalMaterial;
		}
	}
}
