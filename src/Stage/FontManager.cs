/*
 * Picks the Unity Font to use for a stage font type or font name. Until LoadLocalFont has run,
 * GetFont returns one font loaded from Resources for every type. After that, the default type,
 * Arial and Default always come from the local set. Other types come from the asset bundle set
 * only once LoadAssetBundleFont has succeeded, and otherwise from the local set. Name lookups go
 * through the local set's name-to-type mapping.
 */
using UnityEngine;

namespace Stage
{
	class FontManager : SingletonMonoBehaviour<FontManager>
	{
		private LocalFont _localFont = new LocalFont();
		private AssetBundleFont _assetBundleFont = new AssetBundleFont();
		private UILabel.StageFontType DEFAULT_FONT = UILabel.StageFontType.FOT_RodinNTLGPro_B;
		private enum FontSource {
			local,						/**< ローカルから使用 */
			assetBundle,				/**< アセットバンドルから使用 */
		};
		bool _isLocalFontLoaded = false;
		FontSource _fontSource = FontSource.local;

		public void LoadLocalFont() {
			_localFont.LoadFont();
			_isLocalFontLoaded = true;
		}

		public void LoadAssetBundleFont() {
			// A failed load leaves _fontSource at local, so lookups keep working from local fonts.
			bool isSuccess = _assetBundleFont.LoadFromAssetBundle(DEFAULT_FONT);
			if (isSuccess) {
				_fontSource = FontSource.assetBundle;
			}
		}

		public Font GetFont(UILabel.StageFontType type) {
			if (_isLocalFontLoaded == false) {
				return (Font)Resources.Load("Fonts/FOT-RodinNTLGPro-B", typeof(Font));
			}

			if (type == DEFAULT_FONT || type == UILabel.StageFontType.Arial || type == UILabel.StageFontType.Default) {
				return _localFont.GetFont(type);
			}

			switch (_fontSource) {
				case FontSource.local: {
					return _localFont.GetFont(type);
				}
				case FontSource.assetBundle: {
					return _assetBundleFont.GetFont(type);
				}
			}
			return null;
		}

		public Font GetFont(string fontName) {
			UILabel.StageFontType type = _localFont.ConvertFontNameToStageFontType(fontName);
			return GetFont(type);
		}

		public UILabel.StageFontType GetFontType(string fontName) {
			return _localFont.ConvertFontNameToStageFontType(fontName);
		}
	}
}
