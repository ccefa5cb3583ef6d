using UnityEngine;
using System.Collections.Generic;

public class IAnalyticsAdapter
{
    protected bool errorTracking = false;

    /// <summary>
    /// Init is virtual and called from this constructor, so an override runs before the derived
    /// constructor body and does not yet see values assigned there.
    /// </summary>
    public IAnalyticsAdapter() { Init(); }

    /// <summary>
    /// Call if the Adapter is used the first time.
    /// </summary>
    public virtual void Init() { }

    /// <summary>
    /// Tracks a game event.
    /// </summary>
    /// <param name="e">The event to track</param>
    public virtual void TrackEvent(eEvent e, bool timed = false) { }

    public virtual void TrackEvent(eEvent e, Dictionary<string, object> par, bool timed = false) { }

    public virtual void SetErrorTracking(bool enable)
    {
        errorTracking = enable;
    }
}
