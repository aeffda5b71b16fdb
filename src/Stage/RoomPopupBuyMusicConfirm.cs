/*
 * Confirmation before buying a song sold as a room item. Reset looks up the room item row and
 * passes its rewardID to SetThumbnail as a live id to find the jacket. It then shows the item name
 * in the subtext and the money before and after purchase. Init must run before Reset, since Reset
 * reads both cached managers.
 */
using UnityEngine;

namespace Stage
{
    /* -------------------------------------------------------- */
    /// <summary>
    /// RoomPopupBuyMusicConfirm.cs
    /// 楽曲購入確認
    /// </summary>
    /* -------------------------------------------------------- */
    public class RoomPopupBuyMusicConfirm : MonoBehaviour
    {
        //-----------------------------------------------------
        private const string TEXT_MONEY = "{0}";
        /// <summary>
        /// Shares the jacket path format with the song purchase-complete popup: the id is
        /// zero-padded to four digits in both places.
        /// </summary>
        private const string JACKET_FILE_PATH = "Jacket/{0:0000}/jacket_{0:0000}_m";

        //-----------------------------------------------------
        [SerializeField]
        private UITexture _textureJacket; //!< 画像
        [SerializeField]
        private UILabel _labelSubText; //!< 補足テキスト
        [SerializeField]
        private UILabel _labelBeforeMoney; //!< 所持金：購入前
        [SerializeField]
        private UILabel _labelAfterMoney; //!< 所持金：購入後
        [SerializeField]
        private UILabel _labelTitle; //!< タイトル

        private MasterDataManager _masterDataManager;
        private WorkDataManager _workDataManager;
        private int _roomItemId;

        //-----------------------------------------------------
        public RoomPopupBuyMusicConfirm()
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
        }
        //-----------------------------------------------------
        /// <summary>
        /// 指定の家具で初期化を行います
        /// </summary>
        /// <param name="roomItemId"></param>
        public void Reset(int roomItemId)
        {
            _roomItemId = roomItemId;

            //テーブルを取得
            MasterRoomItem.RoomItem masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId);

            //サムネイル画像を設定
            SetThumbnail((int)masterRoomItem.rewardID);

            //補足テキストを設定
            SetSubText((string)masterRoomItem.name);

            //ユーザの所持金
            SetUserMoney((int)_workDataManager.userData.userData.money, (int)masterRoomItem.costItemNum);
        }

        //-----------------------------------------------------

        private void SetThumbnail(int liveId)
        {
            // The liveId here is the room item's rewardID. It must be a key in master live data,
            // or the indexer throws.
            int jacketId = (int)_masterDataManager.masterLiveData.dictionary[liveId].jacketId;
            _textureJacket.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(
                string.Format(JACKET_FILE_PATH, jacketId), true, false
                ) as Texture2D;
        }

        /// <summary>
        /// 購入前後の所持金を設定する
        /// </summary>
        /// <param name="userMoney">ユーザの所持金</param>
        /// <param name="price">価格</param>
        private void SetUserMoney(int userMoney, int price)
        {
            _labelBeforeMoney.text = string.Format(TEXT_MONEY, userMoney);
            // As with furniture, no clamping is done, so the balance can show as negative when the
            // cost exceeds the user's money.
            _labelAfterMoney.text = string.Format(TEXT_MONEY, userMoney - price);
        }

        /// <summary>
        /// 補足テキストを設定する.
        /// </summary>
        /// <param name="name"></param>
        private void SetSubText(string name)
        {
            // Uses Room0046, the same template the furniture confirm popup uses for the SET types.
            _labelSubText.text = string.Format(
                MasterDataManager.instance.GetStaticText(StaticText.TextId.Room0046),
                name
            );
        }
    }
}
