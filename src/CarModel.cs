/*
 * Car model that can break apart. SetHit records each piece's local pose, shows the pieces and
 * hides the main renderer. Reset puts the pieces back, hides them and shows the renderer again.
 * The model can also show one random fire effect, recolour its ColorRandom parts, and report the
 * furthest z of the body or any piece.
 */
using UnityEngine;

public class CarModel : MonoBehaviour
{
    public SoftShadow shadow;
    public LmUpdater lmUpdater;
    public ColorRandom[] renderers;

    public ParticleSystem[] fires;
    public Renderer mainRenderer;
    public GameObject[] pieces;
    Vector3[] pos;
    Vector3[] rot;

    bool hit;

    public void EnableFire()
    {
        int rand = UnityEngine.Random.Range(0, fires.Length);
        for (int i = 0; i < fires.Length; ++i)
            fires[i].gameObject.SetActive(i == rand);
    }

	public void SetColor()
	{
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].SetColor();
		}
	}

    public bool SetHit()
    {
        // Returns false and changes nothing without a main renderer. Otherwise one destroyed bus
        // counts toward each of three achievement levels.
        if (mainRenderer == null) return false;

        hit = true;
        pos = new Vector3[pieces.Length];
        rot = new Vector3[pieces.Length];
        for (int i = 0; i < pieces.Length; ++i)
        {
            pos[i] = pieces[i].transform.localPosition;
            rot[i] = pieces[i].transform.localEulerAngles;
            pieces[i].SetActive(true);
        }
        mainRenderer.enabled = false;

		if (GameLogic.Instance != null)
		{
			GameLogic.Instance.AddAchievementProgress (eAchievement.DestroyBuses_Level1, 1f);
			GameLogic.Instance.AddAchievementProgress (eAchievement.DestroyBuses_Level2, 1f);
			GameLogic.Instance.AddAchievementProgress (eAchievement.DestroyBuses_Level3, 1f);
		}

        return true;
    }

    public void Reset()
    {
        if (mainRenderer == null) return;
        // Reset before any hit returns here, so pos and rot are always filled when read.
        if (!hit) return;

        hit = false;
        for (int i = 0; i < pieces.Length; ++i)
        {
            pieces[i].transform.localPosition = pos[i];
            pieces[i].transform.localEulerAngles = rot[i];
            pieces[i].SetActive(false);
        }
        mainRenderer.enabled = true;
    }

    public float GetZ()
    {
        float z = transform.position.z;
        foreach (GameObject g in pieces)
            z = Mathf.Max(z, g.transform.position.z);

        return z;
    }
}
