/*
 * Shows a tutorial-style overlay that highlights a list of scene objects, places a text panel next
 * to the first one and points an arrow effect at it. Show reads its settings from a positional
 * argument array, marks each object with a GUI_HighlightObject (adding the component when absent),
 * then fades the panel and backdrop in before running the base show. Tapping the OK button closes
 * the overlay through GUI_2D, and Hide calls UnHighLight first so every object it marked is
 * restored and the list is dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUI_MenuHighlight : GUI_Base
{
    public GameObject go_text;
    public MeshRenderer rend_background;
    public MeshRenderer rend_panel;
    public MeshRenderer rend_girl;
    public Transform btn_ok;
    public TextMesh lbl_text;
    public Transform effectLong;
    public Transform effectSquare;

    private List<GameObject> highLightObjects;
    private int effectId;
    private Vector3 relativePosition = Vector3.zero;
    private Vector3 relativeArrowPosition = Vector3.zero;

    public override IEnumerator Show(params object[] values)
    {
        gameObject.SetActive(true);
        // Parks the text far off-screen until the slide-in animation moves it into place.
        go_text.transform.position = Vector3.down * 10000f;
        effectLong.gameObject.SetActive(false);
        effectSquare.gameObject.SetActive(false);

        // Expected arguments: text, list of objects to highlight, effect id, text offset, and
        // optionally an arrow offset; if the arrow offset is omitted, the value from the previous
        // Show is kept.
        lbl_text.SetText((string)values[0]);
        highLightObjects = (List<GameObject>)values[1];
        effectId = (int)values[2];
        relativePosition = (Vector3)values[3];
        if (values.Length > 4)
        {
            relativeArrowPosition = (Vector3)values[4];
        }

        if (highLightObjects != null)
        {
            for (int i = 0; i < highLightObjects.Count; i++)
            {
                if (highLightObjects[i] != null)
                {
                    if (highLightObjects[i].GetComponent<GUI_HighlightObject>() == null)
                    {
                        highLightObjects[i].AddComponent<GUI_HighlightObject>();
                    }
                    // Objects are brought forward with -100 here; UnHighLight uses -50 to restore
                    // them.
                    highLightObjects[i].GetComponent<GUI_HighlightObject>().Highlight(true, -100);
                }
            }
        }

        // The backdrop starts fully transparent and fades in below only when there is text.
        Color c = rend_background.material.color;
        c.a = 0;
        rend_background.material.color = c;

        Vector3 textPos = Vector3.zero;
        if (highLightObjects != null && highLightObjects.Count > 0)
        {
            textPos = highLightObjects[0].transform.position + relativePosition;

            // Both effects share one position, offset from the first object and pulled -10 on z so
            // they sit in front of it.
            effectLong.transform.position = highLightObjects[0].transform.position + relativeArrowPosition + new Vector3(0, 0, -10);
            effectSquare.transform.position = highLightObjects[0].transform.position + relativeArrowPosition + new Vector3(0, 0, -10);

            // Effect id 0 shows the long effect, 1 the square one, and any other value shows
            // neither.
            effectLong.gameObject.SetActive(effectId == 0);
            effectSquare.gameObject.SetActive(effectId == 1);
        }

        if (lbl_text.text.Length > 0)
        {
            yield return new WaitForSeconds(0.1f);
            // The text slides 200 units horizontally toward the side of the screen it ends on: at
            // x = 300 it starts at x = 100, and at x = -300 it starts at x = -100.
            StartCoroutine(GUIAnimation.PlayAnim(go_text, textPos + (Vector3.left * 200f) * Mathf.Sign(textPos.x), textPos, 2f));
            float a = 0;
            while (a < 1f && rend_panel != null)
            {
                // Alpha grows by twice the frame time, so the fade takes about half a second; the
                // backdrop stops at half opacity.
                a += Time.deltaTime * 2f;
                c = rend_panel.material.color;
                c.a = a;
                rend_panel.material.color = c;
                rend_girl.material.color = c;

                c = rend_background.material.color;
                c.a = a * 0.5f;
                rend_background.material.color = c;

                c = lbl_text.color;
                c.a = a;
                lbl_text.SetText(lbl_text.text);

                yield return 0;
            }
        }

        // Set before the base show starts so that show uses this position.
        starterLocalPosition = new Vector3(0f, 0f, -20f);
        yield return GUI_2D.Instance.StartCoroutine(base.Show());
    }

    protected override void Update()
    {
        base.Update();

        if (GUI_2D.Instance.tappedObject != null && inputEnabled)
        {
            if (GUI_2D.Instance.tappedObject == btn_ok)
            {
                GUI_2D.Instance.StartCoroutine(OnOk());
            }
        }
    }

    public void UnHighLight()
    {
        if (highLightObjects != null)
        {
            for (int i = 0; i < highLightObjects.Count; i++)
            {
                if (highLightObjects[i] != null)
                {
                    Debug.Log("Set to original....");
                    // The component was attached by Show, so the GetComponent call here finds it.
                    highLightObjects[i].GetComponent<GUI_HighlightObject>().Highlight(false, -50);
                }
            }
        }
        highLightObjects = null;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override IEnumerator Hide()
    {
        UnHighLight();
        yield return GUI_2D.Instance.StartCoroutine(base.Hide());
    }

    private IEnumerator OnOk()
    {
        GUI_2D.Instance.Close<GUI_MenuHighlight>();
        yield return 0;
    }
}
