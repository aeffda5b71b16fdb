/*
 * Fills and lays out the confirmation popup shown before a tour live starts. It shows up to three
 * song plates, stamina before and after, and, when the tour has a use item, the item and money
 * before and after. SetTourLiveDetailData totals the notes and levels of the shown songs into
 * _notes and _musicLevel. SetCautionLabel then checks these totals against the tour's conditions,
 * chooses a caution type, fills up to three caution lines, and returns the unused line count that
 * shifts the lower groups. SetCautionSprite must come after that, since it reads _displayCount and
 * the first caution label's width one frame later. Init only writes the fixed titles.
 */
using System.Collections;
using UnityEngine;

namespace Stage
{
    public class LiveTourStartConfirmPopup : MonoBehaviour
    {
        /// <summary>
        /// Records which caution lines the conditions triggered. A single notes or level caution
        /// uses two lines, its own plus the common caution. The two combined values mean a notes
        /// caution and a level caution together, which uses all three lines.
        /// </summary>
        private enum eCautionType
        {
            None,
            NotesShortage,   // 必要なノーツ数の不足
            NotesOver,       // ノーツ数超過
            MusicLevel,      // 必要なレベル合計の不足
            ShortageMusicLevel, // ノーツ数とレベル合計の不足
            OverMusicLevel      // ノーツ数超過とレベル合計の不足
        }

        /* ---- constant ---- */
        /// <summary> ポップアップの高さ </summary>
        private const float POPUP_HEIGHT = 520.0f;
        /// <summary> 一曲の時の「基本データ」の場所 </summary>
        private const float TOP_POS_Y_SINGLE = 102.0f;
        /// <summary> 一曲の時の「曲情報」の場所 </summary>
        private const float CENTER_POS_Y_SINGLE = 100.0f;
        /// <summary> 「曲データ」の場所 </summary>
        private const float MUSIC_POS_Y = -143.0f;
        /// <summary> ランキング報酬選択の差分 </summary>
        private const float REWARD_DIFF_Y = -15.0f;
        /// <summary> 「スタミナ」「基礎データ」通常時時の場所 </summary>
        private const float GAUGE_POS_NORMAL = -15.0f;
        /// <summary> 「スタミナ」「基礎データ」楽曲ハーフ時のの場所 </summary>
        private const float GAUGE_POS_LIVE = -50.0f;
        /// <summary> アイテム（使用ボタンあり）場所 </summary>
        private const float ITEM_POS = -551.0f;
        /// <summary> アイテム（使用ボタンなし）場所 </summary>
        private const float NO_ITEM_POSITION = 60.0f;
        /// <summary> 楽曲プレートの高さ </summary>
        private const float MUSIC_PLATE_HEIGHT = 108.0f;
        /// <summary> ご注意のないポップアップの場合のポジション調整 </summary>
        private const float NO_CAUTION_TEXT = 25.0f;
        /// <summary> スタミナ場所 </summary>
        private const float STAMINA_POS = -53.0f;
        /// <summary> 消費アイテム場所 </summary>
        private const float LIVE_ITEM_POS = -89.0f;
        /// <summary> お財布場所 </summary>
        private const float MONEY_POS = -123.0f;
        /// <summary> 特定箇所の修正用 </summary>
        private const float HALF_RATIO = 0.5f;
        /// <summary> ご注意の横位置をそろえる用 </summary>
        private const float MODIFIED_POS = -22.0f;

