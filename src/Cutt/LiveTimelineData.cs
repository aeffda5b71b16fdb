/*
 * Defines the payloads passed when timeline tracks update their targets: one struct per kind of
 * target, most paired with a delegate that takes it by ref. It also declares enums for film modes,
 * color layouts, effect placement, laser forms, blend modes and key play modes. Because each
 * delegate takes its struct by ref, a handler works on the caller's own instance without a copy,
 * so any field it changes is what the caller sees after the call returns. The types hold no logic.
 */
using UnityEngine;

namespace Cutt
{
    /// <summary>
    /// The ref parameter lets a handler change fields such as updateData in place; a by-value
    /// parameter would give the handler a copy and drop its changes.
    /// </summary>
    public delegate void TransformUpdateInfoDelegate(ref TransformUpdateInfo updateInfo);

    /// <summary>
    /// In a zero-initialized TransformUpdateInfo, data is null and progressTime is 0 until the
    /// caller fills them.
    /// </summary>
    public struct TransformUpdateInfo
    {
        public float progressTime;
        public LiveTimelineTransformData data;
        public LiveTimelineTransformData.TransformBaseData updateData;
    }

    public delegate void RendererUpdateInfoDelegate(ref RendererUpdateInfo updateInfo);

    public struct RendererUpdateInfo
    {
        public float progressTime;
        public LiveTimelineRendererData data;
        /// <summary>
        /// renderEnable is false in a zero-initialized struct, so it reads false unless a caller or
        /// handler sets it.
        /// </summary>
        public bool renderEnable;
    }

    public delegate void ProjectorUpdateInfoDelegate(ref ProjectorUpdateInfo updateInfo);

    public struct ProjectorUpdateInfo
    {
        public float progressTime;
        public LiveTimelineProjectorData data;
        public int motionID;
        public int materialID;
        public float speed;
        public UnityEngine.Color color1;
        public float power;
        public Vector3 position;
        /// <summary>
        /// rotate is a single float while position is a full Vector3, so this payload carries only
        /// one rotation angle.
        /// </summary>
        public float rotate;
        public Vector2 size;
    }

    public delegate void ParticleUpdateInfoDelegate(ref ParticleUpdateInfo updateInfo);

    /// <summary>
    /// Unlike most payloads here, ParticleUpdateInfo has no progressTime; emissionRate is its only
    /// value beside the data reference.
    /// </summary>
    public struct ParticleUpdateInfo
    {
        public LiveTimelineParticleData data;
        public float emissionRate;
    }

    public delegate void ParticleGroupUpdateInfoDelegate(ref ParticleGroupUpdateInfo updateInfo);

    public delegate void PropsUpdateInfoDelegate(ref PropsUpdateInfo updateInfo);

    public struct PropsUpdateInfo
    {
        public float progressTime;
        public LiveTimelinePropsData data;
        public int settingFlags;
        public int propsID;
        public bool renderEnable;
        public UnityEngine.Color color;
        public float colorPower;
    }

    public delegate void PropsAttachUpdateInfoDelegate(ref PropsAttachUpdateInfo updateInfo);

    public struct PropsAttachUpdateInfo
    {
        public float progressTime;
        public LiveTimelinePropsAttachData data;
        public Vector3 offsetPosition;
        public int settingFlags;
        public int propsID;
        public int attachJointHash;
    }

    public delegate void PostEffectUpdateInfoDelegate(ref PostEffectUpdateInfo updateInfo);

    /// <summary>
    /// PostEffectUpdateInfo holds only float values and forcalPosition, with no progressTime or
    /// data reference.
    /// </summary>
    public struct PostEffectUpdateInfo
    {
        public float forcalSize;
        public float blurSpread;
        public float bloomDofWeight;
        public float threshold;
        public float intensity;
        public Vector3 forcalPosition;
    }

    /// <summary>
    /// Values run from 0 to 6 implicitly, and None is 0, so a zero-initialized PostFilmUpdateInfo
    /// has film mode None. Lerp, Add and Mul each appear again with a Vignette prefix.
    /// </summary>
    public enum PostFilmMode
    {
        None,
        Lerp,
        Add,
        Mul,
        VignetteLerp,
        VignetteAdd,
        VignetteMul,
    }

