/*
 * Fills one row of the exchange window from a shop entry. It picks either a money-shop layout or
 * an item-for-item layout, and turns the row's button on or off from the player's money, owned
 * items and past exchange counts. Init must run first: it hooks the row into the window's scroll
 * view, caches the master and work data singletons, and writes the fixed labels. SetItemData then
 * reads those singletons each time the row is refreshed, and the item layout passes its remaining
 * count to SetLimitData, which can only switch the exchange button off. OnClickExchangeButton
 * hands the stored entry back to whoever set CallbackConfirmButton.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>交換所の各アイテムを表示するプレート</summary>
    public class ExchangePlate : MonoBehaviour
    {
        /// <summary>
        /// Receives the shop entry this row was last given by SetItemData, so the receiver knows
        /// which item to confirm.
        /// </summary>
        public delegate void CallbackConfirmButtonData(MasterExchangeShopItem.ExchangeShopItem shopData);
        /// <summary>
        /// Set by the owner of the row and invoked only from OnClickExchangeButton, and only when
        /// both it and the stored entry are non-null.
        /// </summary>
        public CallbackConfirmButtonData CallbackConfirmButton;

        #region アイテム交換のレイアウト
        /// <summary>
        /// Root of the item-for-item layout; SetPlateLayout always shows it and _moneyShopObj in
        /// opposite states.
        /// </summary>
        [SerializeField]
        private GameObject _ItemExchangeObj = null;
        [SerializeField]
        private UITexture _thumbGetItemIcon = null;      // 入手するアイテムのアイコン
        [SerializeField]
        private UITexture _thumbCostItemIcon = null;     // コストアイテムのアイコン
        [SerializeField]
        private UILabel _labelGetItemName = null;        // 入手するアイテムの名前
        [SerializeField]
        private UILabel _labelTitleGetItemMyNum = null;  // 入手するアイテムの所持数の表示
        [SerializeField]
        private UILabel _labelGetItemMyNum = null;       // 入手するアイテムの所持数
        [SerializeField]
        private UILabel _labelTitleCostItemName = null;  // コストアイテムの所持数の表示
        [SerializeField]
        private UILabel _labelCostItemName = null;       // コストアイテムの名前
        [SerializeField]
        private UILabel _labelLimitNum = null;           // 制限数
        [SerializeField]
        private GameObject _cautionIconObj = null;       // ケーションアイコンのオブジェクトの表示アイコン
        [SerializeField]
        private UILabel _labelCaution = null;            // 注意文言

        /// <summary>
        /// Enabled state is decided in several steps within one SetItemData call: it may be set
        /// true by the cost check, then forced false by the possession cap or by SetLimitData.
        /// </summary>
        [SerializeField]
        private StageButton2D _exchangeButton = null;    // 交換ボタン
        [SerializeField]
        private UILabel _labelExchangeButton = null;     // 交換のテキスト

        /// <summary>
        /// Given the window's scroll view in Init, so that dragging on this row scrolls the
        /// window's list.
        /// </summary>
        [SerializeField]
        private UIDragScrollView _dragScrollView = null; // 交換所WindowのScrollView

        #endregion

        #region マネーショップのレイアウト
        /// <summary>
        /// Root of the money-shop layout, toggled against _ItemExchangeObj by SetPlateLayout.
        /// </summary>
        [SerializeField]
        private GameObject _moneyShopObj = null;
        [SerializeField]
        private UILabel _labelTitleMyItemNumMS = null;   // アイテムの所持数の表示
        [SerializeField]
        private UILabel _labelMyItemNumMS = null;        // アイテムの所持数
        [SerializeField]
        private GameObject _cautionIconObjMS = null;       // ケーションアイコンのオブジェクトの表示アイコン
        [SerializeField]
        private UILabel _labelCautionMS = null;            // 注意文言

        /// <summary>
        /// Only the money branch of SetItemData changes this button; the item branch uses
        /// _exchangeButton instead.
        /// </summary>
        [SerializeField]
        private StageButton2D _buyButton = null;    // 購入ボタン
        [SerializeField]
        private UILabel _labelBuyButton = null;     // 購入のテキスト

        [SerializeField]
        private UILabel _labelTitleCountItemMS = null;   // アイテムの数
        [SerializeField]
        private UILabel _labelCountItemMS = null;        // アイテムの数
        [SerializeField]
        private UILabel _labelTitleCostMS = null;        // コスト
        [SerializeField]
        private UILabel _labelCostMS = null;             // コスト

        [SerializeField]
        private UILabel _labelGetItemNameMS = null;      // アイテムの名前
        [SerializeField]
        private UITexture _thumbGetItemIconMS = null;    // アイテムのアイコン

        #endregion


        /// <summary>
        /// Sits outside both layout groups but is only touched in the money branch: hidden first,
        /// then shown when a discount applies.
        /// </summary>
        [SerializeField]
        private UILabel _labelSale = null;          // セールラベル

        /// <summary>
        /// Null until Init; every static text and master item lookup in this class goes through it,
        /// so SetItemData must not run before Init.
        /// </summary>
        MasterDataManager _masterDataManager = null;
        WorkDataManager _workDataManager = null;

        // プレートのデータ
        MasterExchangeShopItem.ExchangeShopItem _shopData;


        /// <summary>交換所の各アイテムを表示するプレートの初期化</summary>
        /// <param name="exchangeType">交換タブの種類</param>
        /// <param name="scrollView">交換所WindowのScrollView</param>
        public void Init(ExchangeDefine.eViewType exchangeType, UIScrollView scrollView)
        {
            // Without this the row would swallow drag input instead of scrolling the list.
            _dragScrollView.scrollView = scrollView;

            // Both singletons are cached here because SetStaticText, called next, already needs
            // the master data.
            _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            _workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

            SetStaticText();
        }

        /// <summary>固定のテキストの表示設定</summary>
        private void SetStaticText()
        {
            // Labels that do not depend on the entry are written once here, so SetItemData only
            // writes the per-entry text.
            _labelTitleGetItemMyNum.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange023);
            _labelTitleCostItemName.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange024);
            _labelExchangeButton.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange025);

            // The money layout reuses Exchange023 for its owned-count title, the same text as the
            // item layout.
            _labelTitleMyItemNumMS.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange023);
            _labelBuyButton.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange026);
            _labelTitleCostMS.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange027);
        }

        /// <summary>交換所データを表示用にセットする</summary>
        /// <param name="infoData">交換所データ</param>
        /// <param name="tabId">交換タブの種類</param>
        public void SetItemData(ExchangePanel.ExchangeInfo infoData, ExchangeDefine.eTabId tabId = ExchangeDefine.eTabId.None)
        {
            // Stored even when null; a null entry skips all the filling below, so the labels keep
            // whatever the previous entry put there, and later clicks do nothing.
            _shopData = infoData.ExchangeShopData;

            if (_shopData != null)
            {
                // The view type is stored as a number in master data and is converted through int
                // to the enum; it picks the visible layout.
                ExchangeDefine.eViewType viewType = (ExchangeDefine.eViewType)(int)_shopData.viewType;

                // どのタイプか判定
                SetPlateLayout(viewType);

                // The cost type, not the view type, decides which labels get filled. Master data
                // must pair Money with Shop and Item with Item so that the filled labels are the
                // visible ones; any other cost type shows a layout but fills nothing.
                GameDefine.eRewardType costType = (GameDefine.eRewardType)(int)_shopData.costType;
                // Both branches skip all filling when the item to be gained is not in master data.
                MasterItemData.ItemData getItemData = _masterDataManager.masterItemData.Get(_shopData.getId);

                // コストが発生するかどうかでレイアウトを分ける
                switch (costType)
                {
                    // Money shop: the price is paid from the user's money and the limit counts how
                    // many times the entry has been bought.
                    case GameDefine.eRewardType.Money:    // マネーショップ
                        if( getItemData != null )
                        {
                            // ユーザーデータ
                            var userData = _workDataManager.userData.userData;

                            // ショップデータから値段と制限数を取得
                            int costValue = _shopData.costValue;
                            // Local copies, so the sale override below changes only what this row
                            // shows, not the master entry.
                            int limitNum = _shopData.limitNum;

                            //交換数の初期化
                            int exchangeCount = 0;
                            //交換したデータが存在していたら交換数上書き
                            if (_workDataManager.exchangeShopData.dictionary.ContainsKey(_shopData.id))
                            {
                                // changeCount is how many times this entry has been exchanged;
                                // when the id is absent the count stays 0.
                                var exchangeData = _workDataManager.exchangeShopData.dictionary[_shopData.id];
                                exchangeCount = exchangeData.changeCount;
                            }

                            // Suffix text appended after every count shown for this item.
                            string addFText = _masterDataManager.masterItemData.GetAddTextData(getItemData.id);

                            // テキスト反映、　アイテムの名前アイテムを持っていない状態で表示
                            _labelMyItemNumMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange028), addFText);

                            // アイテムの名前を持っているか確認して、持っていたら持っているアイテムの数だけ表示
                            if (_workDataManager.itemData.dictionary.ContainsKey(getItemData.id))
                            {
                                WorkItemData.ItemData workItemData = _workDataManager.itemData.dictionary[getItemData.id];
                                if (workItemData != null)
                                {
                                    // When the item is owned, Exchange029 formats its count plus
                                    // the suffix; otherwise the Exchange028 text set just above
                                    // stays.
                                    _labelMyItemNumMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange029), workItemData.num, addFText);
                                }
                            }

                            // サムネイルの設定
                            string thumbPath = string.Format("Item/item_{0:00000}_s", getItemData.id);
                            // The item id is zero-padded to five digits, e.g. id 123 gives
                            // "Item/item_00123_s".
                            _thumbGetItemIconMS.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(thumbPath);

                            // セールラベル初期化
                            _labelSale.gameObject.SetActive(false);

                            // セールが設定されていたら制限数、セール値段を上書き
                            if (_shopData.discountCount > 0
                                && _shopData.discountCount > exchangeCount)
                            {
                                // The sale applies while discountCount is positive and still above
                                // the number bought. For example, with discountCount 3 and
                                // exchangeCount 1, the limit becomes 3 and the discounted price is
                                // used; once exchangeCount reaches 3, the normal limitNum and
                                // costValue apply again.
                                limitNum = _shopData.discountCount;
                                costValue = _shopData.discountCostValue;

                                // セールマーク表示
                                _labelSale.gameObject.SetActive(true);
                            }

                            // アイテムの数値
                            _labelTitleCountItemMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange030), addFText);
                            // 個数 アイテム数*販売数
                            string limitCountText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange029), limitNum * _shopData.getValue, addFText);
                            // Total amount is limitNum times getValue, e.g. limit 5 and getValue
                            // 10 give 50 plus the suffix, wrapped in the Common0172 style. The
                            // next line pairs it with the amount already bought, e.g. 2 buys give
                            // 20 of 50.
                            string styledLimitCountText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0172), limitCountText);
                            // (交換数*アイテム数 / 販売数)
                            string restText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0080), exchangeCount * _shopData.getValue, styledLimitCountText);
                            // 文章をスタイルに反映
                            _labelCountItemMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0172), restText);
                            // The price is shown in the Common0172 style unless money is short, in
                            // which case it is rewritten with Common0169 below.
                            _labelCostMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0172), costValue);

                            // 代金の所持金と交換できるかチェック
                            if (userData.money >= costValue)
                            {
                                // 交換可能
                                if (exchangeCount >= limitNum)
                                {
                                    // Sold out: money is enough, but exchangeCount has reached the
                                    // limit. The count label is rewritten with Exchange031 using
                                    // the same numbers.
                                    _buyButton.isEnabled = false;
                                    _labelCountItemMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange031), exchangeCount * _shopData.getValue, styledLimitCountText);
                                }
                                else
                                {
                                    // Enabled only when money is at least the cost and the limit
                                    // is not yet reached, e.g. cost 100, money 100, 4 of 5 bought.
                                    _buyButton.isEnabled = true;
                                }
                            }
                            else
                            {
                                // 所持金足りない
                                _buyButton.isEnabled = false;
                                // Short of money: disabled whatever the remaining count, and the
                                // price is restyled with Common0169.
                                _labelCostMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Common0169), costValue);
                            }

                            // 入手アイテム
                            _labelGetItemNameMS.text = getItemData.name;

                            // ケーションアイコンは初期表示
                            _cautionIconObjMS.SetActive(true);


                            // The caution icon was just shown. It is hidden for the None tab, and
                            // for None or Onece limits on the Normal tab. The other listed cases
                            // keep it and set its text; any other tab value keeps the previous
                            // caution text.
                            switch (tabId)
                            {
                                case ExchangeDefine.eTabId.None:
                                    // 注意表示消す
                                    _cautionIconObjMS.SetActive(false);
                                    break;

                                // Limited entries show their end date after conversion by
                                // TimeUtil.ToUserTime.
                                case ExchangeDefine.eTabId.Limited:      
                                    // 限定
                                    _labelCautionMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange032), TimeUtil.ToUserTime(_shopData.endDate));
                                    break;

                                case ExchangeDefine.eTabId.Normal:       
                                    // 通常
                                    switch ((ExchangeDefine.eLimitType)(int)_shopData.limitType)
                                    {
                                        // Day, Week and Mon each use their own text, with the item
                                        // suffix as the only argument.
                                        case ExchangeDefine.eLimitType.None:
                                        case ExchangeDefine.eLimitType.Onece:
                                            // 注意表示消す
                                            _cautionIconObjMS.SetActive(false);
                                            break;

                                        case ExchangeDefine.eLimitType.Day:
                                            // (1日に購入できる上限：所持数/所持数)
                                            _labelCautionMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange034), addFText);
                                            break;

                                        case ExchangeDefine.eLimitType.Week:
                                            // (1週間に購入できる上限：所持数)
                                            _labelCautionMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange035), addFText);
                                            break;

                                        case ExchangeDefine.eLimitType.Mon:
                                            // (1ヶ月に購入できる上限：所持数/所持数)
                                            _labelCautionMS.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange036), addFText);
                                            break;
                                    }
                                    break;
                            }
                        }

                        break;

                    // Item shop: one master item is spent to gain another, and limitNum here
                    // becomes the number of exchanges left.
                    case GameDefine.eRewardType.Item:     // アイテムの交換するショップ
                        // The cost item must also exist in master data, or nothing is filled.
                        MasterItemData.ItemData costItemData = _masterDataManager.masterItemData.Get(_shopData.costId);
                        if (getItemData != null && costItemData != null)
                        {
                            string addFText = _masterDataManager.masterItemData.GetAddTextData(getItemData.id);

                            // Remaining exchanges are the master limit minus changeCount, e.g. 5 −
                            // 2 = 3. The result can go below zero; SetLimitData clamps it to 0.
                            int limitNum = _shopData.limitNum;
                            ExchangeDefine.eLimitType limitType = (ExchangeDefine.eLimitType)(int)_shopData.limitType;

                            //交換したデータが存在していたら残りの交換数を計算
                            if (_workDataManager.exchangeShopData.dictionary.ContainsKey(_shopData.id))
                            {
                                var exchangeData = _workDataManager.exchangeShopData.dictionary[_shopData.id];
                                limitNum -= exchangeData.changeCount;
                            }

                            // サムネイルの設定
                            string thumbPath = string.Format("Item/item_{0:00000}_s", getItemData.id);
                            _thumbGetItemIcon.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(thumbPath);

                            // The cost icon uses the "_ss" file with the same five-digit id
                            // padding as the "_s" icon above.
                            string costThumbPath = string.Format("Item/item_{0:00000}_ss", costItemData.id);
                            _thumbCostItemIcon.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(costThumbPath);

                            // テキスト反映
                            _labelGetItemName.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange010), getItemData.name, _shopData.getValue);
                            // Exchange010 formats a name and a quantity, used both for the gained
                            // item and the spent item.
                            _labelCostItemName.text = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange010), costItemData.name, _shopData.costValue);

                            // 所持数反映　無限以外 スタイル反映
                            string fmtText = _masterDataManager.GetStaticText(StaticText.TextId.Common0172);

                            // Stays 0 when the gained item is not in work data or its entry is
                            // null.
                            int myItemNum = 0;  // 0はアイテムを見るまでは初期値

                            // アイテムの名前を持っているか確認して、持っていたら持っているアイテムの数だけ表示
                            // 持っていなかったら 0 で表示
                            WorkItemData.ItemData workItemData = null;
                            // workItemData is kept for the possession-cap check further down.
                            if (_workDataManager.itemData.dictionary.ContainsKey(getItemData.id))
                            {
                                workItemData = _workDataManager.itemData.dictionary[getItemData.id];
                                if (workItemData != null)
                                {
                                    myItemNum = workItemData.num;
                                }
                            }

                            // 個数表示 + アイテムの追加の文言
                            string numText = string.Format("{0}{1}", myItemNum, addFText);

                            // スタイル付きテキスト反映
                            _labelGetItemMyNum.text = string.Format(fmtText, numText);

                            // 交換に使用するアイテムの所持数チェック
                            if (_workDataManager.itemData.dictionary.ContainsKey(costItemData.id))
                            {
                                // The button is enabled when the owned amount of the cost item
                                // covers costValue, e.g. cost 3 and 5 owned; otherwise it is
                                // disabled with the Exchange004 caution.
                                WorkItemData.ItemData data = _workDataManager.itemData.dictionary[costItemData.id];
                                if (data.num >= _shopData.costValue)
                                {
                                    // 交換可能
                                    _exchangeButton.isEnabled = true;
                                    _cautionIconObj.SetActive(false);
                                }
                                else
                                {
                                    // 所持数足りない
                                    _exchangeButton.isEnabled = false;
                                    _cautionIconObj.SetActive(true);
                                    _labelCaution.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange004);
                                }


                                // 所持数が限界に達していたら交換ボタン無効に
                                if (workItemData != null)
                                {
                                    // 所持数が今の制限数の場合か、所持数＋ショップの入手数が制限数を上回っているか
                                    if (workItemData.num >= getItemData.limitNum
                                        || workItemData.num + _shopData.getValue > getItemData.limitNum)
                                    {
                                        // Possession cap on the gained item: e.g. cap 99, 95 owned
                                        // and getValue 10 gives 105 > 99, so the button is
                                        // disabled. This overrides the enable above, restyles the
                                        // owned count with Common0171 and shows Exchange003. It is
                                        // only checked when the cost item is owned.
                                        _exchangeButton.isEnabled = false;
                                        _cautionIconObj.SetActive(true);
                                        fmtText = _masterDataManager.GetStaticText(StaticText.TextId.Common0171);
                                        string numText2 = string.Format("{0}{1}", workItemData.num, addFText);

                                        // スタイル付きテキスト反映
                                        _labelGetItemMyNum.text = string.Format(fmtText, numText2);
                                        _labelCaution.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange003);
                                    }
                                }
                            }
                            else
                            {
                                // 持っていない
                                _exchangeButton.isEnabled = false;

                                // The cost item is not owned at all, so the same Exchange004
                                // caution as for too few is shown.
                                _cautionIconObj.SetActive(true);
                                _labelCaution.text = _masterDataManager.GetStaticText(StaticText.TextId.Exchange004);
                            }

                            // 交換数表示（年、月、日、週必ず入れる）
                            SetLimitData(limitType, limitNum);
                        }
                        break;

                    default:
                        break;
                }
            }

        }

        /// <summary>交換所のレイアウト設定</summary>
        /// <param name="eType">交換所のタイプ</param>
        private void SetPlateLayout(ExchangeDefine.eViewType eType)
        {
            // Any other view type leaves both layout objects as they were.
            switch (eType)
            {
                case ExchangeDefine.eViewType.Shop:
                    _moneyShopObj.SetActive(true);
                    _ItemExchangeObj.SetActive(false);
                    break;
                case ExchangeDefine.eViewType.Item:
                    _moneyShopObj.SetActive(false);
                    _ItemExchangeObj.SetActive(true);
                    break;
            }
        }

        /// <summary>交換所の制限数表示</summary>
        /// <param name="limitType">リミットのタイプ</param>
        /// <param name="limitNum">交換できる制限の数切り出し</param>
        void SetLimitData(ExchangeDefine.eLimitType limitType, int limitNum)
        {
            // Negative remaining counts are shown as 0 by the clamp below, and each limit text
            // gets the clamped number.
            string limitText = string.Empty;

            // リミットが0以下は0で固定
            limitNum = (limitNum <= 0) ? 0 : limitNum;

            switch (limitType)
            {
                case ExchangeDefine.eLimitType.None:
                    // 数表示なし
                    limitText = string.Empty;
                    break;
                // Every limited type formats the remaining count with its own text; None leaves
                // the label empty.
                case ExchangeDefine.eLimitType.Onece:
                    // 一回のみ
                    limitText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange037), limitNum);
                    break;
                case ExchangeDefine.eLimitType.Day:
                    // 日回数制限
                    limitText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange038), limitNum);
                    break;
                case ExchangeDefine.eLimitType.Week:
                    // 週回数制限
                    limitText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange039), limitNum);
                    break;
                case ExchangeDefine.eLimitType.Mon:
                    // 月回数制限
                    limitText = string.Format(_masterDataManager.GetStaticText(StaticText.TextId.Exchange040), limitNum);
                    break;
            }

            // 制限数無限以外の時
            if (limitType != ExchangeDefine.eLimitType.None)
            {
                // This can only switch the button off, never on. For example, a limit of 5 with 5
                // exchanges made leaves 0, which disables it even if the cost check had enabled
                // it. None never disables here.
                if (limitNum <= 0)
                {
                    // 交換不可
                    _exchangeButton.isEnabled = false;
                }
            }

            _labelLimitNum.text = limitText;
        }


        /// <summary>交換を選択</summary>
        public void OnClickExchangeButton()
        {
            // Both checks are needed: the owner may not have set a callback, and the row may never
            // have had a non-null entry.
            if (CallbackConfirmButton != null)
            {
                if (_shopData != null)
                {
                    CallbackConfirmButton(_shopData);
                }
            }
        }
    }
}
