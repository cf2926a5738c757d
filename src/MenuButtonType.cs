/// <summary>
/// Ten menu button kinds coded zero to nine, from the main menu to the world map.
/// </summary>
public enum MenuButtonType {
	MENU = 0,
	MATRIX = 1,
	E_SECTION = 2,
	EVENTLOG = 3,
	MAP = 4,
	COMPASS = 5,
	GRENADE = 6,
	GLASSES = 7,
	FERRITCOUNTER = 8,
	WORLDMAP = 9
}
