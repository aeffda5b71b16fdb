/*
 * Holds one icon download request: ids, asset name and path, and callbacks for a loaded texture or
 * sprite.
 */
using UnityEngine;

namespace Stage
{
    public class IconDownloadTask
    {
        public int id;
        public int indexDic;    // サムネイルのプレハブと紐つく番号
        public string assetName;    // 複数回のDL防止チェックに使用する
        public string assetPath;
        public System.Action<Texture2D, int> CallbackDownloadTexture;
        public System.Action<Sprite, int> CallbackDownloadSprite;
    }
}