        /// <summary> ツアー用のマスターストリングのカテゴリ </summary>
        private const MasterString.eCategory TOUR_MASTER_STRING_CATEGORY = MasterString.eCategory.EventTour;
        /// <summary> マスターストリング MasterStringツアー: スタミナ消費後: {0}（{1}）</summary>
        private const int MASTER_STRING_AFTER_STAMINA = 41;
        /// <summary> マスターストリング MasterStringツアー: お財布（お金所持数,使用後値）</summary>
        private const int MASTER_STRING_AFTER_MONEY = 42;
        /// <summary> マスターストリング確認文章タイトル </summary>
        private const int MASTER_STRING_TITLE = 37;
        /// <summary> マスターストリング消費のご注意 </summary>
        private const int MASTER_STRING_WARNING = 40;
        /// <summary> マスターストリング楽曲情報 </summary>
        private const int MASTER_STRING_MUSIC_INFO = 78;
        /// <summary> マスターストリングアイテム文言 </summary>
        private const int MASTER_STRING_LIVE_ITEM = 10;
        /// <summary> マスターストリングご注意（共通）</summary>
        private const int MASTER_STRING_COMMON_CAUTION = 159;
        /// <summary> マスターストリングご注意（ノーツ不足）</summary>
        private const int MASTER_STRING_SHORTAGE_CAUTION = 160;
        /// <summary> マスターストリングご注意（ノーツ超過）</summary>
        private const int MASTER_STRING_OVER_CAUTION = 161;
        /// <summary> マスターストリングご注意（レベル不足）</summary>
        private const int MASTER_STRING_MUSIC_LEVEL_CAUTION = 162;

        /// <summary> ジャケットパス </summary>
        private static readonly string JACKET_PATH = "Jacket/{0:D4}/jacket_{0:D4}_s";
        // ribbon
        /// <summary> 難易度リボンパス </summary>
        private static readonly string DIFFICULTY_RIBBON_PATH = "icon_live_difficulty_{0:00}";
        /// <summary> MASTERPLUSリボンパス </summary>
        private static readonly string MASTER_PLUS_RIBBON_PATH = "icon_live_difficulty_06";
        /// <summary> 楽曲情報：タイプアイコンパス </summary>
        private static readonly string MUSIC_ICON_PATH = "icon_type_{0:00}";
        /// <summary> アイテムパス </summary>
        private static readonly string ITEM_PATH = "LiveItem/live_item_{0:D2}_s";

        /// <summary> 楽曲情報：Extraの色変え </summary>
        private static readonly string MUSIC_COLOR_NAME = "[FFFFFF]{0}[-]";

        /// <summary> 注意文章最大行数 </summary>
        private static readonly int MAX_CAUTION = 3;
        /// <summary>ノーツ数,レベル指定が同時に行われている場合の差分 </summary>
        private static readonly int INCLUDE_COMMON_COUNT = 2;
        #region SerializeField
        [SerializeField]
        private UILabel _labelTitle;    // 画面上の文言一覧
        [SerializeField]
        private UILabel _warningLabel;
        [SerializeField]
        private UILabel _beforeStaminaLabel;
        [SerializeField]
        private UILabel _afterStaminaLabel;
        [SerializeField]
        private UILabel _useItemLabel;
        [SerializeField]
        private UILabel _beforeMoneyLabel;
        [SerializeField]
        private UILabel _afterMoneyLabel;
        [SerializeField]
        private UILabel _musicInfoLabel;        // 楽曲情報文章
        [SerializeField]
        private UILabel _itemTitleLabel;        // アイテム文章
        [SerializeField]
        private UILabel[] _labelMusicNameInfo;  // 楽曲情報：楽曲名
        [SerializeField]
        private UILabel[] _labelMusicLevel;     // 楽曲情報：楽曲レベル
        [SerializeField]
        private UILabel _itemLabel;           // アイテム：消費アイテム名
        [SerializeField]
        private UILabel _itemEffectLabel;     // アイテム:効果文章
        [SerializeField]
        private UILabel[] _cautionLabels;           // ご注意文章

