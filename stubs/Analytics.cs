// Stand-in for the analytics plugin, not the plugin: it sends nothing anywhere and writes each
// event hit to the log instead.
using UnityEngine;

public static class Analytics
{
    public static GoogleUniversalAnalytics gua = new GoogleUniversalAnalytics();
}

public class GoogleUniversalAnalytics
{
    public void sendEventHit(string category, string action, string label = null, int value = -1)
    {
        Debug.Log("Analytics event: " + category + " / " + action + (label == null ? "" : " / " + label) + (value < 0 ? "" : " / " + value));
    }
}
