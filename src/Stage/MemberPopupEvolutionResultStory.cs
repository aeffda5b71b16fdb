using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 進化完了にストーリー解放メッセージ表示の分岐をすツクリプト
    /// </summary>
    public class MemberPopupEvolutionResultStory : MonoBehaviour
    {
        /// <summary>
        /// ストーリー解放文章
        /// </summary>
        [SerializeField]
        private UILabel _explainLabel;

        /// <summary>
        /// 解説文表示
        /// </summary>
        public void SetExplainLabel(string text)
        {
            // The text is provided by the caller, which decides whether a story unlock is shown.
            _explainLabel.text = text;
        }
    }
}
