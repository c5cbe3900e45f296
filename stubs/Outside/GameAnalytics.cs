// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): sends nothing; writes each event to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Undefined, Source, Sink }

    public static class GameAnalytics
    {
        static void Log(string s) { Debug.Log("GameAnalytics: " + s); }

        public static void Initialize() { Log("initialized"); }
        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        { Log("business " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType); }
        public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
        { Log("resource " + flowType + " " + currency + " " + amount + " " + itemType + " " + itemId); }
        public static void NewDesignEvent(string eventName) { Log("design " + eventName); }
        public static void NewDesignEvent(string eventName, float eventValue) { Log("design " + eventName + " = " + eventValue); }
        /// <summary>
        /// Any value is logged here; the real SDK accepts only the custom dimension values listed
        /// in its settings.
        /// </summary>
        public static void SetCustomDimension01(string v) { Log("dimension01 " + v); }
        public static void SetCustomDimension02(string v) { Log("dimension02 " + v); }
        public static void SetCustomDimension03(string v) { Log("dimension03 " + v); }
    }
}
