// Stand-in for the engine's assets: Resources, TextAsset, AssetBundle and its requests, Caching, ScriptableObject, clips.
// There are no engine assets here: Resources.Load finds only what the host or a test registered, and no asset
// bundle opens, as no engine bundle format can be read here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>Makes an asset loadable under a path below a Resources folder (no extension), as the engine's build would.</summary>
        public static void Register(string path, Object asset) { lock (_assets) _assets[path] = asset; }

        /// <summary>Forgets every registered asset (Engine.Reset).</summary>
        internal static void Clear() { lock (_assets) _assets.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>The asset at the path if it is of the type; null when there is none.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            lock (_assets)
            {
                return _assets.TryGetValue(path ?? "", out Object o) && o && systemTypeInstance.IsInstanceOfType(o) ? o : null;
            }
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

        /// <summary>The engine's built-in fonts exist on every player; anything else is looked up as a registered asset.</summary>
        public static Object GetBuiltinResource(Type type, string path)
        {
            Object o = Load(path, type);
            if (o == null && type == typeof(Font)) o = new Font { name = Path.GetFileNameWithoutExtension(path) };
            return o;
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;

        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        public string text { get { return Encoding.UTF8.GetString(_bytes); } }

        /// <summary>The text, as Load3DLiveSettingsCSV reads it.</summary>
        public override string ToString() { return text; }

        public byte[] bytes { get { return (byte[])_bytes.Clone(); } }
    }

    public class ScriptableObject : Object { }

    public sealed class AnimationClip : Object { }

    /// <summary>No bundle file can be read here, so none opens: each open logs an error and gives null.</summary>
    public sealed class AssetBundle : Object
    {
        private AssetBundle() { }

        private static AssetBundle Unreadable()
        {
            Debug.LogError("No asset bundle opens on this player.");
            return null;
        }

        public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? Unreadable() : null; }

        public static AssetBundleCreateRequest CreateFromMemory(byte[] binary)
        {
            return new AssetBundleCreateRequest { assetBundle = Unreadable() };
        }

        public string[] GetAllAssetNames() { return new string[0]; }

        public Object[] LoadAllAssets() { return new Object[0]; }

        public AssetBundleRequest LoadAllAssetsAsync() { return new AssetBundleRequest(); }

        public void Unload(bool unloadAllLoadedObjects) { DestroyImmediate(this); }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; } = new Object[0];
    }

    public static class Caching
    {
        /// <summary>There is no engine bundle cache here; cleaning it always succeeds.</summary>
        public static bool CleanCache() { return true; }
    }
}
