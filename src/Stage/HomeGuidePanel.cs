/*
 * Fills a home-screen guide panel with either an event banner or a story prompt, and moves to the
 * matching view when it is clicked. SetGuideText is the entry point. It calls CheckOpenEvent,
 * which stores the chosen event id in a field, and then SetEventBanner reads that id to build the
 * banner path and pick the event's top view. Without an event, the newest released main story
 * decides which of three prompts is shown. Each branch sets _nextViewId, and for lives also
 * _targetLiveDetailId, for OnClick to copy into TempData before changing view.
 */
namespace Stage
{
    public class HomeGuidePanel : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Players below this level never see an event banner. CheckOpenEvent compares it with
        /// &gt;=, so level 8 already qualifies.
        /// </summary>
        private const int EVENT_ANNOUNCE_LOWER_LEVEL = 8;
        /// <summary>
        /// Both placeholders are padded to six digits. Event 12 gives eventNo 1200, and with no
        /// period offset the path is Banner/Banner_001200/bnr_001200_top.
        /// </summary>
        private const string BANNER_NAME = "Banner/Banner_{0:D6}/bnr_{1:D6}_top";
        /// <summary>
        /// A non-beta event counts as open only when its period value is strictly between these
        /// bounds, so 11 through 99 qualify while 10 and 100 do not.
        /// </summary>
        private const int OPEN_PERIOD_LOWER = 10;
        private const int OPEN_PERIOD_UPPER = 100;

        [UnityEngine.SerializeField]
        private UILabel _guideLabel;
        [UnityEngine.SerializeField]
        private UISprite _guideSprite;
        [UnityEngine.SerializeField]
        private UITexture _eventBanner;

