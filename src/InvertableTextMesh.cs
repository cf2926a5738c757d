/*
 * Text-mesh variant that only swaps between two colors on toggle, since it does not call the base
 * ToggleInversion.
 */
using UnityEngine;

public class InvertableTextMesh : InvertableObject
{
	[Header("Colors")]
	public Color normalColor;
	public Color invertedColor;

	TextMesh tM;

	protected override void Start()
	{
		tM = GetComponent<TextMesh>();
		// Reset to normalColor before base.Start so any toggle applied there flips from a known
		// color.
		tM.color = normalColor;

		base.Start();
	}

	public override void ToggleInversion ()
	{
		if(tM.color == normalColor)
		{
			tM.color = invertedColor;
		}
		else
		{
			tM.color = normalColor;
		}
	}
}
