/*
 * Fills the title, explanation and warning labels of the tour break confirmation popup from
 * EventTour master strings when Init is called. The popup keeps no other state.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// イベント(ツアー)中断確認時ポップアップ
    /// </summary>
    public class TourBreakConfirmPopup : MonoBehaviour
    {
        /// <summary>
        /// Row indices within the EventTour category of MasterString.
        /// </summary>
        private const int INDEX_STR_POPUP_TITLE     = 56;
        private const int INDEX_STR_EXPLAIN         = 57;
        private const int INDEX_STR_ATTENTION       = 58;

        [SerializeField] private UILabel _popupTitleText;   // タイトル
        [SerializeField] private UILabel _explainText;   // 説明
        [SerializeField] private UILabel _attentionText;   // 注意

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // マスター文字列
            MasterString ms = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            _popupTitleText.text = ms.GetText(MasterString.eCategory.EventTour, INDEX_STR_POPUP_TITLE);
            _explainText.text = ms.GetText(MasterString.eCategory.EventTour, INDEX_STR_EXPLAIN);
            _attentionText.text = ms.GetText(MasterString.eCategory.EventTour, INDEX_STR_ATTENTION);
        }

    }
}
