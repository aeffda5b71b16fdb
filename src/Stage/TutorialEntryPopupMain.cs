/*
 * Holds the popup's rule button and lets a caller assign its click handler.
 */
namespace Stage{using UnityEngine; /// <summary>
/// チュートリアルエントリーポップアップのメインスクリプト
/// </summary>
public class TutorialEntryPopupMain : MonoBehaviour
{
    [SerializeField] private GameObject _ruleButton; // 活動ルールボタン

    /// <summary>
    /// ポップアップで表示する各ボタンのイベントを設定
    /// </summary>
    public void SetCallbackFunc(EventDelegate callbackDelegate)
    {
        StageButton2D button = _ruleButton.GetComponent<StageButton2D>();

        // ルールボタンのイベント
        button.onClick.Clear();
        button.onClick.Add(callbackDelegate);
    }
}
}
