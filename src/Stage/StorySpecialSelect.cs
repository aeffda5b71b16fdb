/*
 * Shows the released special-event stories as a two-level list: first the event categories, then
 * the stories of the chosen category. Both levels use one StorySelectEventWrapContent, and its
 * plate heights are filled before CreateList is called. _specialStoryViewState picks the level.
 * _selectEventId is read from TempData in Init and written back when a story opens, which lets the
 * view reopen straight on that category's stories. A level change plays the scroll view's
 * scene-out, and OnScrollViewSceneOut reloads _tempWorkStoryData and queues thumbnails before the
 * base rebuilds.
 */
namespace Stage{using System;using System.Collections.Generic;using System.Text.RegularExpressions;using UnityEngine;using CodeStage.AntiCheat.ObscuredTypes; /// <summary>
///ストーリーとカテゴリのレイアウトが異なる点に注意
///そのためにスクロールビュー関連の挙動も大幅に異なっている
///WrapContent 関連、特にStorySelectEventWrapContent のコードを読んでおくとよいです
/// </summary>
public class StorySpecialSelect : StorySelectScrollViewBase
{
    /// <summary>
    /// カテゴリ画面から特殊ストーリー一覧画面に切り替えた後に使用する変数定義
    /// </summary>
    private static class SpecialStoryConsts
    {
        /// <summary>
        /// Categories lists the released event categories; Stories lists the stories of
        /// _selectCategoryId.
        /// </summary>
        public enum ViewState
        {
            Categories, // 特殊ストーリーカテゴリ
            Stories     // 特殊ストーリー
        }
    }

    // 特殊ストーリタブサムネイル画像
    private const string ATAPON_TITLE_SPRITE = "ev_101_title_02";
    private const string MEDLEY_TITLE_SPRITE = "ev_301_title_02";
    private const string TOUR_TITLE_SPRITE = "ev_501_title_02";

    // プレートの行数と高さを判定する定義
    private const int CATEGORY_PLATE_HEIGHT = 158;
    private const int DEFAULT_PLATE_HEIGHT = 118;
    /// <summary>
    /// If _testLabel measures a rendered title taller than this, the title counts as more than one
    /// line and its plate gets CATEGORY_PLATE_HEIGHT.
    /// </summary>
    private const int LABEL_HEIGHT_FOR_ONE_LINE = 20;


    /// <summary>
    /// Key of the texture drawn for stories still in VISIBLE status; SetupAssetBundleList registers
    /// it before any story thumbnail.
    /// </summary>
    private const int PLACE_HOLDER_ID = 0;

    private string _title = string.Empty;
    /// <summary>
    /// Category whose stories fill the Stories level. Init sets it from the stored event id, and
    /// OnPushCategoriesSpecialStoryButton sets it from the pressed plate.
    /// </summary>
    private int _selectCategoryId = 0;
    /// <summary>
    /// Zero means the categories level; StartViewProcess and CreateNecessaryThumbnailList branch on
    /// it. It is non-zero when coming back from a story and while the Stories level is shown.
    /// </summary>
    private int _selectEventId = 0;

    private SpecialStoryConsts.ViewState _specialStoryViewState;

    // 開催中のイベントにジャンプするためのボタン
    [SerializeField] private StageButton2D _eventButton;
    [SerializeField] private UISprite _eventButtonSprite;

    /// <summary>
    /// Event type behind the jump button, read by OnClickEventButton; None leaves the button
    /// hidden.
    /// </summary>
    private WorkEventData.EventType _eventType;

    [SerializeField] private StorySelectEventWrapContent _eventStoryWrapContent;

    /// <summary>
    /// Label used only to measure how many lines a category title takes before the plate heights
    /// are stored.
    /// </summary>
    [SerializeField] private UILabel _testLabel;

    /// <summary>
    /// Maps each plate clone made by the wrap content to its plate component. InitPlate fills it
    /// and PlateSetData looks clones up in it, so a clone must pass InitPlate before it is given
    /// data.
    /// </summary>
    private Dictionary<GameObject, StorySpecialListPlate> _plate = new Dictionary<GameObject, StorySpecialListPlate>();

