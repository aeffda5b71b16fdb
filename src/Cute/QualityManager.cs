/*
 * Derives GPU, memory, asset, sound, movie and game quality levels for the running device and caps
 * the render resolution. Start waits until Toolbox.SavedataManager is registered, registers this
 * instance in Toolbox, then calls Initialize. Initialize runs the checks in order: the GPU level
 * from master data or the graphics device name, the memory level from system RAM, then asset,
 * sound and movie levels from those two, and finally the game level, resolution cap and
 * post-effect support. The static getters and setters reach the instance through
 * Toolbox.QualityManager. The sound level is persisted under "SOUNDQUALIY", and the device
 * resolution captured at start-up is restored on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cute
{
    /**
     * 品質保証用のクラス
     * 
     *  GPUのID, 端末のメモリーサイズから画質やアセットの読み込みを変更する
    */ 
    public class QualityManager : SingletonMonoBehaviour<QualityManager>, IManager
    {
        /// <summary>
        /// Starts at Level_1 (also named Level_0), the lowest tier; CheckGPUQuality resets it to
        /// that before deciding.
        /// </summary>
        private QualityManager.GPUQualityLevel _gpuQualityLevel = QualityManager.GPUQualityLevel.Level_1;
        private QualityManager.AssetQualityLevel _assetQualityLevel;
        private QualityManager.SoundQualityLevel _soundQualityLevel;
        private QualityManager.MovieQualityLevel _movieQualityLevel;
        private QualityManager.MemoryQualityLevel _memoryQualityLevel = QualityManager.MemoryQualityLevel.Level_1;

        /// <summary>
        /// Screen size captured once in InitializeGameQuality; OnDestroy restores it when
        /// _isDeviceResolutionSetting is set.
        /// </summary>
        private Vector2 _deviceResolution = Vector2.zero;
        /// <summary>
        /// Resolution after the 1280 cap and any ChangeResolution rate.
        /// </summary>
        private Vector2 _gameResolution = Vector2.zero;
        public Vector2 deviceResolution
        {
            get { return _deviceResolution; }
        }
        public Vector2 gameResolution
        {
            get { return _gameResolution; }
        }

        private bool _isDeviceResolutionSetting = false;
        /// <summary>
        /// Last rate passed to ChangeResolution with saveratio true. 1 means the capped resolution
        /// itself, which is what ChangeResolutionFixedBack reapplies when nothing else was saved.
        /// </summary>
        private float _LowScreenRatio = 1f;

        private QualityManager.GameQualityLevel _gameQualityLevel = QualityManager.GameQualityLevel.Level_1;

        private QualityManager.OutLineLevel _outlineLevel = QualityManager.OutLineLevel.OutLine_On;

        /// <summary>
        /// Threshold in megabytes, compared with SystemInfo.systemMemorySize; a device reporting
        /// exactly 512 stays at MemoryQualityLevel.Level_1.
        /// </summary>
        private readonly float _lowMemoryAmount = 512.0f;

        /// <summary>
        /// Tiers are compared numerically, so "&lt;= Level_2" selects the two lowest; Level_0 is
        /// another name for Level_1.
        /// </summary>
        public enum GPUQualityLevel
        {
            Level_1 = 0,
            Level_2,
            Level_3,
            Level_4,
            Level_0 = Level_1,
        }

        /// <summary>
        /// Max is 3, one past the highest real level; High is another name for Level_2.
        /// </summary>
        public enum AssetQualityLevel
        {
            None = 0,
            Level_1 = 1,
            Level_2 = 2,
            Max,
            High = Level_2,
        }

        public enum SoundQualityLevel
        {
            None = 0,
            Level_1 = 1,
            Level_2 = 2,
            Max,
            TwoD = Level_2,     // the highest level below Max; weak devices are held at Level_1 (CheckSoundQuality)
            High = Level_2,
        }

        public enum MovieQualityLevel
        {
            None = 0,
            Level_1 = 1,
            Level_2 = 2,
            Max,
        }

        public enum MemoryQualityLevel
        {
            Level_1 = 0,
            Level_2,
            Undefined,
        }

        public enum GameQualityLevel
        {
            Level_1 = 0,    // メモリ量が512以下
            Level_2,
            Level_3,
            Level_4,
        }

        public enum OutLineLevel
        {
            OutLine_On = 0,
            OutLine_Off,
        }

        private void Awake()
        {
            // Only the registered singleton survives. Destroy(this) removes just this component
            // from a duplicate and leaves its GameObject in place.
            if (this != QualityManager.instance)
            {
                Destroy(this);
                return;
            }
        }

		private IEnumerator Start ()
        {
			// Initialize reads saved sound settings through Toolbox.SavedataManager, so it must
			// not run before that manager registers.
			while(Toolbox.SavedataManager == null)
			{
				yield return 0;
			}
            // Registered before Initialize so the static setters called inside it reach this
            // instance; without it they return without storing anything.
            Toolbox.QualityManager = this;
			Initialize();
		}

        void OnDestroy()
        {
            // Restores only when InitializeGameQuality captured a device resolution; otherwise the
            // zero vector would be applied.
            if (this._isDeviceResolutionSetting)
            {
                Screen.SetResolution((int)_deviceResolution.x, (int)_deviceResolution.y, true);
            }
        }


		public void Initialize()
        {
            this.CheckGPUQuality(); //必ず最初に行う。メモリの扱いなどが変わるため
            this.CheckMemoryQuality();
            this.CheckAssetQuality();
            this.CheckSoundQuality();
            this.CheckMovieQuality();
            this.InitializeGameQuality();
        }


        private void CheckGPUQuality()
        {
            this._gpuQualityLevel = GPUQualityLevel.Level_1;
            string deviceName = SystemInfo.graphicsDeviceName;

            // Master data, when loaded, overrides all the name matching below; the name checks run
            // only without it.
            if (!SingletonMonoBehaviour<Stage.MasterDataManager>.IsInstanceEmpty() && SingletonMonoBehaviour<Stage.MasterDataManager>.instance.masterQualityAndroid != null)
            {
                this._gpuQualityLevel = SingletonMonoBehaviour<Stage.MasterDataManager>.instance.masterQualityAndroid.GetQuality(deviceName);
            }
            else if(deviceName.Contains("Adreno"))    //Qualcomm
            {
                // Both name spellings are tested for each generation; for example "Adreno (TM)
                // 330" gives Level_3. An Adreno name matching no branch keeps Level_1.
                if (deviceName.Contains("Adreno (TM) 2") || deviceName.Contains("Adreno 2"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_1;
                }
                else if (deviceName.Contains("Adreno (TM) 3") || deviceName.Contains("Adreno 3"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_3;
                }
                else if (deviceName.Contains("Adreno (TM) 4") || deviceName.Contains("Adreno 4"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_4;
                }
                else if (deviceName.Contains("Adreno (TM) 5") || deviceName.Contains("Adreno 5"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_4;
                }

            }
            else if(deviceName.Contains("Mali"))
            {
                // Checked in order, so a name containing both "400" and "T6" gets Level_2; for
                // example "Mali-T628" gives Level_3.
                if (deviceName.Contains("400"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_2;
                }
                else if (deviceName.Contains("T6"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_3;
                }
                else if (deviceName.Contains("T7"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_4;
                }
            }
            else if(deviceName.Contains("NVIDIA"))
            {
                // Any other name containing "NVIDIA Tegra" falls to the third branch and gets
                // Level_3. NVIDIA names without "Tegra 3", "K1" or "NVIDIA Tegra" stay at Level_1.
                if (deviceName.Contains("Tegra 3"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_2;
                }
                else if (deviceName.Contains("K1"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_3;
                }
                else if (deviceName.Contains("NVIDIA Tegra"))
                {
                    this._gpuQualityLevel = GPUQualityLevel.Level_3;
                }
            }
            else if(deviceName.Contains("PowerVR"))    //Imagination
            {
                // An unrecognised vendor also ends at Level_1 through the reset above.
                this._gpuQualityLevel = GPUQualityLevel.Level_1;
            }
        }

        private void CheckMemoryQuality()
        {
            // Value in megabytes; for example 1024 gives Level_2 and 512 gives Level_1.
            float memorySize = SystemInfo.systemMemorySize;

            if (memorySize > this._lowMemoryAmount)
            {
                this._memoryQualityLevel = MemoryQualityLevel.Level_2;

            }
            else
            {
                this._memoryQualityLevel = MemoryQualityLevel.Level_1;
            }
        }

        private void CheckAssetQuality()
        {
            // The asset level follows memory only: memory Level_1 gives asset Level_1, and
            // anything else gives Level_2.
            this._assetQualityLevel = (this._memoryQualityLevel == MemoryQualityLevel.Level_1) ? AssetQualityLevel.Level_1 : AssetQualityLevel.Level_2;
            // Goes through the static setter, which stores into Toolbox.QualityManager; after
            // Start, that is this instance.
            SetAssetQualityLevel(this._assetQualityLevel);
        }

        private void CheckSoundQuality()
        {
            // 0 means no level has been saved yet. Any non-zero saved value is cast to the enum as
            // stored and takes precedence over the device checks.
            int quality = Toolbox.SavedataManager.GetInt("SOUNDQUALIY", 0);

            if (quality != 0)
            {
                this._soundQualityLevel = (SoundQualityLevel)quality;
            }
            else
            {
                // Memory picks Level_1 or Level_2, then GPU Level_1 or Level_2 caps the result at
                // Level_1. For example, 2048 MB with GPU Level_3 gives Level_2, while the same
                // memory with GPU Level_2 gives Level_1.
                this._soundQualityLevel = (this._memoryQualityLevel == MemoryQualityLevel.Level_1) ? SoundQualityLevel.Level_1 : SoundQualityLevel.Level_2;
                if ((int)this._gpuQualityLevel <= (int)GPUQualityLevel.Level_2)
                {
                    this._soundQualityLevel = SoundQualityLevel.Level_1;
                }
            }

            // Also saves the level, so the next launch takes the saved branch above.
            SetSoundQualityLevel(this._soundQualityLevel);
        }

        private void CheckMovieQuality()
        {
            // The movie level follows memory only and is not persisted.
            this._movieQualityLevel = (this._memoryQualityLevel == MemoryQualityLevel.Level_1) ? MovieQualityLevel.Level_1 : MovieQualityLevel.Level_2;
        }

        #region get Function
        public static QualityManager.GPUQualityLevel GetGPUQualityLevel()
        {
            // Before Start registers the instance, each getter returns its Level_1 fallback.
            if (Toolbox.QualityManager == null) return QualityManager.GPUQualityLevel.Level_1;
            return Toolbox.QualityManager._gpuQualityLevel;
        }

        public static QualityManager.MemoryQualityLevel GetMemoryQualityLevel()
        {
            if (Toolbox.QualityManager == null) return QualityManager.MemoryQualityLevel.Level_1;
            return Toolbox.QualityManager._memoryQualityLevel;
        }

        public static void SetAssetQualityLevel(QualityManager.AssetQualityLevel _AssetQualityLevel)
        {
            if (Toolbox.QualityManager == null) {
                return;
            }

            Toolbox.QualityManager._assetQualityLevel = _AssetQualityLevel;
        }
		public static QualityManager.AssetQualityLevel GetAssetQualityLevel()
        {
            if (Toolbox.QualityManager == null) return QualityManager.AssetQualityLevel.Level_1;
			return Toolbox.QualityManager._assetQualityLevel;
		}

        public static void SetSoundQualityLevel(QualityManager.SoundQualityLevel _SoundQualityLevel)
        {
            if (Toolbox.QualityManager == null)
            {
                return;
            }

            Toolbox.QualityManager._soundQualityLevel = _SoundQualityLevel;
            // Persisted under the same key that CheckSoundQuality reads, so a later launch keeps
            // this choice.
            Toolbox.SavedataManager.SetInt("SOUNDQUALIY", (int)Toolbox.QualityManager._soundQualityLevel);
        }

		public static QualityManager.SoundQualityLevel GetSoundQualityLevel()
        {
            if (Toolbox.QualityManager == null) return QualityManager.SoundQualityLevel.Level_1;
			return Toolbox.QualityManager._soundQualityLevel;
		}

        public static void SetMovieQualityLevel(QualityManager.MovieQualityLevel _MovieQualityLevel)
        {
            if (Toolbox.QualityManager == null)
            {
                return;
            }

            Toolbox.QualityManager._movieQualityLevel = _MovieQualityLevel;
        }
		public static QualityManager.MovieQualityLevel GetMovieQualityLevel()
        {
            if (Toolbox.QualityManager == null) return QualityManager.MovieQualityLevel.Level_1;
			return Toolbox.QualityManager._movieQualityLevel;
		}

        public static bool isAvailablePostEffect()
        {
            return Toolbox.QualityManager._isAvailablePostEffect;
        }

        /// <summary>
        /// Set by InitializeGameQuality; it is false until then.
        /// </summary>
        public bool _isAvailablePostEffect { get; private set; }
        #endregion

        private void InitializeGameQuality()
        {
            // The GPU tier maps one-to-one to the game tier, then low memory forces Level_1. For
            // example, GPU Level_4 on a 512 MB device gives game Level_1.
            if (this._gpuQualityLevel == GPUQualityLevel.Level_4)
            {
                this._gameQualityLevel = GameQualityLevel.Level_4;
            }
            else if (this._gpuQualityLevel == GPUQualityLevel.Level_3)
            {
                this._gameQualityLevel = GameQualityLevel.Level_3;
            }
            else if (this._gpuQualityLevel == GPUQualityLevel.Level_2)
            {
                this._gameQualityLevel = GameQualityLevel.Level_2;
            }
            else
            {
                this._gameQualityLevel = GameQualityLevel.Level_1;
            }

            if (this._memoryQualityLevel == MemoryQualityLevel.Level_1)
            {
                this._gameQualityLevel = GameQualityLevel.Level_1;
            }

            // Captured only on the first call, so re-initialising does not record a size already
            // reduced by LimitResolution; OnDestroy relies on this value.
            if (!this._isDeviceResolutionSetting)
            {
                this._deviceResolution = new Vector2(Screen.width, Screen.height);
                this.LimitResolution();
                this._isDeviceResolutionSetting = true;
            }

            if ((int)this._gpuQualityLevel <= (int)GPUQualityLevel.Level_2)
            {
                // The sound level is forced to Level_1 here only when no sound level has been
                // saved.
                if (Toolbox.SavedataManager.GetInt("SOUNDQUALIY", 0) == 0)
                {
                    SetSoundQualityLevel(QualityManager.SoundQualityLevel.Level_1);
                }
            }

            DecideDeviceSetting();

            // Post effects need image effect support, render textures and the ARGBHalf format;
            // lacking any one of them gives false.
            if (SystemInfo.supportsImageEffects && SystemInfo.supportsRenderTextures && SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGBHalf))
            {
                this._isAvailablePostEffect = true;
            }
            else
            {
                this._isAvailablePostEffect = false;
            }
        }

        /// <summary>
        /// The cap scales by the longer side. For example 2560×1440 gives a ratio of 0.5 and becomes
        /// 1280×720; rounding adds 0.5 before truncating.
        /// </summary>
        public void LimitResolution()
        {
            // Reset from the device size on every call, so repeated calls do not shrink the result
            // further. Sizes at or under 1280 on both sides leave the screen untouched.
            this._gameResolution = this._deviceResolution;
            if (this._deviceResolution.x > 1280.0f || this._deviceResolution.y > 1280.0f)
            {
                // The test accepts portrait sizes (height over 1280), and the ratio comes from
                // the longer side, so 1080×1920 becomes 720×1280.
                float ratio = 1280.0f / Mathf.Max(this._deviceResolution.x, this._deviceResolution.y);
                this._gameResolution = new Vector2(this._deviceResolution.x * ratio, this._deviceResolution.y * ratio);

                int x = (int)(this._gameResolution.x + 0.5f);
                int y = (int)(this._gameResolution.y + 0.5f);
                
                Screen.SetResolution(x, y, true);
            }
        }

        /**
         * 解像度を変更する
         * @param rate 元の解像度(原則のlimitresolutionの解像度からの比を指定)
         * 
        */
        public void ChangeResolution(float rate, bool saveratio = true)
        {
            // LimitResolution first resets _gameResolution to the capped size, so rate applies to
            // that baseline and not to the previous ChangeResolution result.
            this.LimitResolution();

            if (saveratio)
            {
                _LowScreenRatio = rate;
            }

            // For any non-zero width this equals rate. For example, 1920×1080 is capped to
            // 1280×720, and rate 0.5 then gives 640×360.
            float adjustRate = this._gameResolution.x * rate / this._gameResolution.x;
            this._gameResolution = new Vector2(this._gameResolution.x * adjustRate, this._gameResolution.y * adjustRate);
            // Unlike in LimitResolution, the size here is truncated, not rounded.
            Screen.SetResolution((int)this._gameResolution.x, (int)this._gameResolution.y, true);
        }

        private void DecideDeviceSetting()
        {
        }

        /// <summary>
        /// Sets the GPU level only; _gameQualityLevel and the other derived levels keep their
        /// values until Initialize runs again.
        /// </summary>
        public void SetGameQualityLevel(GPUQualityLevel level)
        {
            this._gpuQualityLevel = level;
        }

		public GameQualityLevel GetGameQualityLevel()
        {
            return _gameQualityLevel;
		}

        public void ChangeResolutionFixedHalf()
        {
            // Only GPU Level_1 and Level_2 devices are halved. Passing saveratio false keeps
            // _LowScreenRatio, so ChangeResolutionFixedBack can reapply it.
            if ((int)this._gpuQualityLevel <= (int)GPUQualityLevel.Level_2)
            {
                ChangeResolution(0.5f, false);
            }
        }

        public void ChangeResolutionFixedBack()
        {
            if ((int)this._gpuQualityLevel <= (int)GPUQualityLevel.Level_2)
            {
                // Reapplies the last saved ratio; with none saved it is 1, which gives the capped
                // resolution.
                ChangeResolution(this._LowScreenRatio, true);
            }
        }

        public OutLineLevel GetOutLineLevel()
        {
            return _outlineLevel;
        }


        /// <summary>
        /// アセット品質の基準 (of the type GetAssetQualityLevel returns)
        /// </summary>
        public static class AssetQulityType
        {
            public const AssetQualityLevel LowerQuality = AssetQualityLevel.Level_1;
        }
    }

}
