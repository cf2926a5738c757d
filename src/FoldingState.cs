/// <summary>
/// Four folding states: two in motion, and two at rest, fully folded or unfolded.
/// </summary>
public enum FoldingState {
	FOLDING = 0,
	UNFOLDING = 1,
	FULLY_FOLDED = 2,
	FULLY_UNFOLDED = 3
}
