/*
 * Declares the enumerations used for animation channels, texture formats, shaders, blend modes,
 * text meshes, object and motion kinds, collisions, materials, time modes, fills and UI elements.
 * Only the two animation enums carry [Flags] and give each member its own bit, so their members
 * combine with bitwise OR. Several enums reuse member names with different numbers, so convert
 * them by name, not by casting the integer.
 */
using UnityEngine;
using System;

namespace MELVEFEN.Main
{
    /// <summary>
    /// Each channel has a base bit followed by one bit per axis: Position is 0x1 with X, Y and Z at
    /// 0x2, 0x4 and 0x8. PositionOffset starts at 0x10, Rotate at 0x100, Scale at 0x1000 and Shear
    /// at 0x10000, with only X and Y for Shear. For example, PositionX | RotateZ is 0x2 | 0x800 =
    /// 0x802, and (flags &amp; RotateZ) != 0 tests for the rotation.
    /// </summary>
    [Flags]
    public enum FlTransformAnimationFlags
    {
        Position = 0x00000001,
        PositionX = 0x00000002,
        PositionY = 0x00000004,
        PositionZ = 0x00000008,
        PositionOffset = 0x00000010,
        PositionOffsetX = 0x00000020,
        PositionOffsetY = 0x00000040,
        PositionOffsetZ = 0x00000080,
        Rotate = 0x00000100,
        RotateX = 0x00000200,
        RotateY = 0x00000400,
        RotateZ = 0x00000800,
        Scale = 0x00001000,
        ScaleX = 0x00002000,
        ScaleY = 0x00004000,
        ScaleZ = 0x00008000,
        Shear = 0x00010000,
        ShearX = 0x00020000,
        ShearY = 0x00040000,
    }

    /// <summary>
    /// Groups are five bits wide: Color is 0x1 with R, G, B and A at 0x2 to 0x10, then ColorOffset
    /// is 0x20 with its channels at 0x40 to 0x200. For example, ColorA | ColorOffsetA gives 0x10 |
    /// 0x200 = 0x210.
    /// </summary>
    [Flags]
    public enum FlColorAnimationFlags
    {
        Color = 0x00000001,
        ColorR = 0x00000002,
        ColorG = 0x00000004,
        ColorB = 0x00000008,
        ColorA = 0x00000010,
        ColorOffset = 0x00000020,
        ColorOffsetR = 0x00000040,
        ColorOffsetG = 0x00000080,
        ColorOffsetB = 0x00000100,
        ColorOffsetA = 0x00000200,
    }

    public enum FlUVValueTypes
    {
        Repeat = 0,
        Offset = 1,
        Animation = 2,

    }

    /// <summary>
    /// None is 3 here but 2 in FlAlphaTextureFormatTypes, and FlTextureFormatTypes uses 3 for
    /// A8Bit, so casting a number from one of these enums to another changes its meaning.
    /// </summary>
    public enum FlColorTextureFormatTypes
    {
        Compress = 0,
        RGB16Bit = 1,
        RGB24Bit = 2,
        None = 3,
    }

    public enum FlAlphaTextureFormatTypes
    {
        Compress = 0,
        A8Bit = 1,
        None = 2,
    }

    /// <summary>
    /// The first six members match FlBlendModeTypes in name and value, so a blend mode cast to this
    /// type keeps its name. Opaque, Mask and Grayscale (6 to 8) have no blend-mode counterpart.
    /// </summary>
    public enum FlShaderTypes
    {
        /// <summary>通常</summary>
        Normal = 0,
        /// <summary>加算</summary>
        Add = 1,
        /// <summary>減算</summary>
        Sub = 2,
        /// <summary>乗算</summary>
        Multiply = 3,
        /// <summary>強乗算</summary>
        HardLight = 4,
        /// <summary>反転</summary>
        Invert = 5,
        /// <summary>不透明</summary>
        Opaque = 6,
        /// <summary>マスク</summary>
        Mask = 7,
        /// <summary>灰色スケール</summary>
        Grayscale = 8,
    }

    /// <summary>
    /// The values are powers of two but the enum has no [Flags], so Shadow | Outline is 6, which
    /// ToString prints as the number rather than the names.
    /// </summary>
    public enum FlTextMeshFlags
    {
        Normal = 1,
        Shadow = 2,
        Outline = 4,
    }

