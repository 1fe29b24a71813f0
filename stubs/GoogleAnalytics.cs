// Stand-in for the Google Analytics V4 plug-in: the analytics service is not rebuilt; an event
// is logged with its label.
using UnityEngine;

public class GoogleAnalyticsV4
{
    private static GoogleAnalyticsV4 instance;

    public static GoogleAnalyticsV4 getInstance()
    {
        if (instance == null)
        {
            instance = new GoogleAnalyticsV4();
        }
        return instance;
    }

    public void LogEvent(EventHitBuilder builder)
    {
        Debug.Log("Google Analytics event: " + builder.label);
    }
}

public class EventHitBuilder
{
    internal string label;

    public EventHitBuilder SetEventLabel(string eventLabel)
    {
        label = eventLabel;
        return this;
    }
}
