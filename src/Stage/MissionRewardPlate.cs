using UnityEngine;

namespace Stage
{
    /// <summary>
    /// ミッション報酬カテゴリ.
    /// </summary>
    public class MissionRewardPlate : MonoBehaviour
    {
        // ミッションアイコン
        private const int MONEY_ICON_ID = 90001;
        /// <summary>
        /// Used as an item icon id with ITEM_ASSET_NAME and ITEM_ASSET_PATH, so it must match an
        /// item bundle that really exists.
        /// </summary>
        private const int FRIENDPOINT_ICON_ID = 99999;
        private const int FREEJEWEL_ICON_ID = 90021;
        /// <summary>
        /// Shares its icon id with FREEJEWEL_ICON_ID, so free and paid jewels show the same icon.
        /// </summary>
        private const int CHARGEJEWEL_ICON_ID = 90021;
        private const int ROOMITEM_ICON_ID = 40001;
        /// <summary>
        /// Story rewards show this fixed item icon rather than an icon for each story.
        /// </summary>
        private const int COMMU_ICON_ID = 8;
        /// <summary>
        /// Every emblem reward shows this one fixed icon, whatever emblem was earned.
        /// </summary>
        private const int EMBLEM_ICON_ID = 7;

        // バンドル設定
        private const string CARD_ASSET_S_NAME = "card_{0:00000}_s.unity3d";
        /// <summary>
        /// The id is zero-padded to five digits: id 90001 gives "item_90001_s.unity3d". Longer ids
        /// print in full.
        /// </summary>
        private const string ITEM_ASSET_NAME = "item_{0:00000}_s.unity3d";
        private const string CARD_ASSET_S_PATH = "Card/{0:00000}/card/card_{0:00000}_s";
        private const string ITEM_ASSET_PATH = "Item/item_{0:00000}_s";
        /// <summary>
        /// Room items pad to six digits (D6), while items and cards pad to five.
        /// </summary>
        private const string ROOMITEM_ASSET_NAME = "room_icon_{0:D6}.unity3d";
		/// <summary>
		/// {0:D6} appears twice, so the same id fills both the folder name and the file name.
		/// </summary>
		private const string ROOMITEM_ASSET_PATH = "Room/Icon/{0:D6}/room_item_{0:D6}_s";

        private const int POPUP_L_HEIGHT = 603;
        private const int RESIZE_ICON_SIZE = 100;

		private TexturePool _texturePool = null;
		/// <summary>
		/// Looked up lazily, on first use, from the popup object found by its clone name. If that
		/// popup is missing, Find returns null and GetComponent throws.
		/// </summary>
		public TexturePool TexturePool
		{
			get{
				if( _texturePool == null ){
					GameObject missionRewardPopupGo = GameObject.Find ("MissionRewardPopup(Clone)");
					_texturePool = missionRewardPopupGo.GetComponent<TexturePool> ();
				}
				return _texturePool;
			}
		}


        /// <summary>
        /// 文字の表示.
        /// </summary>
        [SerializeField]
        private UILabel _rewardLabel;

        /// <summary>
        /// カード情報表示切り替えオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _objCardInfo;

        /// <summary>
        /// タイプアイコン.
        /// </summary>
        [SerializeField]
        private UISprite _typeIcon;

        /// <summary>
        /// レアリティアイコン.
        /// </summary>
        [SerializeField]
        private UISprite _rarelityIcon;

        /// <summary>
        /// カード名.
        /// </summary>
		[SerializeField]
		private UILabel _labelCardName;



        /// <summary>
        /// 楽曲情報表示切り替えオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _objMusicInfo;

        /// <summary>
        /// タイプアイコン.
        /// </summary>
        [SerializeField]
        private UISprite _musicTypeIcon;

        /// <summary>
        /// 楽曲名.
        /// </summary>
        [SerializeField]
        private UILabel _labelMusicName;

        
        /// <summary>
        /// ストーリー情報表示切り替えオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _objStoryInfo;

        /// <summary>
        /// ストーリー名.
        /// </summary>
        [SerializeField]
        private UILabel _labelStoryName;

        

        /// <summary>
        /// ミッション報酬アイコン.
        /// </summary>
         [SerializeField]
         private UITexture _thumbIconChara;

        /// <summary>
        /// 親オブジェクト、カードアイコン用.
        /// </summary>
         [SerializeField]
         private GameObject _parentCardIcon;

        /// <summary>
        /// カードアイコンの化粧板.
        /// </summary>
         private CardIcon _cardIcon = null;

