// Stand-in for the engine's rendering types: materials, shaders, meshes, renderers, cameras, lights and the draw calls.
// Nothing is drawn; each keeps the state its callers set and read back. Camera does the real projection maths.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, Vector4> _globalVectors = new Dictionary<int, Vector4>();

        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                if (!_ids.TryGetValue(name, out int id))
                {
                    id = _ids.Count + 1;
                    _ids[name] = id;
                }
                return id;
            }
        }

        public static void SetGlobalVector(string propertyName, Vector4 vec)
        {
            lock (_globalVectors) _globalVectors[PropertyToID(propertyName)] = vec;
        }
    }

    /// <summary>Shader properties by id, as a Material and a MaterialPropertyBlock hold them.</summary>
    internal sealed class PropertySheet
    {
        private readonly Dictionary<int, object> _values = new Dictionary<int, object>();

        internal void Set(int id, object value) { _values[id] = value; }

        internal T Get<T>(int id) { return _values.TryGetValue(id, out object v) && v is T t ? t : default(T); }

        internal PropertySheet Copy()
        {
            var copy = new PropertySheet();
            foreach (var p in _values) copy._values[p.Key] = p.Value;
            return copy;
        }
    }

    public class Material : Object
    {
        private PropertySheet _properties = new PropertySheet();
        private int _renderQueue = -1;

        private Material() { }

        public Shader shader { get; set; }

        /// <summary>-1 means the shader's own queue, which is taken as 2000 here.</summary>
        public int renderQueue { get { return _renderQueue < 0 ? 2000 : _renderQueue; } set { _renderQueue = value; } }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public Texture GetTexture(string name) { return _properties.Get<Texture>(Shader.PropertyToID(name)); }
        public void SetTexture(string name, Texture value) { _properties.Set(Shader.PropertyToID(name), value); }

        public void SetTextureOffset(string name, Vector2 value) { _properties.Set(Shader.PropertyToID(name + " offset"), value); }

        // A copy (Instantiate, or a renderer's own instance) keeps the values but not the sheet.
        internal override void OwnCopy() { _properties = _properties.Copy(); }

        internal Material Copy(string copyName)
        {
            var copy = (Material)ShallowCopy();
            copy.OwnCopy();
            copy.name = copyName;
            return copy;
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly PropertySheet _properties = new PropertySheet();

        public void SetColor(int nameID, Color value) { _properties.Set(nameID, value); }
        public void AddColor(int nameID, Color value) { SetColor(nameID, value); }
        public void SetFloat(int nameID, float value) { _properties.Set(nameID, value); }
        public void AddFloat(int nameID, float value) { SetFloat(nameID, value); }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];

        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public int[] triangles { get; set; } = new int[0];

        /// <summary>Nothing reads a mesh's bounds here, so there are none to work out.</summary>
        public void RecalculateBounds() { }

        public void Optimize() { }

        public void MarkDynamic() { }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }

        /// <summary>The filter's mesh, taken as the shared one: nothing here draws it.</summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[0];
        private bool _instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set
            {
                if (_sharedMaterials.Length == 0) _sharedMaterials = new Material[1];
                _sharedMaterials[0] = value;
                _instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = (Material[])(value ?? new Material[0]).Clone(); _instanced = false; }
        }

        // Reading material or materials gives this renderer copies of its shared materials, once.
        private void Instance()
        {
            if (_instanced) return;
            _instanced = true;
            for (int i = 0; i < _sharedMaterials.Length; i++)
            {
                Material m = _sharedMaterials[i];
                if (m != null) _sharedMaterials[i] = m.Copy(m.name + " (Instance)");
            }
        }

        public Material material
        {
            get { Instance(); return sharedMaterial; }
            set { sharedMaterial = value; _instanced = true; }
        }

        public Material[] materials
        {
            get { Instance(); return sharedMaterials; }
            set { sharedMaterials = value; _instanced = true; }
        }

        /// <summary>Nothing is drawn, so the block is not kept.</summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }

        // A cloned renderer holds its own material array.
        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            _sharedMaterials = (Material[])_sharedMaterials.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public enum CameraClearFlags { Depth }

    /// <summary>Holds its settings and projects points between world, viewport and screen.</summary>
    public sealed class Camera : Behaviour
    {
        private float _aspect = -1f;

        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.tag == "MainCamera")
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
        public CameraClearFlags clearFlags { get; set; }
        public Color backgroundColor { get; set; } = Color.black;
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
                if (_aspect > 0f) return _aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { _aspect = value; }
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

        /// <summary>Play sets it; no particles are simulated, so nothing ends by itself.</summary>
        public bool isPlaying { get; private set; }

        /// <summary>Plays this system and the ones below it.</summary>
        public void Play()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true;
        }

        public bool IsAlive() { return GetComponentsInChildren<ParticleSystem>(true).Any(p => p.isPlaying); }
    }

    public sealed class Font : Object { }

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
        public int fontSize { get; set; }
        public float lineSpacing { get; set; } = 1f;
    }
}
