using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Every logging method here has an empty body, so nothing is sent, counted or stored.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    public static string PLAYER_PREFS_PREFIX = "hm.analitics.";
    public static string SESSION_COUNT = "session_count";
    public static int[] SESSION_COUNT_TRIGGERS = { 3, 10, 15, 20, 30 };
    
    public static string MATCHES_COUNT = "matches_count";
    public static int[] MATCHES_COUNT_TRIGGERS = {1,3,7,15,30,60};

    private bool isInitialized = false;

    /// <summary>
    /// Calling this more than once, or never, changes nothing.
    /// </summary>
    public void Initialize() {
        // No analytics in this configuration
    }
    
    /// <summary>
    /// dic defaults to null and is ignored along with eventName.
    /// </summary>
    public void LogHMGameEvent(string eventName, Dictionary<string, object> dic = null) {
        // No analytics in this configuration
    }

    public void LogHMGameEvent(string eventName, string param)
    {
        // No analytics in this configuration
    }

    /// <summary>
    /// Log IAN required purchase event
    /// https://developers.google.com/analytics/devguides/collection/ios/v3/events#purchase
    /// </summary>
    public void LogPurchase(Product product, float revenue) {
        // No analytics in this configuration
    }
    
    /// <summary>
    /// Helper method to log events with value_on triggers to avoid resending always the same event
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="triggerValues"></param>
    /// <param name="spaceDivided"></param>
    public void IncreaseEventCounterAndLogOnValues(string eventName, int[] triggerValues, bool spaceDivided = false) {
        // No analytics in this configuration
    }
}