        /// <summary>
        /// 複製元オブジェクト、カードアイコン用.
        /// </summary>
         [SerializeField]
         private GameObject _prefabCardIcon;

        private int _wantId;

        /// <summary>
        /// Builds one card icon under _parentCardIcon and sets it to a plain display state. The
        /// CardIcon calls run before the collider is removed.
        /// </summary>
        void Awake()
        {
            // カードアイコン初期化.
            if (_cardIcon == null)
            {
                // リザルト用のカードアイコン.
                var navObj = NGUITools.AddChild(_parentCardIcon, _prefabCardIcon);
                _cardIcon = navObj.GetComponent<CardIcon>();
                _cardIcon.SetProtectFlag(false);
                _cardIcon.SetRibbonType((int)eProtectRibbonType.None);
                _cardIcon.SetCardFrame((int)CardIcon.eCardFrame.Normal);
                _cardIcon.SetCardStatus(CardIcon.NON_ACTIVE);
                _cardIcon.HideStarRankIcon();
                _cardIcon.SetCircleClear();
                _cardIcon.SetSoloIcon((int)eSoloIconType.None);
                _cardIcon.SetTexture(null);
                // Removing the collider stops the icon from taking touches, so taps on it do
                // nothing.
                Destroy(_cardIcon.gameObject.GetComponent<Collider>());
                // アイコンのピクセルサイズを変える.
                UITexture texture = _cardIcon.gameObject.GetComponent<UITexture>();
                // Resizes the icon texture to a square of RESIZE_ICON_SIZE (100) pixels.
                texture.width = RESIZE_ICON_SIZE;
                texture.height = RESIZE_ICON_SIZE;
            }
        }

        /// <summary>
        /// リワードデータをセットする.
        /// </summary>
        /// <param name="missionReward">リワードデータ</param>
        public void SetRewardData(ref WorkMissionReward missionReward)
        {
            int rewardType = (int)missionReward.rewardType;
            // Any reward type not listed here leaves the plate exactly as the prefab set it up.
            switch ((GameDefine.eRewardType)rewardType)
            {
                case GameDefine.eRewardType.Money:
                    SetMoneyData(ref missionReward);
                    break;
                case GameDefine.eRewardType.FriendPoint:
                    SetFriendPointData(ref missionReward);
                    break;
                case GameDefine.eRewardType.FreeJewel:
                    SetFreeJewelData(ref missionReward);
                    break;
				case GameDefine.eRewardType.ChargeJewel:
					SetChargeJewelData( ref missionReward );
					break;
                case GameDefine.eRewardType.Item:
                    SetItemData(ref missionReward);
                    break;
                case GameDefine.eRewardType.Card:
                    SetCardData(ref missionReward);
                    break;
                case GameDefine.eRewardType.RoomItem:
                    SetRoomItemData(ref missionReward);
                    break;
                case GameDefine.eRewardType.LiveData:
                    SetLiveData(ref missionReward);
                    break;
				case GameDefine.eRewardType.Community:
					SetCommuData(ref missionReward);
					break;
				case GameDefine.eRewardType.Emblem:
					SetEmblemData(ref missionReward);
					break;
            }
        }

        /// <summary>
        /// お金用のデータセット.
        /// </summary>
        /// <param name="missionReward">ミッションデータ</param>
        private void SetMoneyData(ref WorkMissionReward missionReward)
        {
            // Each Set method shows one info block and hides the others, so a reused plate never
            // keeps an earlier block on screen.
            _rewardLabel.gameObject.SetActive(true);
            _objCardInfo.SetActive(false);
            _objMusicInfo.SetActive(false);
            _objStoryInfo.SetActive(false);

            // The static text is a format string whose {0} is the reward amount.
            string text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0036);
            this._rewardLabel.text = System.String.Format(text, missionReward.rewardNum);

            this._wantId = MONEY_ICON_ID;
            // The old texture is cleared first, so an earlier icon does not stay on screen while
            // the pool loads the new one.
            _thumbIconChara.mainTexture = null;
			this.TexturePool.AttachPoolTexture( System.String.Format( ITEM_ASSET_NAME, this._wantId ),
			                                  System.String.Format(ITEM_ASSET_PATH, this._wantId), _thumbIconChara );
        }

        /// <summary>
        /// FriendPointの報酬のデータ.
        /// </summary>
        /// <param name="missionReward">ミッションデータ</param>
        private void SetFriendPointData(ref WorkMissionReward missionReward)
        {
            _rewardLabel.gameObject.SetActive(true);
            _objCardInfo.SetActive(false);
            _objMusicInfo.SetActive(false);
            _objStoryInfo.SetActive(false);

            string text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0037);
            this._rewardLabel.text = System.String.Format(text, missionReward.rewardNum);

