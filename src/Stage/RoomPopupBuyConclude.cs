/*
 * Purchase-complete popup for a room item. Init sets the title. Reset, called per purchase, moves
 * the popup vertically by type and looks up the item's master row through RoomUtil. It then fills
 * the name, thumbnail, price, subtext and quantity from that row. The thumbnail loads
 * asynchronously through StageRoomLoadManager, and all other fields are set directly.
 */
using UnityEngine;

namespace Stage
{
    /* -------------------------------------------------------- */
    /// <summary>
    /// RoomPopupBuyConclude.cs
    /// 家具購入完了
    /// </summary>
    /* -------------------------------------------------------- */
    public class RoomPopupBuyConclude : MonoBehaviour
    {
        //-----------------------------------------------------
        public enum eType
        {
            /// <summary>
            /// SET and STORE choose the popup's vertical offset and which subtext template is used.
            /// </summary>
            SET,
            STORE,
        }

        /// <summary>
        /// Formats the price as a bare number.
        /// </summary>
        private const string TEXT_MONEY = "{0}";
        private const string THUMBNAIL_NAME = "{0:000000}_{1}";
        
        //-----------------------------------------------------
        [SerializeField]
        private UITexture _thumbnailTex; //!< 画像
        [SerializeField]
        private UILabel _labelMoney; //!< 値段
        [SerializeField]
        private UILabel _labelRoomItemName; //!< アイテム名
        [SerializeField]
        private UILabel _labelNumber; //!< 個数
        [SerializeField]
        private UILabel _labelSubText; //!< 補足テキスト
        [SerializeField]
        private UILabel _labelTitle; //!< タイトル

        private MasterDataManager _masterDataManager;
        private int _roomItemId;
        private eType _type;

        //-----------------------------------------------------
        public RoomPopupBuyConclude()
        {
        }
        //-----------------------------------------------------
        /// <summary>
        /// 初期化します
        /// </summary>
        public void Init()
        {
            _masterDataManager = MasterDataManager.instance;
            _labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0044);
        }
        //-----------------------------------------------------
        /// <summary>
        /// 指定の家具で初期化を行います
        /// </summary>
        /// <param name="roomItemId"></param>
        public void Reset(eType type, int roomItemId, int num = 1)
        {
            // The id is stored, but the displayed data comes from the row RoomUtil returns, whose
            // id may differ.
            _roomItemId = roomItemId;
            _type = type;
            
            Vector3 localPosition = this.gameObject.transform.localPosition;
            // SET moves the popup to y = -20 and anything else to -10. x and z are kept because
            // the whole Vector3 is written back.
            if(_type == eType.SET)
            {
                localPosition.y = -20f;
            }
            else
            {
                localPosition.y = -10f;
            }
            this.gameObject.transform.localPosition = localPosition;

            //テーブルを取得
            MasterRoomItem.RoomItem masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId);

            //家具アイテム名設定
            SetRoomItemName(masterRoomItem);

            //サムネイル画像を設定
            SetThumbnail((int)masterRoomItem.id);

            //値段を設定
            SetPrice(masterRoomItem);

            //補足テキストを設定
            SetSubText((string)masterRoomItem.name);

            //個数を設定
            SetNum(num);
        }

        //-----------------------------------------------------

        private void SetRoomItemName(MasterRoomItem.RoomItem masterRoomItem)
        {
            _labelRoomItemName.text = masterRoomItem.name;
        }

        private void SetThumbnail(int roomItemId)
        {
            StageRoomLoadManager manager = StageRoomLoadManager.GetInstance();
            // Add returns a load request or null. Only a non-null request is queued, at Normal
            // priority, so the texture may appear after Reset returns.
            StageRoomLoadObjectThumbnail load = RoomSingleton<StageRoomLoadObjectThumbnailManager>.instance.Add(_thumbnailTex, roomItemId, 1);
            if (load != null)
            {
                manager.Load(load, StageRoomLoadManager.eRunPriority.Normal);
            }
        }

        private void SetPrice(MasterRoomItem.RoomItem masterRoomItem)
        {
            // Shows costItemNum through TEXT_MONEY, so no unit or separators are added.
            _labelMoney.text = string.Format(TEXT_MONEY, masterRoomItem.costItemNum);
        }

        private void SetNum(int num)
        {
            // Room0034 receives the quantity, which defaults to 1 when Reset is called without
            // num.
            _labelNumber.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0034), num);
        }


        /// <summary>
        /// 補足テキストを設定する.
        /// </summary>
        /// <param name="name"></param>
        private void SetSubText(string name)
        {
            // Only SET and STORE set text. Any other type value leaves the previous subtext in
            // place.
            if(_type == eType.SET)
            {
                _labelSubText.text = string.Format(
                    MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0047),
                    name
                    );
            }
            else if (_type == eType.STORE)
            {
                _labelSubText.text = string.Format(
                    MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0045),
                    name
                    );
            }
        }
    }
}
