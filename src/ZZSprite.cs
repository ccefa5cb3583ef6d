/*
 * Renders one cell of a texture atlas on a per-instance quad mesh, in edit mode too. The cell
 * comes either from ZZSpriteData via spriteData, whose value divided by 100 picks the atlas
 * material, or from manual tiling and offset values; Init builds the mesh once and writes UVs and
 * vertex colors. Materials load from Resources, and a static per-path counter tracks how many
 * sprites use each one, unloading unused assets when a count drops to zero. An optional coroutine
 * steps through frames that set transform, sprite and color.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode()]
public class ZZSprite : MonoBehaviour
{
    [HideInInspector]
    public bool bUseSpriteData = false;
    [SerializeField]
    private ZZSpriteData.eZZSprite spriteData;

    //manual
    [HideInInspector]
    public Vector2 tiling = new Vector2(1.0f / 8.0f, 1.0f / 8.0f);
    [HideInInspector]
    public Vector2 offset;
    [HideInInspector]
    public Color color = Color.white;

    [HideInInspector]
    public Material sampleMaterial;
    [HideInInspector]
    public ZZSpriteData.eZZSpriteRenderMode renderMode;

    [HideInInspector]
    public MeshFilter meshFilter;
    private Mesh mesh;
    /// <summary>
    /// Loaded once from Resources and shared by all instances; each instance works on its own copy.
    /// </summary>
    private static Mesh referenceMesh;
    private Renderer renderer;

    public bool autoPlayAnim;
    public float animFPS = 30f;
    public List<ZZFrame> frames;
    private string resourceName;

    private bool isPlayingAnim;
    private int currentAnimIndex;
    private float timeUntilNextFrame;

    /// <summary>
    /// -1 marks no atlas handled yet; Awake overwrites it before Init.
    /// </summary>
    private int atlasIndex = -1;

    /// <summary>
    /// Number of live sprites using each material path; being static, it is shared by all instances
    /// and survives scene loads.
    /// </summary>
    public static Dictionary<string, int> resourceCounter = new Dictionary<string, int>();

    [Serializable]
    public class ZZFrame
    {
        public Vector3 localPosition;
        public Vector3 localRotation;
        public Vector3 localScale;

        public ZZSpriteData.eZZSprite sprite;
        public Color color;
        public Vector2 tiling = Vector2.one;
        public Vector2 offset = Vector2.zero;

        public ZZFrame()
        {
            localScale = Vector3.one;
            color = Color.white;
        }
    }

    void Awake()
    {
        // Integer division: spriteData 305 gives atlas 3.
        atlasIndex = (int)spriteData / 100;
        Init();
    }

    void Start()
    {
        if (autoPlayAnim)
        {
            PlayAnim();
        }
    }

    private Renderer GetRenderer()
    {
        if (renderer == null)
        {
            renderer = GetComponent<Renderer>();
        }
        return renderer;
    }

    public void UpdateMaterial()
    {
        int atlasIndex = (int)spriteData / 100;
        string path = "AtlasMaterials/" + renderMode.ToString() + "/" + ZZSpriteData.atlases[atlasIndex];
        // Counts only change when the path changes, so repeated calls with the same atlas and
        // render mode leave them untouched.
        if (path != resourceName)
        {
            bool counterReachesZero = false;
            if (resourceName != null)
            {
                resourceCounter[resourceName]--;
                if (resourceCounter[resourceName] == 0)
                {
                    counterReachesZero = true;
                }
                else if (resourceCounter[resourceName] < 0)
                {
                    resourceCounter[resourceName] = 0;
                }
            }

            if (!resourceCounter.ContainsKey(path))
            {
                resourceCounter.Add(path, 1);
            }
            else
            {
                resourceCounter[path]++;
            }

            // Unused assets are unloaded only after the new material is assigned, so this renderer
            // no longer holds the one being released.
            GetRenderer().sharedMaterial = Resources.Load<Material>(path);
            resourceName = path;
            if (counterReachesZero)
            {
                Resources.UnloadUnusedAssets();
            }
        }
    }

    /// <summary>
    /// Builds the slash-separated hierarchy path by recursing up the parents: a leaf under
    /// Root/Panel gives Root/Panel/Leaf.
    /// </summary>
    string GameObjectPath(GameObject go)
    {
        string path = String.Empty;
        if (go.transform.parent == null)
        {
            return go.name;

        }
        return GameObjectPath(go.transform.parent.gameObject) + "/" + go.name;
    }

    void OnDestroy()
    {
        if (resourceName != null && resourceCounter.ContainsKey(resourceName))
        {
            resourceCounter[resourceName]--;
            if (resourceCounter[resourceName] == 0)
            {
                // The renderer drops its material first so UnloadUnusedAssets can release it.
                GetRenderer().sharedMaterial = null;
                Resources.UnloadUnusedAssets();
            }
            else if (resourceCounter[resourceName] < 0)
            {
                resourceCounter[resourceName] = 0;
            }
        }
    }

    public void Init()
    {
        meshFilter = GetComponent<MeshFilter>();

        CreateMesh();

        if (bUseSpriteData)
        {
            ZZSpriteData data = ZZSpriteData.GetData(spriteData);
            // Unknown ids return before UVs and colors are written, leaving them as they were.
            if (data == null)
            {
                return;
            }
            // Offset comes from the cell coordinates, with coord.x counted from the top: tiling
            // 0.125 and coord (2, 3) give offset.x 0.375 and offset.y 0.125 × (8 − 2 − 1) = 0.625.
            tiling = data.tiling;
            offset.x = tiling.x * data.coord.y;
            offset.y = tiling.y * (1.0f / tiling.y - data.coord.x - 1.0f);
            int atlasIndex = (int)spriteData / 100;
            // The material is reloaded when none is loaded yet or the atlas differs from the last one handled.
            if (this.atlasIndex != atlasIndex || resourceName == null)
            {
                this.atlasIndex = atlasIndex;
                UpdateMaterial();
            }
        }
        UpdateVertexUVs();
        UpdateVertexColors();
    }

    public void Set(ZZSpriteData.eZZSprite id)
    {
        bUseSpriteData = true;
        spriteData = id;
        Init();
    }

    public void SetFrame(int frameIndex)
    {
        // In sprite-data mode the frame's sprite id decides the UVs, so the frame's tiling and
        // offset are not used.
        if (!bUseSpriteData)
        {
            offset = frames[frameIndex].offset;
            tiling = frames[frameIndex].tiling;
        }
        transform.localPosition = frames[frameIndex].localPosition;
        transform.localEulerAngles = frames[frameIndex].localRotation;
        transform.localScale = frames[frameIndex].localScale;
        spriteData = frames[frameIndex].sprite;
        color = frames[frameIndex].color;
        Init();
    }

    public void PlayAnim()
    {
        // Returns while already playing, so repeated calls don't start another coroutine.
        if (isPlayingAnim)
        {
            return;
        }
        isPlayingAnim = true;
        currentAnimIndex = 0;
        timeUntilNextFrame = 0;
        StartCoroutine(Anim());
    }

    public void StopAnim()
    {
        // The coroutine ends at its next loop check, after the current frame's wait.
        isPlayingAnim = false;
    }

    private IEnumerator Anim()
    {
        while (isPlayingAnim)
        {
            if (timeUntilNextFrame <= 0)
            {
                // The index is advanced before use, so after PlayAnim the first frame shown is 1:
                // with three frames the order is 1, 2, 0, 1.
                currentAnimIndex++;
                if (currentAnimIndex >= frames.Count)
                {
                    currentAnimIndex = 0;
                }
                timeUntilNextFrame = 1f / animFPS;
                SetFrame(currentAnimIndex);
            }
            yield return 0;
            timeUntilNextFrame -= Time.deltaTime;
        }
    }

    private void CreateMesh()
    {
        if (referenceMesh == null)
        {
            referenceMesh = Resources.Load<Mesh>("ReferenceMesh");
        }

        // Each instance gets its own copy so vertex edits don't touch the shared asset; an
        // existing mesh ends the method, so setup runs once.
        if (mesh == null)
        {
            mesh = Instantiate(referenceMesh) as Mesh;
        }
        else
        {
            return;
        }

        Vector3[] tempVertices = new Vector3[4];
        // Unit quad centered on the origin; corner order bottom-left, top-right, bottom-right,
        // top-left matches the UV order in UpdateVertexUVs.
        tempVertices[0] = new Vector3(-0.5f, -0.5f, 0);
        tempVertices[1] = new Vector3(0.5f, 0.5f, 0);
        tempVertices[2] = new Vector3(0.5f, -0.5f, 0);
        tempVertices[3] = new Vector3(-0.5f, 0.5f, 0);
        mesh.vertices = tempVertices;

        Color[] tempColors = new Color[4];

        for (int i = 0; i < 4; i++)
        {
            tempColors[i] = new Color();
        }

        mesh.colors = tempColors;

        Vector2[] tempUV = new Vector2[4];

        for (int i = 0; i < 4; i++)
        {
            tempUV[i] = new Vector2();
        }

        mesh.uv = tempUV;

        meshFilter.mesh = mesh;
    }

    private void UpdateVertexUVs()
    {
        // Mesh.uv returns a copy, so uv can be edited and compared with a second copy before
        // writing back.
        Vector2[] uv = mesh.uv;

        uv[0].x = offset.x;
        uv[0].y = offset.y;

        uv[1].x = offset.x + tiling.x;
        // Opposite corner: offset (0.375, 0.625) with tiling 0.125 gives (0.5, 0.75).
        uv[1].y = offset.y + tiling.y;

        uv[2].x = offset.x + tiling.x;
        uv[2].y = offset.y;

        uv[3].x = offset.x;
        uv[3].y = offset.y + tiling.y;

        bool dirty = false;

        Vector2[] oldUV = mesh.uv;

        for (int i = 0; i < uv.Length; i++)
        {
            if (uv[i].x != oldUV[i].x || uv[i].y != oldUV[i].y)
            {
                dirty = true;
                break;
            }
        }

        if (dirty)
        {
            mesh.uv = uv;
        }
    }

    private void UpdateVertexColors()
    {
        Color[] tempColor = mesh.colors;

        for (int i = 0; i < tempColor.Length; i++)
        {
            tempColor[i].r = color.r;
            tempColor[i].g = color.g;
            tempColor[i].b = color.b;
            tempColor[i].a = color.a;
        }

        bool dirty = false;

        Color[] oldColor = mesh.colors;

        for (int i = 0; i < tempColor.Length; i++)
        {
            if (tempColor[i].r != oldColor[i].r || tempColor[i].g != oldColor[i].g || tempColor[i].b != oldColor[i].b || tempColor[i].a != oldColor[i].a)
            {
                dirty = true;
                break;
            }
        }

        if (tempColor != mesh.colors)
        {
            mesh.colors = tempColor;
        }
    }

    public void DestroyAndResetMesh()
    {
        // Resets to the whole texture in white in manual mode, writes that onto the mesh through
        // Init, then removes this component; the mesh stays on the MeshFilter.
        offset = new Vector2(0, 0);
        tiling = new Vector2(1, 1);
        bUseSpriteData = false;
        color = new Color(1, 1, 1, 1);
        Init();
        // Destroying the component runs OnDestroy, which releases its material count.
        Destroy(this);
    }
}
