/*
 * Edits the audio delay, a whole number from -50 to 50, shown on a UISlider mapped from 0 to 1.
 * The value is read from AudioManager in Awake and on every Appear, and each change is written
 * straight back through UpdateDelay. The Finish, Retry and Test Live buttons play the scale tween
 * in reverse and record a next action. OnOpenAndClose then moves the panel off screen and tells
 * SoundGapTestController which action to run.
 */
using UnityEngine;

namespace Stage 
{
    public class SoundGapSetting : MonoBehaviour {

        /// <summary>
        /// True after Appear and false after Close; OnOpenAndClose acts only when it is false.
        /// </summary>
        private bool _open;
        private int _delayTime;
        /// <summary>
        /// 0 means finish, 1 retry and 2 test live; OnOpenAndClose reads it.
        /// </summary>
        private int _nextAction = 0;
        /// <summary>
        /// Set by Retry; it silences the sound on the next real value change, then clears itself.
        /// </summary>
        private bool _retryFlag;

        /// <summary>
        /// Set just before the code writes the slider, so the next OnChangeVolume keeps _delayTime
        /// instead of working it back out from the slider.
        /// </summary>
        private bool _isControlled = false;
        /// <summary>
        /// Lies outside the -50 to 50 range, so the first change after loading is recorded without
        /// playing a sound.
        /// </summary>
        private const int SLIDER_FIRST = -999; // 默认初始化一个数值
        private int _lastSlider = SLIDER_FIRST;

        private void Awake()
        {
            _delayTime = SingletonMonoBehaviour<AudioManager>.instance.delayTime;

            UpDateSlider();
        }

        public bool isRunningAnimation { get; private set; }

        [SerializeField] private TweenScale _tweenScale;    // アニメーション用

        [SerializeField] UILabel _volumeLabel;
        [SerializeField] UISprite _sliderButton;
        [SerializeField] UISlider _slider;

        [SerializeField]
        UILabel _titleLabel;
        [SerializeField]
        UILabel _explainLabel;
        [SerializeField]
        UILabel _testLiveButtonLabel;
        [SerializeField]
        UILabel _resetButtonLabel;
        [SerializeField]
        UILabel _retryButtonLabel;
        [SerializeField]
        UILabel _finishButtonLabel;

        void Start()
        {
            /// アニメーションの設定
            isRunningAnimation = false;

            if (_tweenScale != null)
            {
                // Fires when the tween ends in either direction and clears the running flag.
                _tweenScale.AddOnFinished(() =>
                {
                    isRunningAnimation = false;
                });
            }
            
        }

