/*
 * Asset describing one facial part as a rectangle on an atlas texture, stored in percent and read
 * back as fractions from 0 to 1.
 */
using UnityEngine;

public class FacialElement : ScriptableObject
{
    public Texture2D referenceElementsTexture;

    public Vector2 centerTexCoordsPct = new Vector2(50, 50);
    public Vector2 sizeTexPct = new Vector2(10, 10);                        //size in percent to its reference

    public Vector2 CenterTexCoords { get { return centerTexCoordsPct * 0.01f; } }
    public Vector2 SizeTex { get { return sizeTexPct * 0.01f; } }

    /// <summary>
    /// The value changes when the rectangle or the texture changes; CharacterFace compares it in
    /// the editor through the expression hash.
    /// </summary>
    public int GetCustomHashCode()
    {
        int hash = centerTexCoordsPct.GetHashCode() + sizeTexPct.GetHashCode();
        if (referenceElementsTexture != null)
        {
            hash += referenceElementsTexture.GetInstanceID();
        }
        return hash;
    }

    /// <summary>
    /// Example: centre (50, 50) and size (10, 10) give a rectangle at x 0.45, y 0.45, width 0.1,
    /// height 0.1.
    /// </summary>
    public Rect GetUVs()
    {
        return new Rect(CenterTexCoords.x - SizeTex.x * 0.5f, 
            CenterTexCoords.y - SizeTex.y * 0.5f, SizeTex.x, SizeTex.y);
    }
}