    /// <summary>
    /// Set in FinishLoad's atlas callbacks so that FinishLoadFadeIn can unload the matching atlas.
    /// </summary>
    private bool _isLoadedAtaponAtlas;
    private bool _isLoadedMedleyAtlas;
    private bool _isLoadedTourAtlas;

    /// <summary>
    /// Category thumbnail ids, which are dialog ids with their last two digits set to 00.
    /// SetupAssetBundleList collects them, and they are loaded for the categories level.
    /// </summary>
    private List<int> _eventCategoryIdList;

    private void Start()
    {
        Init();
    }

    protected override void Init()
    {
        // CallbackPlateSelect stores a non-zero id here when a story opens. Seeing one means the
        // user is returning from that event's story, so the view starts on the Stories level.
        _selectEventId = (int)SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId;
        if (_selectEventId == 0)
        {
            _specialStoryViewState = SpecialStoryConsts.ViewState.Categories;
        }
        else
        {
            _specialStoryViewState = SpecialStoryConsts.ViewState.Stories;
            // _selectEventIdから特殊ストーリのカテゴリIDを取得して、再度TitleBarを表示させる。
            _selectCategoryId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.storyData.GetEventStoryCategoryID(_selectEventId);
            // Cleared at once so that a later entry into this view starts on the categories level
            // again.
            SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId = 0;
            // The category subtitle becomes the title bar, as it does when a category plate is
            // pressed.
            _title = (string)SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryCategory[_selectCategoryId].data.subTitle;
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(_title);
        }

        base.Init();
    }

    ///////////////////////
    /// ロード
    ///////////////////////

    // 前半・後半期間中のイベントが開催されているかを調べる
    private bool CheckOpenEvent()
    {
        // Returns true on the first open Atapon, Medley or Tour event in its First or Second
        // period; while _selectEventId is non-zero, only that event counts.
        WorkEventData workEvent = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
        int eventCount = workEvent.GetOpenEventCount();
        List<WorkEventData.OpenEventInfo> eventList = workEvent.GetOpenEventList();

        for (int i = 0; i < eventCount; ++i)
        {
            if (_selectEventId != eventList[i].eventId && _selectEventId != 0)
            {
                continue;
            }
            switch ((WorkEventData.EventType)eventList[i].eventType)
            {
                case WorkEventData.EventType.Atapon:
                case WorkEventData.EventType.Medley:
                case WorkEventData.EventType.Tour:
                    switch (eventList[i].period)
                    {
                        case WorkEventData.EventPeriod.First:
                        case WorkEventData.EventPeriod.Second:
                            return true;
                        default:
                            continue;
                    }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the type of the first open event that is in its First or Second period and is
    /// Atapon, Medley or Tour, else None. With flag false and a non-zero _selectEventId, only that
    /// event is checked. With flag true, every open event is checked, as the load steps need.
    /// </summary>
    private WorkEventData.EventType GetOpenEventType(bool flag = false)
    {
        WorkEventData workEvent = SingletonMonoBehaviour<WorkDataManager>.instance.eventData;
        int eventCount = workEvent.GetOpenEventCount();
        List<WorkEventData.OpenEventInfo> eventList = workEvent.GetOpenEventList();

        for (int i = 0; i < eventCount; ++i)
        {
            if (_selectEventId != eventList[i].eventId && _selectEventId != 0 && !flag)
            {
                continue;
            }
            switch (eventList[i].period)
            {
                case WorkEventData.EventPeriod.First:
                case WorkEventData.EventPeriod.Second:
                    switch ((WorkEventData.EventType)eventList[i].eventType)
                    {
                        case WorkEventData.EventType.Atapon:
                            return WorkEventData.EventType.Atapon;
                        case WorkEventData.EventType.Medley:
                            return WorkEventData.EventType.Medley;
                        case WorkEventData.EventType.Tour:
                            return WorkEventData.EventType.Tour;
                    }
                    // An in-period event of another type leaves the inner switch, and the loop
                    // moves on to the next event.
                    break;
            }
        }
        return WorkEventData.EventType.None;
    }

    private void SetEventButtonVisibled(bool value)
    {
        if (_eventButton == null)
        {
            return;
        }

        // The button is hidden first, so it stays hidden when value is false or no qualifying
        // event is open.
        _eventButton.isEnabled = false;
        _eventButton.gameObject.SetActive(false);

        if (!value)
        {
            return;
        }

        // Uses the _selectEventId filter, so on the Stories level only the category's own event
        // can show the button.
        _eventType = GetOpenEventType();

        bool isOpen = false;
        switch (_eventType)
        {
            case WorkEventData.EventType.Atapon:
                {
                    isOpen = true;
                    _eventButtonSprite.atlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Atapon/AtaponCommon");
                    _eventButtonSprite.spriteName = ATAPON_TITLE_SPRITE;
                    break;
                }
            case WorkEventData.EventType.Medley:
                {
                    isOpen = true;
                    _eventButtonSprite.atlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Medley/MedleyCommon");
                    _eventButtonSprite.spriteName = MEDLEY_TITLE_SPRITE;
                    break;
                }
            case WorkEventData.EventType.Tour:
                {
                    isOpen = true;
                    _eventButtonSprite.atlas = SingletonMonoBehaviour<UIAtlasManager>.instance.GetUIAtlas("Atlas/Tour/Tour");
                    _eventButtonSprite.spriteName = TOUR_TITLE_SPRITE;
                    break;
                }
        }

        if (isOpen)
        {
            _eventButton.isEnabled = true;
            _eventButton.gameObject.SetActive(true);

            var onClickEvent = new EventDelegate(this, "OnClickEventButton");
            // Clearing before adding keeps a single handler, since InitScrollView calls this each
            // time the story level is rebuilt.
            _eventButton.onClick.Clear();
            _eventButton.onClick.Add(onClickEvent);
        }
    }

    public void OnClickEventButton()
    {
        // Relies on _eventType as set by SetEventButtonVisibled; any other value does nothing.
        switch (_eventType)
        {
            case WorkEventData.EventType.Atapon:
                {
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Atapon_Top);
                    break;
                }
            case WorkEventData.EventType.Medley:
                {
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Top);
                    break;
                }
            case WorkEventData.EventType.Tour:
                {
                    SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Top);
                    break;
                }
        }
    }

