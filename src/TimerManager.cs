/*
 * Static helpers that turn time into values. GetEarlyGoldByTime prices remaining seconds in gold
 * using per-minute rates that fall for longer durations. GetValueByProgress snaps progress onto
 * quarter steps between two values.
 */
using UnityEngine;

public class TimerManager : MonoBehaviour
{

    public static int GetEarlyGoldByTime(float time, float maxTime, float multiplier = 1.0f)
    {
        int result = 1;
        float remainingTime = time;

        if (remainingTime > (60f * 180f)) //> 3 hours
        {
            // Each tier charges only the part above its boundary and then lowers remainingTime to
            // that boundary, so each band is counted once. The per-minute rates are 0.5 above 3
            // hours, 0.6 from 1 to 3 hours, 0.7 from 30 to 60 minutes, 0.8 from 10 to 30 minutes
            // and 0.9 from 1 to 10 minutes. For example, 1200 seconds gives 8 from the 10 to 20
            // minute band and 8 (from 8.1) from the 1 to 10 minute band, so result = 17.
            float rt = (remainingTime - (60 * 180));
            result += (int) (rt / 60f * 0.5f);
            remainingTime -= rt;
        }

        if (remainingTime > (60f * 60f)) // > 1 hours
        {
            float rt = (remainingTime - (60f * 60f));
            result += (int) (rt / 60f * 0.6f);
            remainingTime -= rt;
        }

        if (remainingTime > (60f * 30f)) // > 30 minutes
        {
            float rt = (remainingTime - (60f * 30f));
            result += (int) (rt / 60f * 0.7f);
            remainingTime -= rt;
        }

        if (remainingTime > (60f * 10f)) // > 10 minutes
        {
            float rt = (remainingTime - (60f * 10f));
            result += (int) (rt / 60f * 0.8f);
            remainingTime -= rt;
        }
        
        if (remainingTime > 60f) // > 1 minute
        {
            float rt = (remainingTime - 60f);
            result += (int) (rt / 60f * 0.9f);
            remainingTime -= rt;
        }

        // Small results are doubled, scaled by multiplier and clamped to 1 to 10. Larger results
        // are scaled by multiplier and truncated, so the 17 from the example above returns 17 with
        // multiplier 1.
        if (result < 10)
            return (int) Mathf.Clamp(result * 2 * multiplier, 1f, 10f);
        else if (result < 100)
            return (int) ((result * multiplier / 5f) * 5);

        return (int) ((result * multiplier / 10f) * 10);
    }

    /// <summary>
    /// Progress below 0.25 gives the 25% point, below 0.5 the midpoint, below 0.75 the 75% point,
    /// and anything else gives maxValue. For example, min 0, max 100 and progress 0.6 give 75.
    /// </summary>
    static float GetValueByProgress(float minValue, float maxValue, float progress)
    {
        if (progress < 0.25f)
        {
            return Mathf.Lerp(minValue, maxValue, 0.25f);
        }
        else if (progress < 0.50f)
        {
            return Mathf.Lerp(minValue, maxValue, 0.50f);
        }
        else if (progress < 0.75f)
        {
            return Mathf.Lerp(minValue, maxValue, 0.75f);
        }

        return maxValue;
    }
}
