/// <summary>
/// Groups the achievement identifiers as compile-time string constants in one static class, so code
/// can refer to each achievement through a named field instead of a literal. Each field name maps
/// to exactly one identifier string, and none of the constants is computed or changed at run time.
/// </summary>
public static class GPGSIds {
	public const string achievement_the_egg = "ACHIEVEMENT_ID_THE_EGG";
	public const string achievement_secret = "ACHIEVEMENT_ID_SECRET";
	public const string achievement_army_sports_expert = "ACHIEVEMENT_ID_ARMY_SPORTS_EXPERT";
	public const string achievement_confidential = "ACHIEVEMENT_ID_CONFIDENTIAL";
	public const string achievement_top_secret = "ACHIEVEMENT_ID_TOP_SECRET";
	public const string achievement_unclassified = "ACHIEVEMENT_ID_UNCLASSIFIED";
	public const string achievement_all_or_nothing = "ACHIEVEMENT_ID_ALL_OR_NOTHING";
	public const string achievement_smoke_grenade = "ACHIEVEMENT_ID_SMOKE_GRENADE";
	public const string achievement_cosmic_top_secret = "ACHIEVEMENT_ID_COSMIC_TOP_SECRET";
	public const string achievement_1_dossier = "ACHIEVEMENT_ID_1_DOSSIER";
	public const string achievement_restricted = "ACHIEVEMENT_ID_RESTRICTED";
	public const string achievement_hallo = "ACHIEVEMENT_ID_HALLO";
}