        /// <summary>
        /// Stays at none until a SetGuideText branch assigns it, and OnClick does nothing while it
        /// is none.
        /// </summary>
        private StageSceneDefine.eViewId _nextViewId;
        private int _targetLiveDetailId;
        /// <summary>
        /// Optional panel that SetGuideText hides once the newest story is finished. It stays null
        /// if SetPanelObject is never called, and the hide is then skipped.
        /// </summary>
        private UnityEngine.GameObject _homePanelObject;
        /// <summary>
        /// Written by CheckOpenEvent and read by SetEventBanner. Zero means no event was chosen.
        /// </summary>
        private int _openEventId;
        private int _openBetaEventId;


        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }

        private void OnClick()
        {
            if (_nextViewId != StageSceneDefine.eViewId.none)
            {
                // Live_Select receives the detail id picked by the guide, together with the All
                // filter and Default sort.
                if (_nextViewId == StageSceneDefine.eViewId.Live_Select)
                {
                    TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
                    liveTemp._liveDetailId = _targetLiveDetailId;
                    liveTemp._songFilterType = LiveDefine.eLiveSelectFliterType.All;
                    liveTemp._songSortType = LiveDefine.eLiveSelectSortType.Default;
                }
                else if (_nextViewId == StageSceneDefine.eViewId.Story_Select_MainCommu)
                {
                    TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;
                    storyTemp.mainStoryViewState = MainStoryConsts.ViewState.Ones;
                }

                // The decide sound and view change run for every target other than none, including
                // event tops that need no TempData setup.
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(_nextViewId);
            }
        }

        public void SetPanelObject(UnityEngine.GameObject homePanelObject)
        {
            _homePanelObject = homePanelObject;
        }

        /// <summary>
        /// Returns true when an event banner should be shown, leaving its id in _openEventId. A
        /// non-beta event inside the period range wins at once and ends the loop. Matching beta
        /// events only overwrite _openBetaEventId, so the last one seen before any break is kept
        /// and used only as a fallback.
        /// </summary>
        private bool CheckOpenEvent()
        {
            bool hasEvent = false;

            WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

            if (workDataManager.userData.userData.level >= EVENT_ANNOUNCE_LOWER_LEVEL
                && workDataManager.eventData.GetOpenEventCount() > 0)
            {
                System.Collections.Generic.List<WorkEventData.OpenEventInfo> openList = workDataManager.eventData.GetOpenEventList();
                for (int i = 0, length = openList.Count; i < length; ++i)
                {
                    WorkEventData.OpenEventInfo info = openList[i];
                    if (info.betaFlag > 0)
                    {
                        // A beta event matches when min and max level are both zero, or when the
                        // user level lies in the inclusive range. For example, min 10 and max 20
                        // accept both level 10 and level 20.
                        WorkUserData.UserData userData = workDataManager.userData.userData;
                        // ベータイベント
                        if (info.betaData != null
                            && ((info.betaData.maxLevel == 0 && info.betaData.minLevel == 0)
                                || ((info.betaData.minLevel <= userData.level) && (info.betaData.maxLevel >= userData.level))
                            )
                        )
                        {
                            _openBetaEventId = info.eventId;
                        }
                    }
                    else
                    if ((int)info.period > OPEN_PERIOD_LOWER
                        && (int)info.period < OPEN_PERIOD_UPPER
                    )
                    {
                        _openEventId = info.eventId;
                        hasEvent = true;
                        break;
                    }
                }

                // 表示するイベントがなかった場合、期間が終わったイベントをベータオープンしていた場合はそれを表示する
                if (_openEventId == 0 && _openBetaEventId > 0)
                {
                    _openEventId = _openBetaEventId;
                    hasEvent = true;
                }
            }

            return hasEvent;
        }

        private void SetEventBanner()
        {
            // The sprite and the banner are shown one at a time. The story branch of SetGuideText
            // switches them the other way.
            _guideSprite.gameObject.SetActive(false);
            _eventBanner.gameObject.SetActive(true);

            WorkEventData.OpenEventInfo openInfo = SingletonMonoBehaviour<WorkDataManager>.instance.eventData.GetEventInfo(_openEventId);
            // Both path numbers start from eventId*100, so event 35 gives 3500. bannerType then
            // adds the period value for Tally and Result, and for Notice only on Caravan events.
            // Every other case loads the plain banner with both numbers equal.
            int eventNo = openInfo.eventId * 100;
            int bannerType = eventNo;
            // 告知/集計期間で画像が違う場合
            switch (openInfo.period)
            {
                case WorkEventData.EventPeriod.Notice:
                    switch ((EventDefine.eEventType)openInfo.eventType)
                    {
                        case EventDefine.eEventType.Caravan:
                            bannerType += (int)openInfo.period;
                            break;
                    }
                    break;
                case WorkEventData.EventPeriod.Tally:
                case WorkEventData.EventPeriod.Result:
                    bannerType += (int)openInfo.period;
                    break;
            }

            UnityEngine.Texture2D bannerTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<UnityEngine.Texture2D>(string.Format(BANNER_NAME, eventNo, bannerType));
            _eventBanner.mainTexture = bannerTexture;
            // The widget takes its size from the loaded texture through calcTextureSize rather
            // than keeping its authored size.
            _eventBanner.width = ResourcesManager.calcTextureSize(bannerTexture.width);
            _eventBanner.height = ResourcesManager.calcTextureSize(bannerTexture.height);

            // Event types not listed here leave _nextViewId unchanged, so a click goes to whatever
            // view it already held, or nowhere if that is none.
            switch ((WorkEventData.EventType)openInfo.eventType)
            {
                case WorkEventData.EventType.Atapon:
                    {
                        _nextViewId = StageSceneDefine.eViewId.Atapon_Top;
                        break;
                    }
                case WorkEventData.EventType.Caravan:
                    {
                        _nextViewId = StageSceneDefine.eViewId.Caravan_Top;
                        break;
                    }
                case WorkEventData.EventType.Medley:
                    {
                        _nextViewId = StageSceneDefine.eViewId.Medley_Top;
                        break;
                    }
                case WorkEventData.EventType.Party:
                    {
                        _nextViewId = StageSceneDefine.eViewId.Party_Top;
                        break;
                    }
                case WorkEventData.EventType.Tour:
                    {
                        _nextViewId = StageSceneDefine.eViewId.Tour_Top;
                        break;
                    }
            }
        }
        /// <summary>
        /// ガイドテキストを設定
        /// </summary>
        public void SetGuideText()
        {
            // Shows an event banner when CheckOpenEvent succeeds. Otherwise it builds a prompt
            // from the newest released main story.
            if (CheckOpenEvent())
            {
                SetEventBanner();
            }
            else
            {
                _guideSprite.gameObject.SetActive(true);
                _eventBanner.gameObject.SetActive(false);

                System.Collections.Generic.List<WorkStoryData.StoryDetailData> list = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.GetReleasedMainStoryDataList();

                //全リリースシナリオで最新のものを探す
                int latestId = 0;
                WorkStoryData.StoryDetailData latestData = null;

                // The newest story is the one with the highest id. Because latestId starts at 0,
                // ids of zero or below are never picked.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].id > latestId)
                    {
                        latestId = list[i].id;
                        latestData = list[i];
                    }
                }

                {
                    // Reactivates this panel's own object each time the story branch runs.
                    base.gameObject.SetActive(true);

                    int conditionType = latestData.GetGuideCondition();
                    int storageCondition = latestData.CheckGuideCondition();
                    // CheckGuideCondition is compared with the story's required condition, and
                    // reaching it offers the story itself. Below that, 2 shows the story's
                    // openLevel and 1 or less names the opening live and its difficulty. Other
                    // results, such as 3 against a requirement of 4, leave the label and
                    // _nextViewId as they were.
                    if (storageCondition >= conditionType)
                    {
                        if (latestData.status == StoryDefine.STATUS.FINISH)
                        {
                            //全部終わってたらパネル隠してしまおう
                            if (_homePanelObject != null)
                            {
                                _homePanelObject.SetActive(false);
                            }
                        }
                        else
                        {
                            _guideLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0113), latestData.data.title);
                            _nextViewId = StageSceneDefine.eViewId.Story_Select_MainCommu;

                            // Chapters are grouped in tens. Chapters 1 to 10 give index 0 and
                            // chapter 11 gives 1; chapter 15 is (15-1)/10 = 1.4, which floors to
                            // 1.
                            int selectTensIndex = UnityEngine.Mathf.FloorToInt((latestData.data.chapter - 1f) / 10f);
                            SingletonMonoBehaviour<TempData>.instance.storyTemp.selectTensIndex = selectTensIndex;                        
                        }
                    }
                    else if (storageCondition == 2)
                    {
                        _guideLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0111), latestData.data.openLevel);
                        _nextViewId = StageSceneDefine.eViewId.Live_Select;
                    }
                    else if (storageCondition <= 1)
                    {
                        string diffText = string.Empty;
                        // Difficulty values 1 to 4 each map to a static text. Any other value
                        // leaves diffText empty in the message.
                        switch (latestData.data.openLiveDifficulty)
                        {
                            case 1:
                                diffText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0058);
                                break;
                            case 2:
                                diffText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0059);
                                break;
                            case 3:
                                diffText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0060);
                                break;
                            case 4:
                                diffText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0061);
                                break;
                        }
                        // The live is found by openLiveId, and its music by the live's
                        // musicDataId, to get the song name for the label.
                        MasterLiveData.LiveData liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.dictionary[latestData.data.openLiveId];
                        MasterMusicData.MusicData musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.dictionary[liveData.musicDataId];
                        _guideLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0112), musicData.GetMusicName(), diffText);
                        _nextViewId = StageSceneDefine.eViewId.Live_Select;

                        // The detail matching both the live and its difficulty is stored so
                        // OnClick can preselect it in Live_Select.
                        MasterLiveDetail.LiveDetail liveDetailData = MasterDataUtil.GetLiveDetailDataFromLiveIdAndDifficulty(latestData.data.openLiveId, latestData.data.openLiveDifficulty);
                        _targetLiveDetailId = liveDetailData.id;
                    }
                }
            }
        }

    }
}