    protected override void SetupAssetBundleList()
    {
        // Rebuilt on every call, so ids from an earlier setup are dropped.
        _eventCategoryIdList = new List<int>();

        // 該当ストーリIDのIDリストを作成
        _loadThumbnailIconPathDictionary = new Dictionary<int, string>();

        _loadedThumbnailIconDictionary = new Dictionary<int, Texture2D>();
        // All released event stories across categories; the loop below walks them from last to
        // first.
        _tempWorkStoryData = _storyWork.GetReleasedEventStoryDataList();
        int tempWorkStoryDataCount = _tempWorkStoryData.Count;

        // 特別なIDとして存在しないIDの画像をプレースホルダーとして登録する
        _assetsList.Add(string.Format("story_thumbnail_{0:D7}.unity3d", PLACE_HOLDER_ID));

        // PLACE_HOLDER_ID： プレースホルダーを表示するパス
        string thumbnailPath = GetThumbnailPath(PLACE_HOLDER_ID);
        _loadThumbnailIconPathDictionary.Add(PLACE_HOLDER_ID, thumbnailPath);

        // イベントのアセットをダウンロードリストに登録する
        for (int num = tempWorkStoryDataCount - 1; num >= 0; --num)
        {
            // Each story's own thumbnail is only added to the download list, while its category
            // thumbnail goes into the load list. Duplicates are skipped in both lists.
            WorkStoryData.StoryDetailData workStoryData = _tempWorkStoryData[num];
            int id = (int)workStoryData.data.dialogId;

            string assetName = string.Format("story_thumbnail_{0:D7}.unity3d", id);
            if (!_downloadOnlyAssetList.Contains(assetName))
            {
                _downloadOnlyAssetList.Add(assetName);
            }

            // カテゴリ検索などに使う文字列
            string categoryIdText = id.ToString();
            // 下2桁を00にしてカテゴリのサムネイルIDを特定する。
            Regex regex = new Regex("[0-9]{2}$");
            // Example: dialog id 3010205 becomes "3010200", so every story of that category shares
            // one thumbnail. An id with fewer than two digits has nothing to match and stays
            // unchanged.
            categoryIdText = regex.Replace(categoryIdText, "00");
            id = int.Parse(categoryIdText);

            // カテゴリのサムネイルIDのリストを用意する
            if (!_eventCategoryIdList.Contains(id))
            {
                _eventCategoryIdList.Add(id);
            }

            thumbnailPath = GetThumbnailPath(id);

            if (!_loadThumbnailIconPathDictionary.ContainsKey(id))
            {
                _loadThumbnailIconPathDictionary.Add(id, thumbnailPath);
            }

            assetName = string.Format("story_thumbnail_{0:D7}.unity3d", categoryIdText);
            if (!_assetsList.Contains(assetName))
            {
                _assetsList.Add(assetName);
            }
        }

        // flag true ignores _selectEventId, so the atlas bundle of any open qualifying event is
        // included; FinishLoad makes the same call to load that atlas.
        _eventType = GetOpenEventType(true);

        switch (_eventType)
        {
            case WorkEventData.EventType.Atapon:
                {
                    _assetsList.Add("atlas_ataponcommon.unity3d");
                    break;
                }
            case WorkEventData.EventType.Medley:
                {
                    _assetsList.Add("atlas_medleycommon.unity3d");
                    break;
                }
            case WorkEventData.EventType.Tour:
                {
                    _assetsList.Add("atlas_tourcommon.unity3d");
                    break;
                }
        }

        base.SetupAssetBundleList();
    }

