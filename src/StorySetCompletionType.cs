/// <summary>
/// The reward a completed story set gives. The values are fixed explicitly, so adding members
/// does not shift the existing ones.
/// </summary>
public enum StorySetCompletionType {
	NONE = 0,
	MOVIE = 1,
	IMAGE = 2,
	AUDIO = 3
}
