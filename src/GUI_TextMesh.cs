/*
 * Drives a TextMesh label with optional localized text, a drop shadow and a four-copy outline,
 * each built as child TextMesh objects named "Shadow" and "Outline" under this object. Awake picks
 * up children that already exist. CreateShadow and CreateOutlines build missing ones, and
 * UpdateShadow and UpdateOutlines copy font, size, anchor, alignment, material, text and alpha
 * from the main TextMesh onto them. When the matching flag is off, those update methods remove the
 * children instead, but only in play mode; the private Destroy*2 helpers do the actual destroy and
 * also clear leftovers before a rebuild.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class GUI_TextMesh : MonoBehaviour
{
    private TextMesh textMesh;
    private Material textMeshMaterial;
    public string text = "New Text";
    public float maxCharacterSize = 5f;
    public bool scaleWidth;
    public float width = 200f;
    public float height = 30f;

    [Space(10f)]
    public string LocalizationId = string.Empty;

    [Header("Outline")]
    public bool needOutline;
    public Color outlineColor = Color.black;
    public float outlineWidth = 1f;

    [Header("Shadow")]
    public bool needShadow;
    public Color shadowColor = Color.black;
    public Vector2 shadowDirection = new Vector2(1f, -2f);
    public eFont font = eFont.Font1;
    /// <summary>
    /// Cached TextMesh of the four outline copies; being private and unserialized, it starts empty,
    /// so UpdateOutlines refills empty slots from the Outline children.
    /// </summary>
    private TextMesh[] outlines = new TextMesh[4];
    private GameObject shadow;
    private GameObject outline;
    private TextMesh shadowTM;

    private void Awake()
    {
        textMesh = GetComponent<TextMesh>();
        // The shared material, so the same material asset is later assigned to the shadow and
        // outline renderers.
        textMeshMaterial = textMesh.GetComponent<MeshRenderer>().sharedMaterial;
        var shadowTransform = transform.FindChild("Shadow");
        if (shadowTransform != null)
        {
            shadow = shadowTransform.gameObject;
        }
        var outlineTransform = transform.FindChild("Outline");
        if (outlineTransform != null)
        {
            outline = outlineTransform.gameObject;
        }
        // Applied once per Awake, so the scaled width is the working value for the rest of the
        // component's life.
        if (scaleWidth)
        {
            width *= CGame.GetWidthAspectScale();
        }
    }

    public void Start()
    {
        // Localized text replaces the text only when a LocalizationId is set; the result goes to
        // SetText with the chosen font.
        if (textMesh != null && LocalizationId != string.Empty)
        {
            textMesh.SetText(Localization.Localize(LocalizationId), font, true, true);
        }
    }

    private void OnValidate()
    {
    }

    public void CreateOutlines()
    {
        // In edit mode the child is looked up on every call; in play mode only when an outline is
        // wanted but none is cached.
        if (!Application.isPlaying || (needOutline && outline == null))
        {
            var outlineTransform = transform.FindChild("Outline");
            if (outlineTransform != null)
            {
                outline = outlineTransform.gameObject;
            }
        }
        // With no Outline child found, leftovers are cleared first, then a fresh container with an
        // identity local transform is parented here.
        if (outline == null && needOutline)
        {
            DestroyOutlines2();
            outline = new GameObject("Outline");
            outline.transform.parent = transform;
            outline.transform.localPosition = Vector3.zero;
            outline.transform.localScale = Vector3.one;
            outline.transform.localRotation = Quaternion.identity;
            // Four copies sit at the diagonal corners, offset by outlineWidth and pushed 0.1 along
            // local z; with outlineWidth 1 they land at (1,-1), (1,1), (-1,1) and (-1,-1).
            for (int i = 0; i < 4; i++)
            {
                GameObject outlineObject = new GameObject();
                var outlineMesh = outlineObject.AddComponent<TextMesh>();
                outlineMesh.gameObject.layer = LayerMask.NameToLayer("UI");
                outlineMesh.transform.parent = outline.transform;
                outlineMesh.transform.localRotation = Quaternion.identity;
                outlineMesh.transform.localScale = new Vector3(1f, 1f, 1f);
                outlines[i] = outlineMesh;
                switch (i)
                {
                    case 0:
                        outlineMesh.transform.localPosition = new Vector3(outlineWidth, -outlineWidth, 0.1f);
                        break;
                    case 1:
                        outlineMesh.transform.localPosition = new Vector3(outlineWidth, outlineWidth, 0.1f);
                        break;
                    case 2:
                        outlineMesh.transform.localPosition = new Vector3(-outlineWidth, outlineWidth, 0.1f);
                        break;
                    case 3:
                        outlineMesh.transform.localPosition = new Vector3(-outlineWidth, -outlineWidth, 0.1f);
                        break;
                }
            }
        }
    }

    public void UpdateOutlines()
    {
        // CreateOutlines runs first so the copies exist before properties are copied onto them.
        if (needOutline)
        {
            CreateOutlines();
            if (outline != null)
            {
                outline.transform.localScale = Vector3.one;
                outline.transform.localRotation = Quaternion.identity;
                if (textMesh == null)
                {
                    textMesh = GetComponent<TextMesh>();
                }
                // Re-read on each call so the copies follow a material swapped on the main text.
                textMeshMaterial = textMesh.GetComponent<MeshRenderer>().sharedMaterial;
                string text = textMesh.text;
                // With rich text on, the copies get the text after Util.RemoveColorString, while
                // the main text keeps its markup.
                if (textMesh.richText)
                {
                    text = Util.RemoveColorString(textMesh.text);
                }
                Color color = outlineColor;
                // Walks the Outline container's children and refills empty cache slots from them,
                // as needed after Awake found an existing container.
                for (int i = 0; i < outline.transform.childCount; i++)
                {
                    if (outlines[i] == null)
                    {
                        outlines[i] = outline.transform.GetChild(i).GetComponent<TextMesh>();
                    }
                    TextMesh outlineMesh = outlines[i];
                    outlineMesh.anchor = this.textMesh.anchor;
                    outlineMesh.alignment = this.textMesh.alignment;
                    outlineMesh.GetComponent<MeshRenderer>().material = textMeshMaterial;
                    color = outlineColor;
                    // Outline alpha is scaled by the text's alpha: outline alpha 1 and text alpha
                    // 0.5 give 0.5, so fading the text fades the outline too.
                    color.a *= this.textMesh.color.a;
                    outlineMesh.color = color;
                    outlineMesh.font = this.textMesh.font;
                    outlineMesh.characterSize = this.textMesh.characterSize;
                    outlineMesh.fontStyle = this.textMesh.fontStyle;
                    outlineMesh.lineSpacing = this.textMesh.lineSpacing;
                    outlineMesh.richText = this.textMesh.richText;
                    outlineMesh.text = text;
                }
            }
        }
        else
        {
            DestroyOutlines();
        }
    }

    private void DestroyOutlines()
    {
        // In edit mode nothing is removed here, so turning needOutline off in the editor leaves
        // the Outline child in place.
        if (!Application.isPlaying)
        {
            return;
        }
        DestroyOutlines2();
    }

    private void DestroyOutlines2()
    {
        // In edit mode the child can exist without a cached reference, so it is looked up before
        // destroying.
        if (outline == null && !Application.isPlaying)
        {
            var outlineTransform = transform.FindChild("Outline");
            if (outlineTransform != null)
            {
                outline = outlineTransform.gameObject;
            }
        }
        if (outlines != null)
        {
            for (int i = 0; i < 4; i++)
            {
                outlines[i] = null;
            }
        }
        if (outline != null)
        {
            // The field is left set, but a destroyed object compares equal to null under Unity's
            // overload, so later null checks treat the outline as gone.
            DestroyImmediate(outline, true);
        }
    }

    public void CreateShadow()
    {
        // Same lookup rule as CreateOutlines: every call in edit mode, in play mode only when a
        // shadow is wanted but not cached.
        if (!Application.isPlaying || (needShadow && shadow == null))
        {
            var shadowTransform = transform.FindChild("Shadow");
            if (shadowTransform != null)
            {
                shadow = shadowTransform.gameObject;
            }
        }
        // The shadow is a single TextMesh on the Shadow object itself, offset by shadowDirection
        // and 0.1 along local z; that offset is set only here, so a later shadowDirection change
        // takes effect only on a rebuild.
        if (shadow == null && needShadow)
        {
            DestroyShadow2();
            shadow = new GameObject("Shadow");
            shadow.transform.parent = transform;
            shadow.transform.localScale = Vector3.one;
            var shadowMesh = shadow.AddComponent<TextMesh>();
            shadowMesh.gameObject.layer = LayerMask.NameToLayer("UI");
            shadowMesh.transform.localRotation = Quaternion.identity;
            shadowMesh.transform.localScale = new Vector3(1f, 1f, 1f);
            shadowMesh.transform.localPosition = new Vector3(shadowDirection.x, shadowDirection.y, 0.1f);
        }
    }

    public void UpdateShadow()
    {
        if (needShadow)
        {
            CreateShadow();
            if (shadow != null)
            {
                // The material is re-read only when textMesh has to be fetched again.
                if (textMesh == null)
                {
                    textMesh = GetComponent<TextMesh>();
                    textMeshMaterial = textMesh.GetComponent<MeshRenderer>().sharedMaterial;
                }
                // Looked up once and kept; after DestroyShadow2 the destroyed component compares
                // equal to null and is fetched from the new shadow.
                if (shadowTM == null)
                {
                    shadowTM = shadow.GetComponent<TextMesh>();
                }
                shadowTM.transform.localScale = Vector3.one;
                shadowTM.transform.localRotation = Quaternion.identity;
                shadowTM.anchor = textMesh.anchor;
                shadowTM.alignment = textMesh.alignment;
                shadowTM.GetComponent<MeshRenderer>().material = textMeshMaterial;
                // Shadow alpha is scaled by the text's alpha, as for the outline.
                Color color = shadowColor;
                color.a *= textMesh.color.a;
                shadowTM.color = color;
                shadowTM.font = textMesh.font;
                shadowTM.characterSize = textMesh.characterSize;
                shadowTM.fontStyle = textMesh.fontStyle;
                shadowTM.lineSpacing = textMesh.lineSpacing;
                shadowTM.richText = textMesh.richText;
                // The full text is copied first; color markup is stripped afterwards only when
                // rich text is on.
                shadowTM.text = textMesh.text;
                if (shadowTM.richText)
                {
                    shadowTM.text = Util.RemoveColorString(shadowTM.text);
                }
            }
        }
        else
        {
            DestroyShadow();
        }
    }

    private void DestroyShadow()
    {
        if (!Application.isPlaying)
        {
            return;
        }
        DestroyShadow2();
    }

    private void DestroyShadow2()
    {
        if (shadow == null && !Application.isPlaying)
        {
            var shadowTransform = transform.FindChild("Shadow");
            if (shadowTransform != null)
            {
                shadow = shadowTransform.gameObject;
            }
        }
        if (shadow != null)
        {
            // Clearing the field lets CreateShadow build a new shadow next time.
            DestroyImmediate(shadow, true);
            shadow = null;
        }
    }

    public void SetSize(Vector2 size)
    {
        // The int cast truncates toward zero: (12.7, 30.9) becomes width 12 and height 30.
        width = (int)size.x;
        height = (int)size.y;
    }
}
