/// <summary>
/// Exposes one read-only float, Blockedness, for implementing types to report.
/// </summary>
public interface IControlState_TAirPlane {
	float Blockedness { get; }
}
