/// <summary>
/// Four fade states: fully on, fully off, and fading in either direction.
/// </summary>
public enum FadeState {
	FULL_ON = 0,
	FULL_OFF = 1,
	FADING_DOWN = 2,
	FADING_UP = 3
}
