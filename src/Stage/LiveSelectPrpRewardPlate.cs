/*
 * Displays one prp reward tier. SetItemTextureData sets one or two item icons. SetData writes a
 * label for each of the tier's two reward entries, places the second item right after the first,
 * shows the already-clear marker once the user's total prp reaches the tier's condition, and
 * prints the condition. GetTextData turns a reward type, id and amount into label text using
 * static text formats.
 */
namespace Stage
{
    public class LiveSelectPrpRewardPlate : UnityEngine.MonoBehaviour
    {
        public void Init()
        {
            this._index = 0;
            this.gameObject.transform.localScale = UnityEngine.Vector3.one;
            this._alreadyClearObject.SetActive(false);
            this._alreadyClearText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ALREADY_CLEAR_TEXT);
        }
        /// <summary>
        /// A null second texture hides the second icon. The object is then toggled off and on, so
        /// Unity calls OnDisable and OnEnable on its components again.
        /// </summary>
        public void SetItemTextureData(UnityEngine.Texture2D itemTexture1, UnityEngine.Texture2D itemTexture2 = null)
        {
            this._itemTextureList[0].mainTexture = itemTexture1;
            if(itemTexture2 != null)
            {
                this._itemTextureList[1].mainTexture = itemTexture2;
                this._itemTextureList[1].gameObject.SetActive(true);
            }
            else
            {
                this._itemTextureList[1].gameObject.SetActive(false);
            }
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
        }
        public void SetData(MasterPrpReward.PrpReward prpRewardData)
        {
            // Reads rewardData[0] and rewardData[1], so each tier needs at least two entries, and
            // the three serialized lists need at least two elements each.
            this._itemTextList[0].text = GetTextData((int)prpRewardData.rewardData[0].Type, prpRewardData.rewardData[0].Id, prpRewardData.rewardData[0].Value);
            this._itemTextList[1].text = GetTextData((int)prpRewardData.rewardData[1].Type, prpRewardData.rewardData[1].Id, prpRewardData.rewardData[1].Value);
            UnityEngine.Vector3 localPosition = this._itemObjectList[0].transform.localPosition;
            // The second item starts after the first icon and label plus SPACE_SIZE 24. With the
            // first item at x 0, an 80 px icon and a 100 px label, the second lands at 204.
            localPosition.x += (this._itemTextureList[0].width + this._itemTextList[0].width) + 24;
            this._itemObjectList[1].transform.localPosition = localPosition;
            // The tier counts as reached when its condition is at or below total prp: with a total
            // of 620, condition 500 shows the marker and condition 700 hides it.
            if(prpRewardData.condition <= SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.totalPrp)
            {
                this._alreadyClearObject.SetActive(true);
            }
            else
            {
                this._alreadyClearObject.SetActive(false);
            }
            this._prpText.text = prpRewardData.condition.ToString();
        }
        /// <summary>
        /// Types 1, 3, 4 and 5 put the amount into a static text pattern; type 1 uses the money
        /// text and the others use the item text. Types 8 and 10 look up a music name. Every other
        /// type, including 0, 2, 6 and 7, gives an empty string.
        /// </summary>
        private string GetTextData(int type, int id, int num)
        {
            if(type == 1)
            {
                return string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_MONEY_TEXT), num);
            }
            if(type == 2)
            {
                return string.Empty;
            }
            if((type == 3) || (type == 4))
            {
                return string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ITEM_TEXT), num);
            }
            if(type == 5)
            {
                return string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ITEM_TEXT), num);
            }
            if(type == 6)
            {
                return string.Empty;
            }
            if(type == 7)
            {
                return string.Empty;
            }
            if(type == 8)
            {
                // For type 8 the id is a live detail id, resolved through live data to the music
                // name; a missing id throws from the dictionary indexers.
                MasterLiveDetail.LiveDetail liveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[id];
                MasterLiveData.LiveData itemDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[liveDetail.liveDataId];
                MasterMusicData.MusicData data = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[itemDetail.musicDataId];
                return string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_MUSIC_TEXT), data.name);
            }
            if(type == 10)
            {
                // For type 10 the id is a live data id, so it needs one lookup fewer than type 8.
                MasterLiveData.LiveData itemDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[id];
                MasterMusicData.MusicData data = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[itemDetail.musicDataId];
                return string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_MUSIC_TEXT), data.name);
            }
            if(type == 0)
            {
                return string.Empty;
            }
            return string.Empty;
        }
        public int index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
            }
        }
        /// <summary>
        /// Position of this tier in the owner's reward list, set by LiveSelectPrpPopup before
        /// SetData.
        /// </summary>
        private int _index;
        private const int SPACE_SIZE = 24;
        private const StaticText.TextId STATIC_TEXT_ALREADY_CLEAR_TEXT = StaticText.TextId.LiveSelect0036;
        private const StaticText.TextId STATIC_TEXT_ITEM_TEXT = StaticText.TextId.LiveSelect0037;
        private const StaticText.TextId STATIC_TEXT_MONEY_TEXT = StaticText.TextId.LiveSelect0038;
        private const StaticText.TextId STATIC_TEXT_TICKET_TEXT = StaticText.TextId.LiveSelect0039;
        private const StaticText.TextId STATIC_TEXT_MUSIC_TEXT = StaticText.TextId.LiveSelect0040;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _alreadyClearObject;
        [UnityEngine.SerializeField]
        private UILabel _alreadyClearText;
        [UnityEngine.SerializeField]
        private UILabel _prpText;
        [UnityEngine.SerializeField]
        private System.Collections.Generic.List<UnityEngine.GameObject> _itemObjectList;
        [UnityEngine.SerializeField]
        private System.Collections.Generic.List<UITexture> _itemTextureList;
        [UnityEngine.SerializeField]
        private System.Collections.Generic.List<UILabel> _itemTextList;
    }
}
