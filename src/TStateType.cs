/// <summary>
/// State of the player character as TController.TState reports it. PlayMaker actions store the
/// number, so the values are fixed explicitly; IDLE and WALK come from the older controller and
/// no current state reports them.
/// </summary>
public enum TStateType {
	IDLE = 0,
	WALK = 1,
	FLYING = 2,
	ROLLING = 3,
	SHREADED = 4,
	STANDING = 5,
	MID_AIR_STEERING = 6,
	TURN_TO_FACE_CAM = 7,
	THROWING = 8,
	MUSVAAGE = 9,
	PUSHED = 10,
	MARCH = 11,
	PLANE_FLY = 12,
	PLANE_STEER = 13,
	PLANE_CRUISE = 14,
	PLANE_PAUSED = 15
}
