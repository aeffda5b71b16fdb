/*
 * Fills one row of the live-result release list in one of several modes: song jacket, item,
 * currency amount, story unlock, info text, card or tour area. Each Set method first switches the
 * four group objects (jacket, item, story, info) so exactly one is active, shows or hides the
 * shared _itemIcon, then fills labels from master data looked up by the given id.
 * LiveResultReleasePopup chooses which Set method to call for each entry and passes textures it
 * has already loaded. No state is kept between calls, so a pooled row can be switched from one
 * mode to another freely.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 新規解放情報アイテム
    /// </summary>
    public class LiveResultReleaseItem : MonoBehaviour
    {
        // 属性のアイコン名
        private const string ATTRIBUTE_ICON_NAME = "icon_type_{0:00}";
        // 文字列ID
        private const StaticText.TextId STATIC_TEXT_ITEM = StaticText.TextId.LiveResult0039;
        private const StaticText.TextId STATIC_TEXT_MUSIC_NAME = StaticText.TextId.LiveResult0043;
        private const StaticText.TextId STATIC_TEXT_FRIEND_POINT = StaticText.TextId.LiveResult0040;
        private const StaticText.TextId STATIC_TEXT_MONEY = StaticText.TextId.LiveResult0041;
        private const StaticText.TextId STATIC_TEXT_JEWEL = StaticText.TextId.LiveResult0042;
        private const StaticText.TextId STATIC_TEXT_MUSIC_EXPLAIN = StaticText.TextId.LiveResult0052;
        private const StaticText.TextId STATIC_TEXT_STORY = StaticText.TextId.LiveResult0058;
        private const StaticText.TextId STATIC_TEXT_ROOM_ITEM = StaticText.TextId.LiveResult0060;
        private const StaticText.TextId STATIC_TEXT_MUSIC_VIDEO = StaticText.TextId.Live0058;

	/// <summary>
	/// Indices into the EventTour category of masterString; the texts found there serve as format
	/// strings in SetSpecialData, with the area name as {0} and, for the detail variant, the live
	/// detail name as {1}.
	/// </summary>
	private const int INDEX_STR_TOUR_AREA			= 108;
	private const int INDEX_STR_TOUR_AREA_WITH_DETAIL	= 106;

        // 画像
        [SerializeField] private UITexture _itemIcon;
        /// <summary>
        /// Only SetJacketData updates this sprite; the other modes leave it as it was.
        /// </summary>
        [SerializeField] private UISprite _typeIcon;

        // テキスト
        [SerializeField] private UILabel _musicNameText;
        [SerializeField] private UILabel _musicExplainText;
        [SerializeField] private UILabel _itemText;
        [SerializeField] private UILabel _storyText;
        
        // オブジェクト
        [SerializeField] private GameObject _jacketObject;
        [SerializeField] private GameObject _itemObject;
        [SerializeField] private GameObject _StoryObject;
        [SerializeField] private GameObject _infoObject;
        [SerializeField] private UILabel _infoText;
        [SerializeField] private GameObject _infoIcon;

        /// <summary>
        /// Base local position of the info icon; SetInfoData copies it and subtracts half the info
        /// label's width from x.
        /// </summary>
        private readonly Vector3 INFO_ICON_POS = new Vector3(-15, 0, 0);

        /// <summary>
        /// ジャケット情報をセット
        /// </summary>
        public void SetJacketData(Texture2D texture, int id, bool musicVideoFlag = false)
        {
            // Every Set method sets all four group objects explicitly, because a reused row would
            // otherwise still show the group of its previous mode.
            _itemObject.SetActive(false);
            _StoryObject.SetActive(false);
            _jacketObject.SetActive(true);
            _infoObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);

            _itemIcon.mainTexture = texture;
            _musicExplainText.text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_MUSIC_EXPLAIN);

            MasterDataManager masterDataManager = MasterDataManager.instance;
            MasterLiveData.LiveData masterLiveData;
            MasterMusicData.MusicData masterMusicData;
            // With musicVideoFlag the id is a LiveData id; otherwise it is a LiveDetail id that is
            // first resolved to its LiveData. Each dictionary indexer throws KeyNotFoundException
            // for an unknown id, so the id must exist in master data.
            if (musicVideoFlag)
            {
                masterLiveData = masterDataManager.masterLiveData.dictionary[id];
                masterMusicData = masterDataManager.masterMusicData.dictionary[(int)masterLiveData.musicDataId];
                // The name format takes the song name as {0} and a suffix as {1}: the music-video
                // label here, and the difficulty text in the other branch.
                _musicNameText.text = string.Format(
                    masterDataManager.GetStaticText(STATIC_TEXT_MUSIC_NAME),
                    (masterMusicData).GetMusicNameAdaptLineFeed(),
                    masterDataManager.GetStaticText(STATIC_TEXT_MUSIC_VIDEO));
            }
            else
            {
                MasterLiveDetail.LiveDetail masterLiveDetail = masterDataManager.masterLiveDetail.dictionary[id];
                masterLiveData = masterDataManager.masterLiveData.dictionary[(int)masterLiveDetail.liveDataId];
                masterMusicData = masterDataManager.masterMusicData.dictionary[(int)masterLiveData.musicDataId];
                // The difficulty suffix is read from LiveDefine.STATIC_STR_LIVE_DIFFICULTY at the
                // detail's difficultyType cast to int, so that value must lie within the array's
                // range.
                _musicNameText.text = string.Format(
                    masterDataManager.GetStaticText(STATIC_TEXT_MUSIC_NAME),
                    masterMusicData.GetMusicNameAdaptLineFeed(),
                    masterDataManager.GetStaticText(LiveDefine.STATIC_STR_LIVE_DIFFICULTY[(int)masterLiveDetail.difficultyType]));
            }
            // The sprite name is the live type padded to two digits, e.g. type 3 gives
            // "icon_type_03".
            NGUISurpport.ChangeSprite(_typeIcon, string.Format(ATTRIBUTE_ICON_NAME, masterLiveData.type), true);

            // Turning the icon object off and back on runs its disable and enable path.
            // LiveResultRewardItem uses the same re-activation so that a texture assigned after
            // creation gets drawn, and every Set method that shows a texture ends this way.
            _itemIcon.gameObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// アイテム情報をセット
        /// </summary>
        public void SetItemData(Texture2D texture, int type, int itemId, int num)
        {
            _jacketObject.SetActive(false);
            _itemObject.SetActive(true);
            _StoryObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);
            _infoObject.SetActive(false);

            _itemIcon.mainTexture = texture;
            // type is compared with GameDefine.eRewardType values. Room items and emblems show
            // only a name; any other type is looked up in masterItemData and must exist there, or
            // the indexer throws.
            if (type == (int)GameDefine.eRewardType.RoomItem)
            {
                MasterRoomItem.RoomItem masterRoomItem = MasterDataManager.instance.masterRoomItem.GetDataFromId(itemId);
                _itemText.text = string.Format(
                    MasterDataManager.instance.GetStaticText(STATIC_TEXT_ROOM_ITEM),
                    masterRoomItem.name);
            }
            else if (type == (int)GameDefine.eRewardType.Emblem)// プロフィールの枠
            {
                MasterEmblem masterHaloUserProf = MasterDataManager.instance.masterEmblem;
                MasterEmblem.Emblem halo = masterHaloUserProf.Get(itemId);
                // A missing emblem falls back to the fixed id 1000001, and that entry's name is
                // shown. The local itemId is overwritten but is not read again.
                if (null == halo)// エンブレムが無い時には既定のエンブレムに設定
                {
                    itemId = 1000001;
                    halo = masterHaloUserProf.Get(itemId);
                }
                _itemText.text = halo.name;
            }
            else
            {
                // アイテム名と個数のテキストをセットする
                MasterItemData.ItemData masterItemData = MasterDataManager.instance.masterItemData.dictionary[itemId];
                // The item format receives the name as {0}, the count as {1} and the extra text
                // from GetAddTextData as {2}. num is shown only in this branch.
                _itemText.text = string.Format(
                    MasterDataManager.instance.GetStaticText(STATIC_TEXT_ITEM),
                    masterItemData.name,
                    num,
                    MasterDataManager.instance.masterItemData.GetAddTextData(itemId));
            }

            _itemIcon.gameObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// 数値アイテム情報をセットする
        /// </summary>
        public void SetNumberData(Texture2D texture, int rewardType, int num)
        {
            _jacketObject.SetActive(false);
            _itemObject.SetActive(true);
            _StoryObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);
            _infoObject.SetActive(false);

            _itemIcon.mainTexture = texture;
            // Only Money, the two jewel types and FriendPoint choose a format. Any other
            // rewardType leaves text empty, so string.Format produces an empty label.
            string text = string.Empty;
            if (rewardType == (int)GameDefine.eRewardType.Money)
            {
                text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_MONEY);
            }
            else if (rewardType == (int)GameDefine.eRewardType.ChargeJewel ||
                rewardType == (int)GameDefine.eRewardType.FreeJewel)
            {
                text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_JEWEL);
            }
            else if (rewardType == (int)GameDefine.eRewardType.FriendPoint)
            {
                text = MasterDataManager.instance.GetStaticText(STATIC_TEXT_FRIEND_POINT);
            }

            // The chosen format takes the amount as {0}; e.g. num 500 fills that placeholder with
            // 500.
            _itemText.text = string.Format(text, num);

            _itemIcon.gameObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// 解放情報をセットする
        /// </summary>
        public void SetReleaseData(int rewardType, int id)
        {
            _jacketObject.SetActive(false);
            _itemObject.SetActive(false);
            _StoryObject.SetActive(true);
            // Story mode shows no icon, which is why this method takes no texture.
            _itemIcon.gameObject.SetActive(false);
            _infoObject.SetActive(false);

            string text = string.Empty;
            // Only Community rewards produce text; for any other rewardType the story label is
            // cleared to an empty string. The id must be a key of storyData.dictionaryDetail.
            if (rewardType == (int)GameDefine.eRewardType.Community)
            {
                WorkStoryData.StoryDetailData detailData = WorkDataManager.instance.storyData.dictionaryDetail[id];
                text = string.Format(MasterDataManager.instance.GetStaticText(STATIC_TEXT_STORY),
                    detailData.data.title, detailData.data.subTitle);
                // 遷移用に十の位を記録
                int tenIndex = Mathf.FloorToInt((detailData.data.chapter - 1) / 10f);
                // The tens group is (chapter - 1) / 10 rounded down: chapters 1 to 10 give 0, and
                // chapter 23 gives floor(2.2) = 2. Each time a Community row is bound, it
                // overwrites this TempData value with its own chapter's group.
                TempData.instance.storyTemp.selectTensIndex = tenIndex;
            }
            _storyText.text = text;
        }

        public void SetInfoData(string infoText)
        {
            _jacketObject.SetActive(false);
            _itemObject.SetActive(false);
            _StoryObject.SetActive(false);
            _itemIcon.gameObject.SetActive(false);
            _infoObject.SetActive(true);

            _infoText.text = infoText;

            // Vector3 is a struct, so this copy leaves the readonly base untouched and every call
            // starts from (-15, 0, 0).
            var iconPosition = INFO_ICON_POS;
            // Moves the icon left by half the label's current width: a width of 200 gives x = -15
            // - 100 = -115, while y and z stay 0.
            iconPosition.x -= _infoText.width * 0.5f;
            _infoIcon.transform.localPosition = iconPosition;
        }

        /// <summary>
        /// カード情報をセットする
        /// </summary>
        public void SetCardData(Texture2D texture, int id)
        {
            _jacketObject.SetActive(false);
            _itemObject.SetActive(true);
            _StoryObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);
            _infoObject.SetActive(false);

            _itemIcon.mainTexture = texture;
            // The card name is written only when Get returns a card.
            MasterCardData.CardData card = MasterDataManager.instance.masterCardData.Get(id);
            if (card != null)
            {
                _itemText.text = card.name;
            }
            _itemIcon.gameObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);
        }

        /// <summary>
        /// 特殊情報をセットする
        /// </summary>
        public void SetSpecialData(LiveResultReleasePopup.eReleaseRewardType releaseRewardType, Texture2D texture, int id)
        {
            _jacketObject.SetActive(false);
            _itemObject.SetActive(true);
            _StoryObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);
            _infoObject.SetActive(false);

            _itemIcon.mainTexture = texture;

            MasterDataManager masterDataManager = MasterDataManager.instance;

            // id is a tour live detail id for TourAreaWithDetail and a tour area id for TourArea.
            // Other release types set no text.
            switch (releaseRewardType) {
            case LiveResultReleasePopup.eReleaseRewardType.TourAreaWithDetail: {
		    MasterTourLiveDetail.TourLiveDetail	tourLiveDetail	= masterDataManager.masterTourLiveDetail.Get(id);
		    // A break inside these braces leaves the whole switch, so a missing detail or area
		    // skips the text update and flow continues to the icon refresh.
		    if (tourLiveDetail == null) {
			break;
		    }

		    MasterTourArea.TourArea	tourArea	= masterDataManager.masterTourArea.Get(tourLiveDetail.areaId);
		    if (tourArea == null) {
			break;
		    }

                    // The fetched string is a format taking the area name as {0} and the live
                    // detail name as {1}.
                    string	areaName	= masterDataManager.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TOUR_AREA_WITH_DETAIL);
                    _itemText.text	= string.Format(areaName, tourArea.name, tourLiveDetail.name);
		} break;

            case LiveResultReleasePopup.eReleaseRewardType.TourArea: {
		    MasterTourArea.TourArea	tourArea	= masterDataManager.masterTourArea.Get(id);
		    if (tourArea == null) {
			break;
		    }

                    // This format takes only the area name, as {0}.
                    string	areaName	= masterDataManager.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_TOUR_AREA);
                    _itemText.text	= string.Format(areaName, tourArea.name);
		} break;

	    default:
		break;
	    }

            _itemIcon.gameObject.SetActive(false);
            _itemIcon.gameObject.SetActive(true);
        }
    }
}
