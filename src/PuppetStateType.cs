/// <summary>
/// Which speech bubble a puppet shows: one clicked open in two parts, one that plays by itself,
/// or a row of branch choices. The values are fixed explicitly, so adding members does not shift
/// the existing ones.
/// </summary>
public enum PuppetStateType {
	CLICKABLE_TWO_PART = 0,
	AUTO_PLAY = 1,
	BRANCHING = 2
}
