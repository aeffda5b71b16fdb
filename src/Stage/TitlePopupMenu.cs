/*
 * Lets callers control the six buttons of the title menu popup through an inspector-filled array
 * indexed by ButtonType. A button can be greyed out, or its click handler can be replaced. Beyond
 * those button references, the component holds no state.
 */
using System;
using UnityEngine;

/// <summary>
/// ポップアップ：データ・データ分割(TOP)
/// </summary>
namespace Stage {
public class TitlePopupMenu : MonoBehaviour
{
    #region Enum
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
        Max,
    }
    #endregion

    #region Define
    /// <summary>
    /// Max is 6 and sizes the array. TitlePopup.ButtonType adds Faq at index 6, so the two enums
    /// line up only for their first six values.
    /// </summary>
    public const int BUTTON_NUM = (int)ButtonType.Max;
    #endregion

    #region Cache
    [SerializeField]
    private GameObject[] _button = new GameObject[BUTTON_NUM];
    #endregion

    #region Public
    /// <summary>
    /// ボタンの有効状態設定
    /// </summary>
    public void SetButtonEnable(ButtonType buttonType, bool isEnable) {
        // Setting isEnabled only changes the enabled state. Any handler set through
        // SetCallbackFuncForButton stays attached.
        StageButton2D button = _button[(int)buttonType].GetComponent<StageButton2D>();
        button.isEnabled = isEnable;
    }
    /// <summary>
    /// ボタンの設定
    /// </summary>
    public void SetCallbackFuncForButton(ButtonType buttonType, EventDelegate callbackDelegate) {
        StageButton2D button = _button[(int)buttonType].GetComponent<StageButton2D>();
        // Clearing first replaces any earlier handler, so only the latest callback runs.
        button.onClick.Clear();
        button.onClick.Add(callbackDelegate);
    }
    #endregion
}
}
