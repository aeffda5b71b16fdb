/*
 * Builds the per-idol story list screen for one character, letting the player switch between two
 * story lists (episode and memorial) with a pair of tab buttons. Init reads the character id and
 * the last-used tab from the shared TempData and, if no tab was stored, picks one from the
 * stories' statuses; SetupAssetBundleList then queues the icon and standing-picture bundles.
 * FinishLoad places the standing picture, and InitScrollView fills the scroll list through the
 * InitPlate and PlateSetData callbacks. Switching tabs writes the choice back to TempData and
 * plays the scene-out, so the choice survives the reload.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
  public class StoryIdolOrder : StorySelectScrollViewBase
  {
    /// <summary>
    /// Compared with the clicked button's GameObject name in OnClickTypeSwitch; any other name
    /// counts as the episode tab.
    /// </summary>
    private const string MEMORIAL_BUTTON_OBJ_NAME = "MemorialButton";
    private const float POPUP_DEFAULT_HEIGHT = 360;

    /// <summary>
    /// Maps each plate clone made by the scroll manager to its plate component so PlateSetData can
    /// reach it without calling GetComponent again.
    /// </summary>
    Dictionary<GameObject, StoryIdolListPlate> _plate;

    //入手別エピソード・追憶切り替え用ボタン
    [SerializeField]
    private StageButton2D[] _typeSwitchButtons;
    /// <summary>
    /// Parallel to _typeSwitchButtons: entry i is the label restyled for button i.
    /// </summary>
    [SerializeField]
    private UILabel[] _typeSwitchLabel;

    //ファンカウンター
    [SerializeField]
    private GameObject _fanCounter;
    [SerializeField]
    private UILabel _nowFanCount;
    [SerializeField]
    private UILabel _nextFanCount;

    /// <summary>
    /// Lets CreateIdolScrollView build the list with callbacks once and only rebuild it on later
    /// calls.
    /// </summary>
    private bool _scrollInit = false;
    private int _charaId;
    /// <summary>
    /// Card whose pose and image offset are used for the standing picture; stays 0 if
    /// SetupAssetBundleList picks no card.
    /// </summary>
    private int _cardId;

    /// <summary>
    /// Pose used to build the standing-picture bundle name and texture path; POSE_1 unless a random
    /// card overrides it.
    /// </summary>
    private int _charaBaseType = (int)StoryDefine.CHARA_BASE_TYPE.POSE_1;

    private IdolStoryType _idolStoryType = IdolStoryType.UnSelected;

    void Start()
    {
      Init();
    }

    protected override void Init()
    {
      this._idolStoryType = SingletonMonoBehaviour<TempData>.instance.storyTemp.idolStoryType;

      // selectObjectName holds the character id on entry; it must be parsed here before the switch
      // below overwrites it with a button name.
      _charaId = int.Parse(SingletonMonoBehaviour<TempData>.instance.storyTemp.selectObjectName);

      if( _idolStoryType == IdolStoryType.UnSelected ) {
        // Runs only when no tab was remembered; it writes both this field and TempData.
        JudgeIdolStoryTypeByUnread();
      }

      if( _idolStoryType == IdolStoryType.Episode ) {
        this._tutorialId = TutorialTextureView.TutorialId.CommuIdolEpisode;
      }

      this._plate = new Dictionary<GameObject, StoryIdolListPlate>();

      /*キャラIDからアイドルのタイプを取得してselectObjectNameに設定する*/
      StoryDefine.CHARA_TYPE type = (StoryDefine.CHARA_TYPE)SingletonMonoBehaviour<WorkDataManager>.instance.storyData.GetCharaType( this._charaId );
      switch( type ) {
        case StoryDefine.CHARA_TYPE.CUTE:
          SingletonMonoBehaviour<TempData>.instance.storyTemp.selectObjectName = "CuteButton";
          break;
        case StoryDefine.CHARA_TYPE.COOL:
          SingletonMonoBehaviour<TempData>.instance.storyTemp.selectObjectName = "CoolButton";
          break;
        case StoryDefine.CHARA_TYPE.PASSION:
          SingletonMonoBehaviour<TempData>.instance.storyTemp.selectObjectName = "PassionButton";
          break;
        case StoryDefine.CHARA_TYPE.OTHER:
          SingletonMonoBehaviour<TempData>.instance.storyTemp.selectObjectName = "OtherButton";
          break;
		default:
          break;
      }

      // Must come after the switch so each button's supporter receives the attribute button name
      // and not the character id.
      this.SetTypeSwitchButtonSelected( this._typeSwitchButtons[(int)this._idolStoryType].gameObject );

      this._popupHeight = POPUP_DEFAULT_HEIGHT;

      base.Init();
    }

    /// <summary>
    /// バンドルアイテムのセットアップ
    /// </summary>
    protected override void SetupAssetBundleList()
    {
      // Both dictionaries are keyed by character id or card evolution id; PlateSetData looks up
      // icons with the same keys.
      this._loadThumbnailIconPathDictionary = new Dictionary<int, string>();
      this._loadedThumbnailIconDictionary = new Dictionary<int, Texture2D>();

      // チャラ
      string charaIconAssetBundleName = this.GetCharaIconAssetBundleName( this._charaId );
      string charaIconPath = this.GetCharaIconPath( this._charaId );
      this._loadThumbnailIconPathDictionary.Add(_charaId, charaIconPath);
      SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(charaIconAssetBundleName);

      // Type 2 is the same list CreateEpisodeScrollView shows, so the picture is drawn from the
      // episode stories' cards.
      this._tempWorkStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.GetReleasedIdolStoryWithCharaId(this._charaId, 2);
      int tempCount = this._tempWorkStoryData.Count;
      // One index in [0, count) is chosen up front; it takes effect only if that story has a
      // non-zero card found in master data, otherwise the defaults remain. With an empty list
      // Range returns 0 and the loop does nothing.
      int randomValue = UnityEngine.Random.Range(0, tempCount);

      for (int i = 0; i < tempCount; i++ )
      {
        // Stories with openCardId 0 add no card icon and can never supply the picture.
        int openCardId = (int)this._tempWorkStoryData[i].data.openCardId;
        if( openCardId != 0 ) {
          if (SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary.ContainsKey(openCardId) == false) continue;

          MasterCardData.CardData card = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[openCardId];
          int evolutioId = (int)card.evolutionId;

          string cardIconPath = GetCardIconPath(evolutioId);
          _loadThumbnailIconPathDictionary.Add(evolutioId, cardIconPath);

          string cardIconAssetBundleName = this.GetCardIconAssetBundleName(evolutioId);
          SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(cardIconAssetBundleName);

          if (randomValue == i)
          {
            // Range(0, 11) yields 0 to 10, and 1, 3, 5, 7 and 9 give 1, so the evolved card is
            // tried 5 times in 11.
            int ramdomArg = UnityEngine.Random.Range(0, 11) % 2;
            int selectCardId = openCardId;

            if( ramdomArg == 1 ) {
              // The evolved card is used only if it is in the album data; otherwise the base card
              // stays selected.
              if( SingletonMonoBehaviour<WorkDataManager>.instance.albumData.dictionary.ContainsKey( evolutioId ) == true ) {
                selectCardId = evolutioId;
              }
            }

            this._charaBaseType = (int)SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[selectCardId].pose;
            this._cardId = selectCardId;
          }
        }
      }

      // Queued after the loop because the bundle name depends on the pose chosen there.
      string charaBaseAssetBundleName = this.GetCharaBaseAssetBundleName(this._charaId, this._charaBaseType);
      SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource(charaBaseAssetBundleName);

      base.SetupAssetBundleList();
    }

    /// <summary>
    /// ロードを終了
    /// </summary>
    public override void FinishLoad()
    {
      // Example: character 7 with pose 1 gives "Chara/007/normal/chara_007_01_base".
      string path = string.Format("Chara/{0:000}/normal/chara_{0:000}_{1:00}_base", this._charaId, this._charaBaseType);
      Texture2D baseTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>(path);

      UITexture texture = this._naviCharaParent.AddComponent<UITexture>();
      texture.mainTexture = baseTexture;
      texture.pivot = UIWidget.Pivot.Bottom;
      // Width and height are passed through calcTextureSize rather than copied from the texture
      // directly.
      texture.width = ResourcesManager.calcTextureSize(baseTexture.width);
      texture.height = ResourcesManager.calcTextureSize(baseTexture.height);

      Vector3 pos = this._naviCharaParent.transform.localPosition;
      MasterCardImagePosition.CardImagePosition imagePos = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardImagePosition.Get(_cardId);
      // When no position row exists for the card, the picture stays at the parent's inspector
      // position.
      if( imagePos != null ) {
        pos.x = pos.x + (int)imagePos.commuPositionX;
        pos.y = pos.y + (int)imagePos.commuPositionY;
        this._naviCharaParent.transform.localPosition = pos;
      }

      // Icon loading starts only after the standing picture is placed.
      this.LoadIconTexture(null);
    }

    /// <summary>
    /// 遷移終了後に呼ばれる処理
    /// </summary>
    public override void StartViewProcess()
    {
      base.StartViewProcess();
    }

    /// <summary>
    /// スクロールビューを生成
    /// </summary>
    protected override void InitScrollView()
    {     
      // The two cases set up the tutorial differently: episode initialises the tutorial manager
      // before checking it, memorial checks an existing manager first and initialises only when
      // one is present and not running.
      switch( this._idolStoryType ) {
      case IdolStoryType.Episode:
        this.CreateEpisodeScrollView();        
        this._tutorialId = TutorialTextureView.TutorialId.CommuIdolEpisode;
        InitTutorialManager();
        if( this._tutorialManager != null && !this._tutorialManager.IsRun() )
        {
          // Opens the tutorial only once its assets finish loading.
          this._tutorialManager.StartLoad( delegate()
            {
              _tutorialManager.FinishLoad();
              OpenTutorial();
            }, false );
        }
        break;
      case IdolStoryType.Memorial:
        this.CreateMemorialScrollView();      
        if( this._tutorialManager != null && !this._tutorialManager.IsRun() )
        {
          this._tutorialId = TutorialTextureView.TutorialId.CommuIdolMemorial;
          InitTutorialManager();
          this._tutorialManager.StartLoad( delegate()
            {
              _tutorialManager.FinishLoad();
              OpenTutorial();
            }, false );
        }        
        break;
      }
    }

    /// <summary>
    /// 各スクロールビューのセットアップ
    /// </summary>
    private void CreateEpisodeScrollView()
    {
      WorkStoryData work = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
      this._tempWorkStoryData = work.GetReleasedIdolStoryWithCharaId(this._charaId, 2);
      this.CreateIdolScrollView();
      // The fan counter applies only to memorial stories, so it is hidden here.
      this._fanCounter.SetActive(false);
    }

    private void CreateMemorialScrollView()
    {
      WorkStoryData work = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
      this._tempWorkStoryData = work.GetReleasedIdolStoryWithCharaId(this._charaId, 3);
      this._fanCounter.SetActive(true);
      // UpdateNextFanCount may append placeholder entries to _tempWorkStoryData, so both updates
      // run before CreateIdolScrollView reads the list count.
      this.UpdateNowFanCount(this._charaId);
      this.UpdateNextFanCount(this._charaId);
      this.CreateIdolScrollView();
    }

    private void JudgeIdolStoryTypeByUnread()
    {
      WorkStoryData work = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
      var memorialList = work.GetReleasedIdolStoryWithCharaId(_charaId, 3);
      var episodeList = work.GetReleasedIdolStoryWithCharaId(_charaId, 2);

      LocalData local = SingletonMonoBehaviour<LocalData>.instance;
      local.storySelectIdolSortOrderData.Load();

      // With the saved flag ON the decision uses new (OPEN) stories, otherwise stories that are
      // VISIBLE but not yet released.
      if( local.storySelectIdolSortOrderData.idolIsOpened == LocalData.StorySelectIdolSortOrderData.IdolIsOpenedKind.ON ) {
        // Episode is chosen only when memorial has none of the checked status and episode has one;
        // every other case, including both lists empty, falls back to memorial.
        if( this.ExistsNewStory( memorialList ) == false && this.ExistsNewStory( episodeList ) == true ) {
          SingletonMonoBehaviour<TempData>.instance.storyTemp.idolStoryType = IdolStoryType.Episode;
          this._idolStoryType = IdolStoryType.Episode;
        }
        else {
          SingletonMonoBehaviour<TempData>.instance.storyTemp.idolStoryType = IdolStoryType.Memorial;
          this._idolStoryType = IdolStoryType.Memorial;
        }
      }
      else {
        if( this.ExistsVisibleStory( memorialList ) == false && this.ExistsVisibleStory( episodeList ) == true ) {
          SingletonMonoBehaviour<TempData>.instance.storyTemp.idolStoryType = IdolStoryType.Episode;
          this._idolStoryType = IdolStoryType.Episode;
        }
        else {
          SingletonMonoBehaviour<TempData>.instance.storyTemp.idolStoryType = IdolStoryType.Memorial;
          this._idolStoryType = IdolStoryType.Memorial;
        }
      }
    }

    /// <summary>
    /// 新規ストーリーがあるかどうか
    /// </summary>
    /// <param name="list">ストーリーリスト</param>
    /// <returns>OPENの状態のストーリーがあるとき true/ないとき false</returns>
    private bool ExistsNewStory( List<WorkStoryData.StoryDetailData> list ) {
      bool isNewExists = false;

      foreach( var storyData in list ) {
        if( storyData.status == StoryDefine.STATUS.OPEN ) {
          isNewExists = true;
          break;
        }
      }

      return isNewExists;
    }

    /// <summary>
    /// 表示ストーリーがあるかどうか
    /// </summary>
    /// <param name="list">ストーリーリスト</param>
    /// <returns>VISIBLEの状態のストーリーがあるとき true/ないとき false</returns>
    private bool ExistsVisibleStory( List<WorkStoryData.StoryDetailData> list ) {
      bool isNewExists = false;

      foreach( var storyData in list ) {
        if( storyData.status == StoryDefine.STATUS.VISIBLE ) {
          isNewExists = true;
          break;
        }
      }

      return isNewExists;
    }

    private void UpdateNextFanCount(int charaId)
    {
      WorkCharaData workChara = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;

      bool isNextFanCount;
      // Taken once, so placeholders appended in this loop are never visited by it.
      int maxCount = _tempWorkStoryData.Count;

      for (int pushCells = 0; pushCells < maxCount; pushCells++)
      {
        WorkStoryData.StoryDetailData workStory = _tempWorkStoryData[pushCells];
        // The first VISIBLE story is the next one to unlock; its fan requirement is shown and the
        // method returns, keeping any placeholders added for earlier entries.
        if (workStory.status == StoryDefine.STATUS.VISIBLE)
        {
          this._nextFanCount.gameObject.SetActive(true);

          uint fanCount = (uint)(int)workChara.GetFanCount(charaId);
          int openFanCount = workStory.GetOpenFanCount();

          // Remaining fans needed, e.g. a requirement of 10000 with 7500 fans gives 2500.
          int progress = openFanCount - (int)fanCount;
          this._nextFanCount.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Story0038 ) + (string)workChara.CreateFanCountString(progress);

          Vector3 pos = this._nowFanCount.transform.localPosition;
          // Places the next-count label 30 units to the right of the current-count label's end,
          // based on that label's width.
          pos.x += this._nowFanCount.width + 30;
          this._nextFanCount.transform.localPosition = pos;
          return;
        }
        int nextId = (int)workStory.data.nextDetailId;
        isNextFanCount = false;

        // A next id of 0, a stored next detail that is unreleased or before its start date, a
        // master row that is unreleased, or no master row at all each mark the end of the
        // reachable chain.
        if (nextId == 0)
        {
          isNextFanCount = true;
        }
        else if (SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail.ContainsKey(nextId) == true)
        {
          WorkStoryData.StoryDetailData nextStoryDetail = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryDetail[nextId];
          if (nextStoryDetail.data.isRelease == false)
          {
            isNextFanCount = true;
          }
          if (nextStoryDetail.CheckStartDate() == false)
          {
            isNextFanCount = true;
          }
        }
        else
        {
          MasterStoryDetail.StoryDetail masterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterStoryDetail.Get(nextId);
          if (masterData != null)
          {
            if (masterData.isRelease == false)
            {
              isNextFanCount = true;
            }
          }
          else
          {
            isNextFanCount = true;
          }
        }
        if (isNextFanCount == true)
        {
          // An id-0, NONE entry is appended as an extra list row; PlateSetData gives it icon id 0.
          WorkStoryData.StoryDetailData emptyData = new WorkStoryData.StoryDetailData(0, StoryDefine.STATUS.NONE);
          _tempWorkStoryData.Add(emptyData);
        }
      }

      // Reached only when no VISIBLE story exists, so there is no next requirement to show.
      this._nextFanCount.gameObject.SetActive(false);
    }

    private void UpdateNowFanCount(int charaId)
    {
      WorkCharaData workChara = SingletonMonoBehaviour<WorkDataManager>.instance.charaData;
      int fanCount = (int)workChara.GetFanCount(charaId);
      this._nowFanCount.text = (string)workChara.CreateFanCountString(fanCount);
    }

    private void CreateIdolScrollView()
    {
      int tempCount = this._tempWorkStoryData.Count;

      if (this._scrollInit == false)
      {
        this._scrollManager.CreateList(tempCount, InitPlate, PlateSetData);
        this._scrollInit = true;
      }
      else
      {
        this._scrollManager.RecreateScrollView(tempCount, true);
      }

      // Scroll-delta checking is on only when there are more rows than fit without scrolling.
      this._isCheckScrollDelta = (tempCount > this._scrollManager._noScrollNumber);
    }

    protected override void InitPlate(GameObject clone)
    {     
      StoryIdolListPlate plate = clone.GetComponent<StoryIdolListPlate>();
      this._plate.Add(clone, plate);
      UIDragScrollView dragScrollView = plate.dragScrollView;
      // Lets dragging on a plate scroll the shared scroll view.
      dragScrollView.scrollView = this._scrollManager.GetScrollView();
    }

    protected override void CallbackPlateSelect(StoryListPlateBase plate)
    {
      int plateId = plate.storyDetailId;
      this._storyDetailId = plateId;
      WorkStoryData.StoryDetailData selectData = this._storyWork.dictionaryDetail[plateId];
      // VISIBLE stories are still locked, so they show the release-condition popup instead of
      // opening.
      if ( selectData.status == StoryDefine.STATUS.VISIBLE )
      {
        this.OpenReleaseRequirPopup(plateId);
      }
      else
      {
        // Other stories go through the voice download check and then the plate's ChangeView.
        this.CheckOpenVoiceDownloadPopup(() => plate.ChangeView());
      }
    }

    protected override void PlateSetData(GameObject plateObj, int dataIndex)
    {
      int tempCount = this._tempWorkStoryData.Count;
      // Rows are filled in reverse: with 5 entries, dataIndex 0 shows element 4 and dataIndex 4
      // shows element 0.
      WorkStoryData.StoryDetailData workStory = this._tempWorkStoryData[(tempCount - dataIndex - 1)];
      Texture2D iconTexture = null;
      int iconId = 0;

      if (workStory.id != 0)
      {
        // Disposable stories use the category's character id as the icon key; others use the
        // card's evolution id, falling back to the card id when that is 0, matching keys loaded in
        // SetupAssetBundleList.
        if ((int)workStory.data.storyDetailType == (int)StoryDefine.DETAIL_TYPE.DISPOSABLE)
        {

          int categoryId = (int)workStory.data.categoryId;
          WorkStoryData.StoryCategoryData category = SingletonMonoBehaviour<WorkDataManager>.instance.storyData.dictionaryCategory[categoryId];
          iconId = (int)category.data.charaId;
        }
        else
        {
          int openCardId = (int)workStory.data.openCardId;
          MasterCardData.CardData card = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[openCardId];
          iconId = (int)card.evolutionId;
          if (iconId == 0) {
            iconId = openCardId;
          }
        }
      }

      // If no icon was loaded for the key, a null texture is passed to the plate.
      if (this._loadedThumbnailIconDictionary.ContainsKey(iconId))
      {
        iconTexture = this._loadedThumbnailIconDictionary[iconId];
      }

      this._plate[plateObj].SetIdolPlateData(workStory, new Stage.CallbackPlateSelect(this.CallbackPlateSelect), iconTexture);
    }

    public void OnClickTypeSwitch(GameObject selectObj) {
      this.SetTypeSwitchButtonSelected(selectObj);

      if( selectObj.name == StoryIdolOrder.MEMORIAL_BUTTON_OBJ_NAME ) {
        this._idolStoryType = IdolStoryType.Memorial;
      }
      else {
        this._idolStoryType = IdolStoryType.Episode;
      }

      SingletonMonoBehaviour<TempData>.instance.storyTemp.idolStoryType = this._idolStoryType;
      // The scroll list is rebuilt after the scene-out, reading the type stored in TempData.
      this.PlayScrollViewSceneOut();
    }

    private void SetTypeSwitchButtonSelected( GameObject selectObj ) {
      int maxCount = this._typeSwitchButtons.Length;

      for( int pushCells = 0; pushCells < maxCount; pushCells++ ) {
        bool isSelectButton = this._typeSwitchButtons[pushCells].name == selectObj.name;
        // The selected tab is disabled so it can't be pressed again, and is styled bold in the
        // normal colour; the others stay enabled in white standard text.
        this._typeSwitchButtons[pushCells].isEnabled = !isSelectButton;
        TextDefine.eFontColor color = isSelectButton ? TextDefine.eFontColor.Normal : TextDefine.eFontColor.White;
        TextDefine.eTextType textType = isSelectButton ? TextDefine.eTextType.Bold : TextDefine.eTextType.Standard;
        NGUISurpport.SetTextFormat( this._typeSwitchLabel[pushCells], TextDefine.eFontSize.Size_18, color, textType );
        StorySelectButtonSupport supporter = this._typeSwitchButtons[pushCells].gameObject.GetComponent<StorySelectButtonSupport>();
        // Every button gets the current selectObjectName, so the caller must have set it to a
        // button name first.
        supporter.selectObjectName = SingletonMonoBehaviour<TempData>.instance.storyTemp.selectObjectName;
      }
    }

    public override void CloseVoiceDownloadPopup()
    {
      base.CloseVoiceDownloadPopup();

      TempData.StoryTempData storyTemp = SingletonMonoBehaviour<TempData>.instance.storyTemp;
      // Restores selectObjectName from the stored character type; any value outside the four cases
      // leaves it unchanged.
      switch( (TempData.CharacterType)(int)storyTemp.selectCharaType ) {
      case TempData.CharacterType.CUTE:
        storyTemp.selectObjectName = "CuteButton";
        break;
      case TempData.CharacterType.COOL:
        storyTemp.selectObjectName = "CoolButton";
        break;
      case TempData.CharacterType.PASSION:
        storyTemp.selectObjectName = "PassionButton";
        break;
      case TempData.CharacterType.OTHER:
        storyTemp.selectObjectName = "OtherButton";
        break;
      }
    }
  }

  /// <summary>
  /// Holds one character's summary for a story list: names, story and fan counts, new and visible
  /// flags, and icon asset name and texture. Both name strings start empty, not null.
  /// </summary>
  public class StoryCharaBundleInfo
  {
    public int charaId;
    public string charaName = string.Empty;
    public string charaNameKana = string.Empty;
    public int storyCount;
    public int fanCount;
    public bool isNew;
    public bool isVisible;
    public string iconTextureAssetName;
    public Texture2D iconTexture;
  }
}
