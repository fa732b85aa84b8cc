// Stand-in for the GameAnalytics SDK: there is no analytics server, so each event is kept in a list
// and printed.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    /// <summary>
    /// Each event call flattens its arguments into one text line, appends it to events for tests to
    /// read and logs it; Initialize does nothing.
    /// </summary>
    public static class GameAnalytics
    {
        /// <summary>Every event sent so far, as printed.</summary>
        public static readonly List<string> events = new List<string>();

        public static void Initialize()
        {
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Keep("Progression " + progressionStatus + " " + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Keep("Progression " + progressionStatus + " " + progression01 + " score " + score);
        }

        public static void NewDesignEvent(string eventName)
        {
            Keep("Design " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Keep("Design " + eventName + " " + eventValue);
        }

        public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Keep("Business " + amount + " " + currency + " " + itemType + " " + itemId + " " + cartType);
        }

        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Keep("Error " + severity + " " + message);
        }

        private static void Keep(string gameEvent)
        {
            events.Add(gameEvent);
            Debug.Log("Analytics: " + gameEvent);
        }
    }
}
