using UnityEngine;

public partial class PlacedFacialElement
{
	/// <summary>
	/// uvs is the element's rect on its texture. placement is the rect it covers in the face's
	/// normalized [0, 1] space, sized by the uvs times sizeFactor; that space runs opposite to the
	/// facial parent's axes, so its centre sits at the middle less Offset, and the caller's flip
	/// puts the element at Offset from the parent origin.
	/// </summary>
	void GetRelativeRectForPlacedElement(out Rect uvs, out Rect placement)
	{
		uvs = element.GetUVs();
		placement = new Rect(0f, 0f, uvs.width * sizeFactor, uvs.height * sizeFactor);
		placement.center = new Vector2(0.5f, 0.5f) - Offset;
	}
}
