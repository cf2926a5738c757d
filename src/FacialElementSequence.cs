/*
 * Asset listing timed expressions or groups that CharacterFace.PlaySequence plays in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacialElementSequence : SequentialFacialElement
{
    public float sequenceDelay;
    public List<TimedSequentialFacialElement> elements;
}
