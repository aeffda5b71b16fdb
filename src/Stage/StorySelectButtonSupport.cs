/*
 * Backs a story-select button. A push stores the configured select object name in the shared story
 * temp data and asks the SceneManager to change to the configured view. Enabling or disabling
 * either toggles the button itself or only shows its Disabled state while swapping its sound
 * effect. _isEnabled starts false and only SetButtonEnabled changes it, so ChangeView ignores
 * pushes until SetButtonEnabled(true) has run on a component with a button assigned. A push toward
 * Story_Anim raises isStoryChangingView in the shared temp data, and while that flag is up,
 * ChangeView does nothing on any of these components.
 */
namespace Stage {
    using UnityEngine;
    using CodeStage.AntiCheat.ObscuredTypes;

    /// <summary>
    /// ストーリーのボタン処理をサポートするコンポーネント.
    /// </summary>
    public class StorySelectButtonSupport : MonoBehaviour {

        //---------------------------------------------------------------------
        // public property.
        //---------------------------------------------------------------------

        /// <summary>
        /// 変更ViewId.
        /// </summary>
        public StageSceneDefine.eViewId changeViewId
        {
            get { return _changeViewId; }
            set { _changeViewId = value; }
        }


        /// <summary>
        /// SelectObjectの名前.
        /// </summary>
        public string selectObjectName {
            get { return _selectObjectName; }
            set { _selectObjectName = value; }
        }


        /// <summary>
        /// 有効かどうか.
        /// </summary>
        public bool isEnabled {
            get {
                return _isEnabled;
            }
        }

        /// <summary>
        /// ボタン無効時のSE.
        /// </summary>
        public SoundDefine.eSeId defaultDisableSeId {
            get { return _defaultDisableSeId; }
            set { _defaultDisableSeId = value; }
        }


        //---------------------------------------------------------------------
        // public method.
        //---------------------------------------------------------------------

        /// <summary>
        /// ボタンPush時(ビュー変更).
        /// </summary>
        public void ChangeView() {
            // Without an earlier SetButtonEnabled(true) this always returns, since _isEnabled
            // defaults to false.
            if (!_isEnabled) return;

            TempData.StoryTempData temp = SingletonMonoBehaviour<TempData>.instance.storyTemp;
            if( !temp.isStoryChangingView ) {
                // Only the Story_Anim target raises the flag; pushes toward other views leave it
                // down, so later pushes still go through.
                if( _changeViewId == StageSceneDefine.eViewId.Story_Anim ) {
                    temp.isStoryChangingView = true;
                }
                // The button's current sound is saved to _defaultSeId, where
                // SetButtonEnabled(true) can restore it, and then the button is silenced.
                if( _button ) {
                    _defaultSeId = _button._seId;
                    _button._seId = SoundDefine.eSeId.None;
                }
                temp.selectObjectName = _selectObjectName;
                SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
                sceneManager.ChangeView( _changeViewId, false );
            }
        }


        /// <summary>
        /// 新着アイコンの表示チェック.
        /// </summary>
        /// <param name="value">false : 非表示, true : 表示.</param>
        public void SetNewIconVisible( bool value )
        {
            if( _newIcon != null ) {
                _newIcon.enabled = value;
            }
        }


        /// <summary>
        /// ボタンの有効/無効を設定(の抽象化).
        /// </summary>
        public void SetButtonEnabled( bool value )
        {
            Color color = ( value ) ? Color.white : Color.gray;

            if( _button != null ) {
                // With _surfaceDisable the button keeps reacting but is drawn in its Disabled
                // state and plays _defaultDisableSeId; without it the button's own isEnabled is
                // switched instead.
                if( _surfaceDisable ) {
                    // ボタンの画像変更もする.
                    UIButtonColor.State state = ( value ) ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled;
                    _button.SetState( state, false );
                    // サウンドとコールバック切る前提のコンポーネントの構造になっているから仕方ないね.
                    if( !value ) {
                        _defaultSeId = _button._seId;
                        _button._seId = _defaultDisableSeId;
                    } else if( _defaultSeId != SoundDefine.eSeId.None ) {
                        _button._seId = _defaultSeId;
                    }
                } else {
                    _button.isEnabled = value;
                }
                // Set only inside the button check: with no _button assigned the flag keeps its
                // old value and ChangeView behaves as before.
                _isEnabled = value;
            }
            // Independent of _button: the tint target turns white when enabled and gray when
            // disabled.
            if( _buttonColorTarget != null ) {
                _buttonColorTarget.color = color;
            }
        }

        //---------------------------------------------------------------------
        // member variables.
        //---------------------------------------------------------------------

        [SerializeField]
        private StageSceneDefine.eViewId _changeViewId;

        [SerializeField]
        private UISprite _newIcon;  // 新着アイコン.

        [SerializeField]
        private string _selectObjectName = string.Empty;

        [SerializeField]
        private StageButton2D _button;

        [SerializeField]
        private UISprite _buttonColorTarget;    // 色だけ変えたいとき.
        [SerializeField]
        private bool _surfaceDisable = false;   // 画像変更があるか.
        private bool _isEnabled = false;

        /// <summary>
        /// Sound played on a disabled push unless defaultDisableSeId replaces it;
        /// SetButtonEnabled(false) installs it on the button.
        /// </summary>
        private SoundDefine.eSeId _defaultDisableSeId = SoundDefine.eSeId.Cancel_1;
        private SoundDefine.eSeId _defaultSeId = SoundDefine.eSeId.None;
    }
}