    public override void FinishLoad()
    {
        // Must agree with the type chosen in SetupAssetBundleList, because only that event's atlas
        // bundle was added there.
        WorkEventData.EventType eventType = GetOpenEventType(true);
        string path = string.Empty;

        switch (eventType)
        {
            case WorkEventData.EventType.Atapon:
                {
                    path = "Atlas/Atapon/AtaponCommon";
                    // The thumbnail queue starts only after the atlas has loaded. LoadIconTexture
                    // runs once the last queued thumbnail has loaded.
                    SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas(path, () =>
                    {
                        _isLoadedAtaponAtlas = true;
                        ReservedLoadThumbnailQue(CreateNecessaryThumbnailList(), () =>
                        {
                            LoadIconTexture();
                        });
                    }, null, true);
                    break;
                }
            case WorkEventData.EventType.Medley:
                {
                    path = "Atlas/Medley/MedleyCommon";
                    SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas(path, () =>
                    {
                        _isLoadedMedleyAtlas = true;
                        ReservedLoadThumbnailQue(CreateNecessaryThumbnailList(), () =>
                        {
                            LoadIconTexture();
                        });
                    }, null, true);
                    break;
                }
            case WorkEventData.EventType.Tour:
                {
                    path = "Atlas/Tour/Tour";
                    SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlas(path, () =>
                    {
                        _isLoadedTourAtlas = true;
                        ReservedLoadThumbnailQue(CreateNecessaryThumbnailList(), () =>
                        {
                            LoadIconTexture();
                        });
                    }, null, true);
                    break;
                }
            // With no qualifying event open, no atlas is needed and the thumbnails are queued at
            // once.
            default:
                {
                    // スクロールビューの準備
                    ReservedLoadThumbnailQue(CreateNecessaryThumbnailList(), () =>
                    {
                        LoadIconTexture();
                    });
                    break;
                }
        }
    }

    ///////////////////////
    /// ビュー
    ///////////////////////

    public override void StartViewProcess()
    {
        // On the categories level the base process runs directly. When returning to a story list,
        // the category's stories and thumbnails are loaded and the list is built before the base
        // process continues.
        if (_selectEventId == 0)
        {
            base.StartViewProcess();
        }
        else
        {
            SetupStories(() =>
            {
                InitScrollView();
                base.StartViewProcess();
            });
        }
    }

    public override void FinishLoadFadeIn()
    {
        // Only the first flag that is set is unloaded, checked in Atapon, Medley, Tour order;
        // FinishLoad sets at most one of them per call.
        if (_isLoadedAtaponAtlas)
        {
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Atapon/AtaponCommon");
        }
        else if (_isLoadedMedleyAtlas)
        {
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Medley/MedleyCommon");
        }
        else if (_isLoadedTourAtlas)
        {
            SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Tour/Tour");
        }

        base.FinishLoadFadeIn();
    }

