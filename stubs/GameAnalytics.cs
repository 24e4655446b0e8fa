// Stand-in for the GameAnalytics SDK, not its code: logs what it is sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize() { Debug.Log("[GameAnalytics] Initialize"); }

        public static void NewDesignEvent(string eventName, float eventValue) { Debug.Log("[GameAnalytics] NewDesignEvent " + eventName + " " + eventValue); }
    }
}
