/// <summary>
/// Pairs a PlayMaker FSM with the name of the event to send it.
/// </summary>
public class FSMBundle
{
	public PlayMakerFSM fsm;
	public string eventToSend;

	public FSMBundle(PlayMakerFSM playMakerFSM, string eventName)
	{
		fsm = playMakerFSM;
		eventToSend = eventName;
	}
}
