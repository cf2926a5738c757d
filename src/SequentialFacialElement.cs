using UnityEngine;

/// <summary>
/// Anything a face can play in turn: a single expression, a timed sequence, or a group of
/// expressions.
/// </summary>
public abstract class SequentialFacialElement : ScriptableObject
{
}
