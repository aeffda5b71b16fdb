/*
 * Fills one list plate for an item whose time limit is near or past, showing its icon, its name
 * with the held count, and the time left. Init caches the three singleton managers and must run
 * before SetItemData, which reads them. SetItemData also stores the item ID that SetText uses
 * later. SetText can be called again and again, as the popup does every frame. Each call rereads
 * the deadline and shows a fixed zero-seconds string once the deadline is earlier than the server
 * time.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 期限切れのアイテムのプレート
    /// </summary>
    public class LimitWarningPlate : MonoBehaviour
    {

        /// <summary>
        /// アイテム名フォーマット
        /// {0} アイテム名 / アイテムID
        /// {1} アイテムの所持数
        /// </summary>
        private const string ITEM_NAME_FORMAT = "{0} [df3d94]{1}[-]枚";

        /// <summary>
        /// アイテム画像の文字列 {0}
        /// </summary>
        private const string ITEM_PATH_S = "Item/item_{0:D5}_s";

        /// <summary>
        /// 0秒表示
        /// </summary>
        private const string TIME_LIMIT_TEXT = "0秒";

        /// <summary>
        /// アイテムの画像
        /// </summary>
        [SerializeField] private UITexture _texture;

        /// <summary>
        /// アイテム名ラベル
        /// </summary>
        [SerializeField] private UILabel _labelName;

        /// <summary>
        /// 期限残り時間
        /// </summary>
        [SerializeField] private UILabel _labelLimit;

        /// <summary>
        /// マスターデータマネージャー
        /// </summary>
        private MasterDataManager _masterDataManager;

        /// <summary>
        /// 進行管理
        /// </summary>
        private WorkDataManager _workDataManager;

        /// <summary> TempData </summary>
        private TempData _tempData;

        /// <summary> アイテムID </summary>
        private int _itemId;

        //------------------------------------------------------------------

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            _tempData = SingletonMonoBehaviour<TempData>.instance;
        }

        /// <summary>
        /// プレートをデータをセットして作成
        /// </summary>
        /// <param name="itemId"></param>
        public void SetItemData(int itemId)
        {
            _itemId = itemId;
            // The ID must exist both in the work item data and in the warning list read below; the
            // popup passes on only IDs that pass both checks.
            var itemdata = _workDataManager.itemData.dictionary[itemId];
            var name = string.Format(ITEM_NAME_FORMAT, itemdata.GetName(), itemdata.num);
            var limit = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.System0119), TimeUtil.GetRestTimeStringDetail(_tempData.limitWarnningTempData.warningItemList[itemId]));

            // アイテムの画像
            var path = string.Format(ITEM_PATH_S, itemdata.GetId());
            // For an item whose GetId returns 12 the path is "Item/item_00012_s", since D5 pads
            // the number to five digits.
            var sprite = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path, true);
            _texture.mainTexture = sprite;

            // アイテム情報
            _labelName.text = name;
            _labelLimit.text = limit;
        }

        public void SetText()
        {
            // _itemId stays 0 until SetItemData runs, so an earlier call leaves the label
            // unchanged.
            if (_itemId <= 0)
            {
                return;
            }

            var text    = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0119);
            // The stored value is a deadline timestamp that is compared with the server time
            // below, not a duration.
            var limit   = SingletonMonoBehaviour<TempData>.instance.limitWarnningTempData.warningItemList[_itemId];
            var endText = string.Format(text, TimeUtil.GetRestTimeStringDetail(limit));

            // 表示が秒以下になる場合はTextを0秒にする
            if (limit < TimeUtil.GetServerTimeStamp())
            {
                // Once the deadline is earlier than the server time, the fixed zero-seconds text
                // is shown instead of a computed rest time.
                endText = string.Format(text, TIME_LIMIT_TEXT);
            }
            else
            {
                endText = string.Format(text, TimeUtil.GetRestTimeStringDetail(limit));
            }
            _labelLimit.text = endText;
        }
    }
}
