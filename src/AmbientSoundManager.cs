/*
 * Crossfades looping ambient AudioSources as the player moves between roads. Init starts the first
 * road's source. Each OnDistanceTaken call sets volumes from the distance left before z2, and
 * SetNewRoad shifts the end source into the start slot and picks the next one. Sources are chosen
 * from ambients by a road's ambientType, so roads of the same type share one source.
 */
using UnityEngine;

public class AmbientSoundManager : MonoBehaviour {

    /// <summary>
    /// Indexed by (int)ambientType, so it must hold an entry for every type a road can have.
    /// </summary>
    public AudioSource[] ambients;

    AudioSource RoadStart;
    AudioSource RoadEnd;

    public static AmbientSoundManager Instance;
    float z1 = 0;
    float z2 = 0;


	// Use this for initialization
	void Awake () 
    {
	    Instance = this;
	}

    public void Init(Road roadStart)
    {
        // Start and end begin as the same source, so OnDistanceTaken plays it at full volume until
        // SetNewRoad sets a different end.
        RoadStart = ambients[(int)roadStart.ambientType];
        RoadEnd = ambients[(int)roadStart.ambientType];
        z1 = roadStart.transform.position.z;
        z2 = roadStart.transform.position.z + roadStart.length;

        if (User.IsSoundEnabled)
        {
            RoadStart.Play();
        }
    }

    public void OnDistanceTaken(float d)
    {
        if (!User.IsSoundEnabled) return;

        // Fraction of a 100-unit fade before z2. With z2 at 500 and d at 450 it is 0.5, giving
        // both sources half volume. At d 500 or beyond it is 0 and the start source stops.
        float myDist = Mathf.Clamp01((z2 - d) / 100f);

        // One shared source: setting it to myDist and then to 1 - myDist would overwrite itself,
        // so it simply plays at full volume.
        if (RoadStart == RoadEnd)
        {
            RoadStart.volume = 1;

            if (!RoadStart.isPlaying)
            {
                RoadStart.Play();
            }
        }
        else
        {
            RoadStart.volume = myDist;
            RoadEnd.volume = 1 - myDist;

            if (RoadStart.volume > 0 && !RoadStart.isPlaying)
            {
                RoadStart.Play();
            }
            if (RoadStart.volume == 0 && RoadStart.isPlaying)
            {
                RoadStart.Stop();
            }

            if (RoadEnd.volume > 0 && !RoadEnd.isPlaying)
            {
                RoadEnd.Play();
            }
            if (RoadEnd.volume == 0 && RoadEnd.isPlaying)
            {
                RoadEnd.Stop();
            }
        }
    }

    public void SetNewRoad(Road road)
    {
        // A shared source keeps playing, because it also becomes the new start.
        if (RoadEnd != RoadStart)
            RoadStart.Stop();

        RoadStart = RoadEnd;
        RoadEnd = ambients[(int)road.ambientType];

        z1 = z2;
        z2 = road.transform.position.z;
    }

    void OnDestroy()
    {
        foreach (AudioSource o in ambients)
        {
            o.Stop();
        }
    }

}
