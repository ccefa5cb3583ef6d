// Stands in for the Unity engine (UnityEngine.dll): cameras, renderers, materials, textures, meshes,
// text, lights, particles and the render/quality/screen settings. Nothing is drawn: these keep what
// is set on them, and the camera maps between world and screen with a plain orthographic projection.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        /// <summary>
        /// Every name gives a new Shader here, even a name with no shader; Unity returns null when
        /// no shader of that name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static int PropertyToID(string name) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; }
        /// <summary>
        /// These three drop their value, so no global shader value is kept; Unity stores it for
        /// every shader to read.
        /// </summary>
        public static void SetGlobalTexture(string name, Texture value) { }
        public static void SetGlobalFloat(string name, float value) { }
        public static void SetGlobalVector(int nameID, Vector4 value) { }
    }

    // Properties are kept by name; a colour never set reads white, a float zero, a texture scale one.
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        readonly List<string> keywords = new List<string>();
        public Shader shader;

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader;
            colors = new Dictionary<string, Color>(source.colors); floats = new Dictionary<string, float>(source.floats);
            vectors = new Dictionary<string, Vector4>(source.vectors); textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets); scales = new Dictionary<string, Vector2>(source.scales);
            keywords = new List<string>(source.keywords);
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public string[] shaderKeywords { get => keywords.ToArray(); set { keywords.Clear(); keywords.AddRange(value); } }

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var f) ? f : 0;
        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
        public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out var v) ? v : Vector2.one;
        /// <summary>
        /// Only a name set on this material counts here, not a property the shader declares; Unity
        /// asks the shader, so a declared property counts even if it was never set.
        /// </summary>
        public bool HasProperty(string name) => colors.ContainsKey(name) || floats.ContainsKey(name) || vectors.ContainsKey(name)
            || textures.ContainsKey(name) || offsets.ContainsKey(name) || scales.ContainsKey(name);
        public void EnableKeyword(string keyword) { if (!keywords.Contains(keyword)) keywords.Add(keyword); }
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public int anisoLevel = 1;
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// format and mipmap are ignored and no pixel data is made; Unity allocates the pixels of
        /// the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
        /// <summary>
        /// Nothing is copied; Unity reads the rectangle from the active render target into this
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        // No pixels exist to encode.
        public byte[] EncodeToJPG(int quality) => new byte[0];
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTextureFormat format;
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
        /// <summary>
        /// Every call gives a new texture and ReleaseTemporary keeps nothing; Unity reuses released
        /// temporary textures from a pool.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Font : Object { }

    public struct BoneWeight
    {
        public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Vector2[] uv = new Vector2[0];
        public BoneWeight[] boneWeights = new BoneWeight[0];
        public Mesh() { }
        internal Mesh(Mesh m)
        {
            name = m.name; vertices = (Vector3[])m.vertices.Clone(); triangles = (int[])m.triangles.Clone();
            colors = (Color[])m.colors.Clone(); uv = (Vector2[])m.uv.Clone(); boneWeights = (BoneWeight[])m.boneWeights.Clone();
        }
    }

    // mesh gives the filter its own copy of sharedMesh on first use. A clone of the object copies
    // the fields, so the copy is marked with its owner's instance id.
    public class MeshFilter : Component
    {
        Mesh own; int ownerId;
        public Mesh sharedMesh;
        public Mesh mesh
        {
            get
            {
                if (own is null || ownerId != GetInstanceID() || !ReferenceEquals(own, sharedMesh))
                { own = sharedMesh != null ? new Mesh(sharedMesh) : new Mesh(); ownerId = GetInstanceID(); sharedMesh = own; }
                return own;
            }
            set { sharedMesh = own = value; ownerId = GetInstanceID(); }
        }
    }

    // material gives the renderer its own copy of sharedMaterial on first use, as in the engine
    // (marked with the owner's instance id, as for MeshFilter.mesh).
    public class Renderer : Component
    {
        Material own; int ownerId;
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[1];
        public Material sharedMaterial
        {
            get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        public Material material
        {
            get
            {
                if (own is null || ownerId != GetInstanceID() || !ReferenceEquals(own, sharedMaterial))
                { own = sharedMaterial != null ? new Material(sharedMaterial) : new Material(); ownerId = GetInstanceID(); sharedMaterial = own; }
                return own;
            }
            set { sharedMaterial = own = value; ownerId = GetInstanceID(); }
        }
        // A text mesh is measured from its text; anything else is a point at the object.
        public Bounds bounds
        {
            get
            {
                var tm = GetComponent<TextMesh>();
                return new Bounds(transform.position, tm != null ? tm.Size() : Vector3.zero);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Mesh sharedMesh;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public float characterSize = 1, lineSpacing = 1;
        public bool richText = true;
        public TextAnchor anchor;
        public TextAlignment alignment;

        // Rough metrics: a line is characterSize * fontSize / 10 high (font size 0 counting as 13)
        // and a character is 0.6 of that wide; rich-text tags take no room.
        internal Vector3 Size()
        {
            string t = text ?? "";
            if (richText) t = Regex.Replace(t, "</?(color|b|i|size)[^>]*>", "");
            var lines = t.Split('\n');
            int longest = 0;
            foreach (var l in lines) longest = Math.Max(longest, l.Length);
            float h = characterSize * (fontSize > 0 ? fontSize : 13) / 10f;
            var s = transform.lossyScale;
            return new Vector3(longest * h * 0.6f * s.x, (t.Length == 0 ? 0 : h * (1 + (lines.Length - 1) * lineSpacing)) * s.y, 0);
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1, range = 10, spotAngle = 30, shadowStrength = 1;
        public LightShadows shadows;
    }

    // World and screen meet through a plain orthographic projection around the screen centre:
    // Screen.height pixels span 2 * orthographicSize world units, and screen z is the depth along
    // the camera's forward axis.
    public class Camera : Behaviour
    {
        /// <summary>
        /// fieldOfView and farClipPlane take no part in the mapping below; Unity's camera projects
        /// with fieldOfView unless it is set to orthographic.
        /// </summary>
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public float aspect => (float)pixelWidth / pixelHeight;
        public int pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        float PixelsPerUnit => pixelHeight / (2f * orthographicSize);
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(pixelWidth / 2f + l.x * PixelsPerUnit, pixelHeight / 2f + l.y * PixelsPerUnit, l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var l = new Vector3((position.x - pixelWidth / 2f) / PixelsPerUnit, (position.y - pixelHeight / 2f) / PixelsPerUnit, position.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 WorldToViewportPoint(Vector3 position) { var s = WorldToScreenPoint(position); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 position) => ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.rotation * Vector3.forward);
        public void Render() { }
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        bool playing, paused; float startAt, pausedTime;
        public float duration = 5, startLifetime = 5, startSize = 1, startSpeed = 5;
        public bool loop = true;
        MinMaxCurve velocityZ, velocityLimit;
        bool velocityEnabled, limitEnabled;
        ParticleSystemSimulationSpace velocitySpace;

        // A looping system plays until stopped; another stops after its duration and the last
        // particles' lifetime, in game time.
        public bool isPlaying => playing && !paused && (loop || Time.time - startAt < duration + startLifetime);
        public bool isPaused => paused;
        public float time => paused ? pausedTime : playing ? (loop ? (Time.time - startAt) % duration : Math.Min(Time.time - startAt, duration)) : 0;

        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            if (paused) startAt = Time.time - pausedTime; else if (!isPlaying) startAt = Time.time;
            playing = true; paused = false;
            if (withChildren) foreach (var p in Children()) p.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            playing = paused = false;
            if (withChildren) foreach (var p in Children()) p.Stop(false);
        }
        /// <summary>
        /// No particles are made; Unity emits count particles at once.
        /// </summary>
        public void Emit(int count) { }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (restart || !playing) { playing = true; startAt = Time.time; }
            startAt -= t; paused = true; pausedTime = loop ? (Time.time - startAt) % duration : Math.Min(Time.time - startAt, duration);
            if (withChildren) foreach (var p in Children()) p.Simulate(t, false, restart);
        }
        IEnumerable<ParticleSystem> Children()
        {
            foreach (var p in GetComponentsInChildren<ParticleSystem>()) if (p != this) yield return p;
        }

        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => new LimitVelocityOverLifetimeModule(this);

        public struct MinMaxCurve
        {
            /// <summary>
            /// The multiplier and curve are dropped and the struct has no fields, so every
            /// MinMaxCurve reads the same; Unity keeps both.
            /// </summary>
            public MinMaxCurve(float multiplier, AnimationCurve curve) { }
        }
        // The modules are views on their system: setting through a copy sets the system.
        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.velocityEnabled; set => ps.velocityEnabled = value; }
            public ParticleSystemSimulationSpace space { get => ps.velocitySpace; set => ps.velocitySpace = value; }
            public MinMaxCurve z { get => ps.velocityZ; set => ps.velocityZ = value; }
        }
        public struct LimitVelocityOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal LimitVelocityOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.limitEnabled; set => ps.limitEnabled = value; }
            public MinMaxCurve limit { get => ps.velocityLimit; set => ps.velocityLimit = value; }
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Neither Blit writes to dest; Unity copies source into dest, through the material's
        /// shader when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }

    public static class RenderSettings
    {
        public static float fogStartDistance, fogEndDistance = 300, ambientIntensity = 1;
        public static Color fogColor = Color.gray, ambientLight = Color.gray;
        public static Material skybox;
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static float shadowDistance = 150;
        public static int masterTextureLimit;
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi = 320;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        /// <summary>
        /// This is the window size set by SetResolution; Unity gives the display's own current
        /// resolution.
        /// </summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        /// <summary>
        /// fullscreen is ignored; Unity switches the window into or out of full-screen mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        public static bool supportsShadows = true;
        public static string deviceModel = "Headless";
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    // Immediate-mode GUI: nothing is drawn, so no button is ever pressed and sliders keep their value.
    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
    }
}
