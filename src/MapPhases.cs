/// <summary>
/// Five map phases numbered from one, so no member has the value zero.
/// </summary>
public enum MapPhases {
	PHASE_ONE = 1,
	PHASE_TWO = 2,
	PHASE_THREE = 3,
	PHASE_FOUR = 4,
	PHASE_FIVE = 5
}
