/*
 * Places a FacialElement on a face slot with a percent offset and a size factor. It turns these
 * into the local position, scale and UVs used by CharacterFace.SetElement.
 */
using UnityEngine;

[System.Serializable]
public partial class PlacedFacialElement
{
    public FacialElement element;
    public Vector2 offsetPct;
    public float sizeFactor = 1f;

    public PlacedFacialElement() { }

    /// <summary>
    /// Copies all three fields, which lets CharacterFace swap the element during a blink without
    /// changing the expression's own placement.
    /// </summary>
    public PlacedFacialElement(PlacedFacialElement original)
    {
        element = original.element;
        sizeFactor = original.sizeFactor;
        offsetPct = original.offsetPct;
    }

    public Vector2 Offset { get { return offsetPct * 0.01f; } }

    public int GetCustomHashCode()
    {
        int hash = sizeFactor.GetHashCode() + offsetPct.GetHashCode();
        if (element != null)
        {
            hash += element.GetCustomHashCode();
        }
        return hash;
    }

    /// <summary>
    /// Gets the textures local position, scale and uvs in normalized [0, 1] - position is relative to the facialelementsparent
    /// </summary>
    public void GetRelativeUVsPositionAndScaleForPlacedElement(out Vector3 position, out Vector3 scale, out Rect uvs)
    {
        Rect placement;
        GetRelativeRectForPlacedElement(out uvs, out placement);
        // Position is 0.5 minus the placement centre; for example, centre (0.3, 0.6) gives (0.2,
        // -0.1, 0.001). Scale is the UV size times sizeFactor.
        position = new Vector3(-placement.center.x, -placement.center.y, 0.001f) + new Vector3(0.5f, 0.5f, 0f);
        scale = new Vector3(uvs.width, uvs.height, 1) * sizeFactor;
    }
}
