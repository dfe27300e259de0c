// Stand-in for UnityEngine.Analytics (Unity's analytics service): a custom event is logged and kept in memory
// (Analytics.RecordedEvents, the stand-in's own, emptied at PlayerLoopHost.Reset); nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0 }

	public static partial class Analytics
	{
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> RecordedEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

		static Analytics() { PlayerLoopHost.OnReset += RecordedEvents.Clear; }

		public static AnalyticsResult CustomEvent(string customEventName) { return CustomEvent(customEventName, null); }

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Dictionary<string, object> copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
			RecordedEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, object> pair in copy)
				pairs.Add(pair.Key + "=" + pair.Value);
			Debug.Log("Analytics.CustomEvent: " + customEventName + (pairs.Count > 0 ? " {" + string.Join(", ", pairs) + "}" : ""));
			return AnalyticsResult.Ok;
		}
	}
}
