/*
 * Highlighting shifts the object by val along its local z axis, and unhighlighting restores the
 * position saved just before that shift.
 */
using UnityEngine;

public class GUI_HighlightObject : MonoBehaviour
{
    private bool isHighlighted;
    private Vector3 pOriginal;

    public void Highlight(bool b, float val = -50f)
    {
        // Calls that ask for the current state return early, so pOriginal keeps the unshifted
        // position.
        if (isHighlighted == b)
        {
            return;
        }
        isHighlighted = b;
        if (isHighlighted)
        {
            pOriginal = transform.position;
            transform.Translate(0f, 0f, val);
        }
        else
        {
            transform.position = pOriginal;
        }
    }
}
