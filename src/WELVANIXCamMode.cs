/// <summary>
/// Three camera modes: no control, full control, or control without look.
/// </summary>
public enum WELVANIXCamMode {
	NO_CONTROL = 0,
	FULL_CONTROL = 1,
	NO_LOOK = 2
}
