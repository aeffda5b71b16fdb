// Stand-in for the engine's assets: Resources, TextAsset, AssetBundle and its requests, Caching, ScriptableObject, clips.
// There are no engine assets here: Resources.Load finds only what the host or a test registered, and an asset
// bundle opens only through the reader the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        /// <summary>Makes an asset loadable under a path below a Resources folder (no extension), as the engine's build would.</summary>
        public static void Register(string path, Object asset) { lock (s_assets) s_assets[path] = asset; }

        /// <summary>Forgets every registered asset (Engine.Reset).</summary>
        internal static void Clear() { lock (s_assets) s_assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>The asset at the path if it is of the type; null when there is none.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            lock (s_assets)
            {
                return s_assets.TryGetValue(path ?? "", out Object o) && o && systemTypeInstance.IsInstanceOfType(o) ? o : null;
            }
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        /// <summary>The engine's built-in fonts exist on every player; anything else is looked up as a registered asset.</summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            Object o = Load(path, type);
            if (o == null && type == typeof(Font)) o = new Font(Path.GetFileNameWithoutExtension(path));
            return o;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }

        public TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

        public string text { get { return Encoding.UTF8.GetString(m_bytes); } }

        public byte[] bytes { get { return (byte[])m_bytes.Clone(); } }

        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.name = "";
            foreach (string message in new[] { "Awake", "OnEnable" })
                MonoBehaviour.FindMethod(type, message)?.Invoke(o, new object[0]);
            return o;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public sealed class AnimationClip : Object { }

    public sealed class AssetBundle : Object
    {
        private readonly Dictionary<string, Object> m_assets;

        /// <summary>
        /// Set by the host: reads a bundle file's bytes into its assets (names as the engine gives them,
        /// e.g. "assets/foo/bar.prefab"), or gives null when the bytes are no bundle it knows.
        /// Unset, no bundle opens, as no engine bundle format can be read here.
        /// </summary>
        public static Func<byte[], AssetBundle> Reader;

        public AssetBundle(IDictionary<string, Object> assets)
        {
            m_assets = new Dictionary<string, Object>(assets ?? new Dictionary<string, Object>());
        }

        private static AssetBundle Read(byte[] data)
        {
            AssetBundle bundle = data == null || Reader == null ? null : Reader(data);
            if (bundle == null) Debug.LogError("The AssetBundle can't be loaded because it is not a valid AssetBundle.");
            return bundle;
        }

        public static AssetBundle CreateFromFile(string path)
        {
            return File.Exists(path) ? Read(File.ReadAllBytes(path)) : null;
        }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest { assetBundle = Read(binary) };
        }

        public string[] GetAllAssetNames() { return m_assets.Keys.ToArray(); }

        public Object[] LoadAllAssets() { return m_assets.Values.ToArray(); }

        public AssetBundleRequest LoadAllAssetsAsync() { return new AssetBundleRequest { allAssets = LoadAllAssets() }; }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in m_assets.Values) Object.DestroyImmediate(o);
            DestroyImmediate(this);
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    public static class Caching
    {
        /// <summary>There is no engine bundle cache here; cleaning it always succeeds.</summary>
        public static bool CleanCache() { return true; }
    }
}