        /// <summary>
        /// 出現してくる感じ
        /// </summary>
        public void Appear()
        {
            gameObject.SetActive(true);
            _sliderButton.gameObject.SetActive(true);

            /// テキストを設定
            _titleLabel.text =
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0055);
            _explainLabel.text =
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0031);
            _resetButtonLabel.text =
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Setting0020);
            _testLiveButtonLabel.text =
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0033);
            _retryButtonLabel.text =
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0034);
            _finishButtonLabel.text =
                SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Live0035);

            // Read again on each Appear, so changes made elsewhere since Awake show up on the
            // slider.
            _delayTime = SingletonMonoBehaviour<AudioManager>.instance.delayTime;

            UpDateSlider();
            _slider.ForceUpdate();


            // Brings the panel on screen; OnOpenAndClose later moves it to 9999, 9999 instead of
            // deactivating it.
            transform.localPosition = new Vector3(0, 320);

            _tweenScale.enabled = true;
            _tweenScale.PlayForward();
            isRunningAnimation = true;
            _open = true;
        }

        /// <summary>
        /// 設定が終わって非表示になるとき
        /// </summary>
        public void OnOpenAndClose()
        {
            if (_open == false)
            {
                transform.localPosition = new Vector3(9999, 9999);
                // The scale is reset to one, so the next Appear tween starts from a known state.
                _tweenScale.transform.localScale = Vector3.one;

                // Any other value makes no call.
                switch (_nextAction)
                {
                    case 0:
                        // 設定終了を通知
                        SingletonMonoBehaviour<SoundGapTestController>.instance.Finish();
                        break;
                    case 1:
                        // リトライを通知
                        SingletonMonoBehaviour<SoundGapTestController>.instance.Retry();
                        break;
                    case 2:
                        // テストライブを通知
                        SingletonMonoBehaviour<SoundGapTestController>.instance.TestLive();
                        break;
                }
            }
        }


        #region Slider

        private void UpDateSlider()
        {
            _isControlled = true;
            // Maps -50 to 0, 0 to 0.5 and 50 to 1; for example, 20 gives 0.7.
            _slider.value = (float) (_delayTime+50) / 100f;
        }

        public void OnChangeVolume()
        {
            if (!_isControlled) // 增加判断，解决进入时自动调整spt首次播放问题
            {
                // Inverse of UpDateSlider: a slider value of 0.75 gives 25. The int cast truncates
                // toward zero.
                _delayTime = (int) ((float) (100f) * (_slider.value - 0.5f));
            }
            // Cleared at once, so only the one change caused by the code is skipped.
            _isControlled = false;

            UpdateDelay();
            // The sound plays only when the value really differs from the last one seen, and
            // _lastSlider then takes the new value.
            if (_lastSlider != _delayTime)
            {
                // 进入时默认数据不播放SpT
                if (_lastSlider != SLIDER_FIRST)  
                {                    
                    if (!_retryFlag)
                    {
                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId (SoundDefine.eSeId.Common_Enter, false);
                    }
                    else
                    {
                        _retryFlag = false;
                    }
                }
                _lastSlider = _delayTime;
            }
        }

        public void OnResetVolume()
        {
            _retryFlag = false;
            // At 0 the value does not change, so OnChangeVolume, which sounds only on a change,
            // stays silent; the sound is played here instead.
            if (_delayTime == 0) {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId (SoundDefine.eSeId.Common_Enter, false);
            }
            _delayTime = 0;
            UpDateSlider();
            UpdateDelay();
        }

        /// <summary>
        /// プラス増加
        /// </summary>
        public void OnAddButton()
        {
            _delayTime = _delayTime + 1;
            
            // Capped at 50, the value that puts the slider at 1.
            if (_delayTime > 50)
            {
                _delayTime = 50;
            }

            UpDateSlider();
            UpdateDelay();
        }

        /// <summary>
        /// マイナス減少
        /// </summary>
        public void OnSubButton()
        {
            _delayTime = _delayTime - 1;

            // Floored at -50, the value that puts the slider at 0.
            if (_delayTime < -50)
            {
                _delayTime = -50;
            }
            UpDateSlider();
            UpdateDelay();
        }


        /// <summary>
        /// 表示とAudioManagerに値を反映
        /// </summary>
        private void UpdateDelay()
        {
            _volumeLabel.text = _delayTime.ToString();

            // Every change goes to AudioManager at once, so it counts even if the panel is never
            // finished.
            SingletonMonoBehaviour<AudioManager>.instance.delayTime = _delayTime;
        }

        #endregion


        #region Button

        public void OnFinishButton()
        {
            // _nextAction is set after Close but only read later by OnOpenAndClose, which chooses
            // the controller call.
            Close();
            _nextAction = 0;
        }

        public void OnRetryButton()
        {
            Close();
            // Silences the confirm sound on the next real value change.
            _retryFlag = true;
            _nextAction = 1;
        }

        public void OnTestLiveButton()
        {
            Close();
            _nextAction = 2;
        }

        private void Close()
        {
            _tweenScale.enabled = true;
            _tweenScale.PlayReverse();
            isRunningAnimation = true;
            // Marks the panel as closing, which lets OnOpenAndClose notify the controller.
            _open = false;
        }

        /// <summary>
        /// バックキー押下時はリトライ扱いで閉じる
        /// </summary>
        public void OnPushBackButton()
        {
            // The back key closes the panel as a retry and never as finish.
            OnRetryButton();
        }

        #endregion

    }

}
