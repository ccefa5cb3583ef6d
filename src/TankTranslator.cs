using UnityEngine;

using PigeonCoopToolkit.Effects.Trails;

/// <summary>
/// When A or D is pressed, shifts the object sideways by TranslateDistance and can shift its trail
/// renderers by the same amount.
/// </summary>
public class TankTranslator : MonoBehaviour
{
    public float TranslateDistance;
    public bool TrailTranslationEnabled;

    // Update is called once per frame
    private void Update()
    {
        Vector3 move = Vector3.zero;
        // A wins when both keys go down in the same frame; A moves along transform.right and D
        // moves the opposite way.
        if (Input.GetKeyDown(KeyCode.A))
        {
            move = transform.right*TranslateDistance;
        }
        else if (Input.GetKeyDown(KeyCode.D))
        {
            move = -transform.right*TranslateDistance;
        }
        if (move != Vector3.zero)
        {
            transform.Translate(move);
            // Passes the same vector to every trail renderer on this object or below it.
            if (TrailTranslationEnabled)
            {
                foreach (var r in GetComponentsInChildren<TrailRenderer_Base>())
                {
                    r.Translate(move);
                }
            }
        }
    }
}