        // texture
        [SerializeField]
        private UITexture[] _thumbIcon;      // ジャケット画像
        // sprite
        [SerializeField]
        private UISprite[] _difficultyIcon;  // 楽曲情報:難易度アイコン
        [SerializeField]
        private UISprite[] _musicTypeIcon;   // 楽曲情報:楽曲タイプアイコン
        [SerializeField]
        private UITexture _itemIcon;         // 消費アイテムアイコン
        [SerializeField]
        private UISprite _cautionSprite;
        // game_object
        [SerializeField]
        private GameObject _top;            // 一番上グループオブジェクト
        [SerializeField]
        private GameObject _center;         // 真ん中グループオブジェクト
        [SerializeField]
        private GameObject _staminaSpriteObject;                              // スタミナ
        [SerializeField]
        private GameObject _useLiveItemObject;                                // アイテム
        [SerializeField]
        private GameObject _moneyObject;                                      // お財布
        [SerializeField]
        private GameObject _musicObject;                                      // 楽曲情報
        [SerializeField]
        private GameObject _itemObject;                                       // 消費アイテム
        [SerializeField]
        private GameObject[] _objMusicInfo;                                   // 「曲データ」プレートの一覧

        /// <summary>
        /// Scroll view that SetTourLiveDetailData enables and resets to its start each time data is
        /// set, and that ResetScrollPos also resets.
        /// </summary>
        [SerializeField]
        private UIScrollView _scrollView;           // 上限を設けている場合にスクロールする用
        /// <summary>
        /// Bound to _scrollView in SetTourLiveDetailData, so dragging this area moves that scroll
        /// view.
        /// </summary>
        [SerializeField]
        private UIDragScrollView _dragScrollView;   // 上限を設けている場合にオートスクロールする用

