// Stand-in for the GameAnalytics SDK (design events sent to the analytics service).
// It is a stand-in: no network, events are only kept in memory and printed.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        /// <summary>Every design event id, in order (test side).</summary>
        public static List<string> events = new List<string>();

        public static void NewDesignEvent(string eventId)
        {
            events.Add(eventId);
            Debug.Log("[analytics] design event: " + eventId);
        }
    }
}
