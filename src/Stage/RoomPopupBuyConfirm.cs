/*
 * Confirmation before buying a room item. Init caches the managers and sets the title and fixed
 * possession count. Reset takes the popup height and vertical offset from two arrays indexed by
 * eType, then fills name, thumbnail, price, subtext, money before and after, and the warning. Init
 * must run before Reset, because Reset reads _workDataManager for the user's money. Callers read
 * popupHeight after Reset.
 */
using UnityEngine;

namespace Stage
{
    /* -------------------------------------------------------- */
    /// <summary>
    /// RoomPopupBuyConfirm.cs
    /// 家具購入確認
    /// </summary>
    /* -------------------------------------------------------- */
    public class RoomPopupBuyConfirm : MonoBehaviour
    {
        //-----------------------------------------------------
        public enum eType
        {
            /// <summary>
            /// Values 0 to 3 index POPUP_HEIGHT and CONTENTS_POSITION, which hold four entries
            /// each, so Reset accepts only these four types.
            /// </summary>
            SET,
            STORE,
            SET_WARNING, //ウォーニング付き
            STORE_WARNING, //ウォーニング付き

            MAX
        }

        private const string TEXT_MONEY = "{0}";
        private const string THUMBNAIL_NAME = "{0:000000}_{1}";
        /// <summary>
        /// The possession label always shows this value. It is written once in Init and never
        /// changed by Reset.
        /// </summary>
        private const int POSSESSION_NUM = 1; //所持数は"1"で固定のため

        //-----------------------------------------------------
        [SerializeField]
        private UITexture _thumbnailTex; //!< 画像
        [SerializeField]
        private UILabel _labelMoney; //!< 値段
        [SerializeField]
        private UILabel _labelRoomItemName; //!< アイテム名
        [SerializeField]
        private UILabel _labelSubText; //!< 補足テキスト
        [SerializeField]
        private UILabel _labelBeforeMoney; //!< 所持金：購入前
        [SerializeField]
        private UILabel _labelAfterMoney; //!< 所持金：購入後
        [SerializeField]
        private GameObject _warning; //!< 注釈
        [SerializeField]
        private UILabel _warningLabel; //!< 注釈用のラベル
        [SerializeField]
        private UILabel _labelTitle; //!< タイトル
        [SerializeField]
        private UILabel _labelPossessionNum; //!< 所持数

        private MasterDataManager _masterDataManager;
        private WorkDataManager _workDataManager;
        private int _roomItemId;
        private eType _type;
        private float _popupHeight;
        /// <summary>
        /// Valid only after Reset, which sets it from POPUP_HEIGHT. Before that it is 0.
        /// </summary>
        public float popupHeight { get { return _popupHeight; } }

        //ポップアップの高さ
        private float[] POPUP_HEIGHT = new float[] 
        {
            550f, //SET
            550f, //STORE
            590f, //SET_WARNING
            590f, //STORE_WARNING
        };

        //コンテンツのポジション
        private float[] CONTENTS_POSITION = new float[] 
        {
            0f,   //SET
            0f,   //STORE
            20f,  //SET_WARNING
            20f,  //STORE_WARNING
        };

        //-----------------------------------------------------
        public RoomPopupBuyConfirm()
        {
        }
        //-----------------------------------------------------
        /// <summary>
        /// 初期化します
        /// </summary>
        public void Init()
        {
            _masterDataManager = MasterDataManager.instance;
            _workDataManager = WorkDataManager.instance;
            _labelTitle.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0042);
            _labelPossessionNum.text = string.Format(
                    MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0034),
                    POSSESSION_NUM
                    );
        }
        //-----------------------------------------------------
        /// <summary>
        /// 指定の家具で初期化を行います
        /// </summary>
        /// <param name="roomItemId"></param>
        public void Reset(eType type, int roomItemId)
        {
            _roomItemId = roomItemId;
            _type = type;
            // For example, SET_WARNING (2) gives a height of 590 and a content Y of 20, while SET
            // (0) gives 550 and 0.
            _popupHeight = POPUP_HEIGHT [(int)_type];
            // Reading into a Vector2 drops z, so writing it back sets the local z to 0 while
            // keeping x.
            Vector2 localPosition = this.gameObject.transform.localPosition;
            localPosition.y = CONTENTS_POSITION [(int)_type];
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

            //ユーザの所持金
            SetUserMoney((int)_workDataManager.userData.userData.money, (int)masterRoomItem.costItemNum);

            //注釈を設定
            SetWarning();
        }

        //-----------------------------------------------------

        private void SetRoomItemName(MasterRoomItem.RoomItem masterRoomItem)
        {
            _labelRoomItemName.text = masterRoomItem.name;
        }

        private void SetThumbnail(int roomItemId)
        {
            StageRoomLoadManager manager = StageRoomLoadManager.GetInstance();
            StageRoomLoadObjectThumbnail load = RoomSingleton<StageRoomLoadObjectThumbnailManager>.instance.Add(_thumbnailTex, roomItemId, 1);
            if (load != null)
            {
                manager.Load(load, StageRoomLoadManager.eRunPriority.Normal);
            }
        }

        private void SetPrice(MasterRoomItem.RoomItem masterRoomItem)
        {
            _labelMoney.text = string.Format(TEXT_MONEY, masterRoomItem.costItemNum);
        }

        /// <summary>
        /// 購入前後の所持金を設定する
        /// </summary>
        /// <param name="userMoney">ユーザの所持金</param>
        /// <param name="price">家具の価格</param>
        private void SetUserMoney(int userMoney, int price)
        {
            _labelBeforeMoney.text = string.Format(TEXT_MONEY, userMoney);
            // No clamping is done, so a price above the user's money shows a negative balance. For
            // example, 500 - 800 shows -300.
            _labelAfterMoney.text = string.Format(TEXT_MONEY, userMoney - price);
        }

        /// <summary>
        /// 補足テキストを設定する.
        /// </summary>
        /// <param name="name"></param>
        private void SetSubText(string name)
        {
            // The warning variants share their base type's text. SET and SET_WARNING use Room0046,
            // and STORE and STORE_WARNING use Room0043.
            if (_type == eType.SET || _type == eType.SET_WARNING)
            {
                _labelSubText.text = string.Format(
                    MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0046),
                    name
                    );
            }
            else if (_type == eType.STORE || _type == eType.STORE_WARNING)
            {
                _labelSubText.text = string.Format(
                    MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0043),
                    name
                    );
            }
        }

        /// <summary>
        /// 制限数到達時の警告を出す（表示するかどうかはこの関数内で制御）
        /// </summary>
        private void SetWarning()
        {
            //警告文のセット
            if (_type == eType.SET_WARNING || _type == eType.STORE_WARNING)
            {
                // Only the two warning types fill and show the note, and the other types hide it.
                // A reused popup never keeps a stale warning.
                _warningLabel.text = MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0074);
                _warning.SetActive(true);
            }
            //警告を非表示に
            else
            {
                _warning.SetActive(false);
            }
        }
    }
}
