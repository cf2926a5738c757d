// Stand-in for Unity (UnityEngine.Analytics): AnalyticsEvent.Custom writes the event and its parameters to the log and answers Ok.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok = 0
	}

	public static class AnalyticsEvent
	{
		public static AnalyticsResult Custom(string eventName, IDictionary<string, object> eventData = null)
		{
			StringBuilder line = new StringBuilder("Analytics event: " + eventName);
			if (eventData != null)
			{
				foreach (KeyValuePair<string, object> pair in eventData)
					line.Append(" | " + pair.Key + " = " + pair.Value);
			}
			Debug.Log(line.ToString());
			return AnalyticsResult.Ok;
		}
	}
}
