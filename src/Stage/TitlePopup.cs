/*
 * Builds the shared title-screen popup frame at runtime and connects it to this component. Init
 * copies a prefab under this object, places the three content panels inside it, and routes the
 * frame's two buttons back to this component by method name. SetCallbackFuncForButton separately
 * replaces the click handler of any inspector-assigned button, looked up by ButtonType. Init must
 * run before anything uses _popupClass, which stays null until then.
 */
using System;
using UnityEngine;

/// <summary>
/// ポップアップ：共通
/// </summary>
namespace Stage {
public class TitlePopup : MonoBehaviour
{
    #region Enum
    /// <summary>
    /// ポップアップ種別
    /// </summary>
    public enum Step {
        Menu,
        DataConfirm,
        BrowseConfirm,
    }

    /// <summary>
    /// ボタン種別
    /// </summary>
    public enum ButtonType {
        Data,
        Cache,
        Support,
        Official,
        Info,
        TutorialSkip,
        Faq,
        Max,
    }
    #endregion

    #region Define
    private const int POPUP_SORT_ORDER = 1000;
    private const int POPUP_DEPTH = 50;
    private const int CONTINUE_POPUP_HEIGHT = 320;
    private const int RETIRE_POPUP_HEIGHT = 310;
    private const int CONTINUE_BUYJEWEL_POPUP_HEIGHT = 385;
    private const Popup.eButtonType CONTINUE_POPUP_BUTTON_TYPE = Popup.eButtonType.RETIRE_JEWEL;
    private const Popup.eButtonType RETIRE_POPUP_BUTTON_TYPE = Popup.eButtonType.RETIRE_NO;
    private const Popup.eButtonType CONTINUE_BUYJEWEL_POPUP_BUTTON_TYPE = Popup.eButtonType.BUYJEWEL_CANCEL;
    /// <summary>
    /// Max is the last enumerator, so its value 7 equals the number of buttons from Data through
    /// Faq, and it sizes the _button array.
    /// </summary>
    public const int BUTTON_NUM = (int)ButtonType.Max;
    #endregion

    #region Serialize
    [SerializeField]
    private GameObject _popupTitleS;
    [SerializeField]
    private GameObject _menuPopup;
    [SerializeField]
    private GameObject _dataConfirmPopup;
    [SerializeField]
    private GameObject _browseConfirmPopup;
    #endregion

    #region Cache
    /// <summary>
    /// Filled in the inspector, and slot i must hold the button for ButtonType i, because every
    /// lookup indexes the array by the enum value.
    /// </summary>
    [SerializeField]
    private GameObject[] _button = new GameObject[BUTTON_NUM];
    private Popup _popupClass;
    #endregion

        #region Public
        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(){
            // Each call creates a new copy of the prefab, so calling Init twice leaves two frames
            // under this object. The prefab asset itself is not changed.
            GameObject popupObj = Instantiate(_popupTitleS);
            popupObj.transform.SetParent(this.gameObject.transform);
            // SetParent keeps the world scale by default, which changes localScale under a scaled
            // parent. Forcing it to one makes the copy follow the parent's scale instead.
            popupObj.transform.localScale = Vector3.one;
            _popupClass = popupObj.GetComponent<Popup>();
            _popupClass.height = CONTINUE_POPUP_HEIGHT;
            // All three panels are added with the same zero offsets, so they sit in the same spot
            // within the frame.
            _popupClass.AddChild(_menuPopup, 0.0f, 0.0f);
            _popupClass.AddChild(_dataConfirmPopup, 0.0f, 0.0f);
            _popupClass.AddChild(_browseConfirmPopup, 0.0f, 0.0f);
            // The EventDelegate targets this component through a method-name string, so the link
            // is resolved at runtime. Renaming the named method breaks it without a compile error.
            EventDelegate leftButtonEventDelegate = new EventDelegate(this, "PushLeftButton");
            EventDelegate rightButtonEventDelegate = new EventDelegate(this, "PushRightButton");
            _popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, leftButtonEventDelegate);
            _popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, rightButtonEventDelegate);
            _popupClass.SetSortOrder(POPUP_SORT_ORDER);
            _popupClass.SetDepth(POPUP_DEPTH);
        }

            /// <summary>
            /// ボタンの設定
            /// </summary>
            public void SetCallbackFuncForButton(ButtonType buttonType, EventDelegate callbackDelegate) {
                // An unassigned slot or an object without a StageButton2D ends in an exception
                // here; the call is not skipped.
                StageButton2D button = _button[(int)buttonType].GetComponent<StageButton2D>();
                // Clearing first makes this a replace rather than an add, so calling it twice
                // leaves only the latest callback.
                button.onClick.Clear();
                button.onClick.Add(callbackDelegate);
            }
            #endregion
        }
        }
