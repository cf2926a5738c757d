/*
 * Renderer variant that also swaps the material color between a normal color and its RGB
 * complement on each toggle, tracking the current state in inverted.
 */
using UnityEngine;

public class InvertableWithColor : InvertableObject
{
	[Header("Color")]
	[Tooltip("If the size of the array is 0, it will use the color from the material")]
	public Color[] colors = new Color[1];

	Color normalColor;
	Color invertedColor;
	bool inverted = false;

	protected override void Start()
	{
		base.Start();

		// With an empty colors array the normal color is taken from the renderer's material.
		if(colors.Length == 0)
		{
			normalColor = myRenderer.material.color;
		}
		else
		{
			normalColor = colors[0];
		}
		invertedColor = InvertColor(normalColor);
	}

	public override void ToggleInversion()
	{
		base.ToggleInversion();

		inverted = !inverted;

		InvertColorOnMaterial();
	}

	void InvertColorOnMaterial()
	{
		if(inverted)
		{
			myRenderer.material.color = invertedColor;
		}
		else
		{
			myRenderer.material.color = normalColor;
		}
	}

	Color InvertColor(Color color) {
		// Alpha becomes 1; e.g. (0.2, 0.5, 1) becomes (0.8, 0.5, 0).
		return new Color(1.0f - color.r, 1.0f - color.g, 1.0f - color.b);
	}

	public void SetNewColor(Color newColor){
		// Only a different color rewrites the material, in whichever state is current.
		if (newColor != normalColor) {
			normalColor = newColor;
			invertedColor = InvertColor(newColor);
			InvertColorOnMaterial();
		}
	}

	// Internal callback
	public void ShiftColors(int newColorElement) {
		// Out-of-range indices are ignored; unlike SetNewColor this does not write the material,
		// so the change shows on the next toggle.
		if (newColorElement >= 0 && newColorElement < colors.Length) {
			normalColor = colors[newColorElement];
			invertedColor = InvertColor(normalColor);
		}
	}
	
}
