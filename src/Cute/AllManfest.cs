/*
 * Holds a manifest table parsed from CSV text and picks the entry matching the running platform
 * and the requested asset and sound quality. The constructor turns each CSV row into an Item by
 * column position. FindTargetManifestHandle scans those items in file order and wraps the first
 * match in an AssetHandle.
 */
using System.Collections.Generic;
using System.Collections;
namespace Cute {
    public class AllManfest {
        List<Item> _manifestItems;
        public AllManfest(string text) {
            // Each row needs at least five columns in RowSchema order, or the column reads below
            // throw IndexOutOfRangeException.
            ArrayList array = Utility.ConvertCSV(text, false);
            _manifestItems = new List<Item>(array.Count);
            for (int i = 0, max_i = array.Count; i < max_i; ++i) {
                string[] columns = (string[])((ArrayList)array[i]).ToArray(typeof(string));
                string name         = columns[(int)RowSchema.Name];
                string hash         = columns[(int)RowSchema.Hash];
                string platform     = columns[(int)RowSchema.Platform];
                string assetQuality = columns[(int)RowSchema.AssetQuality];
                string soundQuality = columns[(int)RowSchema.SoundQuality];
                Item   item         = new Item(name, hash, platform, assetQuality, soundQuality);
                _manifestItems.Add(item);
            }
        }
        public AssetHandle FindTargetManifestHandle(QualityManager.AssetQualityLevel assetQualityLevel, QualityManager.SoundQualityLevel soundQualityLevel) {
            // ラベル
            string assetQuality = (assetQualityLevel >= QualityManager.AssetQualityLevel.High) ? "High" : "Low";
            string soundQuality = (soundQualityLevel >= QualityManager.SoundQualityLevel.High) ? "High" : "Low";
            string platform     = Utility.GetRuntimePlatform();
            // 探す
            Item target = null;
            // Linear scan in CSV order, so when rows repeat a platform and quality pair only the
            // first of them is used.
            for (int i = 0, max_i = _manifestItems.Count; i < max_i; ++i) {
                Item item = _manifestItems[i];
                if (item.platform.Equals(platform) && item.assetQuality.Equals(assetQuality) && item.soundQuality.Equals(soundQuality)) {
                    target = item;
                    break;
                }
            }
            if (target != null) {
                return AssetHandle.Create(target.name, target.hash, true, 0);
			}
            // Returns null when no row matches, so callers must check the result.
            return null;
        }
        /// <summary>
        /// Column order of a manifest row; each member's numeric value is its column index.
        /// </summary>
        private enum RowSchema {
            Name,
            Hash,
            Platform,
            AssetQuality,
            SoundQuality,
        }
        private class Item {
            public Item(string name, string hash, string platform, string assetQuality, string soundQuality) {
                this.name = name;
                this.hash = hash;
                this.platform = platform;
                this.assetQuality = assetQuality;
                this.soundQuality = soundQuality;
            }
            public string name          { get; private set; }
            public string hash          { get; private set; }
            public string platform      { get; private set; }
            public string assetQuality  { get; private set; }
            public string soundQuality  { get; private set; }
        }
    }
}
