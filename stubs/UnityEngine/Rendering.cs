// Stand-in for the engine's rendering types: materials, shaders, meshes, renderers, cameras, lights and the draw calls.
// Nothing is drawn; each keeps the state its callers set and read back. Camera does the real projection maths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, Vector4> s_globalVectors = new Dictionary<int, Vector4>();

        public static int PropertyToID(string name)
        {
            lock (s_ids)
            {
                if (!s_ids.TryGetValue(name, out int id))
                {
                    id = s_ids.Count + 1;
                    s_ids[name] = id;
                }
                return id;
            }
        }

        public static void SetGlobalVector(string propertyName, Vector4 vec) { SetGlobalVector(PropertyToID(propertyName), vec); }

        public static void SetGlobalVector(int nameID, Vector4 vec) { lock (s_globalVectors) s_globalVectors[nameID] = vec; }
    }

    /// <summary>Shader properties by id, as a Material and a MaterialPropertyBlock hold them.</summary>
    internal sealed class PropertySheet
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        internal void Set(int id, object value) { values[id] = value; }

        internal T Get<T>(int id, T fallback) { return values.TryGetValue(id, out object v) && v is T t ? t : fallback; }

        internal PropertySheet Copy()
        {
            var copy = new PropertySheet();
            foreach (var p in values) copy.values[p.Key] = p.Value;
            return copy;
        }
    }

    public class Material : Object
    {
        private static readonly int s_mainTex = Shader.PropertyToID("_MainTex");
        private PropertySheet m_properties = new PropertySheet();
        private int m_renderQueue = -1;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            m_properties = source.m_properties.Copy();
            m_renderQueue = source.m_renderQueue;
            name = source.name;
        }

        public Shader shader { get; set; }

        /// <summary>-1 means the shader's own queue, which is the geometry queue (2000) here.</summary>
        public int renderQueue { get { return m_renderQueue < 0 ? 2000 : m_renderQueue; } set { m_renderQueue = value; } }

        public Texture mainTexture { get { return GetTexture(s_mainTex); } set { SetTexture(s_mainTex, value); } }

        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return m_properties.Get<Texture>(nameID, null); }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_properties.Set(nameID, value); }

        public void SetTextureOffset(string name, Vector2 value) { m_properties.Set(Shader.PropertyToID(name + "_ST_offset"), value); }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertySheet m_properties = new PropertySheet();

        public void SetColor(int nameID, Color value) { m_properties.Set(nameID, value); }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void AddColor(int nameID, Color value) { SetColor(nameID, value); }
        public void AddColor(string name, Color value) { SetColor(name, value); }

        public void SetFloat(int nameID, float value) { m_properties.Set(nameID, value); }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void AddFloat(int nameID, float value) { SetFloat(nameID, value); }
        public void AddFloat(string name, float value) { SetFloat(name, value); }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] m_vertices = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices) b.Encapsulate(v);
            bounds = b;
        }

        public void Optimize() { }

        public void MarkDynamic() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>The engine hands out a copy the first time a shared mesh is read through here; setting it makes it this filter's own.</summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        private Material[] m_sharedMaterials = new Material[0];
        private bool m_instanced;
        private MaterialPropertyBlock m_block;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return m_sharedMaterials.Length > 0 ? m_sharedMaterials[0] : null; }
            set
            {
                if (m_sharedMaterials.Length == 0) m_sharedMaterials = new Material[1];
                m_sharedMaterials[0] = value;
                m_instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_sharedMaterials.Clone(); }
            set { m_sharedMaterials = (Material[])(value ?? new Material[0]).Clone(); m_instanced = false; }
        }

        // Reading material or materials gives this renderer copies of its shared materials, once, as the engine does.
        private void Instance()
        {
            if (m_instanced) return;
            m_instanced = true;
            for (int i = 0; i < m_sharedMaterials.Length; i++)
            {
                Material m = m_sharedMaterials[i];
                if (m != null) m_sharedMaterials[i] = new Material(m) { name = m.name + " (Instance)" };
            }
        }

        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; m_instanced = true; }
        }

        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; m_instanced = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_block = properties; }
    }

    public class MeshRenderer : Renderer { }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>Holds its settings and projects points between world, viewport and screen as the engine does.</summary>
    public sealed class Camera : Behaviour
    {
        private float m_aspect = -1f;

        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.CompareTag("MainCamera"))
                    .OrderBy(c => c.depth).FirstOrDefault();
            }
        }

        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        private Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
        }

        /// <summary>Width over height of the view unless set.</summary>
        public float aspect
        {
            get
            {
                if (m_aspect > 0f) return m_aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { m_aspect = value; }
        }

        public void Render() { }

        // Half the view's height and width at distance z in front of the camera.
        private Vector2 HalfSize(float z)
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;
            return new Vector2(h * aspect, h);
        }

        private Vector3 ToCamera(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

        private Vector3 FromCamera(Vector3 local) { return transform.position + transform.rotation * local; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 c = ToCamera(position);
            Vector2 half = HalfSize(c.z);
            float vx = half.x == 0f ? 0.5f : c.x / half.x * 0.5f + 0.5f;
            float vy = half.y == 0f ? 0.5f : c.y / half.y * 0.5f + 0.5f;
            return new Vector3(vx, vy, c.z);
        }

        private Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfSize(position.z);
            return FromCamera(new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z));
        }

        private Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.width == 0f ? 0f : (position.x - p.x) / p.width, p.height == 0f ? 0f : (position.y - p.y) / p.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        /// <summary>z of the screen point is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        /// <summary>A ray from the near plane through the screen point.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : near - transform.position;
            return new Ray(near, dir);
        }
    }

    public sealed class GUILayer : Behaviour { }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;

        /// <summary>Play and Stop set it; no particles are simulated, so nothing ends by itself.</summary>
        public bool isPlaying { get; private set; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { SetPlaying(withChildren, true); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { SetPlaying(withChildren, false); }

        private void SetPlaying(bool withChildren, bool playing)
        {
            if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = playing;
            else isPlaying = playing;
        }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true).Any(p => p.isPlaying) : isPlaying;
        }
    }

    public sealed class Font : Object
    {
        public Font() { }

        internal Font(string name) { this.name = name; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }

        public static void Blit(Texture source, RenderTexture dest, Material mat) { }

        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }

        public static void DrawTexture(Rect screenRect, Texture texture) { }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }

        public static void PushMatrix() { }

        public static void PopMatrix() { }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}

namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; }
        public int fontSize { get; set; }
        public float lineSpacing { get; set; } = 1f;
    }
}
