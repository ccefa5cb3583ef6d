/*
 * Places a pool of leaderboard markers along the track during endurance runs. SetRecords picks the
 * entries to show and queues them by ascending score. Update gives the next queued entry to each
 * hidden marker and hides markers the vehicle has passed. SetRecords creates the queue, so it must
 * run before Update reaches its loop.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnduranceRecordMarkerManager : MonoBehaviour
{
    public int poolSize = 5;

    private List<EnduranceRecordMarker> markers;
    private List<RankData> records;

    void Start()
    {
        // The pool is filled once from the EnduranceRecordMarker resource, and every copy starts
        // hidden under this object.
        EnduranceRecordMarker sampleData = Resources.Load<EnduranceRecordMarker>("EnduranceRecordMarker");

        markers = new List<EnduranceRecordMarker>();

        for (int i = 0; i < poolSize; ++i)
        {
            EnduranceRecordMarker em = (EnduranceRecordMarker)Instantiate(sampleData);
            em.transform.parent = transform;
            em.transform.localPosition = Vector3.zero;
            em.transform.localScale = Vector3.one;
            em.transform.rotation = Quaternion.identity;
            em.gameObject.SetActive(false);
            markers.Add(em);
        }
    }

    public void SetRecords(List<RankData> _records)
    {
        records = new List<RankData>();

        RankData thisUserData = GetMyRank(_records);

        if (_records != null)
        {
            foreach (RankData record in _records)
            {
                // Keeps entries with a positive score that are not within 10 points of an entry
                // already kept. When the user appears in the list, only entries that score at
                // least as much as the user are kept, which includes the user's own entry.
                if (record.score > 0 && HasNearRecord(record) == false)
                {
                    if (thisUserData == null || thisUserData.score <= record.score)
                    {
                        records.Add(record);
                    }
                }
            }
        }

        records.Sort((RankData r1, RankData r2) => { return r1.score > r2.score ? 1 : -1; });
    }

    bool HasNearRecord(RankData rankdata)
    {
        foreach (RankData record in records)
        {
            // Both bounds are open: with 100 already kept, 105 is rejected but 110 is accepted.
            // Among close entries, the first in input order is the one kept.
            if (record.score > rankdata.score - 10 && record.score < rankdata.score + 10)
            {
                return true;
            }
        }

        return false;
    }

    RankData GetMyRank(List<RankData> _records)
    {
        if (_records != null)
        {
            foreach (RankData record in _records)
            {
                if (record.isMe)
                {
                    return record;
                }
            }
        }

        return null;
    }

    void Update()
    {        
        if (GameLogic.Instance == null || GameLogic.Instance.vehicle == null)
        {
            return;
        }
        
        for (int i = 0; i < markers.Count; ++i)
        {
            if (markers[i].gameObject.activeInHierarchy)
            {
                // A marker hidden here is refilled in the same pass by the check below.
                if (markers[i].transform.position.z < GameLogic.Instance.vehicle.transform.position.z - 30)
                {
                    markers[i].gameObject.SetActive(false);
                }
            }

            if (records.Count > 0 && !markers[i].gameObject.activeInHierarchy)
            {
                markers[i].gameObject.SetActive(true);
                // Local z is the score plus 220, so a score of 500 sits at z 720.
                markers[i].transform.localPosition = new Vector3(0, 0, records[0].score + 220);
                markers[i].SetUser(records[0].name, records[0].rank);
                records.RemoveAt(0);
            }
        }
    }
}
