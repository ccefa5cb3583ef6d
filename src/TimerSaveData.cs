/*
 * Saved record of one timer: its type, two ids, duration, end time in ticks and result flags. It
 * round-trips through a Hashtable of short keys with string values. EndDate is rebuilt from
 * endTime in the full constructor and in FromHashTable, so GetRechargeCountdown can report the
 * seconds left.
 */
using UnityEngine;
using System.Collections;
using System;

public class TimerSaveData
{

    public eTimerType type;
    public int id;
    public int id2;
    public float maxTime = 1;
    /// <summary>
    /// DateTime ticks, because EndDate is built as new DateTime(endTime).
    /// </summary>
    public long endTime;
    public bool isSuccessful = true;
    /// <summary>
    /// MaxValue until a constructor with endTime or FromHashTable runs, so a blank record reports a
    /// huge countdown.
    /// </summary>
    public DateTime EndDate = DateTime.MaxValue;
    public int extraParam;

    /// <summary>
    /// isJustCompleted and isFree are not written by ToHashTable, so they do not survive a save and
    /// load.
    /// </summary>
    public bool isJustCompleted;
    public bool isFree;

    public TimerSaveData()
    {

    }

    public TimerSaveData(eTimerType type, int id, int id2, float maxTime, long endTime, bool isSuccess = true, int extraParam = 0)
    {
        this.type = type;
        this.id = id;
        this.id2 = id2;
        this.maxTime = maxTime;
        this.endTime = endTime;
        EndDate = new DateTime(endTime);
        this.isSuccessful = isSuccess;
        this.extraParam = extraParam;
    }

    public Hashtable ToHashTable()
    {
        return new Hashtable()
        {
            {"t", ((int) type).ToString()},
            {"i", this.id.ToString()},
            {"i2", this.id2.ToString()},
            {"m", this.maxTime.ToString()},
            {"e", this.endTime.ToString()},
            {"is", isSuccessful ? "1" : "0"},
            {"ep", this.extraParam.ToString()},
        };
    }

    public void FromHashTable(Hashtable ht)
    {
        // Missing keys fall back to defaults: type 1, ids 0, maxTime 1, endTime 0, success true
        // and extraParam 0. A value that is present but unparsable makes Parse throw.
        type = (eTimerType) (ht["t"] != null ? int.Parse(ht["t"].ToString()) : 1);
        this.id = (ht["i"] != null ? int.Parse(ht["i"].ToString()) : 0);
        this.id2 = (ht["i2"] != null ? int.Parse(ht["i2"].ToString()) : 0);
        this.maxTime = (ht["m"] != null ? float.Parse(ht["m"].ToString()) : 1);
        this.endTime = (ht["e"] != null ? long.Parse(ht["e"].ToString()) : 0);
        this.isSuccessful = (ht["is"] != null ? int.Parse(ht["is"].ToString()) == 1 : true);
        this.extraParam = (ht["ep"] != null ? int.Parse(ht["ep"].ToString()) : 0);
        EndDate = new DateTime(endTime);
    }

    public double GetRechargeCountdown()
    {
        // Seconds from the local clock's now until EndDate, negative once it has passed; endTime
        // must therefore hold local-time ticks.
        TimeSpan tNow = TimeSpan.FromTicks(EndDate.Ticks);
        return tNow.Subtract(TimeSpan.FromTicks(DateTime.Now.Ticks)).TotalSeconds;
    }
}
