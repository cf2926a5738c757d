/// <summary>
/// What a story set counts: its own collectables, the ferrit cores, every piece of the game, or
/// the red owls. The values are fixed explicitly, so adding members does not shift the existing
/// ones.
/// </summary>
public enum StorySetType {
	NORMAL = 0,
	FERRITCORES = 1,
	TOTAL = 2,
	REDOWLS = 3
}
