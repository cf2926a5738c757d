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
		myRenderer.material = normalMaterial;
		base.Start();
	}

	public override void ToggleInversion ()
	{
		base.ToggleInversion();

		// sharedMaterial is the instance assigned via material, which is not the normalMaterial
		// asset, so this may not match.
		if(myRenderer.sharedMaterial == normalMaterial)
		{
			myRenderer.material = invertedMaterial;
		}
		else
		{
			myRenderer.material = normalMaterial;
		}
	}
}
