// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmEvent, an event that FSM transitions are named by.
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public class FsmEvent
	{
		private static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();

		private readonly string name;

		private FsmEvent(string name)
		{
			this.name = name;
		}

		public string Name
		{
			get { return name; }
		}

		public static FsmEvent Finished
		{
			get { return GetFsmEvent("FINISHED"); }
		}

		// The one event of that name (what an action's FsmEvent field holds once picked in the editor).
		public static FsmEvent GetFsmEvent(string eventName)
		{
			FsmEvent fsmEvent;
			if (!events.TryGetValue(eventName, out fsmEvent))
			{
				fsmEvent = new FsmEvent(eventName);
				events[eventName] = fsmEvent;
			}
			return fsmEvent;
		}
	}
}
