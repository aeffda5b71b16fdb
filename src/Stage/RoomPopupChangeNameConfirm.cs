/*
 * Single-label confirmation whose message depends on what kind of My Set edit was made.
 * SetTextType maps each eChangeType value to one static text, and an unrecognised value leaves the
 * label text unchanged.
 */
using UnityEngine;

namespace Stage
{
    //=========================================================================
    /* --------------------------------------------- */
    /// <summary>
    /// RoomPopupChangeNameConfirm.cs
    /// マイセット編集のいずれか行うか示す
    /// </summary>
    /* --------------------------------------------- */
    public class RoomPopupChangeNameConfirm : MonoBehaviour
    {
        //-----------------------------------------------------

        /// <summary>
        /// 変更内容のタイプ
        /// </summary>
        public enum eChangeType
        {
            /// <summary>
            /// Each value selects its own static text in SetTextType: the first three use Room0147
            /// to Room0149 in order, and MYSET_NAME uses Room0207.
            /// </summary>
            NAME_ONLY,
            MAIN_SETTING_ONLY,
            NAME_AND_MAIN,
            MYSET_NAME,
        }

        //-----------------------------------------------------

        public const float POPUP_HEIGHT_CHANGE_NAME_CONFIRM = 300f;

        [SerializeField]
        private UILabel _labelText;

        //-----------------------------------------------------

        /// <summary>
        /// 引数の情報からテキストを切り替える.
        /// </summary>
        /// <param name="type"></param>
        public void SetTextType(eChangeType type)
        {
            switch(type)
            {
                case eChangeType.NAME_ONLY:
                    // 『名前のみ変更』時
                    _labelText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0147);
                    break;

                case eChangeType.MAIN_SETTING_ONLY:
                    // 『メイン設定のみ変更』時
                    _labelText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0148);
                    break;

                case eChangeType.NAME_AND_MAIN:
                    // 『名前・メイン設定 どちらも変更』時
                    _labelText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0149);
                    break;

                case eChangeType.MYSET_NAME:
                    // マイセット名変更時
                    _labelText.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0207);
                    break;

                // A value outside the enum keeps whatever text the label already had.
                default:
                    break;
            }
        }
    }
}
