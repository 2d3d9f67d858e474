// Stands in for the Google Analytics v4 Unity plugin (GoogleAnalyticsV4, EventHitBuilder,
// AppViewHitBuilder): each event and screen view is printed, nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Host.SdkPrint("Analytics: event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        // Label and value go out as "" and 0, since this builder keeps only category and action;
        // the plugin's builder also carries both.
        LogEvent(builder.GetEventCategory(), builder.GetEventAction(), "", 0);
    }

    public void LogScreen(AppViewHitBuilder builder)
    {
        Host.SdkPrint("Analytics: screen " + builder.GetScreenName());
    }
}

public class EventHitBuilder
{
    private string eventCategory = "";
    private string eventAction = "";

    public string GetEventCategory() { return eventCategory; }
    public string GetEventAction() { return eventAction; }

    public EventHitBuilder SetEventCategory(string value) { eventCategory = value; return this; }
    public EventHitBuilder SetEventAction(string value) { eventAction = value; return this; }
}

public class AppViewHitBuilder
{
    private string screenName = "";

    public string GetScreenName() { return screenName; }

    public AppViewHitBuilder SetScreenName(string value) { screenName = value; return this; }
}
