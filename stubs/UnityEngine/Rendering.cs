// Stand-in for UnityEngine rendering classes (Renderer, Camera, Material, Shader, Texture, Sprite, Canvas, ParticleSystem ...) (Unity engine): hold the values set on them, draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = { new Material((Shader)null) { name = "Default-Material" } };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Gives the shared material itself, where Unity's material getter makes the renderer its
        /// own copy on first use, so a change here also shows through sharedMaterial.
        /// </summary>
        public Material material { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => m_Materials = new[] { value }; }
        public Material sharedMaterial => material;
        public Material[] materials => m_Materials;
        public Material[] sharedMaterials => m_Materials;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }

    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        float m_SimulationSpeed = 1f;
        bool m_Playing;
        Burst[] m_Bursts = new Burst[0];

        public struct Burst
        {
            public short minCount { get; set; }
            public short maxCount { get; set; }
        }
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem s) { m_System = s; }
            public float simulationSpeed { get => m_System.m_SimulationSpeed; set => m_System.m_SimulationSpeed = value; }
        }
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem s) { m_System = s; }
            public int GetBursts(Burst[] bursts)
            {
                int n = Math.Min(bursts.Length, m_System.m_Bursts.Length);
                Array.Copy(m_System.m_Bursts, bursts, n);
                return n;
            }
            public void SetBursts(Burst[] bursts) => m_System.m_Bursts = (Burst[])bursts.Clone();
        }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get => m_SimulationSpeed; set => m_SimulationSpeed = value; }
        public float gravityModifier { get; set; }
        // a system that does not loop plays for its duration of scaled time
        float m_PlayStart;
        public float duration { get; set; } = 5f;
        public bool isPlaying => m_Playing && (loop || Time.time - m_PlayStart < duration / Mathf.Max(m_SimulationSpeed, 1e-3f));
        public bool isStopped => !isPlaying;
        public bool loop { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.isPlaying) return true; return false; }
        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) { p.m_Playing = true; p.m_PlayStart = Time.time; } }
        public void Stop() { foreach (ParticleSystem p in Systems(true)) p.m_Playing = false; }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> s_All = new List<Camera>();
        public Camera() { s_All.Add(this); }

        // the first live, enabled camera tagged MainCamera
        public static Camera main
        {
            get
            {
                s_All.RemoveAll(c => c.m_Destroyed);
                foreach (Camera c in s_All) if (c.gameObject != null && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }
        public float fieldOfView { get; set; } = 60f;
        /// <summary>
        /// Read once, when the camera is made, and cannot be set, where Unity's aspect can be
        /// assigned and follows the screen size.
        /// </summary>
        public float aspect { get; } = (float)Screen.width / Screen.height;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; } = 0.3f;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        // a prefab file names its camera's texture under "assets" by this field, as Unity serializes it
        RenderTexture m_TargetTexture;
        public RenderTexture targetTexture { get => m_TargetTexture; set => m_TargetTexture = value; }
        // draws nothing: the target texture keeps what it holds
        public void Render() { }
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // Projection as Unity's camera does it: perspective or orthographic, screen origin bottom left.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = transform.InverseTransformPoint(p);
            float halfH = orthographic ? orthographicSize : v.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (halfH == 0f) halfH = 1e-6f;
            float halfW = halfH * aspect;
            return new Vector3((v.x / halfW * 0.5f + 0.5f) * pixelWidth, (v.y / halfH * 0.5f + 0.5f) * pixelHeight, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float halfH = orthographic ? orthographicSize : s.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            var local = new Vector3((s.x / pixelWidth - 0.5f) * 2f * halfW, (s.y / pixelHeight - 0.5f) * 2f * halfH, s.z);
            return transform.TransformPoint(local);
        }
        public Vector3 WorldToViewportPoint(Vector3 p) { Vector3 s = WorldToScreenPoint(p); return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z));
        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, orthographic ? nearClipPlane + 1f : 1f));
            Vector3 origin = orthographic ? ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)) : transform.position;
            return new Ray(origin, far - origin);
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        internal Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetColor(string n, Color v) { if (n == "_Color") color = v; else m_Props[n] = v; }
        public Color GetColor(string n) => n == "_Color" ? color : m_Props.TryGetValue(n, out object v) && v is Color c ? c : Color.clear;
    }

    public class Shader : Object
    {
        internal Shader() { }
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        // every shader name is found: a blank shader of that name
        public static Shader Find(string name)
        {
            // Unity gives null for a name it does not have; here the first call with a name makes
            // the shader, and later calls return that same one.
            if (!s_Shaders.TryGetValue(name, out Shader s)) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        internal int m_Width = 2, m_Height = 2;
        internal Texture() { }
        public virtual int width => m_Width;
        public virtual int height => m_Height;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        Color32[] m_Pixels;
        internal Texture2D() { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }
        static Texture2D s_White;
        /// <summary>
        /// Unity's white texture reads white, but the pixels of this one read as clear, like every
        /// texture here.
        /// </summary>
        public static Texture2D whiteTexture => s_White ??= new Texture2D(4, 4) { name = "white" };
        Color32[] Pixels => m_Pixels ??= new Color32[Math.Max(0, m_Width * m_Height)];
        /// <summary>
        /// Coordinates are always clamped, while Unity wraps them when wrapMode is Repeat; pixels
        /// are never filled, so each reads as clear.
        /// </summary>
        public Color GetPixel(int x, int y) => m_Width <= 0 || m_Height <= 0 ? Color.clear : (Color)Pixels[Mathf.Clamp(y, 0, m_Height - 1) * m_Width + Mathf.Clamp(x, 0, m_Width - 1)];
        public void Apply() { }
        /// <summary>
        /// Copies nothing, where Unity reads pixels from the active render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        // The picture is not decoded and its bytes are not kept: a PNG keeps its size from the header, a JPEG
        // the size the texture had; other data is refused.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_Height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                m_Pixels = null;
                return true;
            }
            return data[0] == 0xFF && data[1] == 0xD8;
        }
        /// <summary>
        /// Both encoders return an empty array, where Unity returns the encoded image.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
        public byte[] EncodeToJPG(int quality) => new byte[0];
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
        public void Release() { }
    }

    public class WebCamTexture : Texture
    {
        bool m_Playing;
        public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight) { m_Width = requestedWidth; m_Height = requestedHeight; }
        public static WebCamDevice[] devices => new WebCamDevice[0];   // no camera here
        public bool isPlaying => m_Playing;
        public int videoRotationAngle => 0;
        public bool videoVerticallyMirrored => false;
        public void Play() => m_Playing = true;
        public void Stop() => m_Playing = false;
    }

    public struct WebCamDevice
    {
        public string name { get; }
        public bool isFrontFacing { get; set; }
    }

    public class Sprite : Object
    {
        internal Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }

    public class Font : Object
    {
        /// <summary>
        /// Never raised here; Unity raises it when a font's texture is rebuilt.
        /// </summary>
        public static event Action<Font> textureRebuilt;
    }

    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Has no setter and is never assigned, so it keeps its default; Unity's renderMode can be
        /// set by scripts.
        /// </summary>
        public RenderMode renderMode { get; }
        public Camera worldCamera { get; set; }
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public float planeDistance { get; set; } = 100f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255) };
    }

    public class RectOffset
    {
        public RectOffset() { }
        public int left { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }
}
