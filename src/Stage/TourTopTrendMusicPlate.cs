/*
 * Shows a song jacket in a tour trend plate. Init builds the jacket asset path from the id, loads
 * the texture through ResourcesManager, and sizes the widget to a fixed 152 by 152.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// イベント（ツアー）ライブトレンド枠
    /// </summary>
    public class TourTopTrendMusicPlate : MonoBehaviour
    {
        /// <summary>
        /// {0:D4} pads the id to four digits. For example, jacket id 27 gives
        /// "Jacket/0027/jacket_0027_m".
        /// </summary>
        private const string JACKET_M_ASSET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_m";
        private const int HORIZONTAL_NUM = 5;

        private const int JACKET_WIDTH = 152;
        private const int JACKET_HEIGHT = 152;

        [SerializeField] private UITexture _texture;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(int jacketId)
        {
            string jacketPath = string.Format(JACKET_M_ASSET_PATH, jacketId);
            Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(jacketPath, true, false) as Texture2D;
            _texture.mainTexture = texture;

            // The widget size is forced to the fixed jacket size whatever the loaded texture's own
            // dimensions are.
            UIWidget widget = _texture.GetComponent<UIWidget>();
            widget.width = JACKET_WIDTH;
            widget.height = JACKET_HEIGHT;

        }
    }
}
