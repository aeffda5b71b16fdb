/*
 * Runs a home-screen banner carousel: callers add up to nine master banner ids with AddBannerId,
 * optionally call SetCampaignId, then call FixBannerList, which builds page indicators and shows
 * the first banner. Update drives a four-frame slide-and-fade between banners and advances on its
 * own every 120 frames. A drag past a threshold moves to the previous or next banner, and a short
 * tap opens the screen the current banner's type points to. Event banners in their notice period
 * open a teaser web view that can play voice lines and switch between two pages.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Stage
{
    public class HomeBannerNew : MonoBehaviour
    {
        #region Constant
        /// <summary>
        /// Caps both the id list and the indicator array; AddBannerId drops any id past the ninth.
        /// </summary>
        private const int BANNER_MAX_NUM = 9;

        /// <summary>
        /// Both arguments are zero-padded to six digits, so id 12 gives
        /// "Banner/Banner_000012/bnr_000012".
        /// </summary>
        private const string BANNER_NAME = "Banner/Banner_{0:D6}/bnr_{1:D6}";
        private const string BANNER_STORY_NAME = "Banner/Banner_story_{0:D6}/bnr_story_{0:D6}";
        /// <summary>
        /// Uses three-digit padding, so image id 5 gives "Banner/Banner_sss_005/bnr_sss_005".
        /// </summary>
        private const string BANNER_RANK_SSS_NAME = "Banner/Banner_sss_{0:D3}/bnr_sss_{0:D3}";

        /// <summary>
        /// The first argument is unpadded in the folder and two-digit in the file, so id 1 gives
        /// "Banner/Banner_Help_1/bnr_help_01".
        /// </summary>
        private const string BANNER_HELP_NAME = "Banner/Banner_Help_{0}/bnr_help_{0:D2}";

        private const int BANNER_HELP_ID = 1; // ヘルプページのバナーのmasterBanner.id

        public delegate void CallbackHelp();

        /// <summary>
        /// Teaser page numbers; MAX is only used as the exclusive upper bound when a page is picked
        /// at random, so the pick is always FIRST or SECOND.
        /// </summary>
        private enum TEASER_PAGE
        {
            FIRST = 1,
            SECOND,
            MAX
        }
        #endregion

        #region Member Variable
        /// <summary>
        /// Called when the help banner is tapped; if it is null, tapping that banner does nothing
        /// and plays no sound.
        /// </summary>
        public CallbackHelp CallbackHelpFunc;

        [SerializeField] private GameObject _frame = null;
        [SerializeField] private UITexture _banner = null;
        [SerializeField] private UISprite _ribbon = null;
        [SerializeField] private UILabel _panelLabel = null;
        [SerializeField] private GameObject _prefabIndicator = null;

        /// <summary>
        /// Indexed by the banner's numeric type to choose the ribbon sprite; entries holding an
        /// empty string give no named sprite.
        /// </summary>
        private readonly string[] RIBBON_NAME = new string[] {
            string.Empty,
            "icon_ribbon_top_03",
            "icon_ribbon_top_01",
            "icon_ribbon_top_07",
            "icon_ribbon_top_05",
            String.Empty,
            String.Empty,
            String.Empty,
            String.Empty,
            String.Empty,
            String.Empty,
            String.Empty,
            String.Empty
        };
        /// <summary>
        /// Indexed by the current panel-mission chapter minus one, so chapters 1 to 3 map to these
        /// three textures in order.
        /// </summary>
        private string[] _bannerTexName = new string[3] {
            "Banner/Banner_panel_1/bnr_panel_01",
            "Banner/Banner_panel_2/bnr_panel_02",
            "Banner/Banner_panel_3/bnr_panel_03"
        };
        /// <summary>
        /// A transition takes FADE_FRAME frames per half and slides the banner FADE_DIST units
        /// while fading.
        /// </summary>
        private const int FADE_FRAME = 4;
        private const int FADE_DIST = 100;
        /// <summary>
        /// Horizontal drag distance that triggers a page change; a release with more than a quarter
        /// of it (10) is treated as a drag, not a tap.
        /// </summary>
        private const int FLICK_DIST = 40;
        /// <summary>
        /// Number of Update frames a banner stays before the carousel advances on its own.
        /// </summary>
        private const int AUTO_FRAME = 120;

        /// <summary>
        /// Indicator x is INDICATOR_INTERVAL * i - INDICATOR_INIT * (count - 1), which centres the
        /// row; for three banners the dots sit at -28, 0 and 28.
        /// </summary>
        private const int INDICATOR_INIT = 14;
        private const int INDICATOR_INTERVAL = 28;
        private const int INDICATOR_Y_POSITION = -76;

        /// <summary>
        /// Stays all null when there is only one banner, which is why SetBanner null-checks every
        /// slot.
        /// </summary>
        private HomeBannerIndicator[] _indicator = new HomeBannerIndicator[BANNER_MAX_NUM];
        private List<int> _idList = new List<int>();
        /// <summary>
        /// Position in _idList of the banner on screen; StartFadeIn wraps it at both ends.
        /// </summary>
        private int _index = 0;
        /// <summary>
        /// Master banner id last shown by SetBanner; OnPress uses it to decide what a tap opens.
        /// </summary>
        private int _currentId = 0;
        /// <summary>
        /// Sum of horizontal drag deltas since the press began or since the last page change.
        /// </summary>
        private int _flickDist = 0;
        private int _animFrame = 0;
        /// <summary>
        /// Frames since the last automatic advance; -1 pauses counting until something sets it back
        /// to 0.
        /// </summary>
        private int _autoFrame = 0;
        private int _campaignId = 0;

        /// <summary>
        /// Gates both drag and tap; a page change clears it and only a new press sets it again, so
        /// one press cannot flick twice or flick and then open a banner.
        /// </summary>
        private bool _isEnable = true;
        private bool _isFadeIn = false;
        private bool _isFadeOut = false;
        /// <summary>
        /// Direction of the transition in progress: true moves to the next banner, false to the
        /// previous one.
        /// </summary>
        private bool _isNext = false;
        /// <summary>
        /// Cleared the first time a panel-mission banner is tapped; nothing in this class sets it
        /// back, so later taps on that banner send no request.
        /// </summary>
        private bool _isActive = true;
        private bool _isPressEnable = true;

        // ボイス付きお知らせ
        private bool _voiceTeaserFlag = false;
        /// <summary>
        /// Teaser page currently shown; PlayTeaser compares against it to decide whether the web
        /// view URL has to change.
        /// </summary>
        private int _voiceTeaserPage = 0;
        private int _voiceTeaserEventID = 0;
        private const float TEASER_HEIGHT = 550;
        private const float TEASER_MARGIN_TOP = 80;
        private const float TEASER_MARGIN_BOTTOM = 130;
        private const float TEASER_MARGIN_LEFT = 20;
        private const float TEASER_MARGIN_RIGHT = 20;
        /// <summary>
        /// Set once the voice teaser web view is open, so later page switches in PlayTeaser also
        /// reload the URL.
        /// </summary>
        private bool _isChangeURL = false;
        /// <summary>
        /// Voice cue base name, for example "event_announce_7" for event 7.
        /// </summary>
        private const string EVENT_ANNOUNCE = "event_announce_{0}";
        /// <summary>
        /// Appended to the teaser URL to show the second teaser page.
        /// </summary>
        private const string ATAPON_TEASER_GET_PARAM = "?page=1";

        /// <summary>
        /// Texture id used for the anniversary banner, giving "Banner/Banner_100001/bnr_100001".
        /// </summary>
        private const int ANNIVERSARY_ID = 100001;

        /// <summary>
        /// Lottery banners use this id for the folder and either it or the next id for the file,
        /// depending on the campaign period.
        /// </summary>
        private const int LOTTERY_ID = 100010;

        /// <summary>
        /// Story-table key recorded when a one-time-story banner is shown, read back when it is
        /// tapped.
        /// </summary>
        private int _oneTimeStoryId = 0;

        #endregion

        // 追記：キャラクター表示プレート
        private HomeCharaPlate _homeCharaPlate;
        /// <summary>
        /// When false, OnPress returns at once, so taps neither open banners nor pause or reset the
        /// auto-advance counter.
        /// </summary>
        public void SetPressEnable(bool isPressEnable)
        {
            _isPressEnable = isPressEnable;
        }
        /// <summary>
        /// Plate whose updates are stopped while the event teaser web view is open and restarted
        /// when it closes.
        /// </summary>
        public HomeCharaPlate homeCharaPlate
        {
            set { _homeCharaPlate = value;  }
        }


        #region Method
        private void Awake()
        {

        }

        /// <summary>
        /// Ids must be added before FixBannerList, which reads the list once to build the
        /// indicators.
        /// </summary>
        public void AddBannerId(int id)
        {
            if (_idList.Count >= BANNER_MAX_NUM)
            {
                return;
            }
            _idList.Add(id);
        }

        public void SetCampaignId(int campaignId)
        {
            _campaignId = campaignId;
        }

        /// <summary>
        /// Call once after all ids are added: with no ids the whole banner is hidden, with one it
        /// is shown without indicators, and with two or more one indicator is created per id.
        /// </summary>
        public void FixBannerList()
        {
            int indicatorIndex = 0;
            if (_idList.Count > 0)
            {
                if (_idList.Count > 1)
                {
                    for (int i = 0; i < _idList.Count; i++)
                    {
                        GameObject iconObj = Instantiate(_prefabIndicator);
                        iconObj.transform.SetParent(_frame.transform);
                        iconObj.transform.localScale = Vector3.one;
                        Vector3 pos = iconObj.transform.localPosition;
                        // Example with four banners: offset is 14 * 3 = 42, so indices 0 to 3 land
                        // at -42, -14, 14 and 42.
                        pos.x = INDICATOR_INTERVAL * indicatorIndex - INDICATOR_INIT * (_idList.Count - 1);
                        pos.y = INDICATOR_Y_POSITION;
                        iconObj.transform.localPosition = pos;
                        _indicator[indicatorIndex] = iconObj.GetComponent<HomeBannerIndicator>();
                        indicatorIndex++;
                    }
                }
                // Showing index 0 also marks the first indicator as selected.
                SetBanner(0);
            }
            else
            {
                _frame.SetActive(false);
                _banner.gameObject.SetActive(false);
                _ribbon.gameObject.SetActive(false);
                _panelLabel.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Disabling sets the pause marker, but Update resets it to 0 on any frame with no active
        /// web view, so the pause only holds while a web view is open.
        /// </summary>
        public void SetEnable(bool isEnable)
        {
            if (isEnable)
            {
                _autoFrame = 0;
            }
            else
            {
                _autoFrame = -1;
            }
        }
        private void Update()
        {
            // With zero or one banner there is nothing to animate or auto-advance.
            if (_idList.Count <= 1)
            {
                return;
            }

            // フェードイン
            if (_isFadeIn)
            {
                _animFrame++;
                // Runs from 0.25 to 1 over four frames; the offset shrinks from 75 to 0 while
                // alpha rises from 0.25 to 1.
                float rateFrame = _animFrame / (float)FADE_FRAME;
                int posX = (int)(FADE_DIST * (1 - rateFrame));
                Vector3 pos = _banner.transform.localPosition;
                // Moving to the next banner enters from the right (positive x); moving back enters
                // from the left.
                if (_isNext)
                {
                    pos.x = posX;
                }
                else
                {
                    pos.x = -posX;
                }
                _banner.transform.localPosition = pos;
                _banner.alpha = rateFrame;

                // Once fully in place the transition ends and auto-advance counting resumes in the
                // next Update.
                if (_animFrame >= FADE_FRAME)
                {
                    _isFadeIn = false;
                    _animFrame = 0;
                }
            }
            // フェードアウト
            else if (_isFadeOut)
            {
                _animFrame++;
                float rateFrame = _animFrame / (float)FADE_FRAME;
                // The offset grows 25, 50, 75, 100 as alpha falls to 0, sliding left for next and
                // right for previous.
                int posX = (int)(FADE_DIST * (rateFrame));
                Vector3 pos = _banner.transform.localPosition;
                if (_isNext)
                {
                    pos.x = -posX;
                }
                else
                {
                    pos.x = posX;
                }
                _banner.transform.localPosition = pos;
                _banner.alpha = 1f - rateFrame;

                // At the last frame the new banner is loaded and the fade-in starts from the
                // opposite side.
                if (_animFrame >= FADE_FRAME)
                {
                    StartFadeIn();
                }
            }
            // 自動更新
            else if (_autoFrame >= 0)
            {
                _autoFrame++;
                // Automatic advance plays no flick sound, unlike a drag.
                if (_autoFrame >= AUTO_FRAME)
                {
                    Next(false);
                    _autoFrame = 0;
                }
            }
            else if (!PopupWebView.Instance.IsActive())
            {
                // While paused, counting restarts on the first frame no web view is active, which
                // also undoes a pause from SetEnable or a press.
                _autoFrame = 0;
            }
        }

        /// <summary>
        /// Walks _idList with a counter so that only the entry at index is loaded; every other
        /// entry just has its indicator deselected. An id missing from master data leaves the
        /// texture and _currentId unchanged but still selects its indicator.
        /// </summary>
        private void SetBanner(int index)
        {
            int bannerIndex = 0;
            foreach (int bannerId in _idList)
            {
                if (index == bannerIndex)
                {
                    MasterBanner masterBanner = SingletonMonoBehaviour<MasterDataManager>.instance.masterBanner;
                    if (masterBanner.Get(bannerId) != null)
                    {
                        MasterBanner.Banner banner = masterBanner.Get(bannerId);
                        // Default texture path uses the banner id twice; the type cases below
                        // override it as needed.
                        string texName = string.Format(BANNER_NAME, bannerId, bannerId);

                        Texture2D texBanner = null;
                        switch ((MasterBanner.eBannerType)(byte)banner.type)
                        {
                            case MasterBanner.eBannerType.PanelMission:
                                // キャンペーンバナー
                                SetCampaignBanner();
                                // Only the panel-mission banner shows the progress label; every
                                // other type hides it.
                                _panelLabel.gameObject.SetActive(true);
                                break;
                            case MasterBanner.eBannerType.MusicHelp:
                                // ヘルプバナー
                                texBanner = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(BANNER_HELP_NAME, BANNER_HELP_ID));
                                _banner.mainTexture = texBanner;
                                _panelLabel.gameObject.SetActive(false);
                                break;
                            case MasterBanner.eBannerType.Event:
                                // 開催中イベント
                                WorkEventData eventData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
                                int eventIndex = (int)banner.imageId;
                                WorkEventData.OpenEventInfo info = eventData.GetEventInfo(eventIndex);
                                WorkEventData.EventPeriod period = info.period;
                                // Event textures live in a folder numbered eventIndex * 100, and
                                // addId picks the file: for event index 3 in its finished period
                                // as a tour event, the path is "Banner/Banner_000300/bnr_000350".
                                int eventBannerId = eventIndex * FADE_DIST;
                                int addId = eventBannerId;
                                switch (period)
                                {
                                    case WorkEventData.EventPeriod.Notice:
                                        // In the notice period the event type decides whether
                                        // tapping plays voiced teasers: always for this type, and
                                        // per master record for medley and tour.
                                        switch ((EventDefine.eEventType)info.eventType)
                                        {
                                            case EventDefine.eEventType.Atapon:
                                                _voiceTeaserFlag = true;
                                                break;
                                            case EventDefine.eEventType.Medley:
                                                {
                                                    MasterMedleyData.MedleyData data = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get((int)info.eventId);
                                                    if (data != null)
                                                        _voiceTeaserFlag = data.storyFlag;
                                                }
                                                break;
                                            case EventDefine.eEventType.Tour:
                                                {
                                                    MasterTourData.TourData data = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourData.Get((int)info.eventId);
                                                    if (data != null)
                                                        _voiceTeaserFlag = data.storyFlag;
                                                }
                                                break;
                                            case EventDefine.eEventType.Caravan:
                                            case EventDefine.eEventType.Party:
                                                break;
                                        }
                                        // Notice, tally and result periods each select a file by
                                        // adding the period's numeric value to the folder id.
                                        addId += (int)(period);
                                        break;
                                    case WorkEventData.EventPeriod.Tally:
                                    case WorkEventData.EventPeriod.Result:
                                        addId += (int)period;
                                        break;
                                    case WorkEventData.EventPeriod.None:
                                    case WorkEventData.EventPeriod.Finish:
                                        // Before opening and after finishing, these types use the
                                        // file offset by 50; caravan does so only when exchange
                                        // data holds at least one event id, otherwise the folder
                                        // id itself is the file.
                                        switch ((EventDefine.eEventType)info.eventType)
                                        {
                                            case EventDefine.eEventType.Atapon:
                                            case EventDefine.eEventType.Medley:
                                            case EventDefine.eEventType.Tour:
                                                addId += 50;
                                                break;
                                            case EventDefine.eEventType.Caravan:
                                                MasterEventExchangeData exchangeData = SingletonMonoBehaviour<MasterDataManager>.instance.masterEventExchangeData;
                                                if (exchangeData.eventIdList.Count > 0)
                                                {
                                                    addId += 50;
                                                }
                                                break;
                                        }
                                        break;
                                }

                                texName = string.Format(BANNER_NAME, eventBannerId, addId);
                                texBanner = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(texName);
                                _banner.mainTexture = texBanner;
                                _panelLabel.gameObject.SetActive(false);
                                break;
                            case MasterBanner.eBannerType.OneTimeStory:
                                // 一回限定ストーリー
                                MasterOnetimeStory masterOnetimeStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterOnetimeStory;
                                // When the story is missing, continue moves on to the next id
                                // without updating the texture, ribbon, _currentId or indicator.
                                if (!masterOnetimeStory.dictionary.ContainsKey((int)banner.imageId))
                                {
                                    continue;
                                }
                                else
                                {
                                    MasterOnetimeStory.OnetimeStory onetimeStory = masterOnetimeStory.dictionary[(int)banner.imageId];
                                    // Kept so a later tap opens this same story without looking up
                                    // the banner again.
                                    _oneTimeStoryId = (int)onetimeStory.id;
                                    texName = string.Format(BANNER_STORY_NAME, onetimeStory.id);
                                    texBanner = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(texName);
                                    _banner.mainTexture = texBanner;
                                }
                                _panelLabel.gameObject.SetActive(false);
                                break;
                            case MasterBanner.eBannerType.Anniversary:
                                texBanner = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(BANNER_NAME, ANNIVERSARY_ID, ANNIVERSARY_ID));
                                _banner.mainTexture = texBanner;
                                _panelLabel.gameObject.SetActive(false);
                                break;
                            case MasterBanner.eBannerType.RankSSS:
                                texBanner = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(string.Format(BANNER_RANK_SSS_NAME, banner.imageId));
                                _banner.mainTexture = texBanner;
                                _panelLabel.gameObject.SetActive(false);
                                break;
                            case MasterBanner.eBannerType.Lottery:
                                // キャンペーン情報の取得
                                WorkLotteryData.eCampaignPeriod lotteryPeriod = WorkLotteryData.eCampaignPeriod.NotOpen;
                                // Without lottery work data the banner falls back to the
                                // campaign-period texture.
                                if (SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData == null)
                                {
                                    lotteryPeriod = WorkLotteryData.eCampaignPeriod.Campaign; // 一応デフォルト値を入れておく
                                }
                                else
                                {
                                    lotteryPeriod = SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData.GetPeriod();
                                }
                                // キャンペーン時をみる
                                if (lotteryPeriod == WorkLotteryData.eCampaignPeriod.Reward) {
                                    // 終了後
                                    texName = string.Format(BANNER_NAME, LOTTERY_ID, LOTTERY_ID + 1);
                                    // After the campaign ends the file id is LOTTERY_ID + 1,
                                    // giving "Banner/Banner_100010/bnr_100011".
                                    texBanner = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(texName);
                                    _banner.mainTexture = texBanner;
                                    _panelLabel.gameObject.SetActive(false);
                                }
                                else {
                                    texName = string.Format(BANNER_NAME, LOTTERY_ID, LOTTERY_ID);
                                    texBanner = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(texName);
                                    _banner.mainTexture = texBanner;
                                    _panelLabel.gameObject.SetActive(false);
                                }
                                break;
                            default:
                                // Only this path and the panel-mission path resize the widget to
                                // match the loaded texture.
                                texBanner = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(texName);
                                _banner.mainTexture = texBanner;
                                if (texBanner != null)
                                {
                                    _banner.width = ResourcesManager.calcTextureSize(texBanner.width);
                                    _banner.height = ResourcesManager.calcTextureSize(texBanner.height);
                                }
                                _panelLabel.gameObject.SetActive(false);
                                break;
                        }
                        // The ribbon sprite is chosen by the banner's numeric type, so this line
                        // assumes the type is within the table's 13 entries.
                        if (RIBBON_NAME[(int)banner.type] != null)
                        {
                            _ribbon.spriteName = RIBBON_NAME[(int)banner.type];
                            _ribbon.gameObject.SetActive(true);
                        }
                        else
                        {
                            _ribbon.gameObject.SetActive(false);
                        }

                        // Only updated when the id exists in master data, so OnPress keeps acting
                        // on the previous banner otherwise.
                        _currentId = bannerId;
                    }
                    if (_indicator[bannerIndex] != null)
                    {
                        _indicator[bannerIndex].SetSelected(true);
                    }
                }
                else if (_indicator[bannerIndex] != null)
                {
                    _indicator[bannerIndex].SetSelected(false);
                }
                bannerIndex++;
            }
        }

        /// <summary>
        /// Relies on SetCampaignId having been called, since it stores _campaignId as the selected
        /// campaign before asking for the current chapter.
        /// </summary>
        public void SetCampaignBanner()
        {
            WorkPanelMissionData work = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
            work.selectedCampaign = _campaignId;
            // 現在対象の章を取得する
            WorkPanelMissionData.Rap rap = work.GetCurrentRap();
            // Chapters 1, 2 and 3 load bnr_panel_01, 02 and 03.
            Texture2D texBanner = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(_bannerTexName[rap.rap - 1]);
            _banner.mainTexture = texBanner;
            _banner.width = ResourcesManager.calcTextureSize(texBanner.width);
            _banner.height = ResourcesManager.calcTextureSize(texBanner.height);
            if (_panelLabel != null)
            {
                switch ((int)rap.rap)
                {
                    case 1:
                        _panelLabel.text = string.Format("1stパネル ");
                        break;
                    case 2:
                        _panelLabel.text = string.Format("2ndパネル ");
                        break;
                    case 3:
                        _panelLabel.text = string.Format("3rdパネル ");
                        break;
                    default:
                        break;
                }
            }
            // 現在クリアしているミッションの番号を取得する
            int count = 0;
            // Missions are counted from 1 to missionCount, matching the indexer on the chapter
            // object.
            for (int i = 1; i <= rap.missionCount; i++)
            {
                if (rap[i].state == WorkPanelMissionData.eState.DONE)
                {
                    count++;
                }
            }
            // Appends progress to the chapter prefix, so chapter 2 with 4 of 9 missions done reads
            // "2ndパネル 4/9".
            _panelLabel.text += string.Format("{0:0}/{1:0}", count, rap.missionCount);
        }

        /// <summary>
        /// Called from Update when the fade-out ends: it moves the index with wraparound, loads the
        /// new banner and places it fully offset and transparent so the fade-in can bring it to the
        /// centre.
        /// </summary>
        private void StartFadeIn()
        {
            _isFadeOut = false;
            _isFadeIn = true;
            _animFrame = 0;

            Vector3 pos = _banner.transform.localPosition;
            if (_isNext)
            {
                pos.x = FADE_DIST;
                // Past the last banner wraps to 0; with three banners the order is 0, 1, 2, 0.
                _index++;
                if (_index >= _idList.Count)
                {
                    _index = 0;
                }
                SetBanner(_index);
            }
            else
            {
                pos.x = -FADE_DIST;
                _index--;
                // Before the first banner wraps to the last one.
                if (_index < 0)
                {
                    _index = _idList.Count - 1;
                }
                SetBanner(_index);
            }
            _banner.transform.localPosition = pos;
            _banner.alpha = 0.0f;
        }

        /// <summary>
        /// Resets the accumulated drag so later drag events start from zero, and clears _isEnable
        /// so the rest of this press can neither flick again nor open the banner.
        /// </summary>
        private void StartFadeOut(bool isNext)
        {
            _flickDist = 0;
            _isFadeOut = true;
            _isNext = isNext;
            _isEnable = false;
        }

        /// <summary>
        /// Used for drags to the right; isSe is false only for the automatic advance.
        /// </summary>
        private void Prev(bool isSe = true)
        {
            StartFadeOut(false);
            if (isSe)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Flick);
            }
        }

        private void Next(bool isSe = true)
        {
            StartFadeOut(true);
            if (isSe)
            {
                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Flick);
            }
        }

        /// <summary>
        /// A press pauses auto-advance and re-arms drag and tap; the release restarts the counter
        /// and opens the banner only if the finger moved no more than 10 units and no transition is
        /// running.
        /// </summary>
        private void OnPress(bool isDown)
        {
            if (!_isPressEnable)
            {
                return;
            }

            if (PopupWebView.Instance.IsActive())
            {
                return;
            }

            if (isDown)
            {
                _flickDist = 0;
                _autoFrame = -1;
                _isEnable = true;
            }
            else
            {
                _autoFrame = 0;

                // A drag that did not reach the flick threshold still cancels the tap.
                if (Mathf.Abs(_flickDist) > (FLICK_DIST / 4))
                {
                    return;
                }

                if (!_isFadeIn && !_isFadeOut)
                {
                    MasterBanner masterBanner = SingletonMonoBehaviour<MasterDataManager>.instance.masterBanner;
                    // _isEnable is false here if this press already caused a page change, which
                    // keeps a flick from also opening a screen.
                    if (masterBanner.Get(_currentId) != null && _isEnable)
                    {
                        MasterBanner.Banner banner = masterBanner.Get(_currentId);

                        switch ((MasterBanner.eBannerType)(byte)banner.type)
                        {
                            case MasterBanner.eBannerType.Gacha:
                                {
                                    TempData.GachaSelectTempData gachaSelectTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
                                    // ガシャIDをリセットして、種別から特定できた場合のみIDを補正する
                                    gachaSelectTemp.focasId = 0;

                                    // Both transition kinds select gacha type 2; only this one
                                    // marks the move as coming from a banner.
                                    if (banner.value == MasterBanner.TRANSITION_SC)
                                    {
                                        gachaSelectTemp.gachaType = 2;
                                        // バナーから遷移した際のフラグを有効にしておく
                                        gachaSelectTemp.isMoveFromBanner = true;
                                    }
                                    else if (banner.value == MasterBanner.TRANSITION_SPECIAL)
                                    {
                                        MasterGachaData masterGacha = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData;
                                        gachaSelectTemp.gachaType = 2;
                                        Dictionary<int, bool> isDrawDic = gachaSelectTemp.specialIsDrawDic;
                                        // Looks for a drawable special gacha whose detail type
                                        // matches the banner's page index; if several match, the
                                        // last one found wins.
                                        foreach (int id in isDrawDic.Keys)
                                        {
                                            MasterGachaData.GachaData data = masterGacha.Get(id);
                                            if (data != null && data.typeDetail == (int)banner.pageIndex)
                                            {
                                                gachaSelectTemp.focasId = (int)data.id;
                                            }
                                        }
                                    }

                                    // ガシャ選択の画面に遷移する
                                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Gacha_Select);
                                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
                                    break;
                                }
                            case MasterBanner.eBannerType.PanelMission:
                                // キャンペーンのバナー
                                if (!_isActive)
                                {
                                    // Guards against sending a second panel-mission request from
                                    // repeated taps.
                                    break;
                                }
                                _isActive = false;
                                WorkPanelMissionData val = SingletonMonoBehaviour<WorkDataManager>.instance.panelMissionData;
                                // The request uses the campaign stored by SetCampaignBanner;
                                // CallbackSuccess opens the panel-mission screen and the failure
                                // callbacks do nothing.
                                PanelMissionTask task = new PanelMissionTask((int)val.selectedCampaign);
                                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
                                StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, CallbackSuccess, CallbackFail, CallbackError));
                                break;
                            case MasterBanner.eBannerType.Event:
                                // 開催中イベントのバナー
                                WorkEventData eventData = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
                                int index = (int)banner.imageId;
                                WorkEventData.OpenEventInfo info = eventData.GetEventInfo(index);
                                // Notice-period events open the teaser instead of the event
                                // screen; the voice choice was made when the banner was shown.
                                if (info.period == WorkEventData.EventPeriod.Notice)
                                {
                                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
                                    OpenEventTeaserPopup((int)info.eventId);
                                }
                                else
                                {
                                    // 開催中のイベント
                                    StageSceneDefine.eViewId viewId = StageSceneDefine.eViewId.None;
                                    // Event types not listed leave viewId as None, so the tap
                                    // changes nothing and plays no sound.
                                    switch ((WorkEventData.EventType)info.eventType)
                                    {
                                        case WorkEventData.EventType.Atapon:
                                            viewId = StageSceneDefine.eViewId.Atapon_Top;
                                            break;

                                        case WorkEventData.EventType.Caravan:
                                            viewId = StageSceneDefine.eViewId.Caravan_Top;
                                            break;

                                        case WorkEventData.EventType.Medley:
                                            viewId = StageSceneDefine.eViewId.Medley_Top;
                                            break;

                                        case WorkEventData.EventType.Party:
                                            viewId = StageSceneDefine.eViewId.Party_Top;
                                            break;

                                        case WorkEventData.EventType.Tour:
                                            viewId = StageSceneDefine.eViewId.Tour_Top;
                                            break;
                                    }
                                    if (viewId != StageSceneDefine.eViewId.None)
                                    {
                                        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(viewId);
                                        SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Common_Enter);
                                    }
                                }
                                break;
                            case MasterBanner.eBannerType.MusicHelp:
                                // HELPページバナー
                                if (this.CallbackHelpFunc != null)
                                {
                                    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
                                    this.CallbackHelpFunc.Invoke();
                                }
                                break;
                            case MasterBanner.eBannerType.OneTimeStory:
                                // 一回限定ストーリー
                                MasterOnetimeStory masterOnetimeStory = SingletonMonoBehaviour<MasterDataManager>.instance.masterOnetimeStory;
                                // Uses the id saved by SetBanner and does nothing if it is no
                                // longer in the story table.
                                if (masterOnetimeStory.dictionary.ContainsKey(_oneTimeStoryId))
                                {
                                    MasterOnetimeStory.OnetimeStory onetimeStory = masterOnetimeStory.dictionary[_oneTimeStoryId];
                                    TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;
                                    storyTemp.compulsoryOnetimeStoryId = onetimeStory.storyId;
                                    // Sets up the story with Story_Select_Extra as its return view
                                    // before switching to the story animation view.
                                    Story.Manager.Instance.SetupTempStoryData((int)onetimeStory.storyId, StageSceneDefine.eViewId.Story_Select_Extra);
                                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Story_Anim);
                                }
                                break;
                            case MasterBanner.eBannerType.Anniversary:
                                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
                                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.AnniversaryTop);
                                break;
                            case MasterBanner.eBannerType.CountDown:
                                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.LoginBonusSp);
                                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
                                break;
                            case MasterBanner.eBannerType.RankSSS:
                                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
                                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Producer_Rank);
                                break;
                            case MasterBanner.eBannerType.Lottery:
                                SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Decide_1);
                                SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Lottery_Top);
                                break;
                        }
                    }
                }
            }
        }
        private void CallbackSuccess(Cute.NetworkTask.ResultCode result)
        {
            SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.PanelMission);
        }
        private void CallbackFail(Cute.NetworkTask.ResultCode error)
        {
        }
        private void CallbackError(int errorCode)
        {
        }
        private void OnClick()
        {

        }

        /// <summary>
        /// Accumulates horizontal movement: more than 40 to the right goes back and more than 40 to
        /// the left goes forward, and only with two or more banners.
        /// </summary>
        private void OnDrag(Vector2 delta)
        {
            if (!_isEnable)
            {
                return;
            }

            if (PopupWebView.Instance.IsActive())
            {
                return;
            }

            _flickDist += (int)delta.x;

            if (_idList.Count > 1 && _flickDist > FLICK_DIST)
            {
                Prev();
            }
            else if (_idList.Count > 1 && _flickDist < -FLICK_DIST)
            {
                Next();
            }
        }

        /// <summary>
        /// The teaser URL takes the event id. With voice enabled, page 1 or 2 is picked at random,
        /// its voice plays, page 2 adds the page parameter, and the web view receives PlayTeaser1
        /// and PlayTeaser2 as page-switch callbacks. Otherwise a plain web view opens with the same
        /// size and margins.
        /// </summary>
        private void OpenEventTeaserPopup(int eventId)
        {
            string url = string.Format(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT_TEASER), eventId);

            if (_voiceTeaserFlag)
            {
                _voiceTeaserEventID = eventId;
                int page = UnityEngine.Random.Range((int)TEASER_PAGE.FIRST, (int)TEASER_PAGE.MAX);
                _voiceTeaserPage = page;
                if (page == (int)TEASER_PAGE.FIRST)
                {
                    PlayTeaser1();
                }
                else
                {
                    PlayTeaser2();
                    url += ATAPON_TEASER_GET_PARAM;
                }
                _isChangeURL = true;
                // The title is the static text followed by the page number, for example the text
                // plus "2" for page 2.
                SingletonMonoBehaviour<SceneManager>.instance.OpenAtaponTeaserWebView(url, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0151) + page,
                    TEASER_HEIGHT, TEASER_MARGIN_TOP, TEASER_MARGIN_BOTTOM, TEASER_MARGIN_LEFT, TEASER_MARGIN_RIGHT, null, 0f, 0f, PlayTeaser1, PlayTeaser2);
            }
            else
            {
                SingletonMonoBehaviour<SceneManager>.instance.OpenWebView(url, SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0151),
                    TEASER_HEIGHT, TEASER_MARGIN_TOP, TEASER_MARGIN_BOTTOM, TEASER_MARGIN_LEFT, TEASER_MARGIN_RIGHT, null, 0f, 0f);
            }

            if (_homeCharaPlate != null)
            {
                // Plate updates stop while the web view is open and resume in the close callback
                // below.
                _homeCharaPlate.SetEnableUpdate(false);
            }

            // On close the plate restarts, any teaser voice stops and the callback clears itself
            // so it runs once.
            SingletonMonoBehaviour<SceneManager>.instance.SetCallBackAfterClosingWebView(delegate ()
            {
                if (_homeCharaPlate != null)
                {
                    _homeCharaPlate.SetEnableUpdate(true);
                }

                SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
                SingletonMonoBehaviour<SceneManager>.instance.SetCallBackAfterClosingWebView(null);
            });
        }

        /// <summary>
        /// Stops any voice before playing the cue for this page; for event 7 and page 2 it loads
        /// "event_announce_7.acb" and plays cue "event_announce_702".
        /// </summary>
        private void PlayTeaser(int index)
        {
            SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
            string cueName = string.Format(EVENT_ANNOUNCE, _voiceTeaserEventID);
            SingletonMonoBehaviour<AudioManager>.instance.PlayVoice(cueName + ".acb", cueName, cueName + string.Format("{0:D2}", index));

            SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewTitle(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0151) + index.ToString());
            int chageIndex = index;
            // The URL is reloaded only after the voice web view is open and the page actually
            // changes, so replaying the current page only restarts its voice.
            if (_isChangeURL && _voiceTeaserPage != chageIndex)
            {
                _voiceTeaserPage = chageIndex;

                string url = string.Format(StageWebViewURl.GetWebViewURL(StageWebViewURl.eWebViewPage.EVENT_TEASER), _voiceTeaserEventID);
                if (index == (int)TEASER_PAGE.SECOND)
                {
                    url += ATAPON_TEASER_GET_PARAM;
                }
                SingletonMonoBehaviour<SceneManager>.instance.ChangeWebViewUrl(url);
            }
        }

        public void PlayTeaser1()
        {
            PlayTeaser((int)TEASER_PAGE.FIRST);
        }

        public void PlayTeaser2()
        {
            PlayTeaser((int)TEASER_PAGE.SECOND);
        }

        #endregion
    }
}