    /// <summary>
    /// The values are sequential, not bitwise, though Shadow 1 | Outline 2 equals ShadowAndOutline
    /// 3. These numbers differ from FlTextMeshFlags, where Shadow is 2 and Outline is 4.
    /// </summary>
    public enum FlTextMeshTypes
    {
        /// <summary>標準</summary>
        Normal = 0,
        /// <summary>影</summary>
        Shadow = 1,
        /// <summary>縁取り</summary>
        Outline = 2,
        /// <summary>影と縁取り</summary>
        ShadowAndOutline = 3,
    }

    public enum FlTextureFormatTypes
    {
        Compress = 0,
        RGB16Bit = 1,
        RGB24Bit = 2,
        A8Bit = 3,
    }

    public enum FlTextureTypes
    {
        None = 0,
        ColorAndAlpha = 1,
        ColorOnly = 2,
    }

    /// <summary>使用するデータ形式</summary>
    public enum FlObjectTypes
    {
        /// <summary>モーション</summary>
        Motion = 0,
        /// <summary>オブジェクト</summary>
        Object = 1,
        /// <summary>板ポリゴン</summary>
        Plane = 2,
        /// <summary>テキスト</summary>
        Text = 3,
        /// <summary>マスク</summary>
        Mask = 4,
        /// <summary>不透明</summary>
        Opaque = 5,
    }

    /// <summary>
    /// Implicitly numbered Start 0, Loop 1 and End 2, so a zero-initialized field reads Start.
    /// </summary>
    public enum FlMotionActionTypes
    {
        /// <summary>開始位置から動きます</summary>
        Start,
        /// <summary>繰り返し再生</summary>
        Loop,
        /// <summary>終了位置から動きます</summary>
        End,
    }

    /// <summary>ブレンドタイプの定義</summary>
    public enum FlBlendModeTypes
    {
        /// <summary>通常</summary>
        Normal = 0,
        /// <summary>加算</summary>
        Add = 1,
        /// <summary>減算</summary>
        Sub = 2,
        /// <summary>MULTIPLY</summary>
        Multiply = 3,
        /// <summary>強乗算</summary>
        HardLight = 4,
        /// <summary>反転</summary>
        Invert = 5,
    }

    public enum FlCollisionTypes
    {
        /// <summary>判定なし</summary>
        None = 0,
        /// <summary>四角形</summary>
        Square = 1,
        /// <summary>円形</summary>
        Circle = 2,
        /// <summary>四角形(2D)</summary>
        Square2D = 3,
        /// <summary>円形(2D)</summary>
        Circle2D = 4,
    }

    public enum FlMaterialTypes
    {
        /// <summary>取得元共有</summary>
        GlobalShared = 0,
        /// <summary>ファイル内共有</summary>
        LocalShared = 1,
        /// <summary>個別</summary>
        NotShared = 2,
    }

    public enum FlTimeModeTypes
    {
        None = 0,
        Normal = 1,
        Sync = 2,
    }

    /// <summary>
    /// None takes 0 here, so each direction is one above the member of the same name in
    /// FlUIDirectionTypes.
    /// </summary>
    public enum FlFillType
    {
        None = 0,
        /// <summary>上から下まで</summary>
        TopToButtom = 1,
        /// <summary>下から上まで</summary>
        ButtomToTop = 2,
        /// <summary>左から右まで</summary>
        LeftToRight = 3,
        /// <summary>右から左まで</summary>
        RightToLeft = 4,
        /// <summary>中央から両端</summary>
        CenterToSide = 5,
        /// <summary>中央から上下</summary>
        CenterToVerticalSide = 6,
    }

    public enum FlUITypes
    {
        None = 0,
        Button = 1,
        CheckButton = 2,
        ImageNumber = 3,
        ProgressBar = 4,
        ScrollBar = 5,
        SlideBar = 6,
        CheckButtonList = 7,
        TextScroll = 8,
        ScrollList = 9,
    }
}

namespace MELVEFEN.Main.Utility
{
    /// <summary>表示方向の種類</summary>
    public enum FlUIDirectionTypes
    {
        /// <summary>
        /// Numbered from 0 with no None member: LeftToRight is 2 here but 3 in FlFillType, so
        /// converting between the two needs a shift of one, not a plain cast.
        /// </summary>
        TopToButtom = 0,
        BottomToTop = 1,
        LeftToRight = 2,
        RightToLeft = 3,
    }
}