    /// <summary>
    /// Members are numbered 0 to 3. PostFilmUpdateInfo carries four color slots, color0 to color3,
    /// whichever layout is chosen.
    /// </summary>
    public enum PostColorType
    {
        ColorAll,
        Color2TopBottom,
        Color2LeftRight,
        Color4,
    }

    public struct PostFilmUpdateInfo
    {
        public PostFilmMode filmMode;
        public PostColorType colorType;
        public float filmPower;
        public Vector2 filmOffsetParam;
        public Vector4 filmOptionParam;
        public UnityEngine.Color color0;
        public UnityEngine.Color color1;
        public UnityEngine.Color color2;
        public UnityEngine.Color color3;
    }

    public delegate void TextureAnimationUpdateInfoDelegate(ref TextureAnimationUpdateInfo updateInfo);

    public struct TextureAnimationUpdateInfo
    {
        public float progressTime;
        public LiveTimelineTextureAnimationData data;
        public string textureName;
        /// <summary>
        /// textureName, textureNameEmpty and textureID are independent fields, and nothing in this
        /// struct ties them together.
        /// </summary>
        public bool textureNameEmpty;
        public Vector2 offset;
        public Vector2 tiling;
        public Vector2 scrollSpeed;
        public float scrollInterval;
        public int textureID;
    }

    /// <summary>
    /// エフェクトの表示位置。
    /// </summary>
    public enum eEffectOwner
    {
        /// <summary>
        /// センター
        /// </summary>
        Center = 0,
        /// <summary>
        /// 左側1
        /// </summary>
        Left1 = 1,
        /// <summary>
        /// 右側1
        /// </summary>
        Right1 = 2,
        /// <summary>
        /// 左側2
        /// </summary>
        Left2 = 3,
        /// <summary>
        /// 右側2
        /// </summary>
        Right2 = 4,
        /// <summary>
        /// ワールド
        /// </summary>
        World = 5,
    };

    /// <summary>
    /// レーザーの型番。
    /// </summary>
    public enum eLaserForm
    {
        /// <summary>
        /// 使用しない
        /// </summary>
        Off = 0,
        /// <summary>
        /// レーザーの球の数が1つ
        /// </summary>
        One = 1,
        /// <summary>
        /// レーザーの球の数が2つ、直線型
        /// </summary>
        Linear_2 = 2,
        /// <summary>
        /// レーザーの球の数が3つ、直線型
        /// </summary>
        Linear_3 = 3,
        /// <summary>
        /// レーザーの球の数が4つ、直線型
        /// </summary>
        Linear_4 = 4,
        /// <summary>
        /// レーザーの球の数が5つ、直線型
        /// </summary>
        Linear_5 = 5,
        /// <summary>
        /// レーザーの球の数が2つ、曲線型
        /// </summary>
        Circle_2 = 8,
        /// <summary>
        /// レーザーの球の数が3つ、曲線型
        /// </summary>
        Circle_3 = 9,
        /// <summary>
        /// レーザーの球の数が4つ、曲線型
        /// </summary>
        Circle_4 = 10,
        /// <summary>
        /// レーザーの球の数が5つ、曲線型
        /// </summary>
        Circle_5 = 11
    };

    /// <summary>
    /// エフェクトのブレンドモード。
    /// </summary>
    public enum eEffectBlendMode
    {
        /// <summary>
        /// 加算合成。
        /// </summary>
        Additive = 0,
        /// <summary>
        /// ソフト加算合成。
        /// </summary>
        SoftAdditive = 1,
        /// <summary>
        /// 乗算。
        /// </summary>
        Multiply = 2,
        /// <summary>
        /// 二倍乗算。
        /// </summary>
        Multiply2 = 3,
        /// <summary>
        /// アルファブレンド。
        /// </summary>
        AlphaBlend = 4
    };

    /// <summary>
    /// Explicit values 0 to 2. LightOnly and DefaultOver name the two TimelinePlayerMode members,
    /// Light and Default.
    /// </summary>
    public enum TimelineKeyPlayMode
    {
        Always = 0,
        LightOnly = 1,
        DefaultOver = 2,
    }

    /// <summary>
    /// Implicitly numbered, so Light is 0 and Default is 1, and a zero-initialized field of this
    /// type reads Light.
    /// </summary>
    public enum TimelinePlayerMode
    {
        Light,
        Default,
    }
}
