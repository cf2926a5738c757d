/// <summary>
/// Tail of a speech bubble: the arrow towards the speaker (the default), thought bubbles, or none.
/// The values are fixed explicitly, so adding members does not shift the existing ones.
/// </summary>
public enum BubbleTailType {
	ARROW = 0,
	THOUGHT = 1,
	NONE = 2
}