        #endregion
        /// <summary> 選択されている楽曲のノーツ数 </summary>
        private int _notes;
        /// <summary> 選択されている楽曲のレベルの合計 </summary>
        private int _musicLevel;
        /// <summary> 注意文章の行数を保持するEnum </summary>
        private eCautionType _cautionType;
        /// <summary> 注意文章の表示行数 </summary>
        private int _displayCount;
        /// <summary>
        /// 初期化処理
        /// </summary>
        public void Init()
        {
            SetDefaultData();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        private void SetDefaultData()
        {
            // Each fixed label is looked up by its own id in the tour string category; only these
            // four labels are set here, and the rest are written per live in
            // SetTourLiveDetailData.
            MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
            _labelTitle.text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_TITLE);
            _warningLabel.text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_WARNING);
            _musicInfoLabel.text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_MUSIC_INFO);
            _itemTitleLabel.text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_LIVE_ITEM);
        }

        /// <summary>
        /// スクロールリスト位置を先頭に戻す
        /// </summary>
        public void ResetScrollPos()
        {
            _scrollView.ResetPosition();
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public void SetTourLiveDetailData(WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData)
        {
            // 「曲データ」の取得
            var workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
            // tourData supplies the tour's use item id, and data supplies the player's current
            // money and stamina shown before and after.
            var tourData = SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData;
            var data = workDataManager.userData.userData;
            var masterManager = SingletonMonoBehaviour<MasterDataManager>.instance;
            var masterString = masterManager.masterString;

            // The sums and caution type are reset because the popup can be filled again. _notes
            // and _musicLevel are accumulated with +=, and _cautionType only moves away from None,
            // so stale values would carry into the next call.
            _notes = 0;
            _musicLevel = 0;
            _cautionType = eCautionType.None;
            _cautionSprite.gameObject.SetActive(false);
            bool isUseItem = false;
            // The item and money groups are shown only when the tour's eventUseItemId is positive;
            // zero hides them and moves the music group up by NO_ITEM_POSITION.
            if ((int)tourData.eventUseItemId > 0)
            {
                isUseItem = true;
            }

            int liveNum = (int)tourLiveDetailData.GetLiveNum();
            // 「曲データ」の枠を入れる
            var notesNumberMaster = masterManager.masterLiveNotesNumber;
            // The loop always visits three plates. Indices at or past liveNum are hidden. An index
            // below liveNum that is missing from liveDictionary keeps its previous active state
            // and adds nothing to the sums.
            for (int i = 0, icnt = 3; i < icnt; i++)
            {
                var liveInfoPlate = _objMusicInfo[i];
                if (i < liveNum)
                {
                    if (tourLiveDetailData.liveDictionary.ContainsKey(i) == true)
                    {
                        liveInfoPlate.SetActive(true);
                        var liveMusicUnit = tourLiveDetailData.liveDictionary[i];
                        SetLiveInfo(i, (int)liveMusicUnit.liveDetailId);
                        var liveDetail = masterManager.masterLiveDetail.Get((int)liveMusicUnit.liveDetailId);
                        var liveData = WorkDataUtil.GetTourLiveData((int)liveDetail.liveDataId);
                        if (liveData != null)
                        {
                            var detailData = liveData.GetLiveDetailData((int)liveDetail.id);
                            if (detailData != null)
                            {
                                // The notes count is keyed by live data id and difficulty type. If
                                // the live data, its detail or the notes entry is missing, this
                                // song adds zero notes, which can trigger a notes-shortage
                                // caution.
                                var key = notesNumberMaster.GetKey((int)liveDetail.liveDataId, (int)detailData.GetDifficultyType());
                                var notesData = notesNumberMaster.Get(key);
                                if (notesData != null)
                                {
                                    _notes += (int)notesData.notesNumber;
                                }
                            }
                        }

                        // The total level is added even when the notes lookup found nothing, so
                        // _musicLevel and _notes can cover different sets of songs.
                        _musicLevel += (int)liveDetail.totalLevel;
                    }
                }
                else
                {
                    liveInfoPlate.SetActive(false);
                }
            }

            // count is the number of unused caution lines, from 0 to 3, and each unused line
            // raises the lower groups by NO_CAUTION_TEXT. For example, a single notes caution uses
            // 2 lines, so count is 1 and diff is 25; with no caution, diff is 75.
            int count = SetCautionLabel(tourLiveDetailData);
            float diff = 0.0f;
            diff = count * NO_CAUTION_TEXT;

            // 「スタミナ」を下げる
            var staminaPosition = _staminaSpriteObject.transform.localPosition;
            // The stamina group's y is STAMINA_POS plus diff. With no caution it becomes -53 + 75
            // = 22, and with three lines it stays at -53.
            staminaPosition.y = STAMINA_POS + diff;
            _staminaSpriteObject.transform.localPosition = staminaPosition;

            // Number of empty song plates, used only to raise the item group by one plate height
            // per missing song.
            int threeMinus = 3 - liveNum;
            float itemNum = 0f;
            if (isUseItem == false)
            {
                _useLiveItemObject.SetActive(false);
                _moneyObject.SetActive(false);
                _itemObject.SetActive(false);
                // itemNum stays 0 when an item is used, so it changes the item position below only
                // in name and the music position only when no item is shown.
                itemNum = NO_ITEM_POSITION;
            }
            else
            {
                _useLiveItemObject.SetActive(true);
                _moneyObject.SetActive(true);
                _itemObject.SetActive(true);
                var liveItemPosition = _useLiveItemObject.transform.localPosition;
                var moneyPosition = _moneyObject.transform.localPosition;
                liveItemPosition.y = LIVE_ITEM_POS + diff;
                moneyPosition.y = MONEY_POS + diff;
                _useLiveItemObject.transform.localPosition = liveItemPosition;
                _moneyObject.transform.localPosition = moneyPosition;
                var tourLiveItem = masterManager.masterTourLiveItem.Get((int)tourData.eventUseItemId);
                _beforeMoneyLabel.text = data.money.ToString();
                // Money after use is current money minus the item's needMoney, with no clamp, so a
                // shortfall is shown as a negative number.
                int finalValue = (int)data.money - (int)tourLiveItem.needMoney;
                _afterMoneyLabel.text = string.Format(masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_AFTER_MONEY), finalValue);
                // Item name and description are filled only when the master entry is found;
                // otherwise these labels keep their previous text.
                var tourItem = masterManager.masterTourLiveItem.Get((int)tourData.eventUseItemId);
                if (tourItem != null)
                {
                    _useItemLabel.text = tourItem.name;
                    _itemLabel.text = tourItem.name;
                    _itemEffectLabel.text = tourItem.description;
                }

                var itemPosition = _itemObject.transform.localPosition;
                // Worked example with one song and no caution lines: -551 + 0 + 75 + 2 × 108 =
                // -260.
                itemPosition.y = ITEM_POS + itemNum + diff + (threeMinus * MUSIC_PLATE_HEIGHT);
                _itemObject.transform.localPosition = itemPosition;

                // The item id is padded to two digits in ITEM_PATH, so id 3 gives
                // "LiveItem/live_item_03_s".
                var path = string.Format(ITEM_PATH, tourItem.id);
                var texture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path);
                _itemIcon.mainTexture = texture;
            }


            _beforeStaminaLabel.text = data.GetStamina().ToString();
            // Stamina after is current stamina minus the live cost and can go negative. The string
            // fills {0} with the remainder and {1} with the negated cost, so stamina 50 and cost
            // 20 show 30 and -20.
            int staminafinalValue = data.GetStamina() - (int)tourLiveDetailData.GetCost();

            _afterStaminaLabel.text = string.Format(masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_AFTER_STAMINA), staminafinalValue, -(int)tourLiveDetailData.GetCost());


            // The scroll view is re-enabled and returned to its start each time, and the drag area
            // is rebound to it, so a refilled popup always opens at the top.
            _scrollView.enabled = true;
            _scrollView.ResetPosition();
            _dragScrollView.scrollView = _scrollView;
            // 一曲の時の場所調整
            Vector3 topPos = Vector3.zero;
            Vector3 centerPos = Vector3.zero;
            Vector3 musicPos = _musicObject.transform.localPosition;
            topPos.y = TOP_POS_Y_SINGLE;
            centerPos.y = CENTER_POS_Y_SINGLE;
            musicPos.y = MUSIC_POS_Y + itemNum + diff;

            _top.transform.localPosition = topPos;
            _center.transform.localPosition = centerPos;
            _musicObject.transform.localPosition = musicPos;
        }

        /// <summary>
        /// 注意文章のSprite表示
        /// </summary>
        public void SetCautionSprite()
        {
            // The coroutine is started by its string name, so renaming WaitOneFrame without
            // changing this string stops the caution icon from updating.
            StartCoroutine("WaitOneFrame");
        }
        #region WaitOneFrame

        IEnumerator WaitOneFrame()
        {
            // Skipping one frame means _cautionLabels[0].width is read a frame after this call
            // rather than straight away.
            yield return null;
            if (_displayCount > 0)
            {
                _cautionSprite.gameObject.SetActive(true);
                // The icon's x is minus half the first caution label's width plus MODIFIED_POS; a
                // width of 400 gives -200 - 22 = -222. Its y and z are kept.
                float cautionXPos = _cautionLabels[0].width * HALF_RATIO;
                Vector3 cautionSpritePos = _cautionSprite.gameObject.transform.localPosition;
                cautionSpritePos.x = -cautionXPos + MODIFIED_POS;
                _cautionSprite.gameObject.transform.localPosition = cautionSpritePos;
            }
            else
            {
                _cautionSprite.gameObject.SetActive(false);
            }
        }
        #endregion

        /// <summary>
        /// ご注意文章の表示を切り替え
        /// 予定ノーツ数でご注意文章の表示
        /// </summary>
        /// <param name="tourLiveDetailData">TourLiveDetail情報</param>
        /// <returns>表示されない文章の行数</returns>
        private int SetCautionLabel(WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData)
        {
            // Starts with all three lines free. The first caution triggered takes two lines, its
            // own plus the common one, and a second caution of the other kind takes one more. So
            // the result is 3, 1 or 0 and never goes below zero.
            int toursRemainingCount = MAX_CAUTION;
            for (int i = 0; i < (int)tourLiveDetailData.conditionNum; i++)
            {
                int type = tourLiveDetailData.GetConditionType(i);
                int val = tourLiveDetailData.GetConditionValue(i);
                switch ((EventDefine.eTourConditionType)type)
                {
                    // These three condition types are all handled as a minimum note count: a
                    // caution is raised when val exceeds the planned _notes.
                    case EventDefine.eTourConditionType.MaxCombo:
                    case EventDefine.eTourConditionType.GreatJudge:
                    case EventDefine.eTourConditionType.NotesOver:
                        if (val > _notes)
                        {
                            // Only the first notes caution counts. If a notes caution of either
                            // kind is already set, a later notes condition changes nothing, so
                            // duplicate or conflicting note conditions never take an extra line.
                            if (_cautionType == eCautionType.MusicLevel)
                            {
                                _cautionType = eCautionType.ShortageMusicLevel;
                                toursRemainingCount--;
                            }
                            else if (_cautionType == eCautionType.None)
                            {
                                _cautionType = eCautionType.NotesShortage;
                                toursRemainingCount -= INCLUDE_COMMON_COUNT;
                            }
                        }

                        break;
                    case EventDefine.eTourConditionType.NotesLimit:
                        // NotesLimit is handled as a maximum: a caution is raised when the planned
                        // _notes exceeds val.
                        if (val < _notes)
                        {
                            if (_cautionType == eCautionType.MusicLevel)
                            {
                                _cautionType = eCautionType.OverMusicLevel;
                                toursRemainingCount--;
                            }
                            else if (_cautionType == eCautionType.None)
                            {
                                _cautionType = eCautionType.NotesOver;
                                toursRemainingCount -= INCLUDE_COMMON_COUNT;
                            }
                        }

                        break;
                    case EventDefine.eTourConditionType.MusicLevel:
                        // A level caution is raised when the summed total level is below val. It
                        // joins an existing notes caution into a combined type, and a level or
                        // combined type already set is left as is.
                        if (val > _musicLevel)
                        {
                            switch (_cautionType)
                            {
                                case eCautionType.NotesShortage:
                                    _cautionType = eCautionType.ShortageMusicLevel;
                                    toursRemainingCount--;
                                    break;
                                case eCautionType.NotesOver:
                                    _cautionType = eCautionType.OverMusicLevel;
                                    toursRemainingCount--;
                                    break;
                                case eCautionType.None:
                                    _cautionType = eCautionType.MusicLevel;
                                    toursRemainingCount -= INCLUDE_COMMON_COUNT;
                                    break;
                            }
                        }

                        break;

                }
            }

            // Lines used; for example, a lone level caution leaves 1 line free, so _displayCount
            // is 2.
            _displayCount = MAX_CAUTION - toursRemainingCount;
            // 非アクティブの解除
            for (int i = 0; i < _cautionLabels.Length; i++)
            {
                // Labels beyond _displayCount are hidden, and the shown ones are filled below.
                if (i < _displayCount)
                {
                    _cautionLabels[i].gameObject.SetActive(true);
                }
                else
                {
                    _cautionLabels[i].gameObject.SetActive(false);
                }
            }

            // 文章の変更
            if (_displayCount > 0)
            {
                MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
                // Specific cautions fill the first lines, and the common caution always goes on
                // the last used line, index 1 for single types and index 2 for combined ones.
                switch (_cautionType)
                {
                    case eCautionType.NotesShortage:
                        _cautionLabels[0].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_SHORTAGE_CAUTION);
                        _cautionLabels[1].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_COMMON_CAUTION);
                        break;
                    case eCautionType.NotesOver:
                        _cautionLabels[0].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_OVER_CAUTION);
                        _cautionLabels[1].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_COMMON_CAUTION);
                        break;
                    case eCautionType.MusicLevel:
                        _cautionLabels[0].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_MUSIC_LEVEL_CAUTION);
                        _cautionLabels[1].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_COMMON_CAUTION);
                        break;
                    case eCautionType.ShortageMusicLevel:
                        _cautionLabels[0].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_SHORTAGE_CAUTION);
                        _cautionLabels[1].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_MUSIC_LEVEL_CAUTION);
                        _cautionLabels[2].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_COMMON_CAUTION);
                        break;
                    case eCautionType.OverMusicLevel:
                        _cautionLabels[0].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_OVER_CAUTION);
                        _cautionLabels[1].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_MUSIC_LEVEL_CAUTION);
                        _cautionLabels[2].text = masterString.GetText(TOUR_MASTER_STRING_CATEGORY, MASTER_STRING_COMMON_CAUTION);
                        break;

                }
            }

            // The free line count is returned to the caller, which multiplies it by
            // NO_CAUTION_TEXT to move the stamina, item, money and music groups.
            return toursRemainingCount;
        }

        /// <summary>
        /// Fills plate count's difficulty ribbon, jacket, type icon, name and level from the live
        /// detail, live data and music masters. If any of the three lookups fails it returns early,
        /// and that plate keeps whatever it showed before.
        /// </summary>
        public void SetLiveInfo(int count, int liveDetailId)
        {
            // セットアップ
            var difficultyIcon = _difficultyIcon[count];
            var musicTypeIcon = _musicTypeIcon[count];
            var thumbIcon = _thumbIcon[count];
            var musicName = _labelMusicNameInfo[count];
            var musicLevel = _labelMusicLevel[count];

            var liveDetailData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.Get(liveDetailId);
            if (liveDetailData == null)
            {
                return;
            }
            var liveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData.Get((int)liveDetailData.liveDataId);
            if (liveData == null)
            {
                return;
            }
            var musicData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMusicData.Get((int)liveData.musicDataId);
            if (musicData == null)
            {
                return;
            }

            // Difficulty type 5 uses the fixed "icon_live_difficulty_06" sprite instead of "_05".
            // Other types are padded to two digits, so 3 gives "icon_live_difficulty_03".
            if ((int)liveDetailData.difficultyType == 5)    //MasterPlusだったら
            {
                NGUISurpport.ChangeSprite(difficultyIcon, MASTER_PLUS_RIBBON_PATH);
            }
            else
            {
                NGUISurpport.ChangeSprite(difficultyIcon, string.Format(DIFFICULTY_RIBBON_PATH, liveDetailData.difficultyType));
            }

            // The jacket id fills both slots with four digits, so 12 gives
            // "Jacket/0012/jacket_0012_s".
            var jacketPath = string.Format(JACKET_PATH, liveData.jacketId);
            var jacket = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(jacketPath);
            thumbIcon.mainTexture = jacket;

            // The music type is padded to two digits, so type 2 gives "icon_type_02".
            NGUISurpport.ChangeSprite(musicTypeIcon, string.Format(MUSIC_ICON_PATH, liveData.type));

            //extraだった場合の表示の色を変更
            if ((int)liveData.type == (int)MusicDefine.INDEX.EXTRA)
            {
                // EXTRA songs get their name wrapped in an NGUI white color tag. Other types use
                // the format string at their type index in LiveDefine.MUSIC_NAME_STR, so a type
                // outside that array's range would throw.
                musicName.text = string.Format(MUSIC_COLOR_NAME, musicData.GetMusicName());
            }
            else
            {
                musicName.text = string.Format(LiveDefine.MUSIC_NAME_STR[(int)liveData.type], musicData.GetMusicName());
            }

            // Shows this song's own total level, the same value SetTourLiveDetailData adds into
            // _musicLevel.
            musicLevel.text = liveDetailData.totalLevel.ToString();
        }
    }
}
