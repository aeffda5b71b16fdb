/*
 * Shows an idol's icon and name on a dress shop plate, loading the icon texture by character id
 * through ResourcesManager.
 */
using UnityEngine;

namespace Stage
{
    public class DressShopWearableIdolPlate : MonoBehaviour
    {
        // アイドルアイコンのパス
        private const string CHARA_ICON_PATH = "Chara/{0:000}/icon/chara_icon_{0:000}";

        /////////////////////////
        // Inspecterで指定するプロパティ //
        /////////////////////////

        [SerializeField] private UITexture _idolIcon;   // アイドルアイコン
        [SerializeField] private UILabel _labelIdolName;   // アイドルラベル

        /// <summary>
        /// アイドルアイコンの設定
        /// </summary>
        /// <param name="charaId">キャラID</param>
        public void SetIdolIcon(int charaId)
        {
            // Both placeholders take the same id padded to three digits, so charaId 7 gives
            // Chara/007/icon/chara_icon_007.
            string strIdolPath = string.Format(CHARA_ICON_PATH, charaId);
            Texture2D idolIconTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(strIdolPath);
            _idolIcon.mainTexture = idolIconTexture;
        }

        /// <summary>
        /// アイドルラベルの設定
        /// </summary>
        public void SetIdolName(string idolName)
        {
            _labelIdolName.text = idolName;
        }
    }
}
