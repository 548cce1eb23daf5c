// Stand-in for Unity Analytics (UnityEngine.Analytics): no service here; every custom event is kept, in order,
// in Analytics.SentEvents (name and parameters) for tests, and printed to the log for the start.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> SentEvents =
            new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            SentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            Engine.Log.WriteLine("[analytics] " + customEventName);
            return AnalyticsResult.Ok;
        }
    }
}
