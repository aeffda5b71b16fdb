/*
 * Shows the outcome of a batch request. Init casts an integer result code to eReceiptResultType,
 * picks the matching static text and calls SetDispText to decide which labels show and where the
 * description sits. Only the overflow result shows the caution label. Success and overflow both
 * format receiptNum into Room0172, and the other results show fixed text.
 */
using UnityEngine;

namespace Stage
{
    //=========================================================================
    /* --------------------------------------------- */
    /// <summary>
    /// RoomPopupAllReceiptResult.cs
    /// 一括施設管理依頼結果
    /// </summary>
    /* --------------------------------------------- */
    public class RoomPopupAllReceiptResult : MonoBehaviour
    {
        //-----------------------------------------------------

        /// <summary>
        /// テキスト表示タイプ.
        /// </summary>
        private enum eReceiptResultTextDispType
        {
            /// <summary>
            /// Both labels shown, description raised to the multi-line position.
            /// </summary>
            DISP_ALL,
            /// <summary>
            /// Both labels hidden and the description position left unchanged. Init never passes
            /// this value.
            /// </summary>
            DISP_ALL_HIDE,
            /// <summary>
            /// Description alone at the single-line position, caution hidden.
            /// </summary>
            DISP_DESCRIPTON_ONLY,
        }

        /// <summary>
        /// 結果タイプ.
        /// </summary>
        public enum eReceiptResultType
        {
            /// <summary>
            /// Init casts a raw int to this enum, so the order fixes the codes: 0 success, 1
            /// overflow, 2 storehouse full, 3 no item, 4 no chosen item.
            /// </summary>
            RESULT_SUCCESS,
            RESULT_OVERFLOW,
            RESULT_STOREHOUSE_FULL,
            RESULT_NONE_ITEM,
            RESULT_CHOICE_NONE_ITEM,
        }

        //-----------------------------------------------------

        public const float POPUP_HEIGHT_ALL_RECEIPT_RESULT = 320f;

        /// <summary>
        /// Description Y when it is the only visible label.
        /// </summary>
        private const float LABEL_DESCRIPTION_SINGLE_POS_Y = 70f;

        /// <summary>
        /// Description Y when the caution label shows below it; higher than the single-label
        /// position.
        /// </summary>
        private const float LABEL_DESCRIPTION_MULTI_POS_Y = 100f;

        [SerializeField]
        private UILabel _labelDescription;

        [SerializeField]
        private UILabel _labelCaution;

        //-----------------------------------------------------

        public void Init(int type, int receiptNum = 0)
        {
            MasterDataManager instanceMasterData = MasterDataManager.instance;

            // An int outside 0 to 4 matches no case, so labels, visibility and position all stay
            // as they were.
            switch((eReceiptResultType)type)
            {
                case eReceiptResultType.RESULT_SUCCESS:
                    SetDispText(eReceiptResultTextDispType.DISP_DESCRIPTON_ONLY);
                    _labelDescription.text = string.Format(
                        instanceMasterData.GetStaticText(StaticText.TextId.Room0172),
                        receiptNum
                        );
                    break;

                case eReceiptResultType.RESULT_OVERFLOW:
                    SetDispText(eReceiptResultTextDispType.DISP_ALL);
                    _labelDescription.text = string.Format(
                        instanceMasterData.GetStaticText(StaticText.TextId.Room0172),
                        receiptNum
                        );
                    // Overflow is the only case that writes the caution label, which DISP_ALL has
                    // just made visible.
                    _labelCaution.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0173);
                    break;

                case eReceiptResultType.RESULT_STOREHOUSE_FULL:
                    SetDispText(eReceiptResultTextDispType.DISP_DESCRIPTON_ONLY);
                    _labelDescription.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0174);
                    break;

                case eReceiptResultType.RESULT_NONE_ITEM:
                    SetDispText(eReceiptResultTextDispType.DISP_DESCRIPTON_ONLY);
                    _labelDescription.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0175);
                    break;

                case eReceiptResultType.RESULT_CHOICE_NONE_ITEM:
                    SetDispText(eReceiptResultTextDispType.DISP_DESCRIPTON_ONLY);
                    _labelDescription.text = instanceMasterData.GetStaticText(StaticText.TextId.Room0176);
                    break;
            }
        }

        private void SetDispText(eReceiptResultTextDispType type)
        {
            // Vector3 is a struct, so this is a copy. Only y is changed, and the copy is written
            // back at the end, which keeps x and z.
            Vector3 pos = _labelDescription.gameObject.transform.localPosition;

            switch (type)
            {
                case eReceiptResultTextDispType.DISP_ALL:
                    _labelDescription.gameObject.SetActive(true);
                    _labelCaution.gameObject.SetActive(true);
                    pos.y = LABEL_DESCRIPTION_MULTI_POS_Y;
                    break;

                case eReceiptResultTextDispType.DISP_DESCRIPTON_ONLY:
                    _labelDescription.gameObject.SetActive(true);
                    _labelCaution.gameObject.SetActive(false);
                    pos.y = LABEL_DESCRIPTION_SINGLE_POS_Y;
                    break;

                case eReceiptResultTextDispType.DISP_ALL_HIDE:
                    _labelDescription.gameObject.SetActive(false);
                    _labelCaution.gameObject.SetActive(false);
                    break;

                default:
                    break;
            }

            // Runs for every type. For DISP_ALL_HIDE and default, pos.y is untouched, so the write
            // leaves the label where it was.
            _labelDescription.gameObject.transform.localPosition = pos;
        }
    }
}
