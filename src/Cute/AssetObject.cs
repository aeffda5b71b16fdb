namespace Cute
{
    /// <summary>
    /// アセットバンドル(または blob DB)から読み込んだ1つのアセット: its path in the bundle and the
    /// loaded object (an engine object, or the bytes of a blob).
    /// </summary>
    public class AssetObject
    {
        public string basePath { get; private set; }

        public object baseObject { get; private set; }

        public AssetObject(string path, object obj)
        {
            basePath = path;
            baseObject = obj;
        }

        /// <summary>
        /// Destroys the engine object at once; bytes are only dropped.
        /// </summary>
        public void DestroyImmediate()
        {
            UnityEngine.Object engineObject = baseObject as UnityEngine.Object;
            if (engineObject != null)
            {
                UnityEngine.Object.DestroyImmediate(engineObject, true);
            }
            baseObject = null;
        }
    }
}
