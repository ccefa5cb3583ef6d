using System.Collections.Generic;

/// <summary>
/// Sends every event to all adapters. The adapters already ran Init in their constructor.
/// </summary>
public class AnalyticsManager
{
    private Dictionary<eAnalytics, IAnalyticsAdapter> analyticsAdapters;

    public AnalyticsManager(Dictionary<eAnalytics, IAnalyticsAdapter> analyticsAdapters)
    {
        this.analyticsAdapters = analyticsAdapters;
    }

    public void TrackEvent(eEvent e, bool timed = false)
    {
        foreach (var adapter in analyticsAdapters.Values)
        {
            adapter.TrackEvent(e, timed);
        }
    }

    public void TrackEvent(eEvent e, Dictionary<string, object> par, bool timed = false)
    {
        foreach (var adapter in analyticsAdapters.Values)
        {
            adapter.TrackEvent(e, par, timed);
        }
    }
}
