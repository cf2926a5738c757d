/// <summary>
/// Integer-coded body regions, from the full body down to the head.
/// </summary>
public enum AnimationAnchor {
	FULL_BODY = 0,
	UPPER_BODY = 1,
	LOWER_BODY = 2,
	SHOULDER_RIGHT = 3,
	SHOULDER_LEFT = 4,
	HIP_RIGHT = 5,
	HIP_LEFT = 6,
	HEAD = 7
}
