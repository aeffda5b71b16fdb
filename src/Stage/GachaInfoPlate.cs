/*
 * Drives one gacha info plate that shows one of five layouts: an SC ticket page, a special-recruit
 * page, a platinum page, a star ticket page, or a normal friend-point page. The managers and the
 * skip-toggle state are set up by Init. The owning GachaSelectPlate is set with SetSelectPlate.
 * SetGachaData then picks the layout from the gacha id, loads its banner textures, fills labels
 * from master, work and temp data, and stores the id and draw count. The button handlers read that
 * stored id and draw count and forward them to the select plate. Update refreshes the jewel counts
 * and the SC ticket countdown every thirty frames.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Stage.GachaSelectDefine;

namespace Stage
{
    public class GachaInfoPlate : MonoBehaviour
    {
        public enum eButtonType
        {
            Idol,
            Info,
            ExeSingle,
            ExeMulti,
            ExeFirst,
        }

        /// <summary>
        /// Read-only view of _scId. It is 0 unless the last SetGachaData call matched the gacha id
        /// to its sc argument.
        /// </summary>
        public int scId { get { return _scId; } }

        /// <summary>
        /// Only the Normal gacha type switches the frame to FRAME_LOCAL. Every other path keeps
        /// FRAME_PLATINA, which SetGachaData sets first.
        /// </summary>
        private const string FRAME_LOCAL            = "frame_29";
        private const string FRAME_PLATINA          = "frame_32";

        /// <summary>
        /// These are normal/pressed sprite pairs for the platinum multi button. SetMultiBottonColor
        /// swaps in the white pair or the red pair together, so the two must stay consistent.
        /// </summary>
        private const string BUTTON_WHITE_STAR      = "button_white_star_09";
        private const string BUTTON_WHITE_STAR_BK   = "button_white_star_09_black";
        private const string BUTTON_RED_STAR        = "button_red_star_15";
        private const string BUTTON_RED_STAR_BK     = "button_red_star_15_black";

        private const int TICKET_GACHA_WIDTH        = 364;
        private const int TICKET_GACHA_HEIGHT       = 398;
        /// <summary>
        /// Fixed banner sizes: the SC banner is 364x356, the platinum and special banners are
        /// 364x356, and the ticket banner is 364x398. Title textures are instead sized from the
        /// loaded texture through ResourcesManager.calcTextureSize.
        /// </summary>
        private const int SC_BANNER_HEIGHT          = 356;
        private const int PLATINUM_GACHA_WIDTH      = 364;
        private const int PLATINUM_GACHA_HEIGHT     = 356;
        /// <summary>
        /// These are local positions for the parent object of the SC info button. The default pair
        /// is written on every SC setup, and the lottery pair replaces it when the jewel shop entry
        /// has viewType 2.
        /// </summary>
        private const int SC_INFO_DEFAULT_POS_X     = 267;
        private const int SC_INFO_DEFAULT_POS_Y     = -93;
        private const int SC_INFO_LOTTERY_POS_X     = 366;
        private const int SC_INFO_LOTTERY_POS_Y     = -233;

        /// <summary>
        /// Update refreshes the time-dependent labels once every 30 rendered frames rather than
        /// every frame. At 60 frames per second that is twice a second.
        /// </summary>
        private const int UPDATE_FRAME              = 30;

        /// <summary>
        /// These stay null until Init runs. Update, SetCount and SetGachaData all dereference them,
        /// so Init must come first.
        /// </summary>
        private MasterDataManager _masterDataManager;
        private WorkDataManager _workDataManager;

        [SerializeField] private UISprite _frame;

        // プラチナ
        [SerializeField] private UIPanel _rootPlatinum;
        [SerializeField] private UITexture _platinumBanner;
        [SerializeField] private UITexture _platinumTitle;
        [SerializeField] private UISprite _platinumCount;
        [SerializeField] private UILabel  _platinumTextExplain;
        [SerializeField] private UILabel _platinumTextSpan;
        [SerializeField] private UILabel _platinumTextCount;
        [SerializeField] private UILabel _platinumTextJewel;
        [SerializeField] private UILabel _platinumTextButtonSingleTitle;
        [SerializeField] private UILabel _platinumTextButtonSingleValue;
        [SerializeField] private UILabel _platinumTextButtonMultiTitle;
        /// <summary>
        /// A second multi-draw title label that receives the same text as
        /// _platinumTextButtonMultiTitle. SetMultiBottonColor shows exactly one of the two,
        /// matching the red or white button sprite.
        /// </summary>
        [SerializeField] private UILabel _platinumTextButtonMultiTitleForRed;
        [SerializeField] private UILabel _platinumTextButtonMultiValue;
        [SerializeField] private UILabel _platinumTextButtonFirstValue;
        [SerializeField] private UILabel _platinumTextButtonFirstWarning;
        [SerializeField] private StageButton2D _platinumButtonMulti;
        [SerializeField] private StageButton2D _platinumButtonFirst;
        [SerializeField] private UISprite _platinumIconSingle;
        [SerializeField] private UISprite _platinumIconMulti;
        //マルチチケットのボタン
        [SerializeField] private UISprite _ribbonSprite;


        // 召喚チケット
        [SerializeField] private UIPanel _rootTicket;
        [SerializeField] private UITexture _ticketBanner;
        [SerializeField] private UILabel _ticketTextExplain;
        [SerializeField] private UILabel _ticketTextTitle;
        [SerializeField] private UILabel _ticketTextPoint;
        [SerializeField] private UILabel _ticketTextPointTitle;
        [SerializeField] private UILabel _ticketTextCount;
        [SerializeField] private UILabel _ticketTextButtonSingleTitle;
        [SerializeField] private UILabel _ticketTextButtonSingleValue;
        [SerializeField] private UILabel _ticketTextButtonMultiTitle;
        [SerializeField] private UILabel _ticketTextButtonMultiValue;
        [SerializeField] private StageButton2D _ticketButtonMulti;
        [SerializeField] private GameObject _ticketCountObj;

        // 通常
        [SerializeField] private UIPanel _rootNormal;
        [SerializeField] private UITexture _normalBanner;
        [SerializeField] private UILabel _normalTextExplain;
        [SerializeField] private UILabel _normalTextTitle;
        [SerializeField] private UILabel _normalTextPoint;
        [SerializeField] private UILabel _normalTextButtonSingleTitle;
        [SerializeField] private UILabel _normalTextButtonSingleValue;
        [SerializeField] private UILabel _normalTextButtonMultiTitle;
        [SerializeField] private UILabel _normalTextButtonMultiValue;
        [SerializeField] private StageButton2D _normalButtonSingle;
        [SerializeField] private StageButton2D _normalButtonMulti;
        [SerializeField] private StageButton2D _normalButtonSkipOn;
        [SerializeField] private StageButton2D _normalButtonSkipOff;

        // 配布SC専用ページ
        [SerializeField] private GameObject _rootSc;

        [SerializeField] private UITexture _scBanner;
        [SerializeField] private UITexture _scTitle;
        [SerializeField] private GameObject _scCountObj;
        [SerializeField] private UILabel _scCountLabel;
        [SerializeField] private GameObject _scTopObjs;
        [SerializeField] private UILabel _scSpanLabel;
        [SerializeField] private UILabel _scSpanText;
        [SerializeField] private UILabel _scTextExplain;
        [SerializeField] private UILabel _scTextButtonInfo;
        [SerializeField] private UILabel _scTextButtonHelp;
        [SerializeField] private UILabel _scTextUseTicket;

        [SerializeField] private GameObject _buyOkObj;
        [SerializeField] private GameObject _buyNgObj;
        [SerializeField] private StageButton2D _buyTicketButton;

        [SerializeField] private UILabel _scTextBuyInfo;
        [SerializeField] private UILabel _scTextBuyTitle;
        [SerializeField] private UILabel _scTextBuyNum;
        [SerializeField] private UILabel _scTextBuyNg;
        [SerializeField] private UILabel _scTextJewels;
        [SerializeField] private UILabel _scTextJewelsNum;
        [SerializeField] private UILabel _scTextTicketInfo;
        [SerializeField] private UILabel _scTextTicketNum;
        [SerializeField] private UILabel _scTextTimeLimitInfo;
        [SerializeField] private UILabel _scTextTimeLimit;
        [SerializeField] private UISprite _scTimeLimitFrame;
        [SerializeField] private UILabel _scTextRateList;
        /// <summary>
        /// Master item entry for the current SC id, assigned at the end of SC setup. While it is
        /// non-null, UpdateTicketLimit may read its id to look up the use deadline.
        /// </summary>
        private MasterItemData.ItemData _scTicketData;
        /// <summary>
        /// True when the user held more than zero of the SC item at setup time. UpdateTicketLimit
        /// clears it once the use deadline has passed, and OnClickScListButton forwards the current
        /// value.
        /// </summary>
        private bool _isHaveTicket = false;

        // 特別募集
        [SerializeField] private GameObject _rootSpecial;
        [SerializeField] private UITexture _specialBanner;
        [SerializeField] private UITexture _specialTitle;
        [SerializeField] private UISprite _specialCount;
        [SerializeField] private UILabel _specialTextExplain;
        [SerializeField] private UILabel _specialTextSpan;
        [SerializeField] private UILabel _specialTextCount;
        [SerializeField] private UILabel _specialTextJewel;
        [SerializeField] private UILabel _specialTextButtonSingleTitle;
        [SerializeField] private UILabel _specialTextButtonSingleValue;
        [SerializeField] private UILabel _specialTextButtonCaution;
        [SerializeField] private StageButton2D _specialExeButton;

        /// <summary>
        /// Receiver of every button action. It must be set before SetGachaData runs the SC path,
        /// which may call CheckTicketTutorial, and before any click handler fires.
        /// </summary>
        private GachaSelectPlate _selectPlate;

        /// <summary>
        /// Stored only at the very end of SetGachaData, so the click handlers always act on the
        /// most recently configured gacha.
        /// </summary>
        private int _gachaId;
        /// <summary>
        /// Draw count forwarded by OnClickExeMultiButton. SetGachaData resets it to 0, and only the
        /// platinum, ticket and paid normal paths set it. The SC and special paths leave it at 0.
        /// </summary>
        private int _multiDrawNum;
        /// <summary>
        /// Mirrors LocalData's isSkipGacha option. It is loaded in Init and flipped and saved in
        /// OnClickSkipButton.
        /// </summary>
        private bool _isSkip = false;

        private int _frameCounter = 0;

        private int _scId = 0;

        private void Awake()
        {
        }
        private void Start()
        {
        }

        /// <summary>
        /// Reads the saved skip preference and shows the matching skip button, then caches the two
        /// data manager singletons. It must run before the first Update, SetCount or SetGachaData
        /// call, because each of those uses the cached managers.
        /// </summary>
        public void Init()
        {
            var userDataOption = SingletonMonoBehaviour<LocalData>.instance.option;
            _isSkip = userDataOption.isSkipGacha;
            SetSkipButton(_isSkip);

            _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
        }

        /// <summary>
        /// Counts frames, and on the 30th runs both refreshes and resets the counter. The refresh
        /// therefore happens on frames 30, 60, 90 and so on after the plate becomes active.
        /// </summary>
        private void Update()
        {
            _frameCounter++;
            if(_frameCounter >= UPDATE_FRAME)
            {
                UpdateJewelInfo();
                UpdateTicketLimit();
                _frameCounter = 0;
            }
        }

        /// <summary>
        /// Stores the select plate that receives all forwarded button actions and the SC tutorial
        /// check.
        /// </summary>
        public void SetSelectPlate( GachaSelectPlate obj )
        {
            _selectPlate = obj;
        }

        /// <summary>
        /// Shows the plate's position in a series, such as index 2 of maxCount 3, on the platinum,
        /// ticket, SC and special counters. A maxCount of 1 or less hides all four counters
        /// instead. All four counters are written whichever layout is visible, so switching layouts
        /// later needs no second call.
        /// </summary>
        public void SetCount( int index, int maxCount )
        {
            if( maxCount > 1 )
            {
                _platinumCount.gameObject.SetActive( true );

                // The platinum and ticket counters use the Gacha0124 format, while the SC and
                // special counters use Gacha0147. All four receive the same index and maxCount
                // arguments.
                _platinumTextCount.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0124 ), index, maxCount );

                _ticketCountObj.SetActive( true );
                _ticketTextCount.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0124 ), index, maxCount );

                _scCountObj.SetActive( true );
                _scCountLabel.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0147 ), index, maxCount );

                // 特別募集
                _specialCount.gameObject.SetActive( true );
                _specialTextCount.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0147 ), index, maxCount );
            }
            else
            {
                _platinumCount.gameObject.SetActive( false );
                _ticketCountObj.SetActive( false );
                _scCountObj.SetActive( false );
                _specialCount.gameObject.SetActive( false );
            }
        }

        /// <summary>
        /// Rewrites the free and paid jewel counts on the platinum and SC jewel labels from the
        /// current work user data. Purchases made elsewhere therefore appear within 30 frames.
        /// </summary>
        private void UpdateJewelInfo()
        {
            WorkUserData.UserData userData = _workDataManager.userData.userData;

            // 有償無償ジュエルの表示も更新
            _platinumTextJewel.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0122 ), userData.jewelFree, userData.jewelPurchase );
            _scTextJewelsNum.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0122 ), userData.jewelFree, userData.jewelPurchase );
        }

        /// <summary>
        /// Runs only when the SC path has loaded ticket data and the user held the ticket. While
        /// the server timestamp is before the use deadline, it shows the remaining time. Once the
        /// deadline passes, it writes the Gacha0128 text and clears _isHaveTicket, so later ticks
        /// do no more work.
        /// </summary>
        private void UpdateTicketLimit()
        {
            if( _scTicketData != null )
            {
                if( _isHaveTicket )
                {
                    // The deadline is looked up by the master item id, which the SC path loads
                    // with the same id as the gacha.
                    long time = _workDataManager.scData.GetScUseLimitTime((int)_scTicketData.id);
                    if (TimeUtil.GetServerTimeStamp() < time)
                    {
                        string leftTime = TimeUtil.GetRestTimeStringDetail(time);
                        bool hours24 = TimeUtil.is24hoursLeft(time);
                        // TimeUtil.is24hoursLeft chooses between the two frame sprites. A true
                        // result gives frame_80, and any other result, including expiry, gives
                        // frame_79.
                        if (hours24)
                        {
                            _scTimeLimitFrame.spriteName = "frame_80";
                        }
                        else
                        {
                            _scTimeLimitFrame.spriteName = "frame_79";
                        }

                        _scTextTimeLimit.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0127 ), leftTime );
                    }
                    else
                    {
                        _scTextTimeLimit.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0128 );
                        _scTimeLimitFrame.spriteName = "frame_79";
                        _isHaveTicket = false;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the static SC labels. ticketNum is the owned ticket count, maxCount is the
        /// remaining purchase allowance, and cost is the shop's jewel number. The time-limit label
        /// is emptied here and stays empty until the next UpdateTicketLimit tick fills it, which
        /// can take up to 30 frames.
        /// </summary>
        private void InitScTicketInfo( int ticketNum, int maxCount, int cost )
        {
                _scTextRateList.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0123 );
                _scSpanLabel.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0117 );
                _scTextJewels.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0072 );
                _scTextButtonHelp.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0113 );
                _scTextButtonInfo.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0008 );

                _scTextBuyInfo.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0110 ), maxCount );
                _scTextBuyNum.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0114 ), cost );
                _scTextBuyTitle.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0087 );
                _scTextUseTicket.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0089 );
                _scTextTicketInfo.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0090 );
                _scTextTicketNum.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0112 ), ticketNum );
                _scTextTimeLimitInfo.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0111 );
                _scTextTimeLimit.text = string.Empty;
        }

        /// <summary>
        /// Configures the plate for one gacha id. When gachaId equals sc, the jewel-shop SC page is
        /// built. Otherwise the master gacha type picks the special, platinum, ticket or normal
        /// page. isEnableFirstBonus and costFirst only affect the platinum page.
        /// </summary>
        public void SetGachaData(int gachaId, bool isEnableFirstBonus = false, int costFirst = 0, int sc = 0)
        {
            // Set before branching so every layout except Normal ends with the platina frame.
            _frame.spriteName = FRAME_PLATINA;

            WorkUserData.UserData userData = _workDataManager.userData.userData;

            // Reset so a layout that does not set a draw count never inherits the previous gacha's
            // count.
            _multiDrawNum = 0;

            // プラチナチケット初期化
            _scId = 0;
            int ticketNum = 0;
            bool isSc = false;
            // The SC page is chosen purely by id equality with the sc argument. With the default
            // sc of 0, only a gachaId of 0 would take this path.
            if( gachaId == sc )
            {
                isSc = true;
                _scId = sc;
            }

            if( isSc )
            {
                int scMaxBuyNumber = 0;
                int scJewelNum = 0;
                int scBuyCount = 0;
                // The SC id is also the jewel shop view value. If no shop entry matches, none of
                // the SC setup below runs, including the root toggles.
                var jewelShop = _masterDataManager.masterJewelShop.GetWithViewValue(gachaId);
                if(jewelShop != null)
                {
                    scJewelNum = jewelShop.jewelNum;
                    scBuyCount = SingletonMonoBehaviour<WorkDataManager>.instance.jewelShopData.GetUserBuyCount(jewelShop.id);
                    // This is the remaining purchase allowance. For example, a maxBuyNum of 3 with
                    // 1 purchase made gives 2, which InitScTicketInfo shows through the Gacha0110
                    // format.
                    scMaxBuyNumber = jewelShop.maxBuyNum - scBuyCount;

                    WorkItemData.ItemData itemData = null;
                    // The SC id doubles as the key into the user's item dictionary. A missing
                    // entry leaves ticketNum at 0.
                    if( _workDataManager.itemData.dictionary.ContainsKey(gachaId) )
                    {
                        itemData = _workDataManager.itemData.dictionary[gachaId];
                        ticketNum = itemData.num;
                    }

                    _scId = gachaId;

                    //  SC
                    _frame.spriteName = FRAME_PLATINA;
                    // Each layout path turns one of the five roots on and the other four off. The
                    // SC path shows only _rootSc.
                    _rootPlatinum.gameObject.SetActive( false );
                    _rootTicket.gameObject.SetActive( false );
                    _rootNormal.gameObject.SetActive( false );
                    _rootSc.SetActive( true );
                    _rootSpecial.SetActive( false );

                    // The "D5" format zero-pads the id to five digits. An id of 123 loads
                    // "GachaSelect/00123/banner_00123" and "GachaSelect/00123/title_00123".
                    var bannerPath = string.Format( "GachaSelect/{0:D5}/banner_{0:D5}", _scId );
                    var titlePath = string.Format( "GachaSelect/{0:D5}/title_{0:D5}", _scId );

                    var bannerTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(bannerPath);
                    var titleTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(titlePath);

                    // SC
                    _scBanner.mainTexture = bannerTexture;
                    _scBanner.width = PLATINUM_GACHA_WIDTH;
                    _scBanner.height = SC_BANNER_HEIGHT;

                    _scTitle.mainTexture = titleTexture;
                    // Title sizes come from the loaded texture's own width and height through
                    // calcTextureSize, unlike the banner's fixed size. A null title texture would
                    // throw here.
                    _scTitle.width = ResourcesManager.calcTextureSize( titleTexture.width );
                    _scTitle.height = ResourcesManager.calcTextureSize( titleTexture.height );
                    _scTextExplain.text = jewelShop.discription;

                    _scTopObjs.SetActive( true );

                    // インフォメーション
                    var objHelp = _scTextButtonHelp.transform.parent.gameObject;
                    var objInfo = _scTextButtonInfo.transform.parent.gameObject;
                    var pos = objInfo.transform.localPosition;
                    objHelp.SetActive( true );
                    pos.x = SC_INFO_DEFAULT_POS_X;
                    pos.y = SC_INFO_DEFAULT_POS_Y;
                    objInfo.transform.localPosition = pos;

                    // 購入限定はテキストとボタンを移動
                    if( jewelShop.viewType == 2 )
                    {
                        _scTopObjs.SetActive( false );
                        objHelp.SetActive( false );
                        pos.x = SC_INFO_LOTTERY_POS_X;
                        pos.y = SC_INFO_LOTTERY_POS_Y;
                        objInfo.transform.localPosition = pos;
                        _scTextExplain.text = StageUtil.ReplaceNewLine(jewelShop.discription);
                    }

                    // The purchase deadline comes from work jewel shop data by shop entry id and
                    // is shown in Japan time through ToUserTimeJapan.
                    long parchaseDeadline = SingletonMonoBehaviour<WorkDataManager>.instance.jewelShopData.GetShopParchaseDeadline(jewelShop.id);
                    _scSpanText.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0129 ),
                        TimeUtil.ToUserTimeJapan(parchaseDeadline));

                    // The comparison is strict, so a server timestamp exactly equal to the
                    // deadline still counts as open.
                    bool isEndPurchase = TimeUtil.GetServerTimeStamp() > parchaseDeadline;
                    WorkItemData workItemData = _workDataManager.itemData;
                    // Possession is decided by the item count, not by ticketNum above. The
                    // time-limit frame is shown only when the count is above zero, and
                    // _isHaveTicket follows the same test so UpdateTicketLimit runs only then.
                    if (workItemData.dictionary.ContainsKey(_scId))
                    {
                        WorkItemData.ItemData scItemData = workItemData.dictionary[_scId];
                        if (scItemData.num > 0)
                        {
                            _isHaveTicket = true;
                            _scTimeLimitFrame.gameObject.SetActive(true);
                        }
                        else
                        {
                            _isHaveTicket = false;
                            _scTimeLimitFrame.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        _isHaveTicket = false;
                        _scTimeLimitFrame.gameObject.SetActive(false);
                    }

                    // チケット購入
                    if( jewelShop.maxBuyNum == scBuyCount )
                    {
                        // buy
                        _buyOkObj.SetActive( false );
                        _buyNgObj.SetActive( true );
                        _buyTicketButton.isEnabled = false;
                        _scTextBuyNg.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0091 );
                    }
                    else if( isEndPurchase)
                    {
                        _buyOkObj.SetActive( false );
                        _buyNgObj.SetActive( true );
                        _buyTicketButton.isEnabled = false;
                        _scTextBuyNg.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0092 );
                    }
                    else
                    {
                        _buyOkObj.SetActive( true );
                        _buyNgObj.SetActive( false );
                        _buyTicketButton.isEnabled = true;
                    }
                    // Loaded after the possession check so UpdateTicketLimit can start on the next
                    // refresh tick with both values in place.
                    _scTicketData = _masterDataManager.masterItemData.Get( _scId );

                    // チケット情報
                    InitScTicketInfo(ticketNum, scMaxBuyNumber, scJewelNum);

                    // The ticket tutorial check is skipped when the temp data records that the
                    // selection came from a banner.
                    if(!SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp.isMoveFromBanner)
                    {
                        _selectPlate.CheckTicketTutorial();
                    }
                }
            }
            else
            {
                // Non-SC ids must exist in master gacha data. The type and typeDetail fields are
                // narrowed to byte before being cast to their enums.
                var gachaData = _masterDataManager.masterGachaData.Get( gachaId );

                // プラチナ
                if( (GachaDefine.eGachaType)(byte)gachaData.type == GachaDefine.eGachaType.Platinum )
                {
                    var platinumGachatype = (GachaSelectDefine.eGachaPlatinumType)(byte)gachaData.typeDetail;
                    // Both Sp and SpFree platinum subtypes use the special page instead of the
                    // platinum page.
                    if (platinumGachatype == GachaSelectDefine.eGachaPlatinumType.SpFree ||
                        platinumGachatype == GachaSelectDefine.eGachaPlatinumType.Sp)
                    {
                        _rootPlatinum.gameObject.SetActive( false );
                        _rootTicket.gameObject.SetActive( false );
                        _rootNormal.gameObject.SetActive( false );
                        _rootSc.SetActive( false );
                        _rootSpecial.SetActive( true );

                        string exeTag = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0145 );
                        // Clearing first keeps a reused plate from stacking click handlers from
                        // earlier SetGachaData calls. Exactly one handler is bound per call.
                        _specialExeButton.onClick.Clear();
                        if (platinumGachatype == GachaSelectDefine.eGachaPlatinumType.SpFree)
                        {
                            // NGUI's EventDelegate resolves the target method by its name string,
                            // so renaming OnClickExeSpecialButton or
                            // OnClickExeSpecialPurchaseButton would break this binding silently.
                            // SpFree binds the ten-draw handler with the Gacha0146 caution text.
                            // Sp binds the special purchase handler with the Gacha0145 text.
                            EventDelegate cbOnClick = new EventDelegate(this, "OnClickExeSpecialButton");
                            _specialExeButton.onClick.Add(cbOnClick);
                            exeTag = _masterDataManager.GetStaticText(StaticText.TextId.Gacha0146);
                        }
                        else
                        {
                            EventDelegate cbOnClick = new EventDelegate(this, "OnClickExeSpecialPurchaseButton");
                            _specialExeButton.onClick.Add(cbOnClick);
                            exeTag = _masterDataManager.GetStaticText(StaticText.TextId.Gacha0145);
                        }
                        var bannerPath = string.Format( "GachaSelect/{0:D5}/banner_{0:D5}", gachaId );
                        var titlePath = string.Format( "GachaSelect/{0:D5}/title_{0:D5}", gachaId );

                        var bannerTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(bannerPath);
                        var titleTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(titlePath);

                        // プラチナ
                        _specialBanner.mainTexture = bannerTexture;
                        _specialBanner.width = PLATINUM_GACHA_WIDTH;
                        _specialBanner.height = PLATINUM_GACHA_HEIGHT;

                        _specialTitle.mainTexture = titleTexture;
                        _specialTitle.width = ResourcesManager.calcTextureSize( titleTexture.width );
                        _specialTitle.height = ResourcesManager.calcTextureSize( titleTexture.height );
                        _specialTextExplain.text = gachaData.discription;

                        string strSingleTitle = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0004 );
                        string strSpan = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0129 );
                        string strJewelNum = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0122 );
                        string strCost = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0114 );
                        // The special page reuses the platinum formats. The single title is
                        // formatted with 1, the span uses the gacha end date in user time, the
                        // jewel text uses the free and paid counts, and the cost label shows
                        // multiCost.
                        _specialTextButtonSingleTitle.text = string.Format( strSingleTitle, 1 );
                        _specialTextSpan.text = string.Format( strSpan, TimeUtil.ToUserTime( gachaData.endDate ) );
                        _specialTextJewel.text = string.Format( strJewelNum, userData.jewelFree, userData.jewelPurchase );
                        _specialTextButtonSingleValue.text = string.Format(strCost, gachaData.multiCost);
                        _specialTextButtonCaution.text = exeTag;
                    }
                    else
                    {
                        _rootPlatinum.gameObject.SetActive( true );
                        _rootTicket.gameObject.SetActive( false );
                        _rootNormal.gameObject.SetActive( false );
                        _rootSc.SetActive( false );
                        _rootSpecial.SetActive( false );

                        // A premium draw counts as free when temp data holds a free entry for this
                        // id with either the single or the ten-draw flag set.
                        bool isFreePremiumGacha = false;
                        var gachaSelectTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
                        if( gachaSelectTemp.isExistGachaFreeData( gachaId ) )
                        {
                            TempData.GachaSelectTempData.GachaFreeData gachaFreeData = gachaSelectTemp.GetGachaFreeData( gachaId );
                            if ( gachaFreeData.isFreePremiumGacha || gachaFreeData.isFreePremium10)
                            {
                                isFreePremiumGacha = true;
                            }
                        }

                        var bannerPath = string.Format( "GachaSelect/{0:D5}/banner_{0:D5}", gachaId );
                        var titlePath = string.Format( "GachaSelect/{0:D5}/title_{0:D5}", gachaId );

                        var bannerTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(bannerPath);
                        var titleTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(titlePath);

                        // プラチナ
                        _platinumBanner.mainTexture = bannerTexture;
                        _platinumBanner.width = PLATINUM_GACHA_WIDTH;
                        _platinumBanner.height = PLATINUM_GACHA_HEIGHT;

                        _platinumTitle.mainTexture = titleTexture;
                        _platinumTitle.width = ResourcesManager.calcTextureSize( titleTexture.width );
                        _platinumTitle.height = ResourcesManager.calcTextureSize( titleTexture.height );
                        _platinumTextExplain.text = gachaData.discription;

                        _platinumTextSpan.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0129 ),
                            TimeUtil.ToUserTime( gachaData.endDate ) );
                        _platinumTextJewel.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0122 ),
                            userData.jewelFree, userData.jewelPurchase );

                        // Both multi title labels receive the same text so that either one can be
                        // shown later by SetMultiBottonColor.
                        _platinumTextButtonSingleTitle.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0004 ), 1 );
                        _platinumTextButtonMultiTitle.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0004 ), gachaData.multiDrawNum );
                        _platinumTextButtonMultiTitleForRed.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Gacha0004), gachaData.multiDrawNum);
                        _platinumTextButtonSingleValue.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0114 ), gachaData.singleCost );
                        _platinumTextButtonMultiValue.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0114 ), gachaData.multiCost );
                        _platinumTextButtonFirstValue.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Gacha0114), costFirst);
                        // The platinum page takes its draw count straight from master data.
                        // OnClickExeMultiButton may still replace it with a free ten-draw's count.
                        _multiDrawNum = gachaData.multiDrawNum;

                        // The multi button colour ends as follows. It is red whenever the free
                        // ten-draw flag is set or the first bonus is disabled, and white only when
                        // the first bonus is enabled and the ten-draw is not free. The same
                        // outcome holds in the non-free branches below.
                        if( isFreePremiumGacha )
                        {
                            // FreePremiumGacha
                            TempData.GachaSelectTempData.GachaFreeData gachaFreeData = gachaSelectTemp.GetGachaFreeData( gachaId );
                            if ( gachaFreeData.isFreePremiumGacha )
                            {
                                // The free text replaces the cost, is centred, and the cost icon
                                // is hidden. The same pattern is used for the multi button when
                                // the free ten-draw flag is set.
                                _platinumTextButtonSingleValue.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0148 ) );
                                _platinumTextButtonSingleValue.alignment = NGUIText.Alignment.Center;
                                _platinumIconSingle.gameObject.SetActive( false );
                            }
                            else
                            {
                                _platinumIconSingle.gameObject.SetActive( true );
                            }
                            if ( gachaFreeData.isFreePremium10 )
                            {
                                _platinumTextButtonMultiValue.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0148 ) );
                                _platinumTextButtonMultiValue.alignment = NGUIText.Alignment.Center;
                                _platinumIconMulti.gameObject.SetActive( false );
                                // The ribbon appears only with a free ten-draw. Every other
                                // platinum branch hides it.
                                _ribbonSprite.gameObject.SetActive( true );
                                SetMultiBottonColor(true);
                            }
                            else
                            {
                                _platinumIconMulti.gameObject.SetActive( true );
                                _ribbonSprite.gameObject.SetActive( false );
                                //Firstbonusを有効にしている場合、通常のカラーにする
                                if ( isEnableFirstBonus ) 
                                {
                                    SetMultiBottonColor(false);
                                }
                            }
                            // When the first bonus is disabled, the first-draw button is disabled,
                            // its warning is shown, and the multi button is forced red, overriding
                            // any white set just above.
                            if ( isEnableFirstBonus )
                            {
                                _platinumTextButtonFirstWarning.gameObject.SetActive( false );
                                _platinumButtonFirst.isEnabled = true;
                            }
                            else
                            {
                                _platinumTextButtonFirstWarning.gameObject.SetActive( true );
                                _platinumButtonFirst.isEnabled = false;
                                SetMultiBottonColor(true);
                            }
                        }
                        else if (isEnableFirstBonus)
                        {
                            // This is the paid platinum case with the first bonus available. Both
                            // cost icons are shown, the warning is hidden, the first-draw button
                            // is enabled, and the multi button is white.
                            _platinumIconSingle.gameObject.SetActive(true);
                            _platinumIconMulti.gameObject.SetActive(true);
                            _platinumTextButtonFirstWarning.gameObject.SetActive(false);
                            SetMultiBottonColor(false);
                            _platinumButtonFirst.isEnabled = true;
                            _ribbonSprite.gameObject.SetActive(false);
                        }
                        else
                        {
                            // This is the paid platinum case without the first bonus. The warning
                            // is shown, the first-draw button is disabled, and the multi button is
                            // red.
                            _platinumIconSingle.gameObject.SetActive(true);
                            _platinumIconMulti.gameObject.SetActive(true);
                            _platinumTextButtonFirstWarning.gameObject.SetActive(true);
                            SetMultiBottonColor(true);
                            _platinumButtonFirst.isEnabled = false;
                            _ribbonSprite.gameObject.SetActive(false);
                        }
                    }
                }
                // スター召喚チケット
                else if( (GachaDefine.eGachaType)(byte)gachaData.type == GachaDefine.eGachaType.Ticket )
                {
                    // The ticket page sizes only its banner, at 364x398. It shows the owned ticket
                    // count with the Gacha0014 format and the Gacha0141 title.
                    _frame.spriteName = FRAME_PLATINA;
                    _rootPlatinum.gameObject.SetActive( false );
                    _rootTicket.gameObject.SetActive( true );
                    _rootNormal.gameObject.SetActive( false );
                    _rootSc.SetActive( false );
                    _rootSpecial.SetActive( false );

                    var bannerPath = string.Format( "GachaSelect/{0:D5}/banner_{0:D5}",gachaId );
                    var bannerTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(bannerPath);

                    _ticketBanner.mainTexture = bannerTexture;
                    _ticketBanner.width = PLATINUM_GACHA_WIDTH;
                    _ticketBanner.height = TICKET_GACHA_HEIGHT;

                    _ticketTextPointTitle.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0141 );
                    // The owned ticket count is looked up from the gacha's baseId. The same number
                    // drives both the point label and the multi-draw count.
                    int itemNum = StageUtil.GetGachaTicketNum( gachaData.baseId );
                    _ticketTextPoint.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0014 ), itemNum );
                
                    // A master multi count of exactly 10 hides the multi button whatever the user
                    // owns. Otherwise the button offers as many tickets as are owned, up to 10.
                    if( gachaData.multiDrawNum == 10 )
                    {
                        _ticketButtonMulti.gameObject.SetActive( false );
                    }
                    else
                    {
                        // For example, owning 15 tickets caps the count at 10, so the button reads
                        // 10 draws. Owning 1 or 0 hides the button.
                        if( itemNum > 10 )
                        {
                            itemNum = 10;
                        }
                        if( itemNum > 1 )
                        {
                            _ticketTextButtonMultiTitle.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0019 ), itemNum );
                            _ticketTextButtonMultiValue.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0126 ), itemNum );
                            _ticketButtonMulti.gameObject.SetActive( true );
                        }
                        else
                        {
                            _ticketButtonMulti.gameObject.SetActive( false );
                        }
                    }
                    _ticketTextButtonSingleTitle.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0004 ), 1 );
                    _ticketTextButtonSingleValue.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0126 ), 1 );
                    _ticketTextTitle.text = gachaData.name;
                    _ticketTextExplain.text = gachaData.discription;

                    // This is the ticket count after the cap in the non-10 case. The multi handler
                    // forwards it as the draw count.
                    _multiDrawNum = itemNum;
                }
                // 通常
                else if( (GachaDefine.eGachaType)(byte)gachaData.type == GachaDefine.eGachaType.Normal )
                {
                    // The normal page uses the local frame and sizes its banner from the loaded
                    // texture rather than a fixed size.
                    _frame.spriteName = FRAME_LOCAL;
                    _rootPlatinum.gameObject.SetActive( false );
                    _rootTicket.gameObject.SetActive( false );
                    _rootNormal.gameObject.SetActive( true );
                    _rootSc.SetActive( false );
                    _rootSpecial.SetActive( false );

                    var bannerPath = string.Format( "GachaSelect/{0:D5}/banner_{0:D5}",gachaId );
                    Texture2D texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(bannerPath);
                    _normalBanner.mainTexture = texture;
                    _normalBanner.width = ResourcesManager.calcTextureSize( texture.width );
                    _normalBanner.height = ResourcesManager.calcTextureSize( texture.height );

                    _normalTextButtonSingleTitle.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0004 ), 1 );

                    // ローカル召喚無料化
                    TempData.GachaSelectTempData gachaSelectTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
                    // While temp data marks the local gacha as free, the single cost label shows
                    // the Gacha0018 text and the multi button is hidden. _multiDrawNum stays 0,
                    // and the single button's enabled state is left unchanged.
                    if( gachaSelectTemp.isFreeLocalGacha )
                    {
                        _normalTextButtonSingleValue.text = _masterDataManager.GetStaticText( StaticText.TextId.Gacha0018 );
                        _normalButtonMulti.gameObject.SetActive( false );
                    }
                    else
                    {
                        WorkCardData cardData = _workDataManager.cardData;

                        // This is integer division of friend points by the single cost, so
                        // singleCost must be non-zero here. For example, 250 points at a cost of
                        // 20 gives 12 affordable draws.
                        int singleEnable = userData.friendPoint/gachaData.singleCost;

                        int cardMaxMax = userData.cardMaxNum;
                        int cardNUm = cardData.GetMemberCount();
                        // This is the number of free card slots. For example, a cardMaxNum of 100
                        // with 95 members gives 5.
                        int iCardMorechance = cardMaxMax - cardNUm;

                        int tenEnable = userData.friendPoint/gachaData.singleCost;

                        // The draw count is the smallest of affordable draws, free slots and 10.
                        // With 12 affordable and 5 free slots, the result is 5.
                        if( iCardMorechance < singleEnable )
                        {
                            singleEnable = iCardMorechance;
                        }
                        if( tenEnable < singleEnable )
                        {
                            singleEnable = tenEnable;
                        }
                        if( singleEnable > 10 )
                        {
                            singleEnable = 10;
                        }

                        // The multi button appears only for at least 2 draws. Its cost is
                        // singleCost times the count, for example 20 × 5 = 100 points.
                        if (singleEnable >= 2)
                        {
                            _normalTextButtonMultiTitle.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0019 ), singleEnable );
                            _normalTextButtonMultiValue.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0125 ), gachaData.singleCost * singleEnable );
                            _normalButtonMulti.gameObject.SetActive( true );
                        }
                        else
                        {
                            _normalButtonMulti.gameObject.SetActive( false );
                        }

                        // The single button depends only on affording one draw. Free card slots
                        // are not checked for it.
                        if( tenEnable > 0 )
                        {
                            _normalButtonSingle.isEnabled = true;
                        }
                        else
                        {
                            _normalButtonSingle.isEnabled = false;
                        }

                        _normalTextButtonSingleValue.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0125 ), gachaData.singleCost );
                        // The multi handler forwards this capped count as the draw count.
                        _multiDrawNum = singleEnable;
                    }
                    _normalTextExplain.text = gachaData.discription;

                    _normalTextTitle.text = gachaData.name;
                    // Friend points are shown with the same Gacha0125 format used for the normal
                    // page's costs.
                    _normalTextPoint.text = string.Format( _masterDataManager.GetStaticText( StaticText.TextId.Gacha0125 ), userData.friendPoint );
                }
            }

            _gachaId = gachaId;
        }

        /// <summary>
        /// The idol, info, first, ticket, rate-list and help handlers forward the stored id
        /// unchanged, except help, which takes no id.
        /// </summary>
        public void OnClickIdolButton()
        {
            _selectPlate.OnClickIdolButton( _gachaId );
        }


        public void OnClickInfoButton()
        {
            _selectPlate.OnClickInfoButton( _gachaId );
        }

        /// <summary>
        /// If temp data marks a free single premium draw for this gacha, the free gacha id from
        /// that entry is sent instead of the plate's own id.
        /// </summary>
        public void OnClickExeSingleButton()
        {
            int gachaId = _gachaId;
            TempData.GachaSelectTempData gachaSelectTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
            if( gachaSelectTemp.isExistGachaFreeData( gachaId ) )
            {
                TempData.GachaSelectTempData.GachaFreeData gachaFreeData = gachaSelectTemp.GetGachaFreeData( gachaId );
                if( gachaFreeData.isFreePremiumGacha )
                {
                    gachaId = gachaFreeData.gachaIdFreePremium;
                }
            }
            _selectPlate.OnClickExeSingleButton( gachaId );
        }

        /// <summary>
        /// If temp data marks a free premium ten-draw, both the id and the draw count are replaced.
        /// The count comes from the master multiDrawNum of the free gacha, not from _multiDrawNum.
        /// </summary>
        public void OnClickExeMultiButton()
        {
            int gachaId = _gachaId;
            int drawNum = _multiDrawNum;
            TempData.GachaSelectTempData gachaSelectTemp = SingletonMonoBehaviour<TempData>.instance.gachaSelectTemp;
            if( gachaSelectTemp.isExistGachaFreeData( gachaId ) )
            {
                TempData.GachaSelectTempData.GachaFreeData gachaFreeData = gachaSelectTemp.GetGachaFreeData( gachaId );
                if( gachaFreeData.isFreePremium10 )
                {
                    MasterGachaData.GachaData gachaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterGachaData.Get( gachaFreeData.gachaIdFreePremium10 );
                    gachaId = gachaFreeData.gachaIdFreePremium10;
                    drawNum = gachaData.multiDrawNum;
                }
            }
            _selectPlate.OnClickExeMultiButton( gachaId, drawNum );
        }

        public void OnClickExeFirstButton()
        {
            _selectPlate.OnClickExeFirstButton( _gachaId );
        }

        public void OnClickExeTicketButton()
        {
            _selectPlate.OnClickExeTicketButton( _gachaId );
        }

        /// <summary>
        /// Forwards the current possession flag, which UpdateTicketLimit may have cleared since
        /// setup once the ticket's use deadline passed.
        /// </summary>
        public void OnClickScListButton()
        {
            _selectPlate.OnClickScListButton( _gachaId, _isHaveTicket );
        }

        public void OnClickRateListButton()
        {
            _selectPlate.OnClickRateListButton( _gachaId );
        }

        public void OnClickHelpButton()
        {
            _selectPlate.OnClickHelpButton();
        }


        /// <summary>
        /// Flips the preference, saves it to LocalData at once, and then swaps the visible skip
        /// button to match.
        /// </summary>
        public void OnClickSkipButton()
        {
            _isSkip = !_isSkip;
            var userDataOption = SingletonMonoBehaviour<LocalData>.instance.option;
            userDataOption.isSkipGacha = _isSkip;
            userDataOption.Save();

            SetSkipButton( _isSkip );
        }

        /// <summary>
        /// Exactly one of the two normal-page skip buttons is active. The On button is shown when
        /// skipping is enabled.
        /// </summary>
        private void SetSkipButton(bool isSkip)
        {
            if( isSkip )
            {
                _normalButtonSkipOff.gameObject.SetActive( false );
                _normalButtonSkipOn.gameObject.SetActive( true );
            }
            else
            {
                _normalButtonSkipOff.gameObject.SetActive( true );
                _normalButtonSkipOn.gameObject.SetActive( false );
            }
        }


        /// <summary>
        /// Bound by name for the SpFree special gacha. It requests a fixed ten-draw through the
        /// multi path rather than _multiDrawNum, which is 0 on the special page.
        /// </summary>
        private void OnClickExeSpecialButton()
        {
            _selectPlate.OnClickExeMultiButton( _gachaId, 10 );
        }

        /// <summary>
        /// Bound by name for the Sp special gacha, where the select plate handles the purchase
        /// flow.
        /// </summary>
        private void OnClickExeSpecialPurchaseButton()
        {
            _selectPlate.OnClickExeSpecialButton( _gachaId );
        }

        /// <summary>
        /// A true flag shows the red title label and the red sprite pair, and false shows the white
        /// ones. Both title labels hold the same text, so only visibility and sprites change.
        /// </summary>
        private void SetMultiBottonColor(bool flag)
        {
            if(flag)
            {
                _platinumTextButtonMultiTitle.gameObject.SetActive(false);
                _platinumTextButtonMultiTitleForRed.gameObject.SetActive(true);

                _platinumButtonMulti.normalSprite = BUTTON_RED_STAR;
                _platinumButtonMulti.pressedSprite = BUTTON_RED_STAR_BK;
            }
            else
            {
                _platinumTextButtonMultiTitle.gameObject.SetActive(true);
                _platinumTextButtonMultiTitleForRed.gameObject.SetActive(false);
                _platinumButtonMulti.normalSprite = BUTTON_WHITE_STAR;
                _platinumButtonMulti.pressedSprite = BUTTON_WHITE_STAR_BK;
            }
        }
    }
}
