/*
 * Fills a live result popup with one point-reward entry: a condition line built from a needed
 * point count, a label naming the reward, and the reward's icon texture. Each SetData overload
 * reads a different source (an atapon, medley or party reward record, or loose values), but all
 * follow the same path. Each one formats the condition from MasterString, branches on the reward
 * type to build the label, and resolves the icon path through StageUtil. It then fetches the
 * texture from LiveResultDownloadManager and toggles the GameObject. The title is set separately
 * by Init or SetTitleText, and SetData never touches it.
 */
using static Stage.GameDefine;
using UnityEngine;

namespace Stage
{
    public class LiveResultAtaponEventPopup : MonoBehaviour
    {
        /// <summary>
        /// Row numbers passed to MasterString.GetText. Every one is read from the EventAtapon
        /// category except INDEX_STR_EXPLAIN_TOUR_SPECIAL, which SetData reads from EventTour.
        /// </summary>
        private const int INDEX_STR_TITLE = 11;
        private const int INDEX_STR_CONDITION = 46;
        private const int INDEX_STR_ITEM = 49;
        private const int INDEX_STR_MONEY = 51;
        private const int INDEX_STR_JEWEL = 53;
        private const int INDEX_STR_FRIEND_POINT = 55;
        private const int INDEX_STR_LIVE = 75;
        private const int INDEX_STR_EXPLAIN_TOUR_SPECIAL = 126;

        /// <summary>
        /// _titleText is written only by Init and SetTitleText. Every SetData call rewrites
        /// _conditionText and _icon, but rewrites _iconText only when the reward type matches one
        /// of its branches.
        /// </summary>
        [SerializeField]
        private UILabel _titleText;

        [SerializeField]
        private UILabel _conditionText;

        [SerializeField]
        private UITexture _icon;

        [SerializeField]
        private UILabel _iconText;

        /// <summary>
        /// Puts the default title row in the title label. SetTitleText with a null or empty
        /// argument produces the same text, so either can restore the default.
        /// </summary>
        public void Init()
        {
            _titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_TITLE);
        }

