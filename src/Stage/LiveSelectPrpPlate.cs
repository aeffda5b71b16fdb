/*
 * Renders one row of a ranked prp list. SetData finds the entry's live detail in work data, or in
 * master data when work data lacks it, and decides whether the row can be tapped. It then fills
 * the difficulty ribbon, the music type icon, the name, the level, the prp value and the rank. The
 * owner must assign playableData and index before calling SetData, because playability is looked
 * up in that list and the rank label is built from index. A tap on an enabled row invokes the
 * delegate added through SetCallBackFunc.
 */
namespace Stage
{
    public class LiveSelectPrpPlate : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Resets the position to zero, loads the attention label from static text and restores
        /// unit scale.
        /// </summary>
        public void Init()
        {
            this._index = 0;
            this._attentionText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_ATTENTION);
            this.gameObject.transform.localScale = UnityEngine.Vector3.one;
        }
        public void SetCallBackFunc(EventDelegate callBackDelegate)
        {
            this._mainPlate.onClick.Add(callBackDelegate);
        }
        public void SetJacketData(UnityEngine.Texture2D texture)
        {
            this._jacketTexture.mainTexture = texture;
        }
        public void SetData(WorkUserData.UserData.PrpData prpData)
        {
            int liveDataId;
            liveDataId = 0;
            int musicLevel;
            musicLevel = 0;
            int difficultyType;
            difficultyType = 0;
            bool play;
            play = false;
            // Live details missing from work data fall back to master data and leave play false,
            // so such rows are always drawn as not playable.
            if(!SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary.ContainsKey(prpData.liveDetailId))
            {
                MasterLiveDetail.LiveDetail item;
                item = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[prpData.liveDetailId];
                liveDataId = item.liveDataId;
                difficultyType = item.difficultyType;
                // The level is the sum of the three parts, for example vocal 10 + visual 12 +
                // dance 8 = 30.
                musicLevel = item.levelVocal + item.levelVisual + item.levelDance;
            }
            else
            {
                var workItem = SingletonMonoBehaviour<WorkDataManager>.instance.liveDetailData.dicitionary[prpData.liveDetailId];
                liveDataId = workItem.GetLiveDataId();
                musicLevel = workItem.GetMusicLevel();
                difficultyType = workItem.GetDifficultyType();
                // Only the Unlocked and Cleared statuses count as playable; any other status
                // leaves the row disabled.
                if(workItem.status == LiveDefine.eLiveDetailStatus.Unlocked || workItem.status == LiveDefine.eLiveDetailStatus.Cleared)
                {
                    play = true;
                }
            }
            // These lookups use dictionary indexers, so a live data or music id missing from
            // master data throws KeyNotFoundException.
            var itemDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[liveDataId];
            MasterMusicData.MusicData musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[itemDetail.musicDataId];
            bool livePlayable = false;
            // Scans for the entry whose id equals the live data id and stops at the first match;
            // with no match the row stays not playable. _playableData must be assigned first,
            // because reading Count on a null list throws.
            for(int i = 0;i < this._playableData.Count;++i)
            {
                if(this._playableData[i].GetId() == itemDetail.id)
                {
                    // Difficulty type 5 needs MasterPlusOnly or All; every other difficulty needs
                    // NoPlus or All.
                    if(difficultyType == 5)
                    {
                        if((this._playableData[i].playableStatus == LiveDefine.eLivePlayableStatus.MasterPlusOnly) || (this._playableData[i].playableStatus == LiveDefine.eLivePlayableStatus.All))
                        {
                            livePlayable = true;
                        }
                    }
                    else
                    {
                        if((this._playableData[i].playableStatus == LiveDefine.eLivePlayableStatus.NoPlus) || (this._playableData[i].playableStatus == LiveDefine.eLivePlayableStatus.All))
                        {
                            livePlayable = true;
                        }
                    }
                    break;
                }
            }
            // Both checks must pass. Otherwise the not-playable overlay shows, and the button and
            // its collider are both disabled so the row ignores taps.
            if((livePlayable == true) && (play == true))
            {
                this._notPlayableObject.SetActive(false);
                this._mainPlate.normalSprite = "frame_part_04";
                this._mainPlate.enabled = true;
                this._mainPlateCollider.enabled = true;
            }
            else
            {
                this._notPlayableObject.SetActive(true);
                this._mainPlate.normalSprite = "frame_part_03";
                this._mainPlate.enabled = false;
                this._mainPlateCollider.enabled = false;
            }
            // Difficulty type 5 has its own ribbon sprite. Others are formatted with two digits,
            // so type 3 gives icon_live_difficulty_03.
            if(difficultyType == 5)
            {
                NGUISurpport.ChangeSprite(this._difficultyRibbon, "icon_live_difficulty_06", true);
            }
            else
            {
                NGUISurpport.ChangeSprite(this._difficultyRibbon, string.Format("icon_live_difficulty_{0:00}", difficultyType), true);
            }
            NGUISurpport.ChangeSprite(this._musicTypeIcon, string.Format("icon_type_{0:00}", itemDetail.type), true);
            this._musicNameText.text = musicData.GetMusicName();
            this._musicLevelText.text = musicLevel.ToString();
            this._prpText.text = prpData.prp.ToString();
            // The rank is the zero-based index plus one, so index 0 shows 1; index must be set
            // before this call.
            this._rankingText.text = (this._index + 1).ToString();
            // Deactivating and then reactivating the object makes Unity call OnDisable and
            // OnEnable on its components again after the new values are in place.
            this.gameObject.SetActive(false);
            this.gameObject.SetActive(true);
            return;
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
        public System.Collections.Generic.List<WorkLiveData.LiveData> playableData
        {
            set
            {
                this._playableData = value;
            }
        }
        /// <summary>
        /// Zero-based position of the shown entry in the owner's data list; the popup reads it back
        /// to find which entry a tapped row belongs to.
        /// </summary>
        private int _index;
        [UnityEngine.SerializeField]
        private UnityEngine.BoxCollider _mainPlateCollider;
        [UnityEngine.SerializeField]
        private UITexture _jacketTexture;
        [UnityEngine.SerializeField]
        private UISprite _difficultyRibbon;
        [UnityEngine.SerializeField]
        private UISprite _musicTypeIcon;
        [UnityEngine.SerializeField]
        private UILabel _musicNameText;
        [UnityEngine.SerializeField]
        private UILabel _musicLevelText;
        [UnityEngine.SerializeField]
        private UILabel _prpText;
        [UnityEngine.SerializeField]
        private UILabel _rankingText;
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject _notPlayableObject;
        [UnityEngine.SerializeField]
        private UILabel _attentionText;
        [UnityEngine.SerializeField]
        private StageButton2D _mainPlate;
        /// <summary>
        /// List of playable lives shared by the owner; SetData matches each row's live data id
        /// against it.
        /// </summary>
        private System.Collections.Generic.List<WorkLiveData.LiveData> _playableData;
        private const string PLAYABLE_FRAME_SPRITE = "frame_part_04";
        private const string NOT_PLAYABLE_FRAME_SPRITE = "frame_part_03";
        private const string MUSIC_ICON_PATH = "icon_type_{0:00}";
        private const string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
        private const string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";
        private const StaticText.TextId STATIC_TEXT_ATTENTION = StaticText.TextId.LiveSelect0007;
    }
}
