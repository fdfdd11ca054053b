using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports each page the player enters as an "EnterPage" analytics event through the Aether
/// analytics service; without the SDK or the service it only logs the page.
/// </summary>
public static class FlurryTopManager
{
    public static void LogEnterPage(string category, string page)
    {
        Aether.AnalyticsService analytics = Aether.SDK.getService("analytics") as Aether.AnalyticsService;
        if (analytics == null)
        {
            Debug.Log("EnterPage " + category + "/" + page + " (no analytics service)");
            return;
        }

        analytics.LogEvent("EnterPage", new Dictionary<string, object>
        {
            { "category", category },
            { "page", page }
        });
    }
}
