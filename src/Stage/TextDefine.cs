/*
 * Holds shared text styling data: font names and their resource paths, a table from size enum to
 * point size, a table from color enum to Unity Color, and enums for text patterns and text types.
 * The two lookup methods read those tables and fall back to white or to zero when an enum value
 * has no entry.
 */
using System.Collections.Generic;
using UnityEngine; 

namespace Stage
{
    public class TextDefine
    {
        public const string FONT_NAME_DB = "FOT-RodinNTLGPro-DB";

        public const string FONT_NAME_B = "FOT-RodinNTLGPro-B";

        public const string FONT_NAME_EB = "FOT-RodinNTLGPro-EB";

        /// <summary>
        /// The same font names prefixed with the Fonts folder, kept apart from the plain font names
        /// above.
        /// </summary>
        public const string FONT_FILE_NAME_DB = "Fonts/FOT-RodinNTLGPro-DB";

        public const string FONT_FILE_NAME_B = "Fonts/FOT-RodinNTLGPro-B";

        public const string FONT_FILE_NAME_EB = "Fonts/FOT-RodinNTLGPro-EB";

        public const string FONT_FILE_NAME_ARIAL = "Arial";
        
        /// <summary>
        /// Keys are enum members but values are real point sizes, so a member's ordinal differs
        /// from its size: Size_13 has ordinal 1 yet maps to 13, and Size_22, declared last with
        /// ordinal 11, maps to 22. None maps to 0.
        /// </summary>
        public static readonly Dictionary<eFontSize, int> _fontDataList = new Dictionary<eFontSize, int>()
            { 
            { eFontSize.None, (int)eFontSize.None },
            { eFontSize.Size_13, 13},
            { eFontSize.Size_14, 14},
            { eFontSize.Size_16, 16},
            { eFontSize.Size_17, 17},
            { eFontSize.Size_18, 18},
            { eFontSize.Size_20, 20},
            { eFontSize.Size_24, 24},
            { eFontSize.Size_26, 26},
            { eFontSize.Size_28, 28},
            { eFontSize.Size_30, 30},
            { eFontSize.Size_22, 22},
            };

        /// <summary>
        /// Each channel is written as a 0–255 value divided by 255 to give Unity's 0–1 range, with
        /// alpha left at 1; for example Pink's red channel is 211/255, about 0.83.
        /// </summary>
        public static readonly Dictionary<eFontColor, Color> _colorDataList = new Dictionary<eFontColor, Color>()
            { 
                { eFontColor.Black, new Color(45f/255f, 45f/255f, 45f/255f)},
                { eFontColor.Yellow, new Color(255f/255f, 255f/255f, 0f/255f)},
                { eFontColor.Pink, new Color(211f/255f, 61f/255f, 152f/255f)},
                { eFontColor.Blue, new Color(61f/255f, 161f/255f, 254f/255f)},
                { eFontColor.Gray, new Color(153f/255f, 153f/255f, 153f/255f)},
                { eFontColor.Red, new Color(225f/255f, 57f/255f, 57f/255f)},
                { eFontColor.Orange, new Color(255f/255f, 122f/255f, 122f/255f)},
                { eFontColor.White, new Color(255f/255f, 255f/255f, 255f/255f)},
                { eFontColor.OutLine, new Color(78f/255f, 15f/255f, 61f/255f)},
                { eFontColor.OutLineRed, new Color(84f/255f, 21f/255f, 30f/255f)},
                { eFontColor.OutLineBlue, new Color(25f/255f, 67f/255f, 75f/255f)},
                { eFontColor.OutLineYellow, new Color(84f/255f, 34f/255f, 7f/255f)},
                { eFontColor.OutLineGreen, new Color(15f/255f, 65f/255f, 53f/255f)},
                { eFontColor.OutLineBlack, new Color(45f/255f, 45f/255f, 45f/255f)},
                { eFontColor.OutLineWhite, new Color(255f/255f, 255f/255f, 255f/255f)},
            };
        
        public enum eFontSize
        {
            /// <summary>
            /// None is the explicit zero; later members take ordinals 1 to 11, which are not their
            /// sizes.
            /// </summary>
            None = 0,
            Size_13,
            Size_14,
            Size_16,
            Size_17,
            Size_18,
            Size_20,
            Size_24,
            Size_26,
            Size_28,
            Size_30,
            Size_22
        }

        public enum eFontColor
        {
            Black = 0,
            Yellow,
            Pink,
            Blue,
            Gray,
            Red,
            Orange,
            White,
            OutLine,
            OutLineRed,
            OutLineBlue,
            OutLineYellow,
            OutLineGreen,
            OutLineBlack,
            OutLineWhite,
            /// <summary>
            /// Normal has no entry in the color table, so GetColorData returns white for it.
            /// </summary>
            Normal,
        }
        
        public enum eTextPattern
        {
            None,
            White_Button_S,
            White_Button_M,
            White_Button_L,
            Red_Button_S,
            Red_Button_M,
            Red_Button_L,
            White_Star,
            Sort_Button_White,
            Sort_Button_Red,
            White_Frame_Title,
            White_Frame_Explain,
            Black_Frame_Title,
            Black_Frame_Explain,
            Tutorial_Frame
        }
        
        public enum eTextType
        {
            None,
            Normal,
            White_Tab,
            Pink_Tab,
            White_button,
            Pink_Button,
            Header,
            Title,
            Black_Frame_Explain,
            Card_Icon,
            White_Frame_Explain,
            Bold,
            Standard,
            
        }
        
        
        public static Color GetColorData(eFontColor fontColor)
        {
            if (_colorDataList.ContainsKey(fontColor)) return _colorDataList[fontColor];

            // Also the result for any integer cast to eFontColor that lies outside the table.
            return Color.white;
        }

        public static int GetFontData(eFontSize fontSize)
        {
            if (_fontDataList.ContainsKey(fontSize)) return _fontDataList[fontSize];

            // Unknown sizes return 0, the same value as the None entry, so a caller cannot tell a
            // missing key from None.
            return (int)eFontSize.None;
        }
    }
}
