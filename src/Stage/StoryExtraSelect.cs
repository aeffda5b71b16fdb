/*
 * Runs the extra-story selection screen with one scroll view that shows either the released
 * categories or the released stories of one category. Init chooses the starting state from
 * TempData.selectOnetimeStoryId: a nonzero id opens straight into that story's category and is
 * then reset to 0. Tapping a category switches the state to Stories and plays the scroll-out. Back
 * from Stories returns to Categories, and back from Categories leaves through the base class.
 * InitScrollView reloads its data according to the state, and PlateSetData fills plates in reverse
 * order. Story taps either open the release requirement popup or remember the story id before
 * changing view.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Stage {
  public class StoryExtraSelect : StorySelectScrollViewBase {
    static class ExtraStoryConsts {
      public enum ViewState {
        Categories,
        Stories
      }
    }

    //アタポンのタイトルスプライト
    private const string ATAPON_TITLE_SPRITE = "ev_101_title_02";

    //メドレーのタイトルスプライト
    private const string MEDLEY_TITLE_SPRITE = "ev_301_title_02";

    //現在選んでいるカテゴリーのID
    int _selectCategoryId;

    // 単発イベントストーリーのID
    int _selectOnetimeStoryId;

    /// <summary>
    /// Decides which data InitScrollView and PlateSetData use and what the back button does.
    /// </summary>
    ExtraStoryConsts.ViewState _extraStoryViewState;

    // プレートのオブジェクトとStoryPlateクラスの関連付け
    Dictionary<GameObject, StoryExtraListPlate> _plate = new Dictionary<GameObject, StoryExtraListPlate>();

    // タイトル文字列
    string _title = string.Empty;

    // アタポンのアトラスが読み込まれているかどうか
    bool _isLoadedAtaponAtlas;

    // メドレーのアトラスが読み込まれているかどうか
    bool _isLoadedMedleyAtlas;

    // イベント種類
    WorkEventData.EventType _eventType;

    void Start() {
      Init();
    }

    /// <summary>
    /// Restores the category of the story last opened from this screen, as stored by
    /// CallbackPlateSelect. The id is cleared so this happens only once.
    /// </summary>
    protected override void Init() {
      base.Init();
      WorkDataManager workDataManager = WorkDataManager.instance;
      _selectOnetimeStoryId = SingletonMonoBehaviour<TempData>.instance.storyTemp.selectOnetimeStoryId;
      if( _selectOnetimeStoryId == 0 ) {
        _extraStoryViewState = ExtraStoryConsts.ViewState.Categories;
      } else {
        _extraStoryViewState = ExtraStoryConsts.ViewState.Stories;
        var detailData = workDataManager.storyData.dictionaryDetail[_selectOnetimeStoryId];
        _selectCategoryId = detailData.data.categoryId;
        // 一回だけ引き継いだ値をクリアしておく
        SingletonMonoBehaviour<TempData>.instance.storyTemp.selectOnetimeStoryId = 0;
        _title = workDataManager.storyData.dictionaryCategory[_selectCategoryId].data.subTitle;
        SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle( _title );
      }
    }

    #region イベントバナーが押された時
    //イベントバナーが押された時
    public void OnClickEventButton() {
      // Opens the top view that matches the event type. Other types do nothing.
      switch( _eventType ) {
      case WorkEventData.EventType.Atapon:
        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Atapon_Top, false);
        break;
      case WorkEventData.EventType.Medley:
        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Medley_Top, false);
        break;
      case WorkEventData.EventType.Tour:
        SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Tour_Top, false);
        break;
      default:
        break;
      }
    }
    #endregion

    /// <summary>
    /// Queues thumbnail bundles for every released extra story. For each story it adds the dialog
    /// id and the id with its last two digits zeroed, both padded to seven digits. For example,
    /// 1234567 gives story_thumbnail_1234567.unity3d and story_thumbnail_1234500.unity3d.
    /// Duplicates are skipped because many stories share the zeroed id.
    /// </summary>
    protected override void SetupAssetBundleList() {
      // サムネイルのアイコンを管理するリストの作成
      _loadThumbnailIconPathDictionary = new Dictionary<int, string>();
      _loadedThumbnailIconDictionary = new Dictionary<int, Texture2D>();

      _tempWorkStoryData = _storyWork.GetReleasedExtraStoryDataList();

      int size = _tempWorkStoryData.Count;
      System.Action<int> addList = (int id) =>{
        string fileName = string.Format("story_thumbnail_{0:D7}.unity3d", id);
        if( !_assetsList.Contains(fileName))
          _assetsList.Add(fileName);
      };

      for( int i = 0; i <  size; ++i ){
        var data = _tempWorkStoryData[i];
        int id = data.data.dialogId;
        addList( id );
        
        string t = id.ToString();
        System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"[0-9]{2}$");
        t = r.Replace(t, "00");
        addList( int.Parse(t) );
      }
      base.SetupAssetBundleList();
    }

    public override void FinishLoad() {
      base.FinishLoad();
    }

    public override void StartViewProcess() {
      base.StartViewProcess();
    }

    public override void FinishLoadFadeIn() {
      // At most one atlas is unloaded here: the Atapon flag is checked first.
      if ( _isLoadedAtaponAtlas ) {
        SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Atapon/AtaponCommon");
      } else if ( _isLoadedMedleyAtlas ) {
        SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlas("Atlas/Medley/MedleyCommon");
      }

      base.FinishLoadFadeIn();
    }

    // スクロールビューに表示するデータを初期化する。
    protected override void InitScrollView() {
      int count = 0;
      // In Stories state only the selected category's released stories are listed. Otherwise the
      // released category ids are counted, and the title and selected category are reset.
      if( _extraStoryViewState == ExtraStoryConsts.ViewState.Stories ) {
        _tempWorkStoryData = _storyWork.GetReleasedExtraStoryDataList(_selectCategoryId);
        count = _tempWorkStoryData.Count;
      } else {
        _title = StoryStaticText.GetStaticString( StaticText.TextId.Story0067 );
        SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(_title);
        count = _storyWork.releasedExtraCategoryIdList.Count;
        _selectCategoryId = 0;
      }
      CreateScrollView( count );
    }

    // プレートの初期化
    protected override void InitPlate( GameObject clone ) {
      // プレートからStoryPlateクラスを取得する。
      var plateCom = clone.GetComponent<StoryExtraListPlate>();
      _plate.Add(clone, plateCom);
    }

    /// <summary>
    /// A VISIBLE story is still locked, so it shows its release requirements. Otherwise the story
    /// id is stored so that Init reopens this category on return, and the view changes only after
    /// the voice download check completes.
    /// </summary>
    protected override void CallbackPlateSelect( StoryListPlateBase plate ) {
      int detailId = plate.storyDetailId;
      _storyDetailId = detailId;
      var detail = _storyWork.dictionaryDetail[detailId];
      if( detail.status == StoryDefine.STATUS.VISIBLE ) {
        OpenReleaseRequirPopup( detailId );
      } else {
        SingletonMonoBehaviour<TempData>.instance.storyTemp.selectOnetimeStoryId = detailId;
        CheckOpenVoiceDownloadPopup( () => {
          plate.ChangeView();
        });
      }
    }

    // プレートにデータをセットする
    protected override void PlateSetData(GameObject plateObj, int dataIndex) {
      if( _extraStoryViewState == ExtraStoryConsts.ViewState.Stories ) {
        // Lists run newest-first: with 5 entries, dataIndex 0 uses index 4 and dataIndex 4 uses
        // index 0.
        int index = _tempWorkStoryData.Count - dataIndex - 1;
        _plate[plateObj].SetData( _tempWorkStoryData[index], CallbackPlateSelect );
      } else {
        int categoryCount = _storyWork.releasedExtraCategoryIdList.Count;
        int index = categoryCount - dataIndex - 1;
        var category = _storyWork.dictionaryCategory[(int)_storyWork.releasedExtraCategoryIdList[index]];
        // The plate calls back with its category id and title, so the index parameter of
        // OnPushCategoriesExtraStoryButton receives a category id.
        _plate[plateObj].SetCategoriesStoryData( index, category, OnPushCategoriesExtraStoryButton );
      }
    }


    // カテゴリーのボタンが押された時
    public void OnPushCategoriesExtraStoryButton( int index, string title ) {
      // The new state and title take effect when the scroll-out finishes and OnScrollViewSceneOut
      // sets the title bar.
      _extraStoryViewState = ExtraStoryConsts.ViewState.Stories;
      _selectCategoryId = index;
      _title = title;
      PlayScrollViewSceneOut();
    }

    // 戻るボタンを押した時
    public override void OnClickBackButton() {
      // From the category list, _storyDetailId is set to -1 before leaving the screen. From a
      // story list, the screen returns to the categories.
      if( _extraStoryViewState == ExtraStoryConsts.ViewState.Categories ) {
        _storyDetailId = -1;
        base.OnClickBackButton();
      } else {
        _extraStoryViewState = ExtraStoryConsts.ViewState.Categories;
        PlayScrollViewSceneOut();
      }
    }

    // スクロールビューが閉じる時
    protected override void OnScrollViewSceneOut() {
      base.OnScrollViewSceneOut();
      SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle(_title);
    }
  }
}
