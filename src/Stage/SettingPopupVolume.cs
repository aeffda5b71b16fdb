/*
 * VolumeSlider converts an integer volume level from 0 to 10 into a UISlider value from 0 to 1 and
 * back, and swaps sprites to show the mute state. LiveSeSetting keeps the index of the live
 * tap/flick sound variant, finds how many variants exist by probing asset-bundle names, and cycles
 * through them with wraparound. Both are serializable helpers held by the settings panels, which
 * call InitParam or Init before using them.
 */
using UnityEngine;
namespace Stage {
    /// <summary>
    /// ボリューム調整用スライダー.
    /// </summary>
    [System.Serializable]
    public class VolumeSlider {
        /// <summary>
        /// Number of steps on the slider, so one level equals 0.1 of the slider value.
        /// </summary>
        private const int NUM_VOLUMELEVELMAX = 10;
        /// <summary>
        /// 音量スライダー.
        /// </summary>
        [SerializeField]
        private UISlider _slider = null;

        /// <summary>
        /// 現在のボリューム数値を表示する用のテキスト.
        /// </summary>
        [SerializeField]
        private UILabel _levelLabel = null;

        /// <summary>
        /// 音量ゲージ（専用ゲージ作れよ・・・）.
        /// </summary>
        [SerializeField]
        private UISprite _levelGauge = null;

        /// <summary>
        /// ミュート切り替えボタンのアイコン.
        /// </summary>
        [SerializeField]
        private UISprite _muteButtonIcon = null;

        /// <summary>
        ///  スライダーのボタンアイコン.
        /// </summary>
        [SerializeField]
        private UISprite _sliderButton = null;

        /// <summary>
        /// 位置.
        /// </summary>
        private Vector3 _startPosition;

        /// <summary>
        /// ミュート設定変数.
        /// </summary>
        private bool _mute;

        #region accessor
        /// <summary>
        /// スライダー.
        /// </summary>
        public UISlider slider {
            get {
                return _slider;
            }
        }

        /// <summary>
        /// ミュートか否かのフラグ.
        /// </summary>
        public bool mute {
            get {
                return _mute;
            }
        }
        #endregion //accessor

        #region action
        /// <summary>
        /// ゲージ.
        /// </summary>
        public void InitParam(int level, bool setMute) {
            _mute = setMute;
            // Level 7 becomes 7 × 0.1 = 0.7.
            float work = level * (1 / (float)NUM_VOLUMELEVELMAX);
            _slider.value = work;
            // The thumb position is captured after the value is set, and OnScaling puts the thumb
            // back there while the popup scales.
            _startPosition = _slider.thumb.transform.localPosition;
            
            UpdateMute();
        }

        /// <summary>
        /// ゲージ変更ハンドラ.
        /// </summary>
        public void OnChangeGauge() {
            // Rounds to the nearest level: 0.64 gives 6.9 and level 6, while 0.65 gives 7.0 and
            // level 7.
            int num = (((int)(_slider.value * 10 + 0.5f)));
            _levelLabel.text = num.ToString();
            _levelGauge.fillAmount = _slider.value;
        }

        /// <summary>
        /// リセット.
        /// </summary>
        public void Reset() {
            _mute = false;
            // 0.7 corresponds to level 7 in GetLevel.
            _slider.value = 0.7f;
            UpdateMute();
        }

        /// <summary>
        /// 音量レベルの取得.
        /// </summary>
        public int GetLevel() {
            return ((int)(_slider.value * 10 + 0.5f));
        }

        /// <summary>
        /// ポップアップの表示時アニメーションの更新（Dialog側でやってしまうと、開きっぱなしに出来ない.
        /// </summary>
        public void OnScaling() {
            _slider.thumb.transform.localPosition = _startPosition;
        }

        /// <summary>
        /// ミュートにする（notesの設定の周りで使うと思われる）.
        /// </summary>
        public void SetMute() {
            _mute = true;
            UpdateMute();
        }

        /// <summary>
        /// ミュート切り替え.
        /// </summary>
        public void OnChangeMute() {
            _mute = !_mute;
            UpdateMute();
        }