        public void SetTitleText(string titleStr = "")
        {
            // SetTitleText() and SetTitleText("") both fall back to the INDEX_STR_TITLE row, while
            // any non-empty string is shown exactly as given.
            if (string.IsNullOrEmpty(titleStr))
            {
                _titleText.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_TITLE);
            }
            else
            {
                _titleText.text = titleStr;
            }
        }

        /// <summary>
        /// Builds the popup from an atapon point reward record, passing needPoint as format
        /// argument 0 of the condition row. A reward type that matches none of the branches below
        /// leaves _iconText holding whatever the previous call put there.
        /// </summary>
        public void SetData(MasterAtaponPointReward.AtaponPointReward ataponReward)
        {
            var master = SingletonMonoBehaviour<MasterDataManager>.instance;

            var conditionStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_CONDITION);
            _conditionText.text = string.Format(conditionStr, ataponReward.needPoint);

            // rewardType is narrowed to ushort before it is compared as eRewardType, so only its
            // low 16 bits decide the branch.
            if ((eRewardType)(ushort)ataponReward.rewardType == eRewardType.Card)
            {
                // Card names come from masterCardData.GetData here, whereas the other overloads
                // index masterCardData.dictionary directly.
                var cardMasterData = master.masterCardData.GetData((int)ataponReward.rewardId);
                _iconText.text = cardMasterData.GetNameWithTitleSeparate();
            }
            else if ((eRewardType)(ushort)ataponReward.rewardType == eRewardType.ChargeJewel || (eRewardType)(ushort)ataponReward.rewardType == eRewardType.FreeJewel)
            {
                var jewelStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_JEWEL);
                _iconText.text = string.Format(jewelStr, ataponReward.rewardValue);
            }
            else if ((eRewardType)(ushort)ataponReward.rewardType == eRewardType.Money)
            {
                var moneyStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_MONEY);
                _iconText.text = string.Format(moneyStr, ataponReward.rewardValue);
            }
            else if ((eRewardType)(ushort)ataponReward.rewardType == eRewardType.FriendPoint)
            {
                var friendPointStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_FRIEND_POINT);
                _iconText.text = string.Format(friendPointStr, ataponReward.rewardValue);
            }
            else if ((eRewardType)(ushort)ataponReward.rewardType == eRewardType.RoomItem)
            {
                // Room items take their label straight from masterRoomItemExtension by rewardId,
                // with no wrapping format string and no count.
                _iconText.text = master.masterRoomItemExtension.GetSubLiveItemName((int)ataponReward.rewardId);
            }
            else if ((eRewardType)(ushort)ataponReward.rewardType == eRewardType.Item)
            {
                // The item name, rewardValue and the item's extra text from GetAddTextData fill
                // format arguments 0, 1 and 2 of the item row, in that order.
                var itemMasterData = master.masterItemData.dictionary[(int)ataponReward.rewardId];

                var itemStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_ITEM);
                var addTextData = master.masterItemData.GetAddTextData((int)itemMasterData.id);
                _iconText.text = string.Format(itemStr, itemMasterData.name, ataponReward.rewardValue, addTextData);
            }
            else if ((eRewardType)(ushort)ataponReward.rewardType == eRewardType.LiveData)
            {
                // Live rewards resolve in two steps: rewardId selects the live record, and that
                // record's musicDataId selects the music record whose name is shown. The reward
                // value is not displayed.
                var liveMasterData = master.masterLiveData.dictionary[(int)ataponReward.rewardId];
                var musicMasterData = master.masterMusicData.dictionary[liveMasterData.musicDataId];
                var liveStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_LIVE);
                _iconText.text = string.Format(liveStr, musicMasterData.GetMusicName());
            }

            // The icon path is computed for every reward type, including ones that have no label
            // branch. The texture is whatever LiveResultDownloadManager holds under that name.
            var imagePath = StageUtil.GetRewardIconTexturePath((ushort)ataponReward.rewardType, (int)ataponReward.rewardId);
            _icon.mainTexture = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(imagePath);

            // Deactivating and then reactivating the object makes Unity run OnDisable and then
            // OnEnable on its components. Anything that refreshes on enable therefore picks up the
            // new text and texture.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Same flow as the atapon overload, applied to a medley point reward record. Here the card
        /// branch indexes masterCardData.dictionary instead of calling GetData.
        /// </summary>
        public void SetData(MasterMedleyPointReward.MedleyPointReward medleyReward)
        {
            var master = SingletonMonoBehaviour<MasterDataManager>.instance;

            var conditionStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_CONDITION);
            _conditionText.text = string.Format(conditionStr, medleyReward.needPoint);

            if ((eRewardType)(ushort)medleyReward.rewardType == eRewardType.Card)
            {
                var cardMasterData = master.masterCardData.dictionary[(int)medleyReward.rewardId];
                _iconText.text = cardMasterData.GetNameWithTitleSeparate();
            }
            else if ((eRewardType)(ushort)medleyReward.rewardType == eRewardType.ChargeJewel || (eRewardType)(ushort)medleyReward.rewardType == eRewardType.FreeJewel)
            {
                var jewelStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_JEWEL);
                _iconText.text = string.Format(jewelStr, medleyReward.rewardValue);
            }
            else if ((eRewardType)(ushort)medleyReward.rewardType == eRewardType.Money)
            {
                var moneyStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_MONEY);
                _iconText.text = string.Format(moneyStr, medleyReward.rewardValue);
            }
            else if ((eRewardType)(ushort)medleyReward.rewardType == eRewardType.FriendPoint)
            {
                var friendPointStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_FRIEND_POINT);
                _iconText.text = string.Format(friendPointStr, medleyReward.rewardValue);
            }
            else if ((eRewardType)(ushort)medleyReward.rewardType == eRewardType.RoomItem)
            {
                _iconText.text = master.masterRoomItemExtension.GetSubLiveItemName((int)medleyReward.rewardId);
            }
            else if ((eRewardType)(ushort)medleyReward.rewardType == eRewardType.Item)
            {
                var itemMasterData = master.masterItemData.dictionary[(int)medleyReward.rewardId];

                var itemStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_ITEM);
                var addTextData = master.masterItemData.GetAddTextData((int)itemMasterData.id);
                _iconText.text = string.Format(itemStr, itemMasterData.name, medleyReward.rewardValue, addTextData);
            }
            else if ((eRewardType)(ushort)medleyReward.rewardType == eRewardType.LiveData)
            {
                var liveMasterData = master.masterLiveData.dictionary[(int)medleyReward.rewardId];
                var musicMasterData = master.masterMusicData.dictionary[liveMasterData.musicDataId];
                var liveStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_LIVE);
                _iconText.text = string.Format(liveStr, musicMasterData.GetMusicName());
            }

            var imagePath = StageUtil.GetRewardIconTexturePath((ushort)medleyReward.rewardType, (int)medleyReward.rewardId);
            _icon.mainTexture = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(imagePath);

            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Party rewards can show a point other than needPoint. A positive point replaces it in the
        /// condition text, while the default -1, or 0, falls back to the record. For example, point
        /// 2500 with needPoint 1000 shows 2500, and point -1 shows 1000.
        /// </summary>
        public void SetData(MasterPartyPointReward.PartyPointReward partyReward, int point = -1)
        {
            var master = SingletonMonoBehaviour<MasterDataManager>.instance;

            var conditionStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_CONDITION);

            if (point > 0)
            {
                _conditionText.text = string.Format(conditionStr, point);
            }
            else
            {
                _conditionText.text = string.Format(conditionStr, partyReward.needPoint);
            }

            // Unlike the atapon and medley overloads, rewardType is compared against the enum cast
            // to int, with no narrowing to ushort.
            if (partyReward.rewardType == (int)GameDefine.eRewardType.Card)
            {
                var cardMasterData = master.masterCardData.dictionary[(int)partyReward.rewardId];
                _iconText.text = cardMasterData.GetNameWithTitleSeparate();
            }
            else if (partyReward.rewardType == (int)GameDefine.eRewardType.ChargeJewel || partyReward.rewardType == (int)GameDefine.eRewardType.FreeJewel)
            {
                var jewelStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_JEWEL);
                _iconText.text = string.Format(jewelStr, partyReward.rewardValue);
            }
            else if (partyReward.rewardType == (int)GameDefine.eRewardType.Money)
            {
                var moneyStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_MONEY);
                _iconText.text = string.Format(moneyStr, partyReward.rewardValue);
            }
            else if (partyReward.rewardType == (int)GameDefine.eRewardType.FriendPoint)
            {
                var friendPointStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_FRIEND_POINT);
                _iconText.text = string.Format(friendPointStr, partyReward.rewardValue);
            }
            else if (partyReward.rewardType == (int)GameDefine.eRewardType.RoomItem)
            {
                _iconText.text = master.masterRoomItemExtension.GetSubLiveItemName((int)partyReward.rewardId);
            }
            else if (partyReward.rewardType == (int)GameDefine.eRewardType.Item)
            {
                var itemMasterData = master.masterItemData.dictionary[(int)partyReward.rewardId];

                var itemStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_ITEM);
                var addTextData = master.masterItemData.GetAddTextData((int)itemMasterData.id);
                _iconText.text = string.Format(itemStr, itemMasterData.name, partyReward.rewardValue, addTextData);
            }
            else if (partyReward.rewardType == (int)GameDefine.eRewardType.LiveData)
            {
                var liveMasterData = master.masterLiveData.dictionary[(int)partyReward.rewardId];
                var musicMasterData = master.masterMusicData.dictionary[liveMasterData.musicDataId];
                var liveStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_LIVE);
                _iconText.text = string.Format(liveStr, musicMasterData.GetMusicName());
            }

            var imagePath = StageUtil.GetRewardIconTexturePath((int)partyReward.rewardType, (int)partyReward.rewardId);
            _icon.mainTexture = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(imagePath);

            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Builds the popup from loose values instead of a master record. type selects the label
        /// branch, and value is the count shown for jewel, money, friend point and item rewards. id
        /// keys the card, room item, item and live lookups as well as the icon, and needPoint fills
        /// the condition text.
        /// </summary>
        public void SetData(int type, int value, int id, int needPoint, eRewardPopupType popupType)
        {
            var master = SingletonMonoBehaviour<MasterDataManager>.instance;

            // popupType changes only the condition line. The label and icon steps below are the
            // same for both popup kinds.
            switch(popupType)
            {
                // TOURのスペシャル？
                case eRewardPopupType.TourAudiencePoint:
                    {
                        // The tour audience case reads its row from the EventTour category rather
                        // than EventAtapon, and still formats needPoint into it as argument 0.
                        var str = master.masterString.GetText(MasterString.eCategory.EventTour, LiveResultAtaponEventPopup.INDEX_STR_EXPLAIN_TOUR_SPECIAL);
                        _conditionText.text =string.Format(str, needPoint);
                    }
                    break;
                // TOURイベントポイント
                case eRewardPopupType.TourEventPoint:
                // ATAPON
                default:
                    {
                        // TourEventPoint and any value outside the enum both land here, using the
                        // same condition row as the record-based overloads.
                        var conditionStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_CONDITION);
                        _conditionText.text = string.Format(conditionStr, needPoint);
                    }
                    break;
            }

            // The switch has no default case, so a type outside these cases leaves _iconText
            // unchanged while the condition and icon are still updated.
            switch ((eRewardType)type)
            {
                case eRewardType.Card:
                    {
                        var cardMasterData = master.masterCardData.dictionary[id];
                        _iconText.text = cardMasterData.GetNameWithTitleSeparate();
                    }
                    break;
                // ChargeJewel falls through to FreeJewel, so both kinds use one string and show
                // value.
                case eRewardType.ChargeJewel:
                case eRewardType.FreeJewel:
                    {
                        var jewelStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_JEWEL);
                        _iconText.text = string.Format(jewelStr, value);
                    }
                    break;
                case eRewardType.Money:
                    {
                        var moneyStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_MONEY);
                        _iconText.text = string.Format(moneyStr, value);
                    }
                    break;
                case eRewardType.FriendPoint:
                    {
                        var friendPointStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_FRIEND_POINT);
                        _iconText.text = string.Format(friendPointStr, value);
                    }
                    break;
                case eRewardType.RoomItem:
                    {
                        _iconText.text = master.masterRoomItemExtension.GetSubLiveItemName(id);
                    }
                    break;
                case eRewardType.Item:
                    {
                        var itemMasterData = master.masterItemData.dictionary[id];

                        var itemStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_ITEM);
                        var addTextData = master.masterItemData.GetAddTextData((int)itemMasterData.id);
                        _iconText.text = string.Format(itemStr, itemMasterData.name, value, addTextData);
                    }
                    break;
                case eRewardType.LiveData:
                    {
                        var liveMasterData = master.masterLiveData.dictionary[id];
                        var musicMasterData = master.masterMusicData.dictionary[liveMasterData.musicDataId];
                        var liveStr = master.masterString.GetText(MasterString.eCategory.EventAtapon, LiveResultAtaponEventPopup.INDEX_STR_LIVE);
                        _iconText.text = string.Format(liveStr, musicMasterData.GetMusicName());
                    }
                    break;
            }

            var imagePath = StageUtil.GetRewardIconTexturePath(type, id);
            _icon.mainTexture = SingletonMonoBehaviour<LiveResultDownloadManager>.instance.GetTextureByName(imagePath);

            // Same disable/enable toggle as the other overloads, done last so it sees every field
            // already set.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Chooses which condition row the loose-value SetData uses. TourEventPoint is 0, so a
        /// default-initialized value takes the general condition path.
        /// </summary>
        public enum eRewardPopupType
        {
            TourEventPoint = 0, // TOURイベントポイント
            TourAudiencePoint, // TOUR（スペシャル？）
        }
    }
}
