// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): prints each design event to stdout.
using System;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName)
        {
            Console.WriteLine("[analytics] " + eventName);
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Console.WriteLine("[analytics] " + eventName + " value=" + eventValue);
        }
    }
}