    protected override void InitScrollView()
    {
        int listArrayNum = 0; // リストの数
        // Every story plate uses DEFAULT_PLATE_HEIGHT. The event id is taken from the category, so
        // the jump button and CallbackPlateSelect refer to this category's event.
        if (_specialStoryViewState == SpecialStoryConsts.ViewState.Stories)
        {
            listArrayNum = _tempWorkStoryData.Count;
            _eventStoryWrapContent.plateHeightList.Clear();
            for (int i = 0; i < listArrayNum; ++i)
            {
                _eventStoryWrapContent.plateHeightList.Add(i, DEFAULT_PLATE_HEIGHT);
            }
            _selectEventId = (int)_storyWork.GetEventIdForCategoryId(_selectCategoryId);
            SetEventButtonVisibled(true);
        }
        else
        {
            _title = StoryStaticText.GetStaticString(StaticText.TextId.Story0031);
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(_title);

            // Sorting before measuring keeps the heights in the same order that PlateSetData reads
            // from releasedEventCategoryIdList.
            _storyWork.SortReleasedEventCategoryIdList();

            listArrayNum = _storyWork.releasedEventCategoryIdList.Count;
            _eventStoryWrapContent.plateHeightList.Clear();
            for (int i = 0; i < listArrayNum; ++i)
            {
                _testLabel.text = _storyWork.dictionaryCategory[_storyWork.releasedEventCategoryIdList[i]].data.title.ToString();
                _testLabel.ProcessText();
                if (_testLabel.localSize.y > LABEL_HEIGHT_FOR_ONE_LINE)
                {
                    // Keys are stored reversed to match PlateSetData, which binds the list from
                    // its end. With 3 categories, i = 0 is stored at key 2.
                    _eventStoryWrapContent.plateHeightList.Add(listArrayNum - i - 1, CATEGORY_PLATE_HEIGHT);
                }
                else
                {
                    _eventStoryWrapContent.plateHeightList.Add(listArrayNum - i - 1, DEFAULT_PLATE_HEIGHT);
                }
            }
            // Back on the categories level, the event id is cleared so that StartViewProcess and
            // CreateNecessaryThumbnailList take their category paths.
            _selectEventId = 0;
            SetEventButtonVisibled(false);
        }

        _eventStoryWrapContent.margin = 10f;
        // The count must match the heights just stored. InitPlate and PlateSetData are handed to
        // the wrap content as its clone and data callbacks.
        _eventStoryWrapContent.CreateList(listArrayNum, InitPlate, PlateSetData);
    }

    /// <summary>
    /// 生成されたプレートのクローンを登録する
    /// </summary>
    protected override void InitPlate(GameObject clone)
    {
        StorySpecialListPlate instancePlate = clone.GetComponent<StorySpecialListPlate>();
        // Gives the plate a back reference to this view.
        instancePlate.parentView = this;

        // クローンの格納をしていく
        _plate.Add(clone, instancePlate);
    }

    // callbackPlateSelect に指定するメソッド
    // 各プレート選択時に呼ばれる。
    protected override void CallbackPlateSelect(StoryListPlateBase plate)
    {
        // Taps are ignored while the list slides in or out, so the selection cannot change
        // mid-animation.
        if (_isSlideInOutAnimationPlaying)
        {
            return;
        }

        int storyDetailId = plate.storyDetailId;
        _storyDetailId = storyDetailId;
        WorkStoryData.StoryDetailData workStoryData = _storyWork.dictionaryDetail[storyDetailId];

        switch (workStoryData.status)
        {
            // Stories that are shown but not yet playable open the release-requirement popup
            // instead of the story.
            case StoryDefine.STATUS.VISIBLE:
            case StoryDefine.STATUS.LOCK:
                {
                    OpenReleaseRequirPopup(storyDetailId);
                    break;
                }
            default:
                {
                    // リストとして使う場所が大きく変わるので、ここでイベントIDを保持
                    SingletonMonoBehaviour<TempData>.instance.storyTemp.selectEventId = (ObscuredInt)_selectEventId;
                    CheckOpenVoiceDownloadPopup(() =>
                    {
                        plate.ChangeView();
                    });
                    break;
                }
        }
    }

