/*
 * Fills one plate of the extra-story list, either as a category entry or as a single story entry.
 * SetCategoriesStoryData and SetData each move the line sprite and description label to their own
 * layout, then set the thumbnail, the New icon and whether the button is enabled. SetData sets
 * _categoryId to -1 and clears _callbackSelect, so a reused plate always takes the story route
 * when tapped. OnPushStoryPlate sends a category tap to _callbackSelect with the category id and
 * title. It sends a story tap to _callbackPlateSelect, after preparing temp story data.
 */
using UnityEngine;

namespace Stage {
  public class StoryExtraListPlate : StoryListPlateBase {
    const float LINE_SPRITE_DEFAULT_POS_Y = 18f;
    const float LINE_SPRITE_CATEGORY_POS_Y = -8f;
    const float DESCRIPTION_LABEL_DEFAULT_POS_Y = 11f;
    const float DESCRIPTION_LABEL_CATEGORY_POS_Y = -16f;
    const int DESCRIPTION_FONT_DEFAULT_SIZE = 15;
    const int DESCRIPTION_FONT_CATEGORY_SIZE = 18;
    const string TIME_STRING_MATCH_PATTERN = "([0-9]{4})-([0-9]{2})-([0-9]{2}).*";
    const string TIME_STRING_REPLACE_PATTERN = "$1/$2/$3";
    [SerializeField]UISprite _lineSprite;

    /// <summary>
    /// Id of the category this plate shows, passed back to the category callback on tap. SetData
    /// sets it to -1 for story plates.
    /// </summary>
    int _categoryId;

    void Start() {
      ResourcesManager.ResizeUISpriteSliced(_frameSprite);
    }

    /// <summary>
    /// Loads the texture synchronously through ResourcesManager and shows it directly on the story
    /// image.
    /// </summary>
    void SetThumbnail( string path ) {
      Texture2D t = ResourcesManager.instance.LoadObject<Texture2D>(path);
      _storyImage.mainTexture = t;
    }

    /// <summary>
    /// The thumbnail comes from the first released story of the category, so the category must have
    /// at least one released story or indexing fails.
    /// </summary>
    public void SetCategoriesStoryData( int index, WorkStoryData.StoryCategoryData category, CallBackSelect callback ) {
      _categoryId = category.id;
      _titleLabel.text = category.data.title;

      // ラインの位置
      {
        var p = _lineSprite.transform.localPosition;
        p.y = LINE_SPRITE_CATEGORY_POS_Y;
        _lineSprite.transform.localPosition = p;
      }

      // 説明ラベルの位置とフォントサイズ
      {
        var p = _descriptionLabel.transform.localPosition;
        p.y = DESCRIPTION_LABEL_CATEGORY_POS_Y;
        _descriptionLabel.transform.localPosition = p;
        _descriptionLabel.fontSize = DESCRIPTION_FONT_CATEGORY_SIZE;
      }

      // サムネイルの描画
      var releasedList = WorkDataManager.instance.storyData.GetReleasedExtraStoryDataList(category.id);
      string t = releasedList[0].data.dialogId.ToString();
      // Zeroes the last two digits of the first story's dialog id, so dialog id 1234567 gives
      // thumbnail id 1234500. The select screen also queues this zeroed id for asset bundle
      // loading.
      System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"[0-9]{2}$");
      t = r.Replace(t, "00");
      _selectedId = int.Parse(t);
      _supporter.SetButtonEnabled( true );
      string path = string.Format("Story/Thumbnail/thumbnail_{0}", _selectedId);
      SetThumbnail(path);
      // Category plates show no description text, only the title and thumbnail.
      _descriptionLabel.gameObject.SetActive(false);
      _descriptionLabel.color = Color.black;

      // Newアイコンの表示

      var workList = WorkDataManager.instance.storyData.GetReleasedExtraStoryDataList(category.id);
      int size = workList.Count;
      bool visible = false;
      for ( int i = 0; i < size; ++i ) {
        if ( workList[i].status == StoryDefine.STATUS.OPEN ) {
          visible = true;
          break;
        }
      }
      _supporter.SetNewIconVisible(visible);
      // コールバック
      _callbackSelect = callback;
    }

