/// <summary>
/// Three body parts, the head and each hand, coded zero to two.
/// </summary>
public enum BodyPart {
	HEAD = 0,
	HAND_LEFT = 1,
	HAND_RIGHT = 2
}