        /// <summary>
        /// ミュート更新.
        /// </summary>
        private void UpdateMute() {
            // The mute icon, gauge and slider knob switch sprites together, so all three always
            // show the same state.
            if (_mute) {
                _muteButtonIcon.spriteName = "icon_symbol_30";
                _levelGauge.spriteName = "gauge_volume_setting_disable";
                _sliderButton.spriteName = "button_white_19";
            }
            else {
                _muteButtonIcon.spriteName = "icon_symbol_31";
                _levelGauge.spriteName = "gauge_volume_setting_max";
                _sliderButton.spriteName = "button_red_star_14";
            }
        }
        #endregion
    }

    /// <summary>
    /// ライブボリューム設定で使用するSE部分.
    /// </summary>
    [System.Serializable]
    public class LiveSeSetting {

        /// <summary>
        /// このパネルのすべての表示を担当しているテキスト.
        /// ここ、将来面倒くさくなるので参照してしまったけど、直接上書きしたほうがいいかも.
        /// </summary>
        [SerializeField]
        private UILabel _seTypeLabel = null;

        // static text id.
        private const StaticText.TextId STATIC_TEXT_NUMBER = StaticText.TextId.Setting0076;

        /// <summary>
        /// 現在指定されているSEの種類.
        /// </summary>
        private int _seType;

        /// <summary>
        /// 最大値CUE.
        /// </summary>
        private int _maxSeType;

        /// <summary>
        /// 検証用文字列.
        /// </summary>
        private string _baseNumberString = string.Empty;

        #region accessor
        /// <summary>
        /// 現在指定されているタイプ.
        /// </summary>
        public int seType {
            get {
                return _seType;
            }
        }
        #endregion // accessor

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Init() {
            // ローカルデータが素材に対応していなかったらどうしよう.
            _seType = (int)SingletonMonoBehaviour<LocalData>.instance.option.liveSeType;
            // Stays 0 only if probing finds at least variant 01.
            _maxSeType = 0;

            // baseとなるステッチテキストを手に入れます
            _baseNumberString = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_NUMBER);

            // ラベルを更新します.
            UpdateSeLabel();

            // 素材がどのくらい存在しているかのテストを行う（0から順番にテストしていき、足りなくなる最初の数値から最大値を決める）.
            ResourcesManager resourceManager = SingletonMonoBehaviour<ResourcesManager>.instance;
            // Probes se_live_00, se_live_01 and so on, two-digit zero-padded, until one is
            // missing; if 00 to 03 exist the maximum is 3, and if none exist it is -1. The saved
            // type shown above is not checked against this maximum.
            for (int i = 0; ; i++) {
                if (!resourceManager.ExistsAssetBundleManifest(string.Format("s/se_live_{0:D2}.acb", i))) {
                    _maxSeType = i - 1;
                    break;
                }
            }
        }

        /// <summary>
        /// 次のSEの種類.
        /// </summary>
        public void NextSe() {
            // Wraps from the last variant back to 0; PreSe wraps from 0 to the last.
            _seType++;
            if (_seType > _maxSeType) {
                _seType = 0;
            }
            UpdateSeLabel();
        }

        /// <summary>
        /// 前のSEの種類.
        /// </summary>
        public void PreSe() {
            _seType--;
            if (_seType < 0) {
                _seType = _maxSeType;
            }
            UpdateSeLabel();
        }

        /// <summary>
        /// ラベルを更新します.
        /// </summary>
        public void UpdateSeLabel() {
            // Shows the type as 1-based, so type 0 displays 1.
            _seTypeLabel.text = string.Format(_baseNumberString, (_seType + 1).ToString());
        }

        /// <summary>
        /// seを再生します.
        /// </summary>
        public void PlaySe(bool isFlick) {
            // Plays the perfect flick or tap sound using the selected variant.
            if (isFlick) {
                SingletonMonoBehaviour<AudioManager>.instance.PlayLiveSeFromId(SoundDefine.eSeId.Live_Flic_Perfect, _seType);
            }
            else {
                SingletonMonoBehaviour<AudioManager>.instance.PlayLiveSeFromId(SoundDefine.eSeId.Live_Tap_Perfect, _seType);
            }
        }
    }
}
