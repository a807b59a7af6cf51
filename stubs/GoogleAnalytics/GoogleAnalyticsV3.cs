// Stand-in for the Google Analytics v3 Unity plugin (GoogleAnalyticsV3 component, EventHitBuilder):
// hits are held until DispatchHits, which writes them to the log instead of sending them.
using System.Collections.Generic;
using UnityEngine;

public class EventHitBuilder
{
    internal string Category { get; private set; }

    internal string Action { get; private set; }

    public EventHitBuilder SetEventCategory(string eventCategory)
    {
        Category = eventCategory;
        return this;
    }

    public EventHitBuilder SetEventAction(string eventAction)
    {
        Action = eventAction;
        return this;
    }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
    private readonly List<EventHitBuilder> _pendingHits = new List<EventHitBuilder>();

    public void StartSession()
    {
        Debug.Log("[GoogleAnalyticsV3] StartSession");
    }

    public void LogEvent(EventHitBuilder builder)
    {
        _pendingHits.Add(builder);
    }

    public void DispatchHits()
    {
        foreach (EventHitBuilder hit in _pendingHits)
        {
            Debug.Log("[GoogleAnalyticsV3] event " + hit.Category + (hit.Action != null ? " / " + hit.Action : string.Empty));
        }
        _pendingHits.Clear();
    }
}
