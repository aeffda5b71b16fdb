/*
 * Applies a fixed font setup to two sets of tab labels when the object wakes. Black-text labels
 * get the white-tab style and white-text labels get the pink-tab style, both at size 18. Any label
 * whose text is six or more characters long is then moved to its parent's origin.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 関連付けされているラベルにフォント設定を適応していく
    /// </summary>
    public class PanelLabelFormatter : MonoBehaviour
    {
        /// <summary> リミット切れのテキストの長さ </summary>
        private const int LIMIT_TEXT_FIX_LENGTH = 6;

        /// <summary> 黒タブのラベル </summary>
        [SerializeField] private UILabel[] _blackTabLabels;
        /// <summary> 白タブのラベル </summary>
        [SerializeField] private UILabel[] _whiteTabLabels;

        private void Awake()
        {
            for (int i = 0; i < _blackTabLabels.Length; i++)
            {
                NGUISurpport.SetTextFormat(_blackTabLabels[i], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab);

                // 期限切れ文字の場合は位置調整を行う
                if (_blackTabLabels[i].text.Length >= LIMIT_TEXT_FIX_LENGTH)
                {
                    _blackTabLabels[i].transform.localPosition = Vector3.zero;
                }
            }

            for (int i = 0; i < _whiteTabLabels.Length; i++)
            {
                NGUISurpport.SetTextFormat(_whiteTabLabels[i], TextDefine.eFontSize.Size_18, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab);

                // 期限切れ文字の場合は位置調整を行う
                if (_whiteTabLabels[i].text.Length >= LIMIT_TEXT_FIX_LENGTH)
                {
                    _whiteTabLabels[i].transform.localPosition = Vector3.zero;
                }
            }
        }
    }
}
