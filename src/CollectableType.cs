/// <summary>
/// Three kinds of collectable item coded zero to two: image, movie, radio.
/// </summary>
public enum CollectableType {
	IMAGE = 0,
	MOVIE = 1,
	RADIO = 2
}