    /// <summary>
    /// Shows a single story. OPEN and FINISH stories share the unlocked setup and differ only in
    /// the New icon. Any other status shows a locked plate with the release requirement text.
    /// </summary>
    public override void SetData( WorkStoryData.StoryDetailData storyDetail, CallbackPlateSelect callbackPlateSelect, string assetName=null, Texture2D texture=null ) {
      // -1 marks this plate as a story plate rather than a category plate.
      _categoryId = -1;
       _callbackPlateSelect = callbackPlateSelect;
      // タイトルとサブタイトル（本文）
      _titleLabel.text = storyDetail.data.title;

      //ラインの位置
      {
        var p = _lineSprite.transform.localPosition;
        p.y = LINE_SPRITE_DEFAULT_POS_Y;
        _lineSprite.transform.localPosition = p;
      }

      //説明ラベルの位置
      {
        var p = _descriptionLabel.transform.localPosition;
        p.y = DESCRIPTION_LABEL_DEFAULT_POS_Y;
        _descriptionLabel.transform.localPosition = p;
      }
      _descriptionLabel.text = storyDetail.data.subTitle;
      _descriptionLabel.fontSize = DESCRIPTION_FONT_DEFAULT_SIZE;

      // サムネイル画像の描画
      _selectedId = (int)storyDetail.data.dialogId;
      _storyDetailId = storyDetail.id;
      // Shared setup for unlocked stories: enable the button, load the thumbnail named after the
      // dialog id and show the description in black.
      System.Action setOpenReadFinishStory = ()=> {
        _supporter.SetButtonEnabled( true );
        // The dialog id is zero-padded to seven digits, e.g. 1234567 stays "1234567".
        string path = string.Format("Story/Thumbnail/thumbnail_{0:0000000}", _selectedId);
        SetThumbnail(path);
        _descriptionLabel.color = Color.black;
      };
      switch( storyDetail.status ) {
        case StoryDefine.STATUS.OPEN:
          _supporter.SetNewIconVisible(true);
          setOpenReadFinishStory();
          break;
        case StoryDefine.STATUS.FINISH:
          _supporter.SetNewIconVisible(false);
          setOpenReadFinishStory();
          break;
        default:
          {
            // Locked stories show thumbnail id 0, padded to "0000000", instead of their own image.
            string path = string.Format("Story/Thumbnail/thumbnail_{0:0000000}", 0);
            SetThumbnail(path);
            _supporter.SetButtonEnabled( false );
            _supporter.SetNewIconVisible(false);
            _descriptionLabel.color = Color.white;
            // The requirement text replaces the subtitle set above.
            _descriptionLabel.text = "[000000]" + CreateReleaseRequierString( ref storyDetail );
          } break;
      }

      // パラメータのクリア
      _callbackSelect = null;
      // コールバックの登録
      base.SetData(storyDetail, callbackPlateSelect, null, null);
    }

    /// <summary>
    /// Taps are ignored while the story view is changing or while the button is disabled.
    /// </summary>
    public override void OnPushStoryPlate() {
      if ( SingletonMonoBehaviour<TempData>.instance.storyTemp.isStoryChangingView ) {
        return;
      }
      if ( _button.state == UIButtonColor.State.Disabled ) {
        return;
      }

      // A non-null _callbackSelect means the plate was last set up by SetCategoriesStoryData,
      // because SetData clears it.
      if ( _callbackSelect != null ) {
        _callbackSelect( _categoryId, _titleLabel.text );
      } else if ( _callbackPlateSelect != null ) {
        // 未読イベントストーリーへの遷移用データのセット
        Story.Manager.Instance.SetupTempStoryData(_storyDetailId, StageSceneDefine.eViewId.Story_Select_Extra);
        _callbackPlateSelect( this );
      }
    }
  }
}
