/*
 * Maps stage font types to Unity fonts. LoadFont fills the map from Resources and the built-in
 * Arial, and GetFont reads from it. ConvertFontNameToStageFontType turns a font path or family
 * name into the key. LoadFont has to run before GetFont.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	class LocalFont
	{
		Dictionary<UILabel.StageFontType, Font> _localFontMap = new Dictionary<UILabel.StageFontType, Font>();

		public LocalFont(){}

		/// <summary>
		/// Only call this once per instance: a second call throws, because Dictionary.Add rejects
		/// keys that already exist.
		/// </summary>
		public void LoadFont()
		{
			createLocalFontMap();
		}

		void createLocalFontMap()
		{
			addFontMap(UILabel.StageFontType.FOT_RodinNTLGPro_B, "Fonts/FOT-RodinNTLGPro-B");
			// The DB and EB types load the same asset path as B.
			addFontMap(UILabel.StageFontType.FOT_RodinNTLGPro_DB, "Fonts/FOT-RodinNTLGPro-B");
			addFontMap(UILabel.StageFontType.FOT_RodinNTLGPro_EB, "Fonts/FOT-RodinNTLGPro-B");
			
			addFontMapForArial(UILabel.StageFontType.Arial);
			
			// ネームプレートアイコンに発色悪さの罠
			addFontMapForArial(UILabel.StageFontType.None);
		}
		
		void addFontMap(UILabel.StageFontType type, string font)
		{
			_localFontMap.Add(type,Resources.Load(font,typeof(Font)) as Font);
		}
		
		void addFontMapForArial(UILabel.StageFontType type)
		{
			_localFontMap.Add(type,Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font);
		}

		/// <summary>
		/// Any name not listed here, null included, falls to None. LoadFont also maps None to
		/// Arial.
		/// </summary>
		public UILabel.StageFontType ConvertFontNameToStageFontType(string fontName)
		{
			switch (fontName) {
				case "Fonts/FOT-RodinNTLGPro-B":
				case "FOT-RodinNTLG Pro B":
					return UILabel.StageFontType.FOT_RodinNTLGPro_B;
				case "Fonts/FOT-RodinNTLGPro-DB":
				case "FOT-RodinNTLG Pro DB":
					return UILabel.StageFontType.FOT_RodinNTLGPro_DB;
				case "Fonts/FOT-RodinNTLGPro-EB":
				case "FOT-RodinNTLG Pro EB":
					return UILabel.StageFontType.FOT_RodinNTLGPro_EB;
				case "Arial":
					return UILabel.StageFontType.Arial;
				default:
					return UILabel.StageFontType.None;
			}
		}

		public Font GetFont(UILabel.StageFontType type)
		{
			// Returns null for a type that was never added, for example when LoadFont has not run
			// yet.
			if (!_localFontMap.ContainsKey(type)) {
				return null;
			}
			return _localFontMap[type];
		}
	}
}
