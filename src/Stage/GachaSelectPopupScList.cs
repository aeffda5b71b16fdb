/*
 * Shows a popup list of cards split into SSR, SR and R buckets, lets the user switch between
 * buckets and re-sort them, and forwards presses on a plate or its card icon to the owning
 * GachaSelect2. Init stores the owner and the master data manager, SetScData builds the rarity
 * switch buttons, and InitScrollView or RecreateScrollView partitions the incoming card list and
 * has WrapScrollManager build plates through the InitPlate and SetPlateData callbacks. A tab press
 * goes through OnClickSwitchButton, which runs ExecuteSort, SetInitializeData and ChangeList in
 * that order on the shared bucket lists and _rareType. Plates register themselves in
 * _prefabPlates, and Update cross-fades every registered plate between its leader-skill and
 * parameter displays on a repeating timer. Init has to run before SetScData or either scroll-view
 * method, because they read _masterDataManager, and a scroll view has to be built before
 * SetInitializeData, which sorts _prefabPlates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// Plates are reused by the wrap scroll, so a plate's data index is reassigned whenever the
    /// list is sorted or switched, and every lookup from an index goes through the bucket selected
    /// by _rareType at that moment.
    /// </summary>
    public class GachaSelectPopupScList : MonoBehaviour
    {
        // Member Constant
        // 表示切り替え時間(秒)
        private const float DISPLAY_CHANGE_TIME = 3.0f;
        // フェード時間(秒)
        private const float DISPLAY_FADE_TIME = 0.5f;

        // プレート数
        private const int PLATE_NUMBER = 6;
        // スクロール数
        private const int SCROLL_NUMBER = 3;

        // スタティックテキストのID
        private const StaticText.TextId STATIC_TEXT_SORT_LIFE = StaticText.TextId.Common0083;
        /// <summary>
        /// Label used for the ALL sort, which GetUpParameter computes as the sum of the vocal,
        /// dance and visual maxima.
        /// </summary>
        private const StaticText.TextId STATIC_TEXT_SORT_APPEAL = StaticText.TextId.Common0084;
        private const StaticText.TextId STATIC_TEXT_SORT_VOCAL = StaticText.TextId.Common0085;
        private const StaticText.TextId STATIC_TEXT_SORT_VISUAL = StaticText.TextId.Common0086;
        private const StaticText.TextId STATIC_TEXT_SORT_DANCE = StaticText.TextId.Common0087;
        private const StaticText.TextId STATIC_TEXT_SORT_STAR_RANK = StaticText.TextId.Common0147;

        /// <summary>
        /// Read only by SetTitleText to pick the title; Init sets the ticket title regardless of
        /// this flag.
        /// </summary>
        private bool _isHaveTicket = false;

        /// <summary>
        /// Builds, recreates and repositions the plates; CreateList and RecreateScrollView take the
        /// item count, and new plates are set up through InitPlate and bound through SetPlateData.
        /// </summary>
        [SerializeField]
        private WrapScrollManager _scrollManager;
        [SerializeField]
        private UIScrollView _scrollView;
        [SerializeField]
        private UIWrapContent _wrapContent;
        [SerializeField]
        private UILabel _title;

        /// <summary>
        /// Instantiated under _switchButtonParent with three tabs, one per eRareType value, and
        /// shown while the SSR bucket has cards.
        /// </summary>
        [SerializeField]
        private GameObject _prefabSwitchButton;
        /// <summary>
        /// Instantiated under _switchButtonParent2 with two tabs, shown in place of the three-tab
        /// set when the SSR bucket is empty.
        /// </summary>
        [SerializeField]
        private GameObject _prefabSwitchButton2;
        [SerializeField]
        private GameObject _switchButtonParent;
        [SerializeField]
        private GameObject _switchButtonParent2;

        /// <summary>
        /// Shown only while the SSR tab is selected and has cards; ChangeList and
        /// ChangeSwitchButtonWithChangeRarity hide it otherwise.
        /// </summary>
        [SerializeField]
        private UILabel _ssrDescriptionText;

        /// <summary>
        /// Relabelled by ExecuteSort with the name of the parameter the list was sorted by.
        /// </summary>
        [SerializeField]
        private UILabel _sortButtonText;

        /// <summary>
        /// Owner of this popup; supplies the shared isButtonPushed lock and the selected sort
        /// parameter and attribute, and opens the card info and ticket flows.
        /// </summary>
        private GachaSelect2 _gachaSelect;
        private SwitchButton _switchButtonClass;
        private SwitchButton _switchButtonClass2;
        /// <summary>
        /// Update does nothing while this is false; ChangeList clears it at its start and sets it
        /// at its end, and RecreateScrollView leaves it false until the scroll manager's completion
        /// callback runs.
        /// </summary>
        private bool _isInit = false;
        /// <summary>
        /// True while a cross-fade is running, false while waiting for the next one.
        /// </summary>
        private bool _fadeFlag;
        /// <summary>
        /// Seconds spent waiting since the last fade ended; reaching DISPLAY_CHANGE_TIME starts a
        /// fade.
        /// </summary>
        private float _displayChangeTime;
        /// <summary>
        /// Seconds into the current fade; divided by DISPLAY_FADE_TIME to give the fade alpha.
        /// </summary>
        private float _displayFadeTime;

        /// <summary>
        /// The numeric values double as tab indices of the three-tab switch button, so
        /// ChangeSwitchButtonWithChangeRarity writes (int)_rareType straight into activeIndex and
        /// OnClickSwitchButton receives a tab index as this type.
        /// </summary>
        public enum eRareType
        {
            SSR = 0,
            SR = 1,
            R = 2,
            /// <summary>
            /// In ChangeList, ExecuteSort, SetInitializeData, SetPlateData and the press handlers,
            /// any value outside SSR, SR and R falls to a default branch that uses the SSR bucket;
            /// InitScrollView and RecreateScrollView instead fall back to the unsplit input list.
            /// </summary>
            MAX
        }

        /// <summary>
        /// 並び替えのパラメーター: the index of the type radio button of GachaSelectPopupScSort
        /// (appeal, vocal, dance, visual, life)
        /// </summary>
        public enum eParameter
        {
            /// <summary>
            /// ALL ranks by the sum of the vocal, dance and visual maxima and is labelled with the
            /// appeal text; it is also the tie-breaker inside ExecuteSort for the other parameters.
            /// </summary>
            ALL = 0,
            VOCAL = 1,
            DANCE = 2,
            VISUAL = 3,
            /// <summary>
            /// LIFE ranks by hpMax.
            /// </summary>
            LIFE = 4,
        }

        /// <summary>
        /// Pairs a plate's GameObject with its component so SetInitializeData can order plates by
        /// on-screen position and still reach the component without another GetComponent call.
        /// </summary>
        private struct PrefabPlates
        {
            public GameObject plateObj;
            public GachaSelectPopupScPlate plateClass;
        }
        /// <summary>
        /// Every plate created by the scroll manager, registered in InitPlate; allocated by the
        /// scroll-view methods, so it is null until one of them has run.
        /// </summary>
        private List<PrefabPlates> _prefabPlates;

        /// <summary>
        /// Counts how many times a scroll list has been built; ChangeList treats zero as no plates
        /// yet and calls CreateList, and any higher value as reuse or recreate.
        /// </summary>
        private int _createView = 0;

        /// <summary>
        /// Set by ChangeList when the selected bucket is empty; while true, Update skips the fade
        /// cycle and SetInitializeData leaves the plates untouched.
        /// </summary>
        private bool _isListNone = false;

        private eRareType _rareType;
        /// <summary>
        /// Rarity shown by the last ChangeList; when it equals _rareType the plates are only
        /// repositioned instead of rebuilt.
        /// </summary>
        private eRareType _prevRareType;

        /// <summary>
        /// The three buckets are refilled from scratch by each scroll-view call and sorted in place
        /// by ExecuteSort, so a plate's data index refers to the current order of one of them.
        /// </summary>
        private List<MasterCardData.CardData> _scSSRList = new List<MasterCardData.CardData>();
        private List<MasterCardData.CardData> _scSRList = new List<MasterCardData.CardData>();
        private List<MasterCardData.CardData> _scRList = new List<MasterCardData.CardData>();

        /// <summary>
        /// Set in Init; null before it, so every method that reads static text depends on Init
        /// having run.
        /// </summary>
        MasterDataManager _masterDataManager;

        public bool isHaveTicket
        {
            get
            {
                return _isHaveTicket;
            }

            set
            {
                _isHaveTicket = value;
            }
        }

        /// <summary>
        /// Write-only; the caller picks the tab before InitScrollView or RecreateScrollView, which
        /// may still change it to SR when there are no SSR cards.
        /// </summary>
        public eRareType rareType
        {
            set
            {
                _rareType = value;
            }
        }

        /// <summary>
        /// Sets the ticket title unconditionally; SetTitleText can switch it afterwards depending
        /// on isHaveTicket.
        /// </summary>
        public void Init(GachaSelect2 gachaSelect)
        {
            _gachaSelect = gachaSelect;
            _masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            _title.text = _masterDataManager.GetStaticText(StaticText.TextId.Gacha0100);
            _ssrDescriptionText.text = _masterDataManager.GetStaticText(StaticText.TextId.Gacha0101);
        }

        /// <summary>
        /// Each call instantiates a fresh pair of switch button sets.
        /// </summary>
        public void SetScData()
        {
            //switchButton initialize.
            InitSwitchButton();
        }

        private void InitSwitchButton()
        {
            // The two-tab set starts hidden; ChangeSwitchButtonWithChangeRarity decides which set
            // is visible once the buckets are known.
            if (_switchButtonParent2 != null)
            {
                _switchButtonParent2.SetActive(false);
            }

            //set prefab owner button
            GameObject ownerSwitchButtonObject = GameObject.Instantiate(_prefabSwitchButton);
            ownerSwitchButtonObject.transform.SetParent(_switchButtonParent.transform);
            ownerSwitchButtonObject.transform.localScale = Vector3.one;
            // Scale is reset to one after reparenting so the instance is not scaled by the parent,
            // and the position is given in the parent's local space.
            ownerSwitchButtonObject.transform.localPosition = new Vector3(200f, 264f);
            _switchButtonClass = ownerSwitchButtonObject.GetComponent<SwitchButton>();

            //set default selected button
            _switchButtonClass.defaultActiveIndex = 0;

            //set each button text 
            _switchButtonClass.SetText(0, _masterDataManager.GetStaticText(StaticText.TextId.Gacha0118));
            // Labels are set per tab index, and that index is what OnClickSwitchButton receives,
            // so the label order has to follow the eRareType order.
            _switchButtonClass.SetText(1, _masterDataManager.GetStaticText(StaticText.TextId.Gacha0119));
            _switchButtonClass.SetText(2, _masterDataManager.GetStaticText(StaticText.TextId.Gacha0120));

            _switchButtonClass.Init();

            //change list callback
            for (int i = 0; i < SCROLL_NUMBER; i++)
            {
                // EventDelegate binds by method name, so renaming OnClickSwitchButton breaks every
                // tab; its single parameter is filled with the tab index, which arrives as
                // eRareType (tab 0 as SSR, 1 as SR, 2 as R).
                EventDelegate eventDelegate = new EventDelegate(this, "OnClickSwitchButton");
                eventDelegate.parameters[0].value = i;
                _switchButtonClass.SetCallbackFunc(i, eventDelegate);
            }

            //set prefab other button
            GameObject otherSwitchButtonObject = GameObject.Instantiate(_prefabSwitchButton2);
            otherSwitchButtonObject.transform.SetParent(_switchButtonParent2.transform);
            otherSwitchButtonObject.transform.localScale = Vector3.one;
            otherSwitchButtonObject.transform.localPosition = new Vector3(334f, 264f);
            _switchButtonClass2 = otherSwitchButtonObject.GetComponent<SwitchButton>();

            //set default selected button
            _switchButtonClass2.defaultActiveIndex = 0;

            //set each button text
            _switchButtonClass2.SetText(0, _masterDataManager.GetStaticText(StaticText.TextId.Gacha0119));
            // The two-tab set reuses the SR and R labels at indices 0 and 1; OnClickSwitchButton
            // maps these indices back to SR and R when the SSR bucket is empty.
            _switchButtonClass2.SetText(1, _masterDataManager.GetStaticText(StaticText.TextId.Gacha0120));

            _switchButtonClass2.Init();

            //change list callback
            for (int i = 0; i < SCROLL_NUMBER - 1; i++)
            {
                // Only two tabs exist here, hence SCROLL_NUMBER - 1; indices 0 and 1 reach
                // OnClickSwitchButton as SSR and SR and are shifted there to SR and R.
                EventDelegate eventDelegate = new EventDelegate(this, "OnClickSwitchButton");
                eventDelegate.parameters[0].value = i;
                _switchButtonClass2.SetCallbackFunc(i, eventDelegate);
            }
        }

        /// <summary>
        /// Must run after the buckets are filled, since it reads the SSR count; it can rewrite
        /// _rareType, so callers choose the bucket only after calling it.
        /// </summary>
        private void ChangeSwitchButtonWithChangeRarity()
        {
            // With SSR cards, the three-tab set is shown and its selected tab mirrors _rareType
            // directly.
            if (_scSSRList.Count > 0)
            {
                _switchButtonParent.SetActive(true);
                _switchButtonParent2.SetActive(false);

                _switchButtonClass.activeIndex = (int)_rareType;
                _switchButtonClass.defaultActiveIndex = (int)_rareType;
            }
            else
            {
                _switchButtonParent.SetActive(false);
                _switchButtonParent2.SetActive(true);

                // Without SSR cards, SSR is replaced by SR; for example a requested SSR becomes SR
                // on tab 0, and R selects tab 1 of the two-tab set.
                switch (_rareType)
                {
                    case eRareType.SSR:
                    //SSRが存在しない場合はSRカードを表示する
                    case eRareType.SR:
                        _rareType = eRareType.SR;
                        _switchButtonClass2.activeIndex = 0;
                        // Setting _prevRareType as well makes a following ChangeList, once plates
                        // exist, see no change of rarity and only reposition the plates.
                        _prevRareType = eRareType.SR;
                        break;
                    case eRareType.R:
                        _switchButtonClass2.activeIndex = 1;
                        break;
                    default:
                        break;
                }
                // The SSR explanation never applies while the two-tab set is shown.
                _ssrDescriptionText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Receives the tab index cast to eRareType; with an empty SSR bucket the two-tab set's
        /// indices are shifted up one, so tab 0 (arriving as SSR) becomes SR and tab 1 (arriving as
        /// SR) becomes R.
        /// </summary>
        private void OnClickSwitchButton(eRareType rareType)
        {
            if (_scSSRList.Count <= 0)
            {
                switch (rareType)
                {
                    case eRareType.SSR:
                        //SSRが存在しない場合はSRカードを表示する
                        rareType = eRareType.SR;
                        break;
                    case eRareType.SR:
                        rareType = eRareType.R;
                        break;
                    case eRareType.R:
                        break;
                    default:
                        break;
                }
            }

            _rareType = rareType;

            // Cancels any running fade before the plates are rebound.
            _fadeFlag = false;
            // Order matters: the bucket is sorted first, plates are rebound to the sorted data
            // next, and ChangeList then rebuilds or repositions the scroll for the new rarity.
            ExecuteSort();
            SetInitializeData();
            ChangeList();
        }

        public void OnClickSortButton()
        {
            // Only forwards to the owner; the sorting itself runs in OnClickSortExeButton.
            _gachaSelect.OnClickScSortButton();
        }
        public void OnClickSortExeButton()
        {
            // The wrap content and scroll view are reset before sorting so the plates sit at their
            // starting positions; SetInitializeData then orders plates by height and binds the top
            // plate to item 0.
            _wrapContent.SortBasedOnScrollMovement();
            _scrollView.ResetPosition();
            ExecuteSort();
            SetInitializeData();
            _scrollManager.ResetPlatePosition();
        }

        /// <summary>
        /// Does nothing for a null list, and cards whose rarity is none of SSR, SR or R are
        /// dropped; the chosen bucket keeps its incoming order because ExecuteSort is not applied
        /// here.
        /// </summary>
        public void InitScrollView(List<MasterCardData.CardData> scList)
        {
            List<MasterCardData.CardData> list = null;

            list = scList;
            if (list != null)
            {
                //sc category cheack
                _scSSRList.Clear();
                _scSRList.Clear();
                _scRList.Clear();
                for (int i = 0; i < list.Count; ++i)
                {
                    MasterCardData.CardData masterCardData = list[i];
                    // Rarity values are compared as integers, so the card's rarity and
                    // Collection.eRarity must share their numbering.
                    if ((int)masterCardData.rarity == (int)Collection.eRarity.SSR)
                    {
                        _scSSRList.Add(masterCardData);
                        continue;
                    }
                    if ((int)masterCardData.rarity == (int)Collection.eRarity.SR)
                    {
                        _scSRList.Add(masterCardData);
                        continue;
                    }
                    if ((int)masterCardData.rarity == (int)Collection.eRarity.R)
                    {
                        _scRList.Add(masterCardData);
                        continue;
                    }
                }
                // Called before choosing the bucket because it may switch _rareType from SSR to SR
                // when there are no SSR cards.
                ChangeSwitchButtonWithChangeRarity();
                switch (_rareType)
                {
                    case eRareType.SSR:
                        list = _scSSRList;
                        break;
                    case eRareType.SR:
                        list = _scSRList;
                        break;
                    case eRareType.R:
                        list = _scRList;
                        break;
                    default:
                        list = scList;
                        break;
                }


                // Plates from an earlier build stay registered; InitPlate only drops entries whose
                // GameObject has been destroyed.
                if (((_prefabPlates == null)) == true)
                {
                    _prefabPlates = new List<PrefabPlates>();
                }
                // The scroll manager creates plates for the item count, calling InitPlate once per
                // new plate and SetPlateData to bind each plate to a data index.
                _scrollManager.CreateList(list.Count, InitPlate, SetPlateData);
                // Makes later ChangeList calls reuse or recreate instead of creating a second
                // list.
                ++_createView;
            }
        }
        /// <summary>
        /// Same partitioning as InitScrollView, but rebuilds through the scroll manager's recreate
        /// path and sorts once rebuilding has finished.
        /// </summary>
        public void RecreateScrollView(List<MasterCardData.CardData> scList)
        {
            List<MasterCardData.CardData> list = null;

            list = scList;
            if (list != null)
            {
                //sc category cheack
                _scSSRList.Clear();
                _scSRList.Clear();
                _scRList.Clear();
                for (int i = 0; i < list.Count; ++i)
                {
                    MasterCardData.CardData masterCardData = list[i];
                    if ((int)masterCardData.rarity == (int)Collection.eRarity.SSR)
                    {
                        _scSSRList.Add(masterCardData);
                        continue;
                    }
                    if ((int)masterCardData.rarity == (int)Collection.eRarity.SR)
                    {
                        _scSRList.Add(masterCardData);
                        continue;
                    }
                    if ((int)masterCardData.rarity == (int)Collection.eRarity.R)
                    {
                        _scRList.Add(masterCardData);
                        continue;
                    }
                }
                ChangeSwitchButtonWithChangeRarity();
                switch (_rareType)
                {
                    case eRareType.SSR:
                        list = _scSSRList;
                        break;
                    case eRareType.SR:
                        list = _scSRList;
                        break;
                    case eRareType.R:
                        list = _scRList;
                        break;
                    default:
                        list = scList;
                        break;
                }


                if (((_prefabPlates == null)) == true)
                {
                    _prefabPlates = new List<PrefabPlates>();
                }
                // Keeps Update from fading plates while the scroll manager is rebuilding them.
                _isInit = false;
                // The completion callback re-enables Update and, for a non-empty bucket, runs
                // OnClickSortExeButton so the list is sorted and rebound; list is the bucket
                // itself here, so its count is read when the callback runs.
                _scrollManager.RecreateScrollView(list.Count, true, () =>
                {
                    _isInit = true;
                    if(list.Count > 0)
                    {
                        OnClickSortExeButton();
                    }
                }, false);
                ++_createView;
            }
        }

        /// <summary>
        /// For the selected rarity, a non-empty bucket either creates the list on first use,
        /// repositions the plates when the rarity is unchanged, or recreates them with the new
        /// count; an empty bucket recreates with zero items and sets _isListNone.
        /// </summary>
        public void ChangeList()
        {
            _isInit = false;
            _isListNone = false;
            // Re-enables scrolling that PushCardIcon may have turned off.
            _scrollView.enabled = true;
            _wrapContent.enabled = true;
            _ssrDescriptionText.gameObject.SetActive(false);
            switch (_rareType)
            {
                case (eRareType.SSR):
                    if (_scSSRList.Count > 0)
                    {
                        // A first-time CreateList here counts as a build so later calls take the
                        // reuse path.
                        if (_createView == 0)
                        {
                            ++_createView;

                            _scrollManager.CreateList(_scSSRList.Count, InitPlate, SetPlateData);
                        }
                        else
                        {
                            if (_prevRareType == _rareType)
                            {
                                _scrollManager.ResetPlatePosition();
                            }
                            else
                            {
                                _scrollManager.RecreateScrollView(_scSSRList.Count, true);
                            }
                        }
                        // Only the non-empty SSR branch shows the SSR explanation; the start of
                        // this method hides it for every other case.
                        _ssrDescriptionText.gameObject.SetActive(true);
                    }
                    else
                    {
                        // Zero items empties the list; the callback restores _isInit, which the
                        // end of this method also sets.
                        _scrollManager.RecreateScrollView(0, true,() => { _isInit = true; });
                        _isListNone = true;
                    }
                    break;
                case (eRareType.SR):
                    if (_scSRList.Count > 0)
                    {
                        if (_createView == 0)
                        {
                            ++_createView;

                            _scrollManager.CreateList(_scSRList.Count, InitPlate, SetPlateData);
                        }
                        else
                        {
                            if (_prevRareType == _rareType)
                            {
                                _scrollManager.ResetPlatePosition();
                            }
                            else
                            {
                                _scrollManager.RecreateScrollView(_scSRList.Count, true);
                            }
                        }
                    }
                    else
                    {
                        _scrollManager.RecreateScrollView(0, true, () => { _isInit = true; });
                        _isListNone = true;
                    }
                    break;
                case (eRareType.R):
                    if (_scRList.Count > 0)
                    {
                        if (_createView == 0)
                        {
                            ++_createView;

                            _scrollManager.CreateList(_scRList.Count, InitPlate, SetPlateData);
                        }
                        else
                        {
                            if (_prevRareType == _rareType)
                            {
                                _scrollManager.ResetPlatePosition();
                            }
                            else
                            {
                                _scrollManager.RecreateScrollView(_scRList.Count, true);
                            }
                        }
                    }
                    else
                    {
                        _scrollManager.RecreateScrollView(0, true, () => { _isInit = true; });
                        _isListNone = true;
                    }
                    break;
                // Any other rarity value is treated as SSR, matching the default branches of the
                // data lookups.
                default:
                    if (_scSSRList.Count > 0)
                    {
                        if (_createView == 0)
                        {
                            ++_createView;

                            _scrollManager.CreateList(_scSSRList.Count, InitPlate, SetPlateData);
                        }
                        else
                        {
                            if (_prevRareType == _rareType)
                            {
                                _scrollManager.ResetPlatePosition();
                            }
                            else
                            {
                                _scrollManager.RecreateScrollView(_scSSRList.Count, true);
                            }
                        }
                    }
                    else
                    {
                        _scrollManager.RecreateScrollView(0, true, () => { _isInit = true; });
                        _isListNone = true;
                    }
                    break;
            }
            // Set even when a recreate is still pending; in the empty case Update returns early
            // anyway because of _isListNone.
            _isInit = true;
            // Remembered so the next call can tell a repeat of the same tab from a switch.
            _prevRareType = _rareType;
        }

        // カードリンク画像を押したとき呼ばれる
        private void PushCardIcon(int index)
        {
            // isButtonPushed lives on the owner and is shared with PushPlate, so further presses
            // are ignored until something clears it; this method only sets it.
            if (_gachaSelect.isButtonPushed)
                return;

            _gachaSelect.isButtonPushed = true;

            _scrollView.Press(false);
            _scrollView.DisableSpring();
            // Scrolling is stopped and disabled so the list does not move under the card info
            // popup; ScrollViewEnable or ChangeList turns it back on.
            _scrollView.enabled = false;
            _wrapContent.enabled = false;
            // index is the plate's data index into the bucket for the current _rareType, as bound
            // in SetPlateData.
            switch (_rareType)
            {
                case (eRareType.SSR):
                    _gachaSelect.OpenCardInfoPopup(_scSSRList[index]);
                    break;
                case (eRareType.SR):
                    _gachaSelect.OpenCardInfoPopup(_scSRList[index]);
                    break;
                case (eRareType.R):
                    _gachaSelect.OpenCardInfoPopup(_scRList[index]);
                    break;
                default:
                    _gachaSelect.OpenCardInfoPopup(_scSSRList[index]);
                    break;
            }
        }

        // プレートを押したとき呼ばれる
        public void PushPlate(int index)
        {
            if (_gachaSelect.isButtonPushed)
                return;

            _gachaSelect.isButtonPushed = true;

            // Unlike PushCardIcon, scrolling stays enabled here; only the press and the spring are
            // stopped.
            _scrollView.Press(false);
            _scrollView.DisableSpring();
            switch (_rareType)
            {
                case (eRareType.SSR):
                    _gachaSelect.OnClickScTicketButton(_scSSRList[index]);
                    break;
                case (eRareType.SR):
                    _gachaSelect.OnClickScTicketButton(_scSRList[index]);
                    break;
                case (eRareType.R):
                    _gachaSelect.OnClickScTicketButton(_scRList[index]);
                    break;
                default:
                    _gachaSelect.OnClickScTicketButton(_scSSRList[index]);
                    break;
            }
        }

        // 新規プレート生成の際に限り一度だけ呼ばれる
        private void InitPlate(GameObject plate)
        {
            // Each new plate starts on the leader-skill display, which is the state Update reads
            // from plate 0 to pick the fade direction.
            var plateComponent = plate.GetComponent<GachaSelectPopupScPlate>();
            plateComponent.SetDisplayType(GachaSelectPopupScPlate.eDisplayType.leaderSkill);
            plateComponent.Init(this);

            PrefabPlates prefabPlates;
            prefabPlates = new PrefabPlates();
            prefabPlates.plateObj = plate;
            prefabPlates.plateClass = plateComponent;

            // Destroyed plates compare equal to null under Unity's object equality and are removed
            // before the new one is added.
            for (int i = 0; i < _prefabPlates.Count; i++)
            {
                if (_prefabPlates[i].plateObj == null)
                {
                    _prefabPlates.RemoveAt(i);
                }
            }
            _prefabPlates.Add(prefabPlates);

            // A new plate restarts the fade cycle from the waiting phase so all plates fade
            // together.
            _isInit = true;

            _fadeFlag = false;
            _displayChangeTime = 0.0f;
            _displayFadeTime = 0.0f;
        }

        //　プレート表示データ更新
        private void SetPlateData(GameObject obj, int dataIndex)
        {
            // Called by the scroll manager and by SetInitializeData whenever a plate is bound to a
            // new data index.
            var plateClass = obj.GetComponent<GachaSelectPopupScPlate>();
            // Both callbacks capture dataIndex and ignore the index the plate passes, so a press
            // refers to the item this binding gave the plate; for example binding data index 4 on
            // the SR tab makes a click send _scSRList[4] to the owner.
            plateClass.SetCardIconCallbackOnPress((index) => { PushCardIcon(dataIndex); });
            plateClass.SetCardIconCallbackOnClick((index) => { PushPlate(dataIndex); });
            switch (_rareType)
            {
                case (eRareType.SSR):
                    plateClass.SetData(dataIndex, _scSSRList[dataIndex]);
                    break;
                case (eRareType.SR):
                    plateClass.SetData(dataIndex, _scSRList[dataIndex]);
                    break;
                case (eRareType.R):
                    plateClass.SetData(dataIndex, _scRList[dataIndex]);
                    break;
                default:
                    plateClass.SetData(dataIndex, _scSSRList[dataIndex]);
                    break;
            }
        }

        /// <summary>
        /// Rebinds every registered plate to the current bucket, ordered top to bottom by position.
        /// </summary>
        public void SetInitializeData()
        {
            List<MasterCardData.CardData> list = new List<MasterCardData.CardData>();
            switch (_rareType)
            {
                case (eRareType.SSR):
                    list = _scSSRList;
                    break;
                case (eRareType.SR):
                    list = _scSRList;
                    break;
                case (eRareType.R):
                    list = _scRList;
                    break;
                default:
                    list = _scSSRList;
                    break;
            }
            // Plates are ordered by local y, highest first, so index 0 goes to the top-most plate.
            _prefabPlates.Sort((PrefabPlates x, PrefabPlates y) =>
            {
                if (x.plateObj.transform.localPosition.y > y.plateObj.transform.localPosition.y)
                {
                    return -1;
                }

                return 1;

            });
            // With an empty bucket the plates are left as they are; ChangeList has already emptied
            // the scroll.
            if (!_isListNone)
            {
                for (int i = 0; i < _prefabPlates.Count; ++i)
                {
                    // Plates beyond the bucket size are hidden; for example six plates and four
                    // cards leave the two lowest plates inactive.
                    if (i >= list.Count)
                    {
                        _prefabPlates[i].plateObj.SetActive(false);
                        continue;
                    }
                    _prefabPlates[i].plateObj.SetActive(true);
                    // The data index equals the plate's rank in position order, which matches item
                    // order when the scroll is at its start position, as OnClickSortExeButton
                    // arranges.
                    _prefabPlates[i].plateClass.index = i;
                    SetPlateData(_prefabPlates[i].plateObj, _prefabPlates[i].plateClass.index);
                    // Each shown plate is forced back to the leader-skill display and the timers
                    // are reset, so the plates restart the fade cycle in step.
                    _prefabPlates[i].plateClass.SetDisplayType(GachaSelectPopupScPlate.eDisplayType.leaderSkill);
                    ResetFadeChangeTime();
                }
            }
        }

        /// <summary>
        /// Puts both the scroll view and the plates back at their start position.
        /// </summary>
        public void ResetPosition()
        {
            _scrollView.ResetPosition();
            _scrollManager.ResetPlatePosition();
        }

        /// <summary>
        /// Chooses between the ticket and no-ticket titles from isHaveTicket.
        /// </summary>
        public void SetTitleText()
        {
            if (_isHaveTicket)
            {
                _title.text = _masterDataManager.GetStaticText(StaticText.TextId.Gacha0100);
            }
            else
            {
                _title.text = _masterDataManager.GetStaticText(StaticText.TextId.Gacha0106);
            }

        }

        // Update is called once per frame
        private void Update()
        {
            // Nothing fades until plates exist and ChangeList or a rebuild callback has finished.
            if (!_isInit)
            {
                return;
            }
            if (_isListNone)
            {
                return;
            }
            // The cycle alternates: wait DISPLAY_CHANGE_TIME (3 s) with _fadeFlag false, then fade
            // for DISPLAY_FADE_TIME (0.5 s) with it true.
            if (_fadeFlag)
            {
                _displayFadeTime += Time.deltaTime;
                // At the end of a fade each plate switches its display type and the waiting phase
                // starts again.
                if (_displayFadeTime >= DISPLAY_FADE_TIME)
                {
                    _fadeFlag = false;
                    _displayFadeTime = 0.0f;

                    for (int i = 0; i < _prefabPlates.Count; ++i)
                    {
                        _prefabPlates[i].plateClass.ChangeDisplayType();
                    }
                }
                else
                {
                    // For example 0.2 s into the fade gives alpha 0.4 and revAlpha 0.6.
                    float alpha = _displayFadeTime / DISPLAY_FADE_TIME;
                    float revAlpha = 1.0f - alpha;
                    //0番目のプラグイン(SC効果プレートの現在の表示状態を取得)
                    if (_prefabPlates.Count > 0)
                    {
                        // Plate 0's display type decides the direction for every plate: from
                        // leader skill, the leader skill fades out while the parameters fade in,
                        // and the reverse otherwise.
                        if (_prefabPlates[0].plateClass.displayType == GachaSelectPopupScPlate.eDisplayType.leaderSkill)
                        {
                            for (int i = 0; i < _prefabPlates.Count; ++i)
                            {
                                _prefabPlates[i].plateClass.FadeLeaderSkillDisplay(revAlpha);
                                _prefabPlates[i].plateClass.FadeParameterDisplay(alpha);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < _prefabPlates.Count; ++i)
                            {
                                _prefabPlates[i].plateClass.FadeLeaderSkillDisplay(alpha);
                                _prefabPlates[i].plateClass.FadeParameterDisplay(revAlpha);
                            }
                        }
                    }
                }
            }
            else
            {
                // Waiting phase; the timer restarts at zero rather than carrying over the
                // overshoot.
                _displayChangeTime += Time.deltaTime;
                if (_displayChangeTime >= DISPLAY_CHANGE_TIME)
                {
                    _displayChangeTime = 0.0f;
                    _fadeFlag = true;
                }
            }
        }

        // SCソートを行う
        private void ExecuteSort()
        {
            int sortParameter = _gachaSelect.GetSelectParameter();
            int attributeParameter = _gachaSelect.GetSelectAttribute();
            List<MasterCardData.CardData> tempList = new List<MasterCardData.CardData>();
            string sortText = string.Empty;
            // A sort parameter outside eParameter leaves the label empty and makes GetUpParameter
            // return 0, so only the attribute and the ALL total order the cards.
            if (sortParameter == (int)eParameter.LIFE)
            {
                sortText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SORT_LIFE);
            }
            else if (sortParameter == (int)eParameter.ALL)
            {
                sortText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SORT_APPEAL);
            }
            else if (sortParameter == (int)eParameter.DANCE)
            {
                sortText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SORT_DANCE);
            }
            else if (sortParameter == (int)eParameter.VOCAL)
            {
                sortText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SORT_VOCAL);
            }
            else if (sortParameter == (int)eParameter.VISUAL)
            {
                sortText = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(STATIC_TEXT_SORT_VISUAL);
            }
            _sortButtonText.text = sortText;
            // tempList aliases the selected bucket, so both sorts reorder that bucket in place.
            switch (_rareType)
            {
                case (eRareType.SSR):
                    tempList = _scSSRList;
                    break;
                case (eRareType.SR):
                    tempList = _scSRList;
                    break;
                case (eRareType.R):
                    tempList = _scRList;
                    break;
                default:
                    tempList = _scSSRList;
                    break;
            }

            // First pass orders by the ALL total, highest first; equal totals are settled by the
            // selected parameter and the id.
            tempList.Sort((MasterCardData.CardData x, MasterCardData.CardData y) =>
            {
                int sortBaseParameter = (int)eParameter.ALL;
                if (GetUpParameter(sortBaseParameter, x) > GetUpParameter(sortBaseParameter, y))
                {
                    return -1;
                }

                if (GetUpParameter(sortBaseParameter, x) < GetUpParameter(sortBaseParameter, y))
                {
                    return 1;
                }

                if (GetUpParameter(sortBaseParameter, x) == GetUpParameter(sortBaseParameter, y))
                {
                    if (GetUpParameter(sortBaseParameter, x) > GetUpParameter(sortBaseParameter, y))
                    {
                        return -1;
                    }

                    if (GetUpParameter(sortParameter, x) < GetUpParameter(sortParameter, y))
                    {
                        return 1;
                    }
                    return (int)x.id - (int)y.id;
                }

                return (int)x.id - (int)y.id;

            });

            // Second pass puts cards whose attribute equals the selected attribute index plus one
            // ahead of the rest; for example attribute selection 0 brings cards with attribute 1
            // to the front, ordered among themselves by the selected parameter, highest first,
            // with the ALL total breaking ties.
            tempList.Sort((MasterCardData.CardData x, MasterCardData.CardData y) =>
            {

                if (x.attribute == attributeParameter + 1)
                {
                    if (y.attribute != attributeParameter + 1)
                    {
                        return -1;
                    }

                    else
                    {
                        if(GetUpParameter(sortParameter, x) > GetUpParameter(sortParameter, y))
                        {
                            return -1;
                        }
                        else if(GetUpParameter(sortParameter, x) == GetUpParameter(sortParameter, y))
                        {
                            int sortBaseParameter = (int)eParameter.ALL;
                            if (GetUpParameter(sortBaseParameter, x) > GetUpParameter(sortBaseParameter, y))
                            {
                                return -1;
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        return 1;
                    }
                }
                else
                {
                    if(y.attribute == attributeParameter + 1)
                    {
                            if (x.attribute != attributeParameter + 1)
                            {
                                return 1;
                            }
                            else
                            {
                                if (GetUpParameter(sortParameter, x) > GetUpParameter(sortParameter, y))
                                {
                                    return 1;
                                }
                                else if (GetUpParameter(sortParameter, x) == GetUpParameter(sortParameter, y))
                                {
                                    int sortBaseParameter = (int)eParameter.ALL;
                                    if (GetUpParameter(sortBaseParameter, x) < GetUpParameter(sortBaseParameter, y))
                                    {
                                        return 1;
                                    }
                                    else
                                    {
                                        return -1;
                                    }
                                }
                                return -1;
                            }
                    }
                    else
                    {
                        // Among the other cards the order is the selected parameter descending,
                        // then the ALL total descending, then id ascending; for example under
                        // VOCAL a vocalMax of 5000 sorts ahead of 4800.
                        if (GetUpParameter(sortParameter, x) > GetUpParameter(sortParameter, y))
                        {
                            return -1;
                        }

                        if (GetUpParameter(sortParameter, x) < GetUpParameter(sortParameter, y))
                        {
                            return 1;
                        }

                        if (GetUpParameter(sortParameter, x) == GetUpParameter(sortParameter, y))
                        {
                            int sortBaseParameter = (int)eParameter.ALL;
                            if (GetUpParameter(sortBaseParameter, x) > GetUpParameter(sortBaseParameter, y))
                            {
                                return -1;
                            }

                            if (GetUpParameter(sortBaseParameter, x) < GetUpParameter(sortBaseParameter, y))
                            {
                                return 1;
                            }
                            return (int)x.id - (int)y.id;
                        }

                        return (int)x.id - (int)y.id;
                    }

                }

            });

        }

        // 指定した値を足した数値を返す
        private int GetUpParameter(int parameterType, MasterCardData.CardData cardData)
        {
            // ALL sums the three stat maxima; for example vocal 3000, dance 2500 and visual 2000
            // give 7500.
            if (parameterType == (int)eParameter.ALL)
            {
                return cardData.vocalMax + cardData.danceMax + cardData.visualMax;
            }
            
            if(parameterType == (int)eParameter.LIFE)
            {
                return cardData.hpMax;
            }

            if (parameterType == (int)eParameter.VOCAL)
            {
                return cardData.vocalMax;
            }

            if (parameterType == (int)eParameter.DANCE)
            {
                return cardData.danceMax;
            }

            if (parameterType == (int)eParameter.VISUAL)
            {
                return cardData.visualMax;
            }

            // Unknown parameter types score 0, so such cards tie on that key.
            return 0;
        }

        /// <summary>
        /// フェード用切り替え時間を初期化
        /// </summary>
        private void ResetFadeChangeTime()
        {
            // Restarts the waiting phase without touching _fadeFlag.
            _displayChangeTime = 0.0f;
            _displayFadeTime = 0.0f;
        }

        /// <summary>
        /// Counterpart to PushCardIcon, which disables both components while the card info popup is
        /// open.
        /// </summary>
        public void ScrollViewEnable()
        {
            _scrollView.enabled = true;
            _wrapContent.enabled = true;
        }
    }
}
