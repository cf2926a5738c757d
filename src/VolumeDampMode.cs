/// <summary>
/// Which audio buses a damping request turns down. MUISIC is the spelling AudioController uses;
/// it is the same value as MUSIC.
/// </summary>
public enum VolumeDampMode {
	MUSIC = 0,
	MUISIC = MUSIC,
	ATMOS = 1,
	ALL = 2
}
