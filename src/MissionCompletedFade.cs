/*
 * Halves the alpha of a UI Text or Image on demand and can restore the original color.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionCompletedFade : MonoBehaviour
{
    Color original;
    Color faded;

    void Awake()
    {
        if (GetComponent<Text>() != null)
        {
            original = GetComponent<Text>().color;
        }

        if (GetComponent<Image>() != null)
        {
            // If both components exist, the Image color is kept as the original.
            original = GetComponent<Image>().color;
        }

        faded = original;
        // faded keeps the original RGB with half its alpha, so an alpha of 1 becomes 0.5.
        faded.a *= 0.5f;
    }

    public void SetFade(bool b)
    {
        if (GetComponent<Text>() != null)
        {
            GetComponent<Text>().color = b ? faded : original;
        }

        if (GetComponent<Image>() != null)
        {
            GetComponent<Image>().color = b ? faded : original;
        }
    }
}
