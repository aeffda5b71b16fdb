/*
 * Fills a two-page popup for one tour live: the info page shows area and live name, stamina cost,
 * song count and clear conditions, and the reward page shows a reward icon and reward text. Init
 * must run first. It writes the fixed master strings, clones the switch button prefab, and wires
 * the button's two slots to PushSwitchButton with Info or Reward. SetData then reads the tour live
 * detail, its area and its reward from master data into the labels. SetSwitchButton only moves the
 * button's highlighted slot, while PushSwitchButton shows one page object and hides the other.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// イベント(ツアー)エリア選択時ポップアップ
    /// </summary>
    public class TourAreaSelectInfoPopup : MonoBehaviour
    {
        /// <summary>
        /// Page selector whose values 0 and 1 double as the switch button slot indices used in
        /// Init, so the order must match the slots that get the info and reward texts.
        /// </summary>
        public enum ePopupType
        {
            Info,
            Reward,
        }

        /// <summary>
        /// Row indices within the EventTour category of MasterString, passed to GetText.
        /// </summary>
        private const int INDEX_STR_POPUP_TITLE = 2;
        private const int INDEX_STR_LIVE_INFO = 48;
        private const int INDEX_STR_REWARD = 49;
        private const int INDEX_STR_REWARD_EXPLAIN = 51;
        private const int INDEX_STR_AREA_EXPLAIN = 53;
        private const int INDEX_STR_ITEM = 180;

        private const StaticText.TextId STATIC_TEXT_FRIEND_POINT = StaticText.TextId.LiveResult0040;
        private const StaticText.TextId STATIC_TEXT_MONEY = StaticText.TextId.LiveResult0041;
        private const StaticText.TextId STATIC_TEXT_JEWEL = StaticText.TextId.LiveResult0042;

        [SerializeField] private UILabel _popupTitleText;   // タイトル
        // インフォ
        [SerializeField] private UILabel _infoTitleText;        // スイッチボタンのテキストでも使用する
        [SerializeField] private UILabel _infoExplainText;      // エリア名&ライブ名の説明
        [SerializeField] private UILabel _infoStaminaText;      // 消費スタミナ
        [SerializeField] private UILabel _infoMusicNumText;     // ライブ曲数
        [SerializeField] private UILabel[] _infoConditionTexts;  // クリア条件の配列（プレハブにラベル置いて並べておく）
        // 報酬
        [SerializeField] private UILabel _rewardTitleText;      // スイッチボタンのテキストでも使用する
        [SerializeField] private UILabel _rewardExplainText;    // 獲得報酬の説明
        [SerializeField] private UITexture _rewardIconTexture;    // 報酬アイコン
        [SerializeField] private UILabel _rewardText;           // 報酬説明（カード名 + "のメンバーカード　1枚"とか)
        // ボタン直系
        [SerializeField] private GameObject _infoObject;        // インフォ用オブジェクト
        [SerializeField] private GameObject _rewardObject;      // 報酬用オブジェクト
        [SerializeField] private GameObject _switchButtonParent;// スイッチボタン設置場所
        [SerializeField] private GameObject _switchButton;      // スイッチボタン

        private SwitchButton _switchButtonClass;
        /// <summary>
        /// Starts at the enum default Info (0). Init passes it as the button's default slot, and
        /// PushSwitchButton compares against it to ignore repeated presses.
        /// </summary>
        private ePopupType _selectedType;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // マスター文字列
            MasterString ms = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            _popupTitleText.text = ms.GetText(MasterString.eCategory.EventTour, INDEX_STR_POPUP_TITLE);

            // Each of these two strings goes both to a page heading label and to a switch button
            // slot, so a tab and its page heading always show the same text.
            string infoButtonText = ms.GetText(MasterString.eCategory.EventTour, INDEX_STR_LIVE_INFO);
            string rewardButtonText = ms.GetText(MasterString.eCategory.EventTour, INDEX_STR_REWARD);

            _infoTitleText.text = infoButtonText;
            _rewardTitleText.text = rewardButtonText;
            string masterTextValue = ms.GetText(MasterString.eCategory.EventTour, INDEX_STR_REWARD_EXPLAIN);
            _rewardExplainText.text = masterTextValue;

            // スイッチボタン
            GameObject obj = GameObject.Instantiate(_switchButton);
            // SetParent keeps the world transform by default, so scale and local position are
            // reset afterwards to put the clone at the parent's origin at unit scale.
            obj.transform.SetParent(_switchButtonParent.transform);
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;

            _switchButtonClass = obj.GetComponent<SwitchButton>();
            // The default slot is set before the button's own Init is called.
            _switchButtonClass.defaultActiveIndex = (int)_selectedType;

            _switchButtonClass.SetText(0, infoButtonText);
            _switchButtonClass.SetText(1, rewardButtonText);

            _switchButtonClass.Init();

            // NGUI's EventDelegate finds the target method by its name string, so renaming
            // PushSwitchButton breaks this binding. parameters[0] is that method's selectType
            // argument, fixed here to the page the slot represents.
            EventDelegate infoSwitchDelegate = new EventDelegate(this, "PushSwitchButton");
            infoSwitchDelegate.parameters[0].value = ePopupType.Info;
            _switchButtonClass.SetCallbackFunc(0, infoSwitchDelegate);

            EventDelegate rewardSwitchDelegate = new EventDelegate(this, "PushSwitchButton");
            rewardSwitchDelegate.parameters[0].value = ePopupType.Reward;
            _switchButtonClass.SetCallbackFunc(1, rewardSwitchDelegate);
        }

        /// <summary>
        /// データ設定
        /// </summary>
        public void SetData(int tourLiveDetailId)
        {
            MasterString ms = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            // Separator text placed between the area name and the live name in the info
            // explanation.
            string cutNames = ms.GetText(MasterString.eCategory.EventTour, INDEX_STR_AREA_EXPLAIN);
            MasterTourLiveDetail.TourLiveDetail tourLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail.Get(tourLiveDetailId);
            // The detail row's areaId selects the area row used for the area name.
            MasterTourArea.TourArea tourArea = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourArea.Get((int)tourLiveDetail.areaId);

            // インフォ表示
            _infoExplainText.text = tourArea.name + cutNames + tourLiveDetail.name;                 // エリア名&ライブ名の説明
            _infoStaminaText.text = tourLiveDetail.cost.ToString();                                 // 消費スタミナ
            _infoMusicNumText.text = tourLiveDetail.liveNum.ToString();                             // ライブ曲数
            // The loop is bounded by the label array, not the list. For example, with 3 labels and
            // 2 conditions, labels 0 and 1 get text and label 2 is hidden. With 4 conditions and 3
            // labels, the fourth condition is not shown.
            List<string> conditionTextList = TourUtil.GetTourConditionStringList(tourLiveDetailId, false);
            for (int i = 0; i < _infoConditionTexts.Length; i++)                                    // クリア条件の配列
            {
                if (i >= conditionTextList.Count)
                {
                    _infoConditionTexts[i].gameObject.SetActive(false);
                }
                else
                {
                    _infoConditionTexts[i].gameObject.SetActive(true);
                    _infoConditionTexts[i].text = conditionTextList[i];
                }
            }

            // 報酬アイコン画像設定
            string texturePath = StageUtil.GetRewardIconTexturePath((int)tourLiveDetail.rewardType, (int)tourLiveDetail.rewardId, (int)tourLiveDetail.rewardValue, false);
            // In TourAreaSelectPopupManager, SetData runs from FinishDownload, which is called
            // once the icon's asset has been downloaded and loaded, or straight away if that path
            // was requested earlier.
            _rewardIconTexture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject(texturePath, true, false) as Texture2D;

            // 報酬表示設定
            string rewardText = string.Empty;
            // rewardType is cast through int to GameDefine.eRewardType. Reward types not listed in
            // this switch leave rewardText empty, so the reward label is blanked.
            switch ((GameDefine.eRewardType)(int)tourLiveDetail.rewardType)
            {
                case GameDefine.eRewardType.Card:
                    MasterCardData.CardData card = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.Get((int)tourLiveDetail.rewardId);
                    rewardText = card.GetNameWithTitleSeparate();
                    break;

                case GameDefine.eRewardType.Item:
                    MasterItemData.ItemData item = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.Get((int)tourLiveDetail.rewardId);
                    // The EventTour format string receives the item name as {0}, the reward amount
                    // as {1} and the item's additional text from GetAddTextData as {2}.
                    rewardText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventTour, INDEX_STR_ITEM)
                      , item.name, tourLiveDetail.rewardValue, SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.GetAddTextData((int)tourLiveDetail.rewardId));

                    break;

                case GameDefine.eRewardType.Money:
                    rewardText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0041), tourLiveDetail.rewardValue);
                    break;

                case GameDefine.eRewardType.FriendPoint:
                    rewardText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0040), tourLiveDetail.rewardValue);
                    break;

                // Paid and free jewels share one static text, so the reward line does not
                // distinguish them.
                case GameDefine.eRewardType.ChargeJewel:
                case GameDefine.eRewardType.FreeJewel:
                    rewardText = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.LiveResult0042), tourLiveDetail.rewardValue);
                    break;

                default:
                    break;
            }
            _rewardText.text = rewardText;
        }

        /// <summary>
        /// スイッチボタンを押す
        /// </summary>
        public void SetSwitchButton(ePopupType selectType)
        {
            // Changes only the button's active index. Pages are swapped by PushSwitchButton, which
            // is why the manager calls both methods.
            _switchButtonClass.activeIndex = (int)selectType;
        }

        /// <summary>
        /// スイッチボタン通知
        /// </summary>
        public void PushSwitchButton(ePopupType selectType)
        {
            // Because _selectedType starts as Info, the first call with Info returns here without
            // touching either page object, and their active state stays as set in the prefab.
            if (selectType == _selectedType)
            {
                return;
            }
            _selectedType = selectType;

            switch (_selectedType)
            {
                case ePopupType.Info:
                    _infoObject.SetActive(true);
                    _rewardObject.SetActive(false);
                    break;
                case ePopupType.Reward:
                    _infoObject.SetActive(false);
                    _rewardObject.SetActive(true);
                    break;
            }
        }
    }
}
