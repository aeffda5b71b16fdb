/*
 * Exposes the two buttons of the title start popup, Start and Data, so a controller can enable or
 * disable them and swap their click handlers. The buttons come from an inspector-filled array
 * indexed by ButtonType.
 */
using System;
using UnityEngine;

/// <summary>
/// ポップアップ：開始
/// </summary>
namespace Stage {
public class TitlePopupStart : MonoBehaviour
{
    #region Enum
    /// <summary>
    /// ボタン種別
    /// </summary>
    public enum ButtonType
    {
        Start,
        Data,
        Max,
    }
    #endregion

    #region Define
    /// <summary>
    /// Max is 2, so the array holds exactly the Start and Data slots.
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
    public void SetButtonEnable(ButtonType buttonType, bool isEnable)
    {
        // An empty slot or a missing StageButton2D throws an exception here; it is not ignored.
        StageButton2D button = _button[(int)buttonType].GetComponent<StageButton2D>();
        button.isEnabled = isEnable;
    }
    /// <summary>
    /// ボタンの設定
    /// </summary>
    public void SetCallbackFuncForButton(ButtonType buttonType, EventDelegate callbackDelegate)
    {
        StageButton2D button = _button[(int)buttonType].GetComponent<StageButton2D>();
        // onClick is cleared before the add, so repeated calls replace the handler rather than
        // stacking handlers.
        button.onClick.Clear();
        button.onClick.Add(callbackDelegate);
    }
    #endregion
}
}
