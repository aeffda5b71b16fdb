/*
 * Fills one reward row of the mission reward popup from a reward type, id, display name, count and
 * icon texture. On its first call SetRewardData instantiates a card icon under the icon texture's
 * object, and later calls reuse it, so one row can show different rewards over time. For each
 * reward type it switches five display parts on or off: the card icon, the card info, the music
 * info, the generic name label and the story info. It then fills texts from static text formats,
 * or from master and work data looked up by reward id.
 */
namespace Stage
{
    public class MissionGetRewardContent : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        UILabel _labelRewardName = null;
        [UnityEngine.SerializeField]
        UITexture _textureIcon = null;

        [UnityEngine.SerializeField]
        UnityEngine.GameObject _prefCardIcon = null;

        [UnityEngine.SerializeField]
        UnityEngine.GameObject _objCardInfo = null;
        [UnityEngine.SerializeField]
        UISprite _typeIcon = null;
        [UnityEngine.SerializeField]
        UISprite _rarityIcon = null;
        [UnityEngine.SerializeField]
        UILabel _labelCardName = null;

        [UnityEngine.SerializeField]
        UnityEngine.GameObject _objMusicInfo = null;
        [UnityEngine.SerializeField]
        UISprite _musicTypeIcon = null;
        [UnityEngine.SerializeField]
        UILabel _labelMusicName = null;

        [UnityEngine.SerializeField]
        UnityEngine.GameObject _objStoryInfo = null;
        [UnityEngine.SerializeField]
        UILabel _labelStoryName = null;

