/*
 * Builds and drives one panel in a room-item list, filling its labels, thumbnail, buttons,
 * warnings and room-number icons from master data, user data and room data. The panel works as a
 * storehouse, shop, effect or present-giving entry. Init must run first: it caches the data
 * managers and wires the button callbacks. SetAllData then chooses the panel type and fills the
 * panel, and PanelUpdateForShop and UpdatePossessionNum refresh it later. Button clicks check the
 * touch manager, then open popups or place the item. Placement may wait on resource downloads
 * before RoomController creates the item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage{
/// <summary>
/// Each instance holds one item's id, level and count. The serialized _panelType may be overwritten
/// by SetAllData, and every later method branches on it.
/// </summary>
public class RoomItemPanel : MonoBehaviour {

    /******************************
    ** --- 宣言 - --
    *******************************/

    #region パネルタイプ
    public enum ePanelType
    {
        /// <summary>
        /// SetAllData sets STOREHOUSE and GIVEPRESENT itself. SHOP and EFFECT come only from the
        /// value serialized on the prefab.
        /// </summary>
        NONE = 0,
        STOREHOUSE,
        SHOP,
        /// <summary>
        /// In SetAllData, only EFFECT panels show a name, thumbnail and level without a count or
        /// price.
        /// </summary>
        EFFECT,		//ルームのエフェクト設定用
		GIVEPRESENT,
		MAX
    }
    #endregion

    #region 警告タイプ
    /// <summary>
    /// The values from 0 upward index TEXT_WARNING, so their order must match the order Init fills
    /// that array in.
    /// </summary>
    public enum eWarningType : int
    {
        /// <summary>
        /// NONE is -1, so it can never index TEXT_WARNING. SetWarning returns before indexing when
        /// there is no warning.
        /// </summary>
        NONE = -1,
        SETTING_OBJECT_NUMBER_IS_MAX = 0,	//セットするアイテム数が既に上限だった場合
        DONOT_HAVE_ENOUGH_MONEY,			//レアスが足らなかった場合
        CONDITION_ISNOT_RIGHT,				//条件を満たしてなかった場合
        SET_MAX_ITEM,						//セットしているアイテム数が上限だった場合
        MAX,
    }
    #endregion

    #region ボタン種別
    //ボタンの種類
    private enum eButtonType
    {
        INFO,
        SELL,
        SET,
    }
    #endregion

    /******************************
    ** --- 定義 - --
    *******************************/

    //テキスト用定数
    private const string TEXT_PRICE = "{0}";
    /// <summary>
    /// The array has MAX (4) slots, one per warning type. Only Init on a SHOP panel fills it, so
    /// other panel types leave every slot null.
    /// </summary>
    private readonly string[] TEXT_WARNING = new string[(int)eWarningType.MAX];

    //サムネ設定時の名前のフォーマット
    private const string THUMBNAIL_NAME = "{0:000000}_{1}";

    //ルームナンバーアイコン表示用
    private const string ICON_NAME_ROOM_NO = "icon_room_";
    /// <summary>
    /// SetRoomNoIcon scans this many low bits of the room flag, where bit j stands for room j+1.
    /// </summary>
    private const int ROOM_NO_MAX = 16;

    //stratでセットした文字
    private const int EFFECT_INDEX = 1;

    /******************************
    ** --- 変数 - --
    *******************************/

    //名前表示用テキストラベル
    [SerializeField]
    private UILabel _labelName = null;

    //エフェクト効果表示用テキストラベル
    [SerializeField]
    private UILabel _labelEffect = null;

    //所持数表示用テキストラベル
    [SerializeField]
    private UILabel _labelNumber = null;

    //値段表示用テキストラベル
    [SerializeField]
    private UILabel _labelPrice = null;

    //警告文表示用テキストラベル
	[SerializeField]
	private UILabel _labelWarning = null;

	[SerializeField]
	private UILabel _labelWarningUserLevel = null;

    //ルームレベル表示用テキストラベル（STOREHOUSE、EFFECTのみ使用)
    [SerializeField]
    private UILabel _labelLevel = null;

    //サムネイル用テクスチャ
    [SerializeField]
    private UITexture _thumbnailTex = null;

    //情報表示用ボタン
    [SerializeField]
    private StageButton2D _infoButton = null;

    //売却用ボタン(STOREHOUSEのみ使用）
    [SerializeField]
    private StageButton2D _SellButton = null;

    //設置ボタン(STOREHOUSEとSHOPのみ使用）
    [SerializeField]
    private StageButton2D _SetButton = null;

    //売却用ボタンラベル
    [SerializeField]
    private UILabel _labelSellButton = null;

    //設置ボタンラベル
    [SerializeField]
    private UILabel _labelSetButton = null;

    //新商品アイコン（SHOPのみ使用）
	[SerializeField]
	private GameObject _newIcon = null;

    //警告文表示用マスク（SHOPのみ使用）
	[SerializeField]
	private GameObject _maskWarning = null;

    //パネルタイプ
    [SerializeField]
    private ePanelType _panelType;

    //エフェクト効果表示のアルファアニメ
    [SerializeField]
    private TweenAlpha _tweenAlphaEffect = null;

    //ルーム用アイコンラベル配列
    [SerializeField]
    private UISprite[] _roomNoIcons;

    /// <summary>_roomItemId </summary>
    private int _roomItemId = 0;

    /// <summary>_roomItemLevel </summary>
    private int _roomItemLevel = 0;

    /// <summary>_roomItemPossessionNum 所持数</summary>
    private int _roomItemPossessionNum = 0;

    //エフェクト効果のアニメ制御用フラグ
    private bool _flagEffectText = false;
    /// <summary>
    /// _flagEffectText is true while the effect label shows effect text rather than the shop end
    /// time. _flagPlayForward records whether the alpha tween last played forward, so
    /// OnFinishTweenAlpha knows which way to play next.
    /// </summary>
    private bool _flagPlayForward = false;

    /// <summary>ボタン用のデータ </summary>
    private Dictionary<eButtonType, EventDelegate> _callbackFuncDatas = new Dictionary<eButtonType, EventDelegate>();

    //ユーザーデータ
    private WorkDataManager _workDataManager = null;

    //マスターデータ
    private MasterDataManager _masterDataManager = null;

	//ルームデータ
	private RoomDataManager _roomDataManager = null;

	//情報ボタンのアイコン
	private GameObject infoIcon;

    //他ルームアイテムか
    private bool _isOtherRoomItem = false;

    //購入したルームアイテムの今いるRoomID
    private int _otherRoomId = 0;

    /// <summary>
    /// These read-only properties return the values last stored by SetAllData or
    /// UpdatePossessionNum.
    /// </summary>
    public int roomItemId
    {
        get { return _roomItemId; }
    }

    public int roomItemLevel
    {
        get { return _roomItemLevel; }
    }

    public int roomItemPossessionNum
    {
        get { return _roomItemPossessionNum; }
    }


    /// <summary>
    /// An id of 0 means SetAllData has not run yet, so there is nothing to load. Otherwise the
    /// thumbnail load is requested again each time the panel is re-enabled.
    /// </summary>
    void OnEnable()
    {
        if ( _roomItemId == 0 )
        {
            return;
        }

		if (_panelType == ePanelType.GIVEPRESENT)
		{	
			SetThumbnailForIdolGift(_roomItemId);
		}
		else
        {
            // The lookup uses the id from RoomUtil's change-item resolution, so the thumbnail can
            // belong to a different id than _roomItemId.
            MasterRoomItem.RoomItem roomItem = RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId);
            SetThumbnail((int)roomItem.id, _roomItemLevel);
        }
    }

    /// <summary>
    /// Call this once before SetAllData, because that method reads _workDataManager and
    /// _roomDataManager, which are set here. The Create*CallbackFunc methods use Dictionary.Add,
    /// which throws on a duplicate key, so a second call on the same panel would fail.
    /// </summary>
    public void Init()
    {
        _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

        // The switch reads the serialized _panelType, so the buttons wired here follow the
        // prefab's type, not any type SetAllData sets later.
        switch ( _panelType )
        {
            case ePanelType.STOREHOUSE:
                CreateInfoButtonCallbackFunc();
                CreateSellButtonCallbackFunc();
                CreateSetButtonCallbackFunc();
                _labelSellButton.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0033);
                _labelSetButton.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0032);
                break;

            case ePanelType.SHOP:
                CreateInfoButtonCallbackFunc();
                CreateSetButtonCallbackFunc();
                _labelSetButton.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0068);
                // Slots 0 and 3 (item count at max, set items at max) get the same text id.
                TEXT_WARNING[0] = _masterDataManager.GetStaticText(StaticText.TextId.Room0072);
                TEXT_WARNING[1] = _masterDataManager.GetStaticText(StaticText.TextId.Common0009);
                TEXT_WARNING[2] = _masterDataManager.GetStaticText(StaticText.TextId.Room0073);
                TEXT_WARNING[3] = _masterDataManager.GetStaticText(StaticText.TextId.Room0072);
                break;

            case ePanelType.EFFECT:
                CreateInfoButtonCallbackFunc();
                break;

			case ePanelType.GIVEPRESENT:
				_labelSetButton.text = _masterDataManager.GetStaticText(StaticText.TextId.Room0119);
				CreateInfoButtonCallbackFunc();
				CreateSetButtonCallbackFunc();
				break;
        }

        // These managers are fetched after the switch because only the master data manager is
        // needed to set up the labels and callbacks.
        _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
		_roomDataManager = RoomSingleton<RoomDataManager>.instance;
    }

    /*=========================================
	*  概　要：有効フラグの設定
	* 引　数：visibleFlag    true:ON    false:OFF
	* 戻り値：
	* 備  考：
	*
	*========================================*/
    public void SetActive(bool visibleFlag)
    {
        // The info icon's lookup needs the object active. It takes the button's first child and
        // moves it to y = 1, keeping x. Because the two-argument Vector3 constructor is used, z
        // becomes 0.
        this.gameObject.SetActive(visibleFlag);
        if (visibleFlag)
        {
        	infoIcon = _infoButton.transform.GetChild(0).gameObject;
            infoIcon.transform.localPosition = new Vector3(infoIcon.transform.localPosition.x, 1f);
        }

    }

    /*=========================================
    *  概　要：全データ設定
    * 引　数：itemId    10001        アイテムID
    *         possessionNum        1            所持数（ない場合は-1)
    *         level                -1           ルームレベル（ない場合は-1）
    *         popupType            NONE         ポップアップタイプ
    *         isOtherRoomItem      false        他ルームのアイテムか
    * 戻り値：
    * 備  考：
    *
    *========================================*/
    public void SetAllData(int roomItemId, int roomItemPossessionNum = -1, int roomItemLevel = -1, RoomPopupStorehouse.ePopupType popupType = RoomPopupStorehouse.ePopupType.NONE, bool isOtherRoomItem = false, int roomItemSetFlag = -1)
    {
       // The popup type picks the branch. GIVEPRESENTWAREHOUSE makes a gift panel, NONE makes a
       // storehouse panel, and any other type keeps the serialized panel type (SHOP or EFFECT). A
       // level of -1 becomes 1.
       if (popupType == RoomPopupStorehouse.ePopupType.GIVEPRESENTWAREHOUSE)
        {
			_panelType = ePanelType.GIVEPRESENT;
            _roomItemId = roomItemId;
            _roomItemPossessionNum = roomItemPossessionNum;

			// The indexer throws if the item id is missing from the user's item dictionary, so
			// gift panels need an id the user holds.
			WorkItemData.ItemData data = _workDataManager.itemData.dictionary[roomItemId];
			SetTextPossessionNumber(_roomItemPossessionNum, (int)data.GetLimitNum());
			string szName = (string)data.GetName();
			SetTextName(szName);
			
			SetThumbnailForIdolGift(roomItemId);

			// The gift set button is always enabled. Whether a gift can be given is checked on
			// click through IsTouchGivePresentSet.
			_SetButton.isEnabled = true;
			_SetButton.UpdateColor(true);
        }
        else if (popupType == RoomPopupStorehouse.ePopupType.NONE)
        {
            // In the storehouse branch, roomItemSetFlag is the bitmask of rooms holding the item.
            // It is used only when isOtherRoomItem is true.
            _panelType = ePanelType.STOREHOUSE;
            _roomItemId = roomItemId;
            _roomItemPossessionNum = roomItemPossessionNum;
            _isOtherRoomItem = isOtherRoomItem;

            //今のルームのセットしていい最大数取る
            int nowSetMax = _roomDataManager.GetRoomItemCountOfSetRoomItemData();

            // If no level is given (-1), level 1 is used. That keeps the thumbnail, effect text
            // and level label on a valid level.
            if (roomItemLevel != -1)
            {
                _roomItemLevel = roomItemLevel;
            }
            else
            {
                _roomItemLevel = 1;
            }

            //どの部屋にあるか確認して部屋ナンバーのアイコンをセット
            if (_isOtherRoomItem)
            {
                _otherRoomId = roomItemSetFlag;
                // The same mask value is also stored in _otherRoomId, which CreateConfirmPopup
                // passes to GetRoomName.
                SetRoomNoIcon(roomItemSetFlag);
            }
            else
            {
                RoomNoIconDisable();
            }

            // Effect text and thumbnails use the resolved master item. The stored _roomItemId
            // stays the id that was passed in.
            MasterRoomItem.RoomItem masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId);
            int effectId = (int)masterRoomItem.effectID1;
            MasterRoomEffect.RoomEffect masterRoomEffect = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomEffect.Get(effectId);
            string szName = (string)masterRoomItem.name;

            // There are three outcomes. An item with a drawable effect shows its effect text and
            // starts the pulsing fade. A shop item with no effect but an end time shows that time
            // instead. Anything else hides the effect label.
            if (effectId != 0 && masterRoomEffect.CheckDraw((int)masterRoomItem.id))
            {
                SetTextEffect(RoomUtil.GetTextRoomEffect(effectId, _roomItemId, _roomItemLevel));

                if (_panelType == ePanelType.SHOP || _panelType == ePanelType.STOREHOUSE || _panelType == ePanelType.GIVEPRESENT)
                {
                    _tweenAlphaEffect.enabled = true;
                    _tweenAlphaEffect.PlayForward();
                    _flagPlayForward = true;
                }
            }
            else if (effectId == 0 && masterRoomItem.IsShopEndTime() && _panelType == ePanelType.SHOP)
            {
                // The shop end time is converted to the user's local time before it is put into
                // the Room0091 text.
                SetTextTime(string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0091), TimeUtil.ToUserLocalTime((long)masterRoomItem.shopExitTime)));
                _tweenAlphaEffect.enabled = true;
                _tweenAlphaEffect.PlayForward();
                _flagPlayForward = true;
            }
            else
            {
                // Hiding the label here clears any effect text left over from an earlier use of
                // the same panel.
                _labelEffect.gameObject.SetActive(false);
            }

            if (_panelType == ePanelType.STOREHOUSE)
            {
                SetTextName(szName);
                SetTextPossessionNumber(_roomItemPossessionNum);
                SetThumbnail((int)masterRoomItem.id, _roomItemLevel);
                SetTextRoomItemLevel(_roomItemLevel, (int)masterRoomItem.maxLevel);

                // Selling is blocked when the master sell price is 0 or the item sits in another
                // room. The label text is set directly instead of coming from master text.
                if ((int)masterRoomItem.sellPrice == 0 || isOtherRoomItem)
                {
                    _SellButton.isEnabled = false;
                    _SellButton.UpdateColor(true);
                    _labelSellButton.text = "売却不可";
                }
                else
                {
                    _SellButton.isEnabled = true;
                    _SellButton.UpdateColor(true);
                    _labelSellButton.text = "売却";
                }

                // The set button is disabled only when the count of items set in the current room
                // equals setRoomItemMax exactly.
                if (nowSetMax == _roomDataManager.setRoomItemMax)
                {
                    _SetButton.isEnabled = false;
                }
                else
                {
                    _SetButton.isEnabled = true;
                }
                _SetButton.UpdateColor(true);
            }
        }
        else
        {
            // The SHOP and EFFECT branch does not touch _isOtherRoomItem or the room-number icons.
            _roomItemId = roomItemId;
            _roomItemPossessionNum = roomItemPossessionNum;

            if (roomItemLevel != -1)
            {
                _roomItemLevel = roomItemLevel;
            }
            else
            {
                _roomItemLevel = 1;
            }

            MasterRoomItem.RoomItem masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId);
            int effectId = (int)masterRoomItem.effectID1;
            MasterRoomEffect.RoomEffect masterRoomEffect = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomEffect.Get(effectId);
            string szName = (string)masterRoomItem.name;

            // In this branch the fade starts only for SHOP panels. An EFFECT panel shows the text
            // without pulsing.
            if (effectId != 0 && masterRoomEffect.CheckDraw((int)masterRoomItem.id))
            {
                SetTextEffect(RoomUtil.GetTextRoomEffect(effectId, _roomItemId, _roomItemLevel));

                if (_panelType == ePanelType.SHOP || _panelType == ePanelType.STOREHOUSE)
                {
                    _tweenAlphaEffect.enabled = true;
                    _tweenAlphaEffect.PlayForward();
                    _flagPlayForward = true;
                }
            }
            else if (effectId == 0 && masterRoomItem.IsShopEndTime() && _panelType == ePanelType.SHOP)
            {
                SetTextTime(string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0091), TimeUtil.ToUserLocalTime((long)masterRoomItem.shopExitTime)));
                _tweenAlphaEffect.enabled = true;
                _tweenAlphaEffect.PlayForward();
                _flagPlayForward = true;
            }
            else
            {
                _labelEffect.gameObject.SetActive(false);
            }

            if (_panelType == ePanelType.SHOP)
            {
                // Shop panels are filled entirely by PanelUpdateForShop, which also picks the
                // warning and the set button state.
                PanelUpdateForShop();
            }
            else if (_panelType == ePanelType.EFFECT)
            {
                // An EFFECT panel sets no count and no price.
                SetTextName(szName);
                SetThumbnail((int)masterRoomItem.id, _roomItemLevel);
                SetTextRoomItemLevel(_roomItemLevel, (int)masterRoomItem.maxLevel);
            }
        }
    }

    /*=========================================
    *  概　要：ショップのパネルアップデート
    * 引　数：無し
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    public void PanelUpdateForShop()
    {
        //アイテムデータを取得
        MasterRoomItem.RoomItem masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId);

        // Recomputes the whole shop panel from current user and room data, so it can be called
        // again after any buy or count change. Later warning checks are skipped once an earlier
        // one matches.
        WorkUserData.UserData userData = _workDataManager.userData.userData;
        int maxPossessionNum = (int)masterRoomItem.maxPossessionNum;
        int costItemNum = (int)masterRoomItem.costItemNum;
        string szName = (string)masterRoomItem.name;

        // nowSetMax is the number of items set in the current room, and storeHouseMax is the
        // number held in the storehouse. Both are compared with the room data manager's limits
        // below.
        int nowSetMax = _roomDataManager.GetRoomItemCountOfSetRoomItemData();
        int storeHouseMax = _roomDataManager.GetRoomItemCountOfStoreHouseData();
		// The server time is used so the 15-day rule does not depend on the device clock.
		long nowTime = TimeUtil.GetServerTimeStamp();    //現在時刻取得

        //お知らせの「！」はショップ開始日から15日間有効で、以降はなくなる
        if (masterRoomItem.IsNew() && masterRoomItem.IsShopStartTime() && !((nowTime - (long)masterRoomItem.shopStartTime) > 1296000L))
        {
		 // 1296000 is 15 × 86400. With timestamps in seconds, the "!" shows from the shop start
		 // until 15 days after it.
		 SetActiveNewIcon(true);
        }
		else
		{
			SetActiveNewIcon(false);
        }

        // Warnings are checked in order: user level too low, live not cleared, set and storehouse
        // both full, item count at max, storehouse full (theme item or not enough money), then not
        // enough money. For example, an item needing level 10 for a level-5 user gets
        // CONDITION_ISNOT_RIGHT plus the level label.
        eWarningType warningType = eWarningType.NONE;
		//ユーザレベルが足らなかった場合
		if (masterRoomItem.shopOpenType == GameDefine.eRewardType.UserLevel && (int)masterRoomItem.shopOpenValue > (int)userData.level)
		{
			// Only this branch shows the user-level label. The other warning branches hide it, and
			// the no-warning path leaves it as it was.
			warningType = eWarningType.CONDITION_ISNOT_RIGHT;

			//警告表示文に足りないユーザレベルの数字を入れる
			_labelWarningUserLevel.gameObject.SetActive(true);
			// The required level is put into Room0087, so the user sees which level unlocks the
			// item.
			_labelWarningUserLevel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0087), masterRoomItem.shopOpenValue);
		}
		else if (masterRoomItem.shopOpenType == GameDefine.eRewardType.LiveData && !_workDataManager.liveData.GetIsClear((int)masterRoomItem.shopOpenID,(int)masterRoomItem.shopOpenValue))
		{
			//ライブクリア状態がおかしかった場合
			WorkLiveData workLiveData = _workDataManager.liveData;
			// This is the same clear check as the else-if condition, so inside the branch it
			// always holds.
			if (!workLiveData.GetIsClear((int)masterRoomItem.shopOpenID,(int)masterRoomItem.shopOpenValue))
			{
				warningType = eWarningType.CONDITION_ISNOT_RIGHT;
				_labelWarningUserLevel.gameObject.SetActive(false);
			}
		}
		else if (nowSetMax == _roomDataManager.setRoomItemMax && storeHouseMax == _roomDataManager.storeHouseItemMax)
		{
			//セットしているアイテムが既に上限だった場合
			warningType = eWarningType.SET_MAX_ITEM;
			// This warning needs both limits reached at once. If only the room is full, the item
			// can still be bought into the storehouse.
			_labelWarningUserLevel.gameObject.SetActive(false);
		}
		else if (roomItemPossessionNum >= maxPossessionNum)
		{
			//持ってるアイテムが既に上限数
			warningType = eWarningType.SETTING_OBJECT_NUMBER_IS_MAX;
			// The comparison uses the roomItemPossessionNum property, which reads
			// _roomItemPossessionNum, so UpdatePossessionNum must store the new count before
			// calling here.
			_labelWarningUserLevel.gameObject.SetActive(false);
		}
        else if (storeHouseMax == _roomDataManager.storeHouseItemMax)
        {
            // When the storehouse is full, theme floor, background and wall items are blocked as
            // SET_MAX_ITEM.
            if (masterRoomItem.category == RoomDefine.eItemCategory.ThemeFloor ||
            masterRoomItem.category == RoomDefine.eItemCategory.ThemeBg ||
            masterRoomItem.category == RoomDefine.eItemCategory.ThemeWall)
            {
                //セットしているアイテムが既に上限だった場合
                //また、テーマアイテムはそもそも購入できないのでここで上限かをはじく
                warningType = eWarningType.SET_MAX_ITEM;
                // If the storehouse is full but the item is not a theme and money is enough, no
                // warning is set and buying stays enabled.
                _labelWarningUserLevel.gameObject.SetActive(false);
            }
            else if (costItemNum > (int)userData.money)
            {
                //アイテムの購入価格が所持しているレアスよりも大きかった場合
                warningType = eWarningType.DONOT_HAVE_ENOUGH_MONEY;
                // The money check is repeated here because the storehouse-full branch would
                // otherwise skip the final money check.
                _labelWarningUserLevel.gameObject.SetActive(false);
            }

        }
		else if (costItemNum > (int)userData.money)
		{
			//アイテムの購入価格が所持しているレアスよりも大きかった場合
			warningType = eWarningType.DONOT_HAVE_ENOUGH_MONEY;
			_labelWarningUserLevel.gameObject.SetActive(false);
		}

        //テキストを設定
        SetTextName(szName);

        //設置できるか警告文を表示
        if (warningType == eWarningType.NONE)
        {
            // With no warning the mask is hidden. TEXT_WARNING is not indexed, which matters
            // because NONE is -1.
            SetWarning(false, warningType);
            _SetButton.isEnabled = true;
            _SetButton.UpdateColor(true);
        }
        else
        {
            // The set button stays visible but disabled. UpdateColor refreshes its tint to match.
            SetWarning(true, warningType);
            _SetButton.isEnabled = false;
            _SetButton.UpdateColor(true);
        }

        // Because _panelType is SHOP here, the count is shown as "count/max", and the count is
        // highlighted when it equals max.
        SetTextPossessionNumber(_roomItemPossessionNum, maxPossessionNum);
        SetThumbnail((int)masterRoomItem.id);
        SetTextPrice(costItemNum);
    }

    /*=========================================
    *  概　要：名前テキストの設定
    * 引　数：textName    表示するテキスト
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    public void SetTextName(string textName)
    {
        // This only assigns the text. It is shared by every panel type.
        _labelName.text = textName;
    }

	/// <summary>
	/// Gift items are loaded through the item loader rather than the thumbnail loader. A null
	/// result from AddItem means nothing is queued.
	/// </summary>
	private void SetThumbnailForIdolGift(int itemId)
	{
		StageRoomLoadManager loadMgr = StageRoomLoadManager.GetInstance();

		// The loader is given the panel's texture, so the finished load draws into _thumbnailTex.
		StageRoomLoadObjectItem itemObj = RoomSingleton<StageRoomLoadObjectItemManager>.instance.AddItem(_thumbnailTex, itemId);
		if (itemObj != null)
		{
			loadMgr.Load(itemObj, StageRoomLoadManager.eRunPriority.Normal);
		}
	}

    /*=========================================
    *  概　要：エフェクトテキスト設定
    * 引　数：textEffect    表示するテキスト
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    public void SetTextEffect(string textEffect)
    {
        //エフェクト効果を表示する部分
        _labelEffect.gameObject.SetActive(true);

        // Setting the flag to true tells OnFinishTweenAlpha that effect text is showing, so its
        // next swap puts in the end time.
        _labelEffect.text = textEffect;
        _flagEffectText = true;
    }

    /*=========================================
    *  概　要：時間テキスト設定
    * 引　数：textTime    表示するテキスト
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    public void SetTextTime(string textTime)
    {
        //エフェクト効果を表示する部分
        _labelEffect.gameObject.SetActive(true);

        // Clearing the flag marks the label as showing the end time rather than effect text.
        _labelEffect.text = textTime;
        _flagEffectText = false;
    }


    /*=========================================
    *  概　要：所持数テキスト設定
    * 引　数：possessionNum       所持数
    * 　　　　maxPossessionNum    所持上限数
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    public void SetTextPossessionNumber(int possessionNum, int maxPossessionNum = 1)
    {
        // STOREHOUSE shows only the count and ignores maxPossessionNum. SHOP and GIVEPRESENT show
        // "count/max". EFFECT and NONE leave the label unchanged.
        switch (_panelType)
        {
            case ePanelType.STOREHOUSE:
                _labelNumber.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0034), possessionNum);
                break;

            case ePanelType.SHOP:
                string szPossessionNum = null;
                // When the count equals the max, for example 3 of max 3, the count is first
                // wrapped in Room0114 before going into the Common0080 "count/max" text.
                if (possessionNum == maxPossessionNum)//持ってる数が購入上限数の場合は文字を点滅させるので文字を付け足す
                {
                    szPossessionNum = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0114), possessionNum);
                    _labelNumber.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), szPossessionNum, maxPossessionNum);
                }
                else
                {
                    _labelNumber.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), possessionNum, maxPossessionNum);
                }
                break;
            case ePanelType.GIVEPRESENT:
                _labelNumber.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Common0080), possessionNum, maxPossessionNum);
                break;
        }
    }

    /*=========================================
    *  概　要：価格テキスト設定
    * 引　数：price    値段
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    public void SetTextPrice(int price)
    {
        // Only shop panels show a price. The value is put into the "{0}" format unchanged.
        if ( _panelType != ePanelType.SHOP )
        {
            return;
        }

        _labelPrice.text = string.Format(TEXT_PRICE, price);
    }

    /*=========================================
    *  概　要：ルームレベルのテキスト設定
    * 引　数：level    レベル
    * 　　　　maxLevel 最大レベル
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    public void SetTextRoomItemLevel(int level, int maxLevel)
    {
        // Only storehouse and effect panels show a level.
        if ( _panelType != ePanelType.STOREHOUSE && _panelType != ePanelType.EFFECT )
        {
            return;
        }

        // Items whose max level is 1 hide the level label, because a level shown there would
        // always be 1.
        if ( maxLevel == 1 )
        {
            _labelLevel.gameObject.SetActive(false);
        }
        else
        {
            _labelLevel.gameObject.SetActive(true);
            _labelLevel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0014), level);
        }
    }

    /*=========================================
    *  概　要：サムネイル設定
    * 引　数：roomItemId    アイテムID
    * 　　　　level         レベル
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    public void SetThumbnail(int roomItemId, int level = 1)
    {
		// The thumbnail depends on both id and level, so a level-up gives a different image. A
		// null Add result means no load is started.
		StageRoomLoadManager loadMgr = StageRoomLoadManager.GetInstance();
		StageRoomLoadObjectThumbnail trObj = RoomSingleton<StageRoomLoadObjectThumbnailManager>.instance.Add(_thumbnailTex, roomItemId, level);
		if (trObj != null)
		{
			loadMgr.Load(trObj, StageRoomLoadManager.eRunPriority.Normal);
		}
    }

    /*=========================================
    *  概　要：警告画像・文設定
    * 引　数：warningFlag    警告フラグ
    * 　　　　type           警告の種類
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    public void SetWarning(bool warningFlag, eWarningType type)
    {
        // Only SHOP panels have the mask, and only Init on a SHOP panel fills TEXT_WARNING.
        if (_panelType != ePanelType.SHOP)
        {
            return;
        }

        // Hiding the mask is enough to clear a warning, so the old label text is left in place.
        if (!warningFlag)
        {
            _maskWarning.SetActive(false);
            return;
        }

        // The type must be 0 to 3 here. NONE (-1) would be out of range, so callers pass it only
        // with warningFlag false.
        _labelWarning.text = TEXT_WARNING[(int)type];
        _maskWarning.SetActive(true);
    }



    /*=========================================
    *  概　要：ボタン用のデータ設定(CreateInfoButtonCallbackなどの後に呼び出す)
    * 引　数：buttonType    ボタンの種類
    * 　　　　tyarg         設定したい値
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    private void SetParamOfCallbackFunc(eButtonType buttonType, params int[] arg)
    {
        // Writes the values into the stored delegate's parameters by position: arg[i] goes to
        // parameters[i]. It does nothing when the button was never wired or no values are given.
        // The delegate needs at least as many parameters as values.
        if (!_callbackFuncDatas.ContainsKey(buttonType))
        {
            return;
        }

        int length = arg.Length;
        if (length == 0)
        {
            return;
        }

        EventDelegate callbackFunc = _callbackFuncDatas[buttonType];
        for (int i = 0; i < length; i++)
        {
            callbackFunc.parameters[i].value = arg[i];
        }
    }

    /*=========================================
    *  概　要：新アイテムアイコンをアクティブに
    * 引　数：flag    true:表示    false:非表示
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    private void SetActiveNewIcon(bool flag)
    {
        // _newIcon may be left unassigned on non-shop prefabs, so null is a no-op.
        if (_newIcon == null)
        {
            return;
        }

		_newIcon.SetActive(flag);
    }

    //ルーム用のアイコンの中でアイテムがセットされているかの表示を消す
    private void RoomNoIconDisable()
    {
        // Null entries in the icon array are skipped, so the array may have gaps.
        for ( int i = 0; i < _roomNoIcons.Length; i++ )
        {
            if ( _roomNoIcons[i] != null )
                _roomNoIcons[i].gameObject.SetActive(false);
        }
    }

    //ルーム用のアイコンの設定
    private void SetRoomNoIcon(int roomFlag)
    {
        // Fills the icons in array order with the rooms whose bits are set in roomFlag, from
        // lowest bit up. The first slot with no room left, and every slot after it, is hidden. For
        // example, with roomFlag 0b1010, icon 0 becomes "icon_room_02", icon 1 becomes
        // "icon_room_04", and the rest are hidden.
        bool last = false;
        int no = 0;
        // j is declared outside the inner loop and persists across icons, so each icon resumes
        // scanning after the bit the previous icon used.
        for (int i = 0, j = 0; i < _roomNoIcons.Length; ++i)
        {
            if (last == false)
            {
                no = 0;
                for (; j<ROOM_NO_MAX;++j)
                {
                    if ((roomFlag & (1 << j)) != 0)
                    {
                        // ++j both turns the bit index into a 1-based room number and moves the
                        // scan past this bit. For bit 1, no becomes 2 and j becomes 2.
                        no = ++j;
                        break;
                    }
                }

                // A no of 0 means no set bit remained below ROOM_NO_MAX, so this and all later
                // icons are turned off.
                if (no != 0)
                {
                    // "D2" pads the number to two digits. Room 4 becomes "icon_room_04".
                    _roomNoIcons[i].spriteName = ICON_NAME_ROOM_NO + no.ToString("D2"); 
                    _roomNoIcons[i].gameObject.SetActive(true);
                } else {
                    _roomNoIcons[i].gameObject.SetActive(false);
                    last = true;
                }
            }
            else
            {
                _roomNoIcons[i].gameObject.SetActive(false);
            }
        }
    }

    /*=========================================
    *  概　要：アイテムの全所持数更新
    * 引　数：numの値全体
    * 戻り値：無し
    * 備  考：
    *
    *========================================*/
    //num 回収or更新or購入後の数
    public void UpdatePossessionNum(int num)
    {
        // The count is always stored, but only storehouse and shop panels refresh their display. A
        // shop panel re-runs the full update, so its warnings and set button follow the new count.
        _roomItemPossessionNum = num;
        switch (_panelType)
        {
            case ePanelType.STOREHOUSE:
                // The max is passed, but the STOREHOUSE format in SetTextPossessionNumber uses
                // only the count.
                SetTextPossessionNumber(_roomItemPossessionNum, (int)RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId).maxPossessionNum);
                break;

            case ePanelType.SHOP:
                PanelUpdateForShop();
                break;
        }
    }

    #region ボタンコールバック設定用
    /// <summary>
    /// NGUI's EventDelegate finds the handler by method name on this component. Renaming
    /// OnClickInfoButton without changing this string would break the link.
    /// </summary>
    private void CreateInfoButtonCallbackFunc()
    {
        EventDelegate callbackFunc = new EventDelegate(this, "OnClickInfoButton");

        _infoButton.onClick.Add(callbackFunc);

        // The delegate is also stored by button type so SetParamOfCallbackFunc can change its
        // parameters later.
        _callbackFuncDatas.Add(eButtonType.INFO, callbackFunc);
    }

    /// <summary>
    /// This handler is wired for STOREHOUSE, SHOP and GIVEPRESENT panels by Init.
    /// </summary>
    private void CreateSetButtonCallbackFunc()
    {
        EventDelegate callbackFunc = new EventDelegate(this, "OnClickSetButton");

        _SetButton.onClick.Add(callbackFunc);

        _callbackFuncDatas.Add(eButtonType.SET, callbackFunc);
    }

    /// <summary>
    /// Only STOREHOUSE panels get a sell handler.
    /// </summary>
    private void CreateSellButtonCallbackFunc()
    {
        EventDelegate callbackFunc = new EventDelegate(this, "OnClickSellButton");

        _SellButton.onClick.Add(callbackFunc);

        _callbackFuncDatas.Add(eButtonType.SELL, callbackFunc);
    }
    #endregion

    #region ボタンコールバック関数
    /// <summary>
    /// Each panel type checks with the touch manager whether its info tap is allowed, except
    /// EFFECT, which never checks. If the check fails, the click is dropped.
    /// </summary>
    private void OnClickInfoButton()
    {
        RoomTouchEventManager roomTouchEvent = RoomSingleton<RoomTouchEventManager>.instance;

        RoomUIManager.ePopupType popupType = RoomUIManager.ePopupType.NONE;

        switch ( _panelType )
        {
            case ePanelType.SHOP:
                if ( !roomTouchEvent.IsTouchShopInfo() )
                {
                    return;
                }
                popupType = RoomUIManager.ePopupType.INFO_SHOP;
                break;

            case ePanelType.STOREHOUSE:
                if ( !roomTouchEvent.IsTouchStoreHouseInfo() )
                {
                    return;
                }
                popupType = RoomUIManager.ePopupType.INFO_STOREHOUSE;
                break;

            case ePanelType.EFFECT:
                popupType = RoomUIManager.ePopupType.INFO_EFFECT;
                break;

            // Gift info opens with only the item id and returns early, skipping the three-argument
            // call that passes the level.
            case ePanelType.GIVEPRESENT:
                if (!roomTouchEvent.IsTouchGivePresentInfo())
                {
                    return;
                }
                popupType = RoomUIManager.ePopupType.INFO_GIVE_PRESENT;
                SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(popupType, _roomItemId);
                return;
        }

        // Shop, storehouse and effect info popups receive both id and level.
        SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(popupType, _roomItemId, _roomItemLevel);
    }

    /// <summary>
    /// After its checks, each branch except GIVEPRESENT and the returning storehouse cases falls
    /// through to CreateSettingRoomItem.
    /// </summary>
    private void OnClickSetButton()
    {
        RoomTouchEventManager roomTouchEvent = RoomSingleton<RoomTouchEventManager>.instance;

        switch ( _panelType )
        {
            case ePanelType.SHOP:
                if ( !roomTouchEvent.IsTouchShopBuy() )
                {
                    return;
                }
				// On the player's own room view, buying clears the limited-time NEW mark, so the
				// room's shop badge is refreshed.
				if(SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine)
				{
					//期間限定アイテムのショップから購入したとき、NEWを消したので、それを反映する
					RoomController.instance.UpdateShopNew();
				}
                break;

            case ePanelType.STOREHOUSE:
                if (!roomTouchEvent.IsTouchStoreHouseSet())
                {
                    return;
                }

                //テーマルームで置き換えが発生するかどうか
                if (_isOtherRoomItem)
                {
                    // Taking a theme item that is set only in the current room, while the
                    // storehouse is full, would overflow the storehouse, so a warning popup is
                    // shown instead.
                    if (IsStoreHouseOverflowForOtherRoomItem())
                    {
                        CreatePopupStoreHouseOverFlow();
                        return; //倉庫アイテムから持って来るので、倉庫ぴったりならキャンセル
                    }

                    MasterRoomItem.RoomItem item = _masterDataManager.masterRoomItem.GetDataFromId(_roomItemId);
                    // Non-theme items from another room need confirmation first. The popup's YES
                    // runs CreateSettingRoomItem. Theme items go ahead directly.
                    if (item.type != RoomDefine.eItemType.FloorTheme && item.type != RoomDefine.eItemType.WallTheme && item.type != RoomDefine.eItemType.BgTheme) //違うルームでテーマじゃないなら確認ポップアップを出す
                    {
                        CreateConfirmPopup();
                        return;
                    }
                }

                break;

			case ePanelType.GIVEPRESENT:
				if (!roomTouchEvent.IsTouchGivePresentSet())
				{
					return;
				}
				// Gifts never reach CreateSettingRoomItem. RoomController handles them and the
				// method returns.
				RoomController.instance.CreateGivePresentItem(_roomItemId);
				return;
        }

        CreateSettingRoomItem();
    }

    /// <summary>
    /// Transparent items are created at once. Every other item first has its resources downloaded
    /// through RunCreateItem.
    /// </summary>
    private void CreateSettingRoomItem()
    {
        //以下でアイテム設置時のコールバックが正しく呼ばれるように制御
        RoomControllerBaseSingleton.instance.state = RoomControllerBase<RoomControllerBaseSingleton>.StateType.Usually;

        // Unlike the display code, this looks up _roomItemId directly, without change-item
        // resolution.
        MasterRoomItem.RoomItem masterRoomItem = _masterDataManager.masterRoomItem.GetDataFromId(_roomItemId);
        RoomDefine.eItemFuncType funcType = RoomUtil.MasterToFuncType(masterRoomItem);
        // Transparent function types need only values set and no assets, so SetRoomItem runs
        // synchronously.
        if (funcType == RoomDefine.eItemFuncType.Transparent)
        {
            //ルームドアや、壁紙フィルターなどは
            //値設定だけでよく、ロードの必要なしフラグ
            SetRoomItem();
        }
        else
        {
            //ローディング処理終わらないと設置アイテム遅くなる
            RoomSingleton<RoomTouchEventManager>.instance.isLoadingItem = true;

            // Pending loads such as thumbnails are stopped so the item's own load does not wait
            // behind them.
            StageRoomLoadManager.GetInstance().StopLoadAll();

            // isLoadingItem stays true across the coroutine. Nothing in this class resets it.
            StartCoroutine(RunCreateItem());
        }

    }

    /// <summary>
    /// Runs as a coroutine: it waits for the download manager to go idle, then queues this item at
    /// its level and starts loading. SetRoomItem is the completion callback.
    /// </summary>
    private IEnumerator RunCreateItem()
    {
        RoomResourceDownloadManager roomDownloadManager = SingletonMonoBehaviour<RoomResourceDownloadManager>.instance;

        //まだDL中のアイテムがあるならこの先進まない
        while (roomDownloadManager.isRunning)
        {
            // Yielding null checks again once per frame, so a new request is never queued while a
            // download is running.
            yield return null;
        }

        // The level is passed because resources can differ per level.
        roomDownloadManager.AddDownLoadRoomItemResource(_roomItemId,_roomItemLevel);

        roomDownloadManager.LoadExec(SetRoomItem);
    }


    /// <summary>
    /// Sell opens a confirm popup with id, level and count. The sale itself happens in that popup,
    /// not here.
    /// </summary>
    private void OnClickSellButton()
    {
        if ( !RoomSingleton<RoomTouchEventManager>.instance.IsTouchStoreHouseSell() )
        {
            return;
        }

        //売却ポップアップ作成
        SingletonMonoBehaviour<RoomUIManager>.instance.OpenPopup(RoomUIManager.ePopupType.SELL_CONFIRM, _roomItemId, _roomItemLevel, _roomItemPossessionNum);
    }
    #endregion

    private void SetRoomItem()
    {
        // The panel type, level and other-room flag go to RoomController, which decides how to
        // create the item.
        RoomController.instance.CreateItem(_panelType, _roomItemId, _roomItemLevel, _isOtherRoomItem);
    }

    /// <summary>TweenAlphaが終わった時に呼ばれる</summary>
    public void OnFinishTweenAlpha()
    {
        // Called at the end of each fade, so it alternates forward and reverse plays and keeps the
        // effect label pulsing.
        MasterRoomItem.RoomItem masterRoomItem = RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId);
        MasterRoomEffect.RoomEffect masterRoomEffect = SingletonMonoBehaviour<MasterDataManager>.instance.masterRoomEffect.Get((int)masterRoomItem.effectID1);

		// Ending a forward play starts the reverse. On shop items that have both a drawable effect
		// and an end time, the label text also swaps at this point.
		if(_flagPlayForward)
		{
            _tweenAlphaEffect.enabled = true;
            _tweenAlphaEffect.PlayReverse();
            _flagPlayForward = false;

            // Both effect text and end time can show only on a shop item with a drawable effect
            // and an end time. Other items keep one fixed text.
            if((int)masterRoomItem.effectID1 != 0 && masterRoomEffect.CheckDraw((int)masterRoomItem.id) && _panelType == ePanelType.SHOP && masterRoomItem.IsShopEndTime())
            {
                if (_flagEffectText)
                {
                    // The end time replaces the effect text, and the flag is cleared so the next
                    // swap restores the effect.
                    _labelEffect.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0091), TimeUtil.ToUserLocalTime((long)masterRoomItem.shopExitTime));
                    _flagEffectText = false;
                }
                else
                {
                    // SetTextEffect sets _flagEffectText back to true, so the texts keep
                    // alternating on each reverse start.
                    int effectID = (int)masterRoomItem.effectID1;
                    if (effectID != 0)
                    {
                        SetTextEffect(RoomUtil.GetTextRoomEffect(effectID, _roomItemId, _roomItemLevel));
                    }
                }
            }
		}
		else
		{
            // Ending a reverse play starts the forward play again, which keeps the loop running.
            _tweenAlphaEffect.enabled = true;
            _tweenAlphaEffect.PlayForward();
            _flagPlayForward = true;
		}
    }

    //違う部屋のアイテムを使うときのテキストポップアップ作成
    private void CreateConfirmPopup()
    {
        // The description gets _otherRoomId, the value stored from roomItemSetFlag in SetAllData,
        // resolved through GetRoomName.
        string title = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0150);
        string description = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0151), _roomDataManager.GetRoomName(_otherRoomId));

        // YES retries placement through CreateSettingRoomItem. NO is null, so declining just
        // closes the popup.
        SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(title, description, Popup.eButtonType.YES_NO, 1210, 13000,
            //YES
            () =>
            {
                CreateSettingRoomItem();
            },
            //NO
            null, true);
    }

    //倉庫オーバーフローが起こりますポップアップ作成
    private void CreatePopupStoreHouseOverFlow()
    {
        // Only shows the warning. The set action was already cancelled by the caller's return.
        SingletonMonoBehaviour<RoomUIManager>.instance.CreateWarningPopup();
    }

    //すでに現在のルームでアイテムが配置してあるテーマアイテムを配置する場合、倉庫オーバーフローが起こるのかを判定
    //それ以外の場合はfalse
    bool IsStoreHouseOverflowForOtherRoomItem()
    {
        // If the storehouse has free space, a replacement cannot overflow it, so false is returned
        // before any item checks.
        if (_roomDataManager.GetRoomItemCountOfStoreHouseData() < _roomDataManager.storeHouseItemMax) //倉庫あきがあるなら置き換えでもオーバーしない
            return false;

        MasterRoomItem.RoomItem item = RoomUtil.GetRoomItemConsiderationChangeItem(_roomItemId);

        if (item == null)
            return false;

        // Only theme floor, background and wall categories are checked. The flag read is that
        // theme's room bitmask, with the same bit-per-room layout as SetRoomNoIcon.
        int nowSettingFlag = 0;
        switch (item.category)
        {
            case RoomDefine.eItemCategory.ThemeFloor:
                nowSettingFlag = _roomDataManager.floorData._lastSettingFlag;
                break;
            case RoomDefine.eItemCategory.ThemeBg:
                nowSettingFlag = _roomDataManager.bgData._lastSettingFlag;
                break;
            case RoomDefine.eItemCategory.ThemeWall:
                nowSettingFlag = _roomDataManager.wallData._lastSettingFlag;
                break;
            default:
                return false; //違うアイテムタイプは対象外
        }

        // Overflow is reported only when the theme is set in the current room and no other. For
        // room 3, the mask must equal 1 << 2, which is 4.
        if (nowSettingFlag == (1 << (_roomDataManager.roomId - 1))) //今の部屋にしかアイテムが置いてないならオーバーフローが起きる
            return true;

        return false;
    }
}
}