    // 対象プレートにデータを設定するセッターメソッド
    protected override void PlateSetData(GameObject plateObj, int dataIndex)
    {
        if (_specialStoryViewState == SpecialStoryConsts.ViewState.Stories)
        {
            // The index is reversed: with 5 stories, dataIndex 0 binds element 4.
            int tempData = _tempWorkStoryData.Count - dataIndex - 1;
            WorkStoryData.StoryDetailData workStoryData = _tempWorkStoryData[tempData];

            int id = (int)workStoryData.data.dialogId;
            string assetName = string.Format("story_thumbnail_{0:D7}.unity3d", id);
            Texture2D texture = null;

            // A VISIBLE story gets the placeholder if that texture has loaded. Every other status
            // queues its own thumbnail and passes a null texture here.
            if (workStoryData.status == StoryDefine.STATUS.VISIBLE)
            {
                // まだ発表されてない場合はプレースホルダーを表示する
                if (_loadedThumbnailIconDictionary.ContainsKey(PLACE_HOLDER_ID))
                {
                    texture = _loadedThumbnailIconDictionary[PLACE_HOLDER_ID];
                }
            }
            else
            {
                // 必要なキューを作成する
                var path = GetThumbnailPath(id);
                var name = GetThumbnailAssetName(id);
                ReservedLoadThumbnailQue(id, name, path);
            }

            _plate[plateObj].SetData(_tempWorkStoryData[tempData], CallbackPlateSelect, assetName, texture);
        }
        else
        {
            int releaseEventCategoryIdCount = _storyWork.releasedEventCategoryIdList.Count;
            int tempData = releaseEventCategoryIdCount - dataIndex - 1;
            WorkStoryData.StoryCategoryData category = _storyWork.dictionaryCategory[_storyWork.releasedEventCategoryIdList[tempData]];
            int categoryTopDialogId = 0;
            // Takes the dialog id of the first story in _tempWorkStoryData whose category matches;
            // if none matches, it stays 0.
            for (int i = 0; i < _tempWorkStoryData.Count; ++i)
            {
                WorkStoryData.StoryDetailData tempWorkStoryData = _tempWorkStoryData[i];
                if ((int)tempWorkStoryData.data.categoryId == category.id)
                {
                    categoryTopDialogId = (int)tempWorkStoryData.data.dialogId;
                    break;
                }
            }

            // カテゴリ検索などに使う文字列
            string categoryIdText = categoryTopDialogId.ToString();
            // 下2桁を00にしてカテゴリのサムネイルIDを特定する。
            Regex regex = new Regex("[0-9]{2}$");
            categoryIdText = regex.Replace(categoryIdText, "00");

            string assetName = string.Format("story_thumbnail_{0:D7}.unity3d", int.Parse(categoryIdText));
            Texture2D texture = null;

            // A loaded category thumbnail is used directly. Otherwise the load is queued under the
            // top story's own id, not the 00 id.
            if (_loadedThumbnailIconDictionary.ContainsKey(int.Parse(categoryIdText)))
            {
                texture = _loadedThumbnailIconDictionary[int.Parse(categoryIdText)];
            }
            else
            {
                // 必要なキューを作成する
                var path = GetThumbnailPath(categoryTopDialogId);
                var name = GetThumbnailAssetName(categoryTopDialogId);
                ReservedLoadThumbnailQue(categoryTopDialogId, name, path);
            }

            // Pressing the category plate calls OnPushCategoriesSpecialStoryButton.
            _plate[plateObj].SetCategoriesStoryData(tempData, category, OnPushCategoriesSpecialStoryButton, assetName, texture);
        }
    }