        /// <summary>
        /// Created on the first SetRewardData call and kept afterwards; null means the card icon
        /// has not been instantiated yet.
        /// </summary>
        UnityEngine.GameObject _objCardIcon = null;
        CardIcon _cardIcon = null;

        
        /// <summary>
        /// Calling this again on the same row reuses the card icon and rewrites the visible fields.
        /// That is why almost every branch sets each part's active state and clears the icon
        /// texture itself, instead of relying on what the previous call left.
        /// </summary>
        public void SetRewardData(UnityEngine.Texture2D texture, GameDefine.eRewardType rewardType, int rewardId, string rewardName, int rewardNum)
        {
            if (_objCardIcon == null)
            {
                _objCardIcon = this.CreatePrefab(_prefCardIcon, _textureIcon.gameObject);
                _cardIcon = _objCardIcon.GetComponent<CardIcon>();
                // The new icon starts with all its parts hidden; only the texture set below is
                // shown on it.
                _cardIcon.SetActiveAll(false);
                _cardIcon.SetCardFrame(1);//和カードのフレームをセット
            }
            else
            {
                // On later calls the existing instance is kept and only its component is fetched
                // again.
                _cardIcon = _objCardIcon.GetComponent<CardIcon>();
            }

            // The texture goes onto the card icon for every reward type, including types whose
            // branch hides the card icon.
            _cardIcon.SetTexture(texture);

            switch (rewardType)
            {
                case GameDefine.eRewardType.Money:
                    _cardIcon.gameObject.SetActive(true);
                    _objCardInfo.SetActive(false);
                    _objMusicInfo.SetActive(false);
                    _labelRewardName.gameObject.SetActive(true);
                    _objStoryInfo.SetActive(false);
                    // Money and FriendPoint share the Mission0025 format, with the count as
                    // argument 0 and the name as argument 1.
                    _labelRewardName.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0025),
                                                                                                rewardNum, rewardName);
                    // Clears any texture that an earlier LiveData reward put directly on the icon
                    // texture, since only that branch assigns one.
                    _textureIcon.mainTexture = null;
                    break;
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
                    _cardIcon.gameObject.SetActive(true);
                    _objCardInfo.SetActive(false);
                    _objMusicInfo.SetActive(false);
                    _labelRewardName.gameObject.SetActive(true);
                    _objStoryInfo.SetActive(false);
                    // Jewel formats take only the count, so the name passed in is not shown.
                    _labelRewardName.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0032),
                                                                                                rewardNum);
                    _textureIcon.mainTexture = null;
                    break;
                case GameDefine.eRewardType.FriendPoint:
                    _cardIcon.gameObject.SetActive(true);
                    _objCardInfo.SetActive(false);
                    _objMusicInfo.SetActive(false);
                    _labelRewardName.gameObject.SetActive(true);
                    _objStoryInfo.SetActive(false);
                    _labelRewardName.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0025),
                                                                                            rewardNum, rewardName);
                    _textureIcon.mainTexture = null;
                    break;
                case GameDefine.eRewardType.Item:
                    _cardIcon.gameObject.SetActive(true);
                    _objCardInfo.SetActive(false);
                    _objMusicInfo.SetActive(false);
                    _labelRewardName.gameObject.SetActive(true);
                    _objStoryInfo.SetActive(false);
                    MasterItemData masterItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
                    // The item record is read by reward id only to get its id for the extra text
                    // lookup. The Mission0024 arguments are name, count and extra text, in that
                    // order.
                    MasterItemData.ItemData itemData = masterItemData.dictionary[rewardId];
                    string addText = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData((int)itemData.id);
                    _labelRewardName.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Mission0024),
                                                                                                  rewardName, rewardNum, addText);
                    _textureIcon.mainTexture = null;
                    break;
                case GameDefine.eRewardType.Card:
                    _cardIcon.gameObject.SetActive(true);
                    _objMusicInfo.SetActive(false);
                    _objCardInfo.SetActive(true);
                    // The generic name label is hidden for cards. The card name appears in the
                    // card info part instead, next to the attribute and rarity sprites.
                    _labelRewardName.gameObject.SetActive(false);
                    _objStoryInfo.SetActive(false);
                    MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData(rewardId);
                    _labelRewardName.text = cardData.name;
                    _labelCardName.text = cardData.name;
                    // Sprite names use two-digit padding: attribute 3 gives "icon_type_03", and
                    // rarity 12 gives "icon_rarity_12".
                    _typeIcon.spriteName = string.Format("icon_type_{0:D2}", cardData.attribute);
                    _rarityIcon.spriteName = string.Format("icon_rarity_{0:D2}", cardData.rarity);
                    _textureIcon.mainTexture = null;
                    break;
                case GameDefine.eRewardType.RoomItem:
                    _cardIcon.gameObject.SetActive(true);
                    _objCardInfo.SetActive(false);
                    _objMusicInfo.SetActive(false);
                    _labelRewardName.gameObject.SetActive(true);
                    _objStoryInfo.SetActive(false);
                    _labelRewardName.text = rewardName;
                    _textureIcon.mainTexture = null;
                    break;
                case GameDefine.eRewardType.LiveData:
                    // Music rewards hide the card icon and show the texture directly on the icon
                    // texture instead.
                    _cardIcon.gameObject.SetActive(false);
                    _objCardInfo.SetActive(false);
                    _objMusicInfo.SetActive(true);
                    _labelRewardName.gameObject.SetActive(false);
                    _objStoryInfo.SetActive(false);
                    MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[rewardId];
                    // The sprite name is built the same way as the card attribute icon, from the
                    // live data's type; type 2 gives "icon_type_02".
                    NGUISurpport.ChangeSprite(_musicTypeIcon, string.Format("icon_type_{0:D2}", liveData.type), true);
                    _labelMusicName.text = rewardName;
                    _textureIcon.mainTexture = texture;
                    break;
                case GameDefine.eRewardType.Community:
                    _cardIcon.gameObject.SetActive(true);
                    _objCardInfo.SetActive(false);
                    _objMusicInfo.SetActive(false);
                    _labelRewardName.gameObject.SetActive(false);
                    _objStoryInfo.SetActive(true);
                    // Story rewards are read from the work data rather than master data, keyed by
                    // reward id. The label joins the subtitle and the title with the particle
                    // shown.
                    WorkStoryData.StoryDetailData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[rewardId];
                    _labelStoryName.text = string.Format("{0}の{1}", workStoryData.data.subTitle, workStoryData.data.title);
                    _textureIcon.mainTexture = null;
                    break;
                case GameDefine.eRewardType.Emblem:
                    _cardIcon.gameObject.SetActive(true);
                    _objCardInfo.SetActive(false);
                    _objMusicInfo.SetActive(false);
                    _labelRewardName.gameObject.SetActive(true);
                    _objStoryInfo.SetActive(false);
                    MasterEmblem masterEmblem = SingletonMonoBehaviour<MasterDataManager>.instance.masterEmblem;
                    MasterEmblem.Emblem emblem = masterEmblem.Get(rewardId);
                    // When the emblem id has no entry, a fixed fallback id is looked up instead,
                    // so a name can still be shown.
                    if (emblem == null)
                    {
                        //報酬エンブレムがない場合アイドルに
                        rewardId = 1000001;
                        emblem = masterEmblem.Get(rewardId);
                    }
                    _labelRewardName.text = emblem.name;
                    _textureIcon.mainTexture = null;
                    break;
                default:
                    // Unknown types get placeholder text, but every part, including that label, is
                    // hidden, so the row shows nothing. The icon texture is left as it was.
                    _labelRewardName.text = "設定されていない報酬名です";
                    _cardIcon.gameObject.SetActive(false);
                    _objCardInfo.SetActive(false);
                    _objMusicInfo.SetActive(false);
                    _labelRewardName.gameObject.SetActive(false);
                    _objStoryInfo.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// SetParent keeps the world transform by default, so scale and local x/y are reset
        /// afterwards. This places the instance at the given offset and at unit scale inside the
        /// parent; local z is kept.
        /// </summary>
        UnityEngine.GameObject CreatePrefab(UnityEngine.GameObject prefab, UnityEngine.GameObject parent, float posX = 0, float posY = 0)
        {
            UnityEngine.GameObject obj = UnityEngine.GameObject.Instantiate(prefab);
            obj.transform.SetParent(parent.transform);
            obj.SetActive(true);
            obj.transform.localScale = UnityEngine.Vector3.one;

            UnityEngine.Vector3 pos = obj.transform.localPosition;
            pos.x = posX;
            pos.y = posY;
            obj.transform.localPosition = pos;

            return obj;
        }
    }
}
