/// <summary>
/// Three menu views coded zero to two: profiles, settings and credits.
/// </summary>
public enum MenuViewType {
	PROFILES = 0,
	SETTINGS = 1,
	CREDITS = 2
}