    /// <summary>
    /// 特別なストーリー選択画面のカテゴリボタンを押した際の挙動
    /// 押された際にカテゴリIDとタイトルを登録して、スクロールビューをシーンアウトさせる
    /// </summary>
    public void OnPushCategoriesSpecialStoryButton(int index, string title)
    {
        if (_isSlideInOutAnimationPlaying)
        {
            return;
        }

        // Only state is set here. The list is rebuilt in OnScrollViewSceneOut, which follows
        // PlayScrollViewSceneOut.
        _specialStoryViewState = SpecialStoryConsts.ViewState.Stories;
        // The first argument is taken as the category id.
        _selectCategoryId = index;
        _title = title;
        PlayScrollViewSceneOut();
    }

    public override void OnClickBackButton()
    {
        if (_specialStoryViewState == SpecialStoryConsts.ViewState.Categories)
        {
            // On the categories level, back leaves the view after clearing the selected story id.
            _storyDetailId = -1;
            base.OnClickBackButton();
        }
        else
        {
            // On the stories level, back returns to the category list through the same scene-out
            // path.
            _specialStoryViewState = SpecialStoryConsts.ViewState.Categories;
            PlayScrollViewSceneOut();
        }
    }

    private void SetupStories(Action callback)
    {
        // Loads only the selected category's stories. The callback runs once the last queued
        // thumbnail has loaded.
        _tempWorkStoryData = _storyWork.GetReleasedEventStoryDataList(_selectCategoryId, true);
        ReservedLoadThumbnailQue(CreateNecessaryThumbnailList(), () =>
        {
            callback();
        });
    }

    protected override void OnScrollViewSceneOut()
    {
        if (_specialStoryViewState == SpecialStoryConsts.ViewState.Stories)
        {
            // The title bar changes only after the category's thumbnails have been queued and
            // loaded.
            SetupStories(() =>
            {
                base.OnScrollViewSceneOut();
                SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(_title);
            });
        }
        else
        {
            // Restores the full released story list, which the category plates search for their
            // top story.
            _tempWorkStoryData = _storyWork.GetReleasedEventStoryDataList();
            base.OnScrollViewSceneOut();
            SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(_title);
        }
    }

    private List<int> CreateNecessaryThumbnailList()
    {
        var returnList = new List<int>();
        // With no event selected, the category thumbnails gathered in SetupAssetBundleList are
        // loaded.
        if (_selectEventId == 0)
        {
            returnList.AddRange(_eventCategoryIdList);
        }
        else
        {
            _tempWorkStoryData = _storyWork.GetReleasedEventStoryDataList(_selectCategoryId, true);
            int rowNum = _tempWorkStoryData.Count - 1;
            // Only the last _plateNum stories are preloaded. Example: 12 stories and 8 plates give
            // startPosNum 4, so indices 11 down to 4 are queued; with 5 stories, the negative
            // start is clamped to 0.
            int startPosNum = _tempWorkStoryData.Count - _eventStoryWrapContent._plateNum;
            startPosNum = startPosNum > 0 ? startPosNum : 0;
            int id = 0;

            // 後ろから詰めてくる
            for (int i = rowNum; i >= startPosNum; --i)
            {
                WorkStoryData.StoryDetailData workStoryData = _tempWorkStoryData[i];
                // VISIBLE stories show the placeholder, so their thumbnails are not queued.
                if (workStoryData.status == StoryDefine.STATUS.VISIBLE)
                {
                    continue;
                }
                id = (int)workStoryData.data.dialogId;
                if (!returnList.Contains(id))
                {
                    returnList.Add(id);
                }
            }
        }

        return returnList;
    }

    private void ReservedLoadThumbnailQue(List<int> idList, Action lastItemCallback)
    {
        // An empty list calls the callback at once, and the loop then does nothing.
        if (idList.Count == 0)
        {
            lastItemCallback();
        }

        // 最後の要素の読み込み完了時にコールバックで知らせる。
        for (int i = 0; i < idList.Count; ++i)
        {
            var path = GetThumbnailPath(idList[i]);
            var name = GetThumbnailAssetName(idList[i]);

            // Only the last id carries the callback, so it fires once, after the final queued
            // load.
            if (i == idList.Count - 1)
            {
                ReservedLoadThumbnailQue(idList[i], name, path, lastItemCallback);
            }
            else
            {
                ReservedLoadThumbnailQue(idList[i], name, path);
            }
        }
    }
}
}
