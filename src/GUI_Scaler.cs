/*
 * Scales the object to its original scale times the wide-screen aspect factor clamped to 0..1, so
 * it can only shrink and never grow. The scale is recomputed on Awake and on every OnEnable.
 */
using UnityEngine;

public class GUI_Scaler : MonoBehaviour
{

    private Vector3 startScale = Vector3.zero;


    #region Methods

    void Awake()
    {
        startScale = transform.localScale;
        Scale();
    }

    void OnEnable()
    {
        Scale();
    }

    void Scale()
    {
        transform.localScale = startScale * Mathf.Clamp01(CGame.GetWidthAspectScale_WildScreen());
    }

    #endregion
}