            this._wantId = FRIENDPOINT_ICON_ID;
            _thumbIconChara.mainTexture = null;
			this.TexturePool.AttachPoolTexture( System.String.Format( ITEM_ASSET_NAME, this._wantId ),
			                                  System.String.Format(ITEM_ASSET_PATH, this._wantId), _thumbIconChara );
        }

        /// <summary>
        /// 無償ジュエル用のデータセット.
        /// </summary>
        /// <param name="missionReward">ミッションデータ</param>
        private void SetFreeJewelData(ref WorkMissionReward missionReward)
        {
            _rewardLabel.gameObject.SetActive(true);
            _objCardInfo.SetActive(false);
            _objMusicInfo.SetActive(false);
            _objStoryInfo.SetActive(false);

            string text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0038);
            this._rewardLabel.text = System.String.Format(text, missionReward.rewardNum);

            this._wantId = FREEJEWEL_ICON_ID;
            _thumbIconChara.mainTexture = null;
			this.TexturePool.AttachPoolTexture( System.String.Format( ITEM_ASSET_NAME, this._wantId ),
			                                  System.String.Format(ITEM_ASSET_PATH, this._wantId), _thumbIconChara );
        }

        /// <summary>
        /// 有償ジュエル用のデータセット.
        /// </summary>
        /// <param name="missionReward">ミッション報酬データ</param>
		private void SetChargeJewelData(ref WorkMissionReward missionReward)
        {
            _rewardLabel.gameObject.SetActive(true);
            _objCardInfo.SetActive(false);
            _objMusicInfo.SetActive(false);
            _objStoryInfo.SetActive(false);

            // Uses the same text id as free jewels (Present0038), so paid jewels read exactly like
            // free ones.
            string text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0038);
            this._rewardLabel.text = System.String.Format(text, missionReward.rewardNum);

            this._wantId = CHARGEJEWEL_ICON_ID;
            _thumbIconChara.mainTexture = null;
			this.TexturePool.AttachPoolTexture( System.String.Format( ITEM_ASSET_NAME, this._wantId ),
			                                  System.String.Format(ITEM_ASSET_PATH, this._wantId), _thumbIconChara );
        }

        /// <summary>
        /// アイテム用のデータセット.
        /// </summary>
        /// <param name="missionReward">ミッションデータ</param>
        private void SetItemData(ref WorkMissionReward missionReward)
        {
            _rewardLabel.gameObject.SetActive(true);
            _objCardInfo.SetActive(false);
            _objMusicInfo.SetActive(false);
            _objStoryInfo.SetActive(false);

            // The dictionary indexer throws KeyNotFoundException if the item id is not in the
            // master data.
            var itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[(int)missionReward.rewardId];
            // The base text and the item's extra text are joined into one format string: {0} is
            // the item name and {1} is the amount.
            string text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Present0039)
                            + SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData((int)missionReward.rewardId);
            // The item name is passed as {0} and the amount as {1}, matching the joined format
            // string.
            _rewardLabel.text = System.String.Format(text, itemData.name, missionReward.rewardNum);

            this._wantId = (int)itemData.id;
			_thumbIconChara.mainTexture = null;
			this.TexturePool.AttachPoolTexture( System.String.Format( ITEM_ASSET_NAME, this._wantId ),
			                                  System.String.Format(ITEM_ASSET_PATH, this._wantId), _thumbIconChara );
        }


        /// <summary>
        /// カード用のデータセット.
        /// </summary>
        /// <param name="missionReward">ミッションデータ</param>
        private void SetCardData(ref WorkMissionReward missionReward)
        {
            // Card rewards show the card info block in place of the reward label.
            _rewardLabel.gameObject.SetActive(false);
            _objCardInfo.SetActive(true);
            _objMusicInfo.SetActive(false);
            _objStoryInfo.SetActive(false);

            MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData((int)missionReward.rewardId);

            _labelCardName.text = cardData.name;
			// 画像を強制開放しておく
			_thumbIconChara.mainTexture = null;

			this._wantId = (int)cardData.id;
			this.TexturePool.AttachPoolTexture( System.String.Format( CARD_ASSET_S_NAME, this._wantId ),
			                                  System.String.Format(CARD_ASSET_S_PATH, this._wantId), this._thumbIconChara );

            // The attribute and rarity are padded to two digits: attribute 3 gives "icon_type_03".
            _typeIcon.spriteName = System.String.Format("icon_type_{0:D2}", (int)cardData.attribute);
            _rarelityIcon.spriteName = System.String.Format("icon_rarity_{0:D2}", (int)cardData.rarity);
        }

        /// <summary>
        /// ルームアイテム用のデータセット.
        /// </summary>
        /// <param name="missionReward">ミッションデータ</param>
        private void SetRoomItemData(ref WorkMissionReward missionReward)
        {
            _rewardLabel.gameObject.SetActive(true);
            _objCardInfo.SetActive(false);
            _objMusicInfo.SetActive(false);
            _objStoryInfo.SetActive(false);

            MasterRoomItem.RoomItem roomItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomItem.GetDataFromId((int)missionReward.rewardId);
            _rewardLabel.text = roomItem.name;

			_wantId = (int)roomItem.id;
			this._thumbIconChara.mainTexture = null;
			this.TexturePool.AttachPoolTexture( string.Format( ROOMITEM_ASSET_NAME, _wantId ),
			                                  string.Format( ROOMITEM_ASSET_PATH, _wantId ), _thumbIconChara );
        }

        /// <summary>
        /// 楽曲用のデータセット.
        /// </summary>
        /// <param name="missionReward">ミッションデータ</param>
        private void SetLiveData(ref WorkMissionReward missionReward)
        {
            _rewardLabel.gameObject.SetActive(false);
            _objCardInfo.SetActive(false);
            _objMusicInfo.SetActive(true);
            _objStoryInfo.SetActive(false);

            // Looks up the live first and then its music through musicDataId. Either id missing
            // from its dictionary throws.
            MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[(int)missionReward.rewardId];
            MasterMusicData.MusicData musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[(int)liveData.musicDataId];

            this._wantId = (int)liveData.id;
            NGUISurpport.ChangeSprite(_musicTypeIcon, "icon_type_" + string.Format("{0:D2}", liveData.type), true);

            _labelMusicName.text = musicData.name;

            // Reward type 10 is passed to StageUtil to build the bundle and texture path for this
            // live's icon.
            this.TexturePool.AttachPoolTexture(StageUtil.GetRewardIconAssetBundlePath(10, _wantId, 0, false), 
                StageUtil.GetRewardIconTexturePath(10, _wantId, 0, false), _thumbIconChara);
        }

		/// <summary>
		/// コミュのデータセット.
		/// </summary>
		/// <param name="missionReward">ミッションデータ</param>
		private void SetCommuData(ref WorkMissionReward missionReward)
		{
			_rewardLabel.gameObject.SetActive(false);
			_objCardInfo.SetActive(false);
			_objMusicInfo.SetActive(false);
			_objStoryInfo.SetActive(true);
			
			MasterStoryDetail.StoryDetail storyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail.Get ((int)missionReward.rewardId);
			
			// The label is built as "{title}の{subTitle}", with the Japanese particle fixed in
			// code.
			_labelStoryName.text = string.Format("{0}の{1}", storyData.title, storyData.subTitle);
			this._wantId = COMMU_ICON_ID;
			_thumbIconChara.mainTexture = null;
			this.TexturePool.AttachPoolTexture( System.String.Format( ITEM_ASSET_NAME, this._wantId ),
			                                  System.String.Format(ITEM_ASSET_PATH, this._wantId), _thumbIconChara );
		}

		/// <summary>
		/// エムブレム用のデータセット.
		/// </summary>
		/// <param name="missionReward">ミッションデータ</param>
		private void SetEmblemData(ref WorkMissionReward missionReward)
		{
			_rewardLabel.gameObject.SetActive(true);
			_objCardInfo.SetActive(false);
			_objMusicInfo.SetActive(false);
			_objStoryInfo.SetActive(false);

			int rewardId = (int)missionReward.rewardId;
			MasterEmblem masterEmblem = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
			MasterEmblem.Emblem getEmblem = masterEmblem.Get(rewardId);

			// If the emblem id is unknown, it falls back to emblem 1000001. If that one is also
			// missing, getEmblem.name throws.
			if (getEmblem == null)
			{
				rewardId = 1000001;
				getEmblem = masterEmblem.Get(rewardId);
			}
			
			_rewardLabel.text = getEmblem.name;
			this._wantId = EMBLEM_ICON_ID;
			_thumbIconChara.mainTexture = null;

			this.TexturePool.AttachPoolTexture( System.String.Format( ITEM_ASSET_NAME, this._wantId ),
			                                  System.String.Format(ITEM_ASSET_PATH, this._wantId), _thumbIconChara );
		}
    }

}
