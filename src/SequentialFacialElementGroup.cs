using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expressions a face shows one after another, in order or at random, each for about
/// timeInEachPhase seconds.
/// </summary>
public class SequentialFacialElementGroup : SequentialFacialElement
{
	public List<FacialExpression> expressions = new List<FacialExpression>();
	public bool randomSequence;
	public float timeInEachPhase = 1f;
}
