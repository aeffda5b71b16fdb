/*
 * Loads the stage fonts other than a chosen default through ResourcesManager, caches them by font
 * type and hands them out from that cache; GetFont returns only what an earlier
 * LoadFromAssetBundle call stored, so loading must come first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    class AssetBundleFont : MonoBehaviour
    {
        /// <summary>
        /// Filled only by LoadFromAssetBundle and never emptied, so later calls reuse the fonts
        /// already here.
        /// </summary>
        private Dictionary<UILabel.StageFontType, Font> _fontMap = new Dictionary<UILabel.StageFontType, Font>();

        public bool LoadFromAssetBundle(UILabel.StageFontType defaultFont)
        {
            bool bRet = false;

            // ファイルパス母登録
            Dictionary<UILabel.StageFontType, string> strMap = new Dictionary<UILabel.StageFontType, string>();
            strMap.Add(UILabel.StageFontType.FOT_RodinNTLGPro_B, "Fonts/fot-rodinntlgpro-b");
            strMap.Add(UILabel.StageFontType.FOT_RodinNTLGPro_DB, "Fonts/fot-rodinntlgpro-db");
            strMap.Add(UILabel.StageFontType.FOT_RodinNTLGPro_EB, "Fonts/fot-rodinntlgpro-eb");

            // 必要フォント数
            int rCount = 0;
            // rCount counts the fonts this call tries to load and lCount those that loaded; fonts
            // already cached add to neither.
            int lCount = 0;

            foreach (UILabel.StageFontType fType in strMap.Keys)
            {
                if (fType != defaultFont)
                {
                    // Cached types are skipped, so a second call retries only the fonts that
                    // failed to load before.
                    if (!_fontMap.ContainsKey(fType))
                    {
                        UnityEngine.Object obj = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(strMap[fType], true, false);
                        ++rCount;
                        if (obj != null)
                        {
                            Font font = (Font)obj;
                            _fontMap.Add(fType, font);
                            ++lCount;
                        }
                    }
                }
            }

            // 指定フォント数と読込みフォント数が一致したら
            if (lCount == rCount)
            {
                // Also true when nothing was requested: with every font already cached, 0 == 0.
                bRet = true;
            }

            return bRet;
        }

        public Font GetFont(UILabel.StageFontType type)
        {
            // A type never stored, such as one skipped as the default, yields null.
            if (!_fontMap.ContainsKey(type))
            {
                return null;
            }
            return _fontMap[type];
        }
    }
}
