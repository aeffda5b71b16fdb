/*
 * Builds, for one character, four lists of gallery animation entries (evolution, dearness, event
 * and gasha) from master card data and the player's album, and shows one list at a time in a
 * recycling scroll view driven by tab buttons. InitVoiceList must run first to store the character
 * and create the plate dictionary; SetAnimeList then fills the lists, lays out the tabs and
 * creates or resizes the scroll list. Tab clicks go through OnClickTypeButton to SetSwitchButton,
 * which points _nowDataList at another list and rebuilds the view, while the scroll manager calls
 * InitPlate and PlateSetData to bind plates to entries. Plate taps are forwarded through
 * CallbackAnimeData, and SetAnimeStart, SetEventAnimeStart and SetAnimeFinish hide and restore the
 * list around a playing animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using static Stage.TextDefine;

namespace Stage
{
	public class GalleryAnimeListPopup : MonoBehaviour
	{
        /// <summary>
        /// Receives the entry of whichever plate was tapped, passed on by CallbackPlateAnimeData;
        /// while no handler is set, taps are dropped.
        /// </summary>
        public delegate void CallbackAnimeDataFunc(GalleryManager.GalleryAnimeData animeData);
        public CallbackAnimeDataFunc CallbackAnimeData;

        /// <summary>
        /// Recycling scroll view that calls InitPlate once per plate clone and PlateSetData
        /// whenever a plate is bound to an index of _nowDataList.
        /// </summary>
        [SerializeField] private WrapScrollManager _scrollManager;

        /// <summary>
        /// Tab buttons, indexed by the integer value of eAnimeState in SetSwitchTypeImageOn and
        /// SetSwitchTypeImageOff; index 2 is the event tab. SetButtonPosition reads position lists
        /// of four entries, so this array can hold at most four buttons.
        /// </summary>
        [SerializeField] private GameObject[] _switchButtons;
        private const string TAB_LEFT_ON = "tab_02_01_on";
        private const string TAB_CENTER_ON = "tab_02_02_on";
        private const string TAB_RIGHT_ON = "tab_02_03_on";
        private const string TAB_LEFT_OFF = "tab_02_01_off";
        private const string TAB_CENTER_OFF = "tab_02_02_off";
        private const string TAB_RIGHT_OFF = "tab_02_03_off";
        /// <summary>
        /// Local position given to any tab label whose text has six or more characters, in both the
        /// selected and unselected styles.
        /// </summary>
        private const float MODIFIED_POSITION_X = -2.0f;
        private const float MODIFIED_POSITION_Y = 0.0f;

        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private UILabel _evolutionLabel;
        [SerializeField] private UILabel _dearnessLabel;
        [SerializeField] private UILabel _eventLabel;
        [SerializeField] private UILabel _gashaLabel;
        private const StaticText.TextId TITLE = StaticText.TextId.Gallery0005; //アニメ一覧
        private const StaticText.TextId EVOLUTION = StaticText.TextId.Gallery0016; //進化
        private const StaticText.TextId DEARNESS = StaticText.TextId.Gallery0017; //絆
        private const StaticText.TextId EVENT = StaticText.TextId.LiveSelect0082; //イベント
        private const StaticText.TextId GASHA = StaticText.TextId.Gallery0018;//ガシャ

        //切り替えボタンの設置位置
        private readonly List<Vector3> _switchButton3Pos = new List<Vector3>()
        {
            new Vector3(-68.4f, 0.0f, 0.0f),
            new Vector3( 16.7f, 0.0f, 0.0f),
            new Vector3( 16.7f, 0.0f, 0.0f), //イベント有無
            new Vector3(100.1f, 0.0f, 0.0f),
        };

        /// <summary>
        /// Positions used when the event tab is shown; the three-tab list above also keeps four
        /// entries so its indices line up with _switchButtons, with index 2 belonging to the hidden
        /// event tab.
        /// </summary>
        private readonly List<Vector3> _switchButton4Pos = new List<Vector3>()
        {
            new Vector3(-153.3f, 0.0f, 0.0f),
            new Vector3( -68.4f, 0.0f, 0.0f),
            new Vector3(  16.7f, 0.0f, 0.0f),
            new Vector3( 100.1f, 0.0f, 0.0f),
        };
        /// <summary>
        /// Lowest rarity value at which a base card also gets an event entry.
        /// </summary>
        private const int SRRAIRITY = 5;

        [SerializeField] private LiveResultHeartMaxAnime _heartMaxAnime;
        [SerializeField] private GameObject _animeMaskObject; //アニメスキップ用maskObject
        [SerializeField] private GameObject _scrollViewList;

        /// <summary>
        /// Cleared and refilled on every SetAnimeList call; _nowDataList points at one of these
        /// lists itself, so the scroll view reads whatever the list holds at that moment.
        /// </summary>
        private List<GalleryManager.GalleryAnimeData> _evolutionDataList = new List<GalleryManager.GalleryAnimeData>();
        private List<GalleryManager.GalleryAnimeData> _dearnessDataList = new List<GalleryManager.GalleryAnimeData>();
        private List<GalleryManager.GalleryAnimeData> _eventDataList = new List<GalleryManager.GalleryAnimeData>();
        private List<GalleryManager.GalleryAnimeData> _gashaDataList = new List<GalleryManager.GalleryAnimeData>();
        /// <summary>
        /// False until the first SetAnimeList creates the scroll list; later calls only recreate
        /// the view with the new count.
        /// </summary>
        private bool _initFlag;
        private int _charaId;
        /// <summary>
        /// Maps each plate clone to its GalleryAnimePlate, filled by InitPlate; InitVoiceList
        /// replaces it with an empty dictionary.
        /// </summary>
        private Dictionary<GameObject, GalleryAnimePlate> _plate;
        private GalleryManager.eAnimeState _animeState;
        /// <summary>
        /// Index of the tab currently drawn as selected; it starts at 0, and SetSwitchButton turns
        /// this tab off before storing the new one.
        /// </summary>
        private int _switchNum;
        /// <summary>
        /// Null until SetAnimeList runs, so SetSwitchButton, PlateSetData and
        /// CallbackAfterOpeningPopup need that call first.
        /// </summary>
        private List<GalleryManager.GalleryAnimeData> _nowDataList;

        /// <summary>
        /// Shows or hides the event tab and moves every tab to the matching layout; without the
        /// event tab, tabs 0, 1 and 3 sit at x = -68.4, 16.7 and 100.1.
        /// </summary>
        private void SetButtonPosition(bool existEventTab)
        {
            if(existEventTab)
            {
                _switchButtons[2].gameObject.SetActive(true);
                for (int i = 0; i < _switchButtons.Length; ++i)
                {
                    _switchButtons[i].gameObject.transform.localPosition = _switchButton4Pos[i];
                }
            }
            else
            {
                _switchButtons[2].gameObject.SetActive(false);
                for (int i = 0; i < _switchButtons.Length; ++i)
                {
                    _switchButtons[i].gameObject.transform.localPosition = _switchButton3Pos[i];
                }
            }
        }

		/// <summary>
		/// Resets the popup for a new character: selects the evolution state, clears _initFlag so
		/// the next SetAnimeList creates the scroll list again, and fills the title and tab labels
		/// from static text. The data lists stay as they are until SetAnimeList.
		/// </summary>
		public void InitVoiceList( int charaId )
		{
            _animeState = GalleryManager.eAnimeState.Evolution;
            _charaId = charaId;
            _initFlag = false;
            _plate = new Dictionary<GameObject, GalleryAnimePlate>();
            MasterDataManager masterData = MasterDataManager.instance;
            _titleLabel.text = masterData.GetStaticText(TITLE);
            _evolutionLabel.text = masterData.GetStaticText(EVOLUTION);
            _dearnessLabel.text = masterData.GetStaticText(DEARNESS);
            _eventLabel.text = masterData.GetStaticText(EVENT);
            _gashaLabel.text = masterData.GetStaticText(GASHA);
		}

        /// <summary>
        /// Matches the clicked object to a tab by GameObject name, then maps that name to a state;
        /// a name none of the four cases covers does nothing.
        /// </summary>
        public void OnClickTypeButton(GameObject button)
        {
            if(_switchButtons.Length == 0)
            {
                return;
            }

            for (int i = 0; i < _switchButtons.Length; ++i)
            {
                if (button.name == _switchButtons[i].name)
                {
                    switch (_switchButtons[i].name)
                    {
                        case "EvolutionButton":
                            SetSwitchButton(GalleryManager.eAnimeState.Evolution);
                            break;
                        case "DearnessButton":
                            SetSwitchButton(GalleryManager.eAnimeState.Dearness);
                            break;
                        case "EventButton":
                            SetSwitchButton(GalleryManager.eAnimeState.Event);
                            break;
                        case "GashaButton":
                            SetSwitchButton(GalleryManager.eAnimeState.Gasha);
                            break;
                    }
                }
            }
        }
        
        public void SetSwitchButton(GalleryManager.eAnimeState animeState)
        {
            // Clicking the tab that is already selected changes nothing and does not rebuild the
            // view.
            if (_animeState != animeState)
            {
                _animeState = animeState;
                switch (animeState)
                {
                    case GalleryManager.eAnimeState.Evolution:
                        _nowDataList = _evolutionDataList;
                        break;
                    case GalleryManager.eAnimeState.Dearness:
                        _nowDataList = _dearnessDataList;
                        break;
                    case GalleryManager.eAnimeState.Event:
                        _nowDataList = _eventDataList;
                        break;
                    case GalleryManager.eAnimeState.Gasha:
                        _nowDataList = _gashaDataList;
                        break;
                }
                // The new tab is drawn on before the previous one, read from _switchNum, is drawn
                // off; _switchNum is updated only afterwards, so this order must hold.
                SetSwitchTypeImageOn((int)animeState);
                SetSwitchTypeImageOff(_switchNum);

                _switchNum = (int)animeState;
                // The view is rebuilt with the count of the newly chosen list, and plates then
                // read it through PlateSetData.
                int listCount = _nowDataList.Count;
                _scrollManager.RecreateScrollView(listCount, true);
            }
        }
        
        /// <summary>
        /// Draws tab switchNum as selected: left sprite for 0, center sprite for 1 and 2, right
        /// sprite for 3, with white text in the pink tab style; indices outside 0 to 3 are ignored.
        /// </summary>
        private void SetSwitchTypeImageOn(int switchNum)
        {
            if (switchNum >= 0 && switchNum <= 3)
            {
                var frame = _switchButtons[switchNum].GetComponent<StageButton2D>();
                if (switchNum == 0)
                {
                    frame.normalSprite = TAB_LEFT_ON;
                }
                else if (switchNum == 1)
                {
                    frame.normalSprite = TAB_CENTER_ON;
                }
                else if (switchNum == 2)
                {
                    frame.normalSprite = TAB_CENTER_ON;
                }
                else
                {
                    frame.normalSprite = TAB_RIGHT_ON;
                }
                UILabel[] labels = frame.GetComponentsInChildren<UILabel>(true);
                int cnt = labels.Length;
                for (int i = 0; i < cnt; ++i)
                {
                    NGUISurpport.SetTextFormat(labels[i], eFontSize.Size_18, eFontColor.White, eTextType.Pink_Tab);
                    // Labels of six or more characters are moved to (-2, 0) with scale reset to
                    // one; shorter labels keep their position and scale.
                    if (labels[i].text.Length >= 6)
                    {
                        Vector3 pos = labels[i].transform.localPosition;
                        pos.x = MODIFIED_POSITION_X;
                        pos.y = MODIFIED_POSITION_Y;
                        labels[i].transform.localPosition = pos;
                        labels[i].transform.localScale = Vector3.one;
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as SetSwitchTypeImageOn with the off sprites and black text in the white tab
        /// style, so the two must change together.
        /// </summary>
        private void SetSwitchTypeImageOff(int switchNum)
        {
            if (switchNum >= 0 && switchNum <= 3)
            {
                var frame = _switchButtons[switchNum].GetComponent<StageButton2D>();
                if (switchNum == 0)
                {
                    frame.normalSprite = TAB_LEFT_OFF;
                }
                else if (switchNum == 1)
                {
                    frame.normalSprite = TAB_CENTER_OFF;
                }
                else if (switchNum == 2)
                {
                    frame.normalSprite = TAB_CENTER_OFF;
                }
                else
                {
                    frame.normalSprite = TAB_RIGHT_OFF;
                }
                UILabel[] labels = frame.GetComponentsInChildren<UILabel>(true);
                int cnt = labels.Length;
                for (int i = 0; i < cnt; ++i)
                {
                    NGUISurpport.SetTextFormat(labels[i], eFontSize.Size_18, eFontColor.Black, eTextType.White_Tab);
                    if (labels[i].text.Length >= 6)
                    {
                        Vector3 pos = labels[i].transform.localPosition;
                        pos.x = MODIFIED_POSITION_X;
                        pos.y = MODIFIED_POSITION_Y;
                        labels[i].transform.localPosition = pos;
                        labels[i].transform.localScale = Vector3.one;
                    }
                }
            }
        }

		/// <summary>
		/// Walks the character's cards in ascending id order and rebuilds all four lists, then lays
		/// out the tabs and creates or resizes the scroll list showing the evolution list.
		/// </summary>
		public void SetAnimeList()
		{
            List<MasterCardData.CardData> cardDatas = MasterDataManager.instance.masterCardData.GetListWithCharaIdOrderByIdAsc(_charaId);
            WorkAlbumData albumData = WorkDataManager.instance.albumData;
            WorkAlbumData.AlbumData album;
            GalleryManager.GalleryAnimeData animeData;
            int dearnessCount = 1;
            bool isEvolution = false;
            _evolutionDataList.Clear();
            _dearnessDataList.Clear();
            _eventDataList.Clear();
            _gashaDataList.Clear();
		    for(int i=0; i < cardDatas.Count; i++)
            {
                album = null;
                isEvolution = false;
                // Cards missing from the player's album add no entry at all, so every entry built
                // below has album set.
                if(albumData.dictionary.ContainsKey((int)cardDatas[i].id))
                {
                    album = albumData.dictionary[(int)cardDatas[i].id];
                }
                else
                {
                    continue;
                }
                    
                int rarity = (int)cardDatas[i].rarity;
                int needLove =0;
                // Base card, whose id equals its seriesId: its evolution entry counts as watched
                // when the card named by evolutionId is also in the album.
                if ((int)cardDatas[i].id == (int)cardDatas[i].seriesId) //進化シーン(衣装の場合は追加しない)
                {
                    animeData = new GalleryManager.GalleryAnimeData();
                    animeData.cardId = (int)cardDatas[i].id;
                    animeData.cardName = (string)cardDatas[i].name;
                    animeData.animeState = GalleryManager.eAnimeState.Evolution;
                    animeData.dearnessType = GalleryManager.eDearnessType.None;
                    animeData.needLove = 0;
                    if(albumData.dictionary.ContainsKey((int)cardDatas[i].evolutionId))
                    {
                        animeData.watchFlag = true;
                    }
                    else
                    {
                        animeData.watchFlag = false;
                    }
                    if (album != null)
                    {
                        animeData.albumFlag = true;
                    }
                    else
                    {
                        animeData.albumFlag = false;
                    }
                    _evolutionDataList.Add(animeData);
                }
                else
                {
                    // A card whose id differs from seriesId gets no evolution entry, and its first
                    // dearness threshold uses two thirds of max love instead of half.
                    isEvolution = true;
                }
                //絆1
                animeData = new GalleryManager.GalleryAnimeData();
                animeData.cardId = (int)cardDatas[i].id;
                animeData.cardName = (string)cardDatas[i].name;
                // Each album card yields two dearness entries: Half at the threshold from
                // GetNeedLove and Max at full max love, each watched once album.love reaches its
                // threshold.
                needLove = GetNeedLove(GalleryManager.eDearnessType.Half, rarity, isEvolution);
                animeData.needLove = needLove;
                animeData.watchFlag = false;
                if (album != null)
                {
                    animeData.albumFlag = true;
                    if (album.love >= needLove)
                    {
                        animeData.watchFlag = true;
                    }
                }
                else
                {
                    animeData.albumFlag = false;
                }
                animeData.animeState = GalleryManager.eAnimeState.Dearness;
                animeData.dearnessType = GalleryManager.eDearnessType.Half;
                _dearnessDataList.Add(animeData);
                dearnessCount++;
                //絆2
                animeData = new GalleryManager.GalleryAnimeData();
                animeData.cardId = (int)cardDatas[i].id;
                animeData.cardName = (string)cardDatas[i].name;
                needLove = GetNeedLove(GalleryManager.eDearnessType.Max, rarity);
                animeData.needLove = needLove;
                animeData.watchFlag = false;
                if (album != null)
                {
                    animeData.albumFlag = true;
                    if (album.love >= needLove)
                    {
                        animeData.watchFlag = true;
                    }
                }
                else
                {
                    animeData.albumFlag = false;
                }
                animeData.animeState = GalleryManager.eAnimeState.Dearness;
                animeData.dearnessType = GalleryManager.eDearnessType.Max;
                _dearnessDataList.Add(animeData);
                dearnessCount++;
                // Event entries are created already marked as watched and in the album, with
                // needLove left at its default.
                if((int)cardDatas[i].id == (int)cardDatas[i].seriesId && rarity >= SRRAIRITY) //イベントシーン (衣装の場合は追加しない) SR以上
                {
                    animeData = new GalleryManager.GalleryAnimeData();
                    animeData.cardId = (int)cardDatas[i].id;
                    animeData.cardName = (string)cardDatas[i].name;
                    animeData.animeState = GalleryManager.eAnimeState.Event;
                    animeData.dearnessType = GalleryManager.eDearnessType.None;
                    animeData.watchFlag = true;
                    animeData.albumFlag = true;
                    _eventDataList.Add(animeData);
                }
                // Every base card in the album also gets a gasha entry, marked watched and in the
                // album.
                if((int)cardDatas[i].id == (int)cardDatas[i].seriesId) //ガシャ (衣装の場合は追加しない)
                {
                    animeData = new GalleryManager.GalleryAnimeData();
                    animeData.cardId = (int)cardDatas[i].id;
                    animeData.cardName = (string)cardDatas[i].name;
                    animeData.animeState = GalleryManager.eAnimeState.Gasha;
                    animeData.dearnessType = GalleryManager.eDearnessType.None;
                    animeData.needLove = 0;
                    if (album != null)
                    {
                        animeData.watchFlag = true;
                        animeData.albumFlag = true;
                    }
                    else
                    {
                        animeData.watchFlag = false;
                        animeData.albumFlag = false;
                    }
                    _gashaDataList.Add(animeData);
                }
            }

            // The event tab appears only when at least one card produced an event entry.
            if(_eventDataList.Count == 0)
            {
                SetButtonPosition(false);
            }
            else
            {
                SetButtonPosition(true);
            }
            // After a rebuild the view always shows the evolution list; _animeState, _switchNum
            // and the tab sprites are not changed here.
            _nowDataList = _evolutionDataList;
            int listCount = _nowDataList.Count;

            // The first call creates the list and registers InitPlate and PlateSetData; later
            // calls only recreate it with the new count.
            if (!_initFlag)
            {
                
                _initFlag = true;
                _scrollManager.CreateList(listCount, InitPlate, PlateSetData);
                _scrollManager.ResetPlatePosition();
            }
            else
            {
                _scrollManager.RecreateScrollView(listCount, true);
            }
		}
        
        /// <summary>
        /// Reads max love for the rarity from master data; a rarity missing from that table gives
        /// 0.
        /// </summary>
        public int GetNeedLove(GalleryManager.eDearnessType dearnessType, int rarity, bool isEvolution = false)
        {
            int needLove = 0;

            MasterCardRarity masterCardRarity = MasterDataManager.instance.masterCardRarity;
            if(masterCardRarity.dictionary.ContainsKey(rarity))
            {
                MasterCardRarity.CardRarity cardRarity = masterCardRarity.dictionary[rarity];
                if (dearnessType == GalleryManager.eDearnessType.Half)
                {
                    if (!isEvolution) //前半
                    {
                        // Half threshold for a base card: with maxLove 300 this is 150.
                        needLove = (int)cardRarity.maxLove / 2;
                    }
                    else //後半
                    {
                        // Multiplies before dividing, so with maxLove 300 this gives 200, and with
                        // maxLove 100 it gives 200 / 3 = 66 after integer truncation.
                        needLove = (int)cardRarity.maxLove * 2 / 3;
                    }
                }
                else
                {
                    needLove = (int)cardRarity.maxLove;
                }
            }
            return needLove;
        }
        
        /// <summary>
        /// Called by the scroll manager for each new clone; the clone's plate forwards taps here,
        /// and Dictionary.Add throws if the same clone is registered twice.
        /// </summary>
        public void InitPlate(GameObject clone)
        {
            GalleryAnimePlate plate = clone.GetComponent<GalleryAnimePlate>();
            plate.Init();
            plate.CallbackAnimeData = CallbackPlateAnimeData;
            _plate.Add(clone,plate);
        }

        /// <summary>
        /// Binds a plate to the entry at dataIndex in the current list; the lookup throws for a
        /// clone not registered through InitPlate.
        /// </summary>
        public void PlateSetData(GameObject plateObj, int dataIndex)
        {
            _plate[plateObj].SetGalleryAnimeData(_nowDataList[dataIndex]);
        }

        /// <summary>
        /// Passes a tapped plate's entry on to the external handler, if one is set.
        /// </summary>
        public void CallbackPlateAnimeData(GalleryManager.GalleryAnimeData animeData)
        {
            if (CallbackAnimeData != null)
            {
                CallbackAnimeData(animeData);
            }
        }

        /// <summary>
        /// Rebuilds the view for the current list once the popup has opened; SetAnimeList must
        /// already have run, since _nowDataList is null before that.
        /// </summary>
        public void CallbackAfterOpeningPopup()
        {
            int listCount = _nowDataList.Count;
            _scrollManager.RecreateScrollView(listCount, true);
        }

        /// <summary>
        /// Hides the list behind the mask, sets up the heart anime with this card's album record at
        /// sort order 12000, and plays it. The dictionary indexer throws if cardId is not in the
        /// album, and SetAnimeFinish restores the list.
        /// </summary>
        public void SetAnimeStart(int cardId, LiveResultHeartMaxAnime.eType animeType, LiveResultHeartMaxAnime.OnAnimeFinishNotification callback)
        {
            _animeMaskObject.SetActive(true);
            _scrollViewList.SetActive(false);
            _heartMaxAnime._animeFinishCallBack = callback;
            _heartMaxAnime.Init(LiveResultHeartMaxAnime.eEffectType.Normal);  
            _heartMaxAnime.ResetState();
            _heartMaxAnime.SetSortOrder(12000);
            _heartMaxAnime.SetData(WorkDataManager.instance.albumData.dictionary[cardId], animeType);
            _heartMaxAnime.SetParent(_heartMaxAnime.gameObject, Vector3.zero, Vector3.zero);
            _heartMaxAnime.PlayAnimation();
        }

        /// <summary>
        /// Undoes the toggles made by SetAnimeStart and SetEventAnimeStart, showing the list again
        /// and removing the mask.
        /// </summary>
        public void SetAnimeFinish()
        {
            _scrollViewList.SetActive(true);
            _animeMaskObject.SetActive(false);
        }

        /// <summary>
        /// Hides the list behind the mask the same way as SetAnimeStart, without playing the heart
        /// anime; SetAnimeFinish restores it.
        /// </summary>
        public void SetEventAnimeStart()
        {
            _animeMaskObject.SetActive(true);
            _scrollViewList.SetActive(false);
        }
	}
}
