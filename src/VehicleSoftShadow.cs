/*
 * Places a pre-rendered soft shadow under a vehicle and fades it by ground distance and tilt.
 * InitTexture renders a helper camera once into a res by 2·res texture, copies that into a
 * mipmapped Texture2D for the material, and then destroys the camera's object. Start records the
 * renderers, their starting alphas and the default local transform. Set is then called with ground
 * data to position, rotate and fade the shadow. In the scene with build index 1 the object
 * disables itself in Awake, and only scenes with an index above 1 render the texture in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VehicleSoftShadow : MonoBehaviour
{
    public Camera camera;
    public Material material;
    private Vector3 p;
    private Vector3 pDefault;
    /// <summary>
    /// Texture width in pixels; the height is always twice this.
    /// </summary>
    public int res = 0x80;
    private List<MeshRenderer> renderers = new List<MeshRenderer>();
    private List<float> rendererDefaultAlphas = new List<float>();
    private Vector3 rDefault;

    public void Awake()
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            base.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Also runs from the editor context menu. It returns early without a camera or material.
    /// ReadPixels copies from RenderTexture.active, so the render texture must be active before
    /// reading, and active is reset to null afterward.
    /// </summary>
    [ContextMenu("Render")]
    public void InitTexture()
    {
        if ((this.camera == null) || (this.material == null))
        {
            return;
        }
        this.camera.gameObject.SetActive(true);
        RenderTexture texture = new RenderTexture(this.res, 2 * this.res, 0x20, RenderTextureFormat.ARGB32);
        this.camera.targetTexture = texture;
        this.camera.Render();
        RenderTexture.active = texture;
        Texture2D textured = new Texture2D(this.res, 2 * this.res, TextureFormat.ARGB32, true) {
            filterMode = FilterMode.Trilinear,
            anisoLevel = 4
        };
        RenderTexture.active = texture;
        textured.ReadPixels(new Rect(0f, 0f, this.res, 2 * this.res), 0, 0);
        textured.Apply();
        this.camera.targetTexture = null;
        RenderTexture.active = null;
        this.camera.gameObject.SetActive(false);
        this.material.mainTexture = textured;
        Object.Destroy(this.camera.gameObject);
    }

    /// <summary>
    /// A groundY below -10 hides the shadow and skips the rest; a groundY above -10 re-shows it.
    /// Exactly -10 toggles nothing. The shadow sits 0.02 above the ground. Its rotation follows the
    /// parent plus the default local angles with z zeroed, and x is forced to 90 unless the ground
    /// tilt exceeds 3 degrees.
    /// </summary>
    public void Set(float groundY, float distFromGround, float groundAngleX)
    {
        if ((groundY < -10f) && base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(false);
            return;
        }
        else if ((groundY > -10f) && !base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }
        bool groundTilted = Mathf.Abs(groundAngleX) > 3f;
        this.p = base.transform.localPosition;
        this.p.y = groundY + 0.02f;
        base.transform.localPosition = this.p;
        this.p = base.transform.parent.eulerAngles + this.rDefault;
        if (!groundTilted)
        {
            this.p.x = 90f;
        }
        this.p.z = 0f;
        base.transform.eulerAngles = this.p;
        // Example: tilt 2.5 and distance 0.5 give (1 - 0.5) * (1 - 0.5) = 0.25 of each default
        // alpha. A tilt of 5 or more, or a distance of 1, brings the factor to zero.
        float fade = (1f - Mathf.Min(Mathf.Abs(groundAngleX) / 5f, 1f)) * (1f - Mathf.Min(distFromGround, 2f));
        int index = 0;
        while (index < this.renderers.Count)
        {
            Color color = this.renderers[index].material.color;
            color.a = this.rendererDefaultAlphas[index] * fade;
            this.renderers[index].material.color = color;
            index++;
        }
    }

    /// <summary>
    /// With ultra quality and shadow support, the object's own MeshRenderer is disabled. It is
    /// still collected for fading.
    /// </summary>
    public void Start()
    {
        if (SceneManager.GetActiveScene().buildIndex > 1)
        {
            this.InitTexture();
        }
        if ((User.Quality == eQuality.ultra) && SystemInfo.supportsShadows)
        {
            base.gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
        else
        {
            base.gameObject.GetComponent<MeshRenderer>().enabled = true;
        }
        this.renderers.Add(base.GetComponent<MeshRenderer>());
        this.renderers.AddRange(base.transform.GetComponentsInChildren<MeshRenderer>());
        foreach (MeshRenderer renderer in this.renderers)
        {
            // rendererDefaultAlphas is index-aligned with renderers, and Set relies on that
            // pairing.
            this.rendererDefaultAlphas.Add(renderer.material.color.a);
        }
        this.pDefault = base.transform.localPosition;
        this.rDefault = base.transform.localEulerAngles;
    }
}
