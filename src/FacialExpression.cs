/*
 * Asset assigning a placed element to each of the five face slots, with a content hash and a merge
 * used by CharacterFace.
 */
using UnityEngine;

public class FacialExpression : SequentialFacialElement
{
    public PlacedFacialElement eyeL;
    public PlacedFacialElement eyeR;
    public PlacedFacialElement eyeBrowL;
    public PlacedFacialElement eyeBrowR;
    public PlacedFacialElement mouth;

    /// <summary>
    /// When true, CharacterFace hides slots without an element and replaces the current expression
    /// instead of merging.
    /// </summary>
    public bool enforceEmptyElements = true;

    /// <summary>
    /// Weights 1, 3, 7, 11 and 13 make the same element change the sum differently depending on its
    /// slot.
    /// </summary>
    public int GetCustomHashCode()
    {
        int hash = 0;
        if (eyeL != null)
        {
            hash += eyeL.GetCustomHashCode();
        }
        if (eyeR != null)
        {
            hash += eyeR.GetCustomHashCode() * 3;
        }
        if (eyeBrowL != null)
        {
            hash += eyeBrowL.GetCustomHashCode() * 7;
        }
        if (eyeBrowR != null)
        {
            hash += eyeBrowR.GetCustomHashCode() * 11;
        }
        if (mouth != null)
        {
            hash += mouth.GetCustomHashCode() * 13;
        }
        hash += enforceEmptyElements.GetHashCode();
        return hash;
    }

    /// <summary>
    /// Each slot comes from other when its element is set, otherwise from this expression. The
    /// result keeps enforceEmptyElements at its default of true.
    /// </summary>
    public FacialExpression ProduceMerged(FacialExpression other)
    {
        FacialExpression merged = CreateInstance<FacialExpression>();

        merged.eyeBrowL = other.eyeBrowL.element != null ? other.eyeBrowL : eyeBrowL;
        merged.eyeBrowR = other.eyeBrowR.element != null ? other.eyeBrowR : eyeBrowR;
        merged.eyeL = other.eyeL.element != null ? other.eyeL : eyeL;
        merged.eyeR = other.eyeR.element != null ? other.eyeR : eyeR;
        merged.mouth = other.mouth.element != null ? other.mouth : mouth;

        return merged;
    }
}
