/*
 * Fills one plate of the idol story selection, either as a character summary or as a single story.
 * The character summary from SetCharaBundleData shows the story count and fan count and leads to
 * the idol order view. The story from SetIdolPlateData shows an icon taken from its category's
 * character or from a card. Icons load synchronously through ResourcesManager, or asynchronously
 * through StorySelectCharaIconLoader when an asset name is given. _wantId discards results that
 * arrive after the plate has been given another id. OnPushStoryPlate tells the two uses apart by
 * the digit count of _selectedId.
 */
using UnityEngine;

namespace Stage {

  public class StoryIdolListPlate : StoryListPlateBase {
    // これより大きいIDはカードのアイコンを使う
    private const int CHARA_ICON_PATH_NUM_BORDER = 1000;

    //リリース数とファン数
    [SerializeField] private GameObject _releaceCount;
    [SerializeField] private UILabel _storyCountLabel;
    [SerializeField] private GameObject _fanCount;
    [SerializeField] private UILabel _fanCountLabel;
    
    StorySelectCharaIconLoader _charaIconLoader;

    /// <summary>
    /// Character id saved into TempData when a story is chosen.
    /// </summary>
    int _charaId;
    /// <summary>
    /// Id whose icon this plate currently expects; older load callbacks are dropped.
    /// </summary>
    int _wantId;
    
    /// <summary>
    /// When set, taps are ignored while the parent's slide animation plays.
    /// </summary>
    StoryIdolOrderSyllabary _parent;

    void Start() {
      ResourcesManager.ResizeUISpriteSliced(_frameSprite);
    }
    
    /// <summary>
    /// Ids above 1000 use a card path with six-digit padding, e.g. 100001 gives
    /// "Card/100001/card/card_100001_m". Ids up to 1000 use a three-digit character icon path, e.g.
    /// 101 gives "Chara/101/icon/chara_icon_101". With an asset name but no loader, nothing is
    /// loaded.
    /// </summary>
    void SetCharaIcon( int charaId, string assetName=null ) {
      if( assetName != null ) {
        if( _charaIconLoader != null ) {
          string path;
          if( charaId > CHARA_ICON_PATH_NUM_BORDER ) {
            path = string.Format("Card/{0:000000}/card/card_{0:000000}_m", charaId); 
          } else {
            path = string.Format("Chara/{0:000}/icon/chara_icon_{0:000}", charaId);
          }
          _wantId = charaId;
          _charaIconLoader.AddLoadResource( charaId, assetName, path, (Texture2D texture, int loadedCharaId) =>{
            // The plate may be reused before loading ends, so the texture is applied only if the
            // id still matches and the image object still exists.
            if( _wantId == loadedCharaId && _storyImage ) {
              _storyImage.mainTexture = texture;
            }
          });
        }
      } else {
        string path;
        if( charaId > CHARA_ICON_PATH_NUM_BORDER ) {
          path = string.Format("Card/{0:000000}/card/card_{0:000000}_m", charaId); 
        } else {
          path = string.Format("Chara/{0:000}/icon/chara_icon_{0:000}", charaId);
        }
        Texture2D t = ResourcesManager.instance.LoadObject<Texture2D>(path);
        _storyImage.mainTexture = t;
      }
    }
    public void SetCharaBundleData( StoryCharaBundleInfo charaBundleInfo, CallbackPlateSelect callbackPlateSelect, StorySelectCharaIconLoader charaIconLoader ) {
      _callbackPlateSelect = callbackPlateSelect;
      _charaIconLoader = charaIconLoader;
      _releaceCount.SetActive(true);
      _fanCount.SetActive(true);

      // Clears the previous icon so it is not shown while the new one loads.
      _storyImage.mainTexture = null;
      _storyCountLabel.text = string.Format(MasterDataManager.instance.GetStaticText(StaticText.TextId.Story0056), charaBundleInfo.storyCount);
      _fanCountLabel.text = WorkDataManager.instance.charaData.CreateFanCountString(charaBundleInfo.fanCount);
      _titleLabel.text = charaBundleInfo.charaName;
      _descriptionLabel.text = string.Empty;
      _supporter.SetNewIconVisible(charaBundleInfo.isNew);
      _supporter.SetButtonEnabled( true );
      _supporter.changeViewId = StageSceneDefine.eViewId.Story_Select_Idol_Order;
      _selectedId = charaBundleInfo.charaId;
      _charaId = _selectedId;
      if( charaBundleInfo.iconTexture == null ) {
        SetCharaIcon( charaBundleInfo.charaId, charaBundleInfo.iconTextureAssetName);
      } else {
        // _wantId is updated here too, so a pending load for an earlier id cannot overwrite this
        // texture.
        _wantId = charaBundleInfo.charaId;
        _storyImage.mainTexture = charaBundleInfo.iconTexture;
      }
    }
    public void SetIdolPlateData( WorkStoryData.StoryDetailData storyDetail, CallbackPlateSelect callbackPlateSelect, Texture2D iconTexture = null) {
      SetAnnounceVisible(false);
      // A story id of 0 only shows the announcement and marks the plate with -1.
      if( storyDetail.id == 0 ) {
        SetAnnounceVisible(true);
        _storyDetailId = -1;
        return;
      }
      _releaceCount.SetActive(false);
      _fanCount.SetActive(false);
      _storyDetailId = storyDetail.id;
      var storyData = WorkDataManager.instance.storyData;
      var category = storyData.dictionaryCategory[storyDetail.data.categoryId];
      int charaId = (int)category.data.charaId;

      if( iconTexture == null ) {
        // Normal event stories use the character icon. Other types use the evolved form of the
        // card they open, or the card itself when its evolutionId is 0.
        if( storyDetail.data.storyDetailType == (int)StoryDefine.DETAIL_TYPE.EVENT_NORAML ) {
          SetCharaIcon(charaId);
        } else {
          int cardId = storyDetail.data.openCardId;
          MasterCardData.CardData card = MasterDataManager.instance.masterCardData.GetData(cardId);
          int evolutionCardId = (int)card.evolutionId;
          if( evolutionCardId == 0 ) {
            evolutionCardId = cardId;
          }
          SetCharaIcon(evolutionCardId);
        }
      } else {
        _storyImage.mainTexture = iconTexture;
      }
      _charaId = charaId;
      _titleLabel.text = (string)category.data.title;
      _descriptionLabel.text = "[000000]" + storyDetail.data.subTitle;
      switch( storyDetail.status ) {
        case StoryDefine.STATUS.OPEN:
          _supporter.SetNewIconVisible(true);
          _supporter.SetButtonEnabled( true );
          break;
        case StoryDefine.STATUS.FINISH:
          _supporter.SetNewIconVisible(false);
          _supporter.SetButtonEnabled( true );
          break;
        default:
          // Locked plates get a decide sound for taps on the disabled button and append the
          // release requirement on a new line.
          _supporter.defaultDisableSeId = SoundDefine.eSeId.Decide_1;
          _supporter.SetButtonEnabled( false );
          _supporter.SetNewIconVisible(false);
          _descriptionLabel.color = Color.white;
          _descriptionLabel.text = _descriptionLabel.text + "\n" + CreateReleaseRequierString(ref storyDetail);
          break;
      }
      // The seven-digit dialog id is what OnPushStoryPlate checks to treat this plate as a story.
      _selectedId = storyDetail.data.dialogId;
      base.SetData(storyDetail, callbackPlateSelect, null, null);
    }

    public StoryIdolOrderSyllabary parent {
      set {
        _parent = value;
      }
    }
    public override void OnPushStoryPlate() {
      if( SingletonMonoBehaviour<TempData>.instance.storyTemp.isStoryChangingView ) {
        return;
      }
      // A disabled plate still reports the tap to the callback, before the parent animation check.
      if( !_supporter.isEnabled ) {
        _callbackPlateSelect( this );
        return;
      }
      if( _parent != null ) {
        if( _parent.IsSlideInOutAnimationPlaying() ) {
          return;
        }
      }
      string selectObjectName = _selectedId.ToString();
      _supporter.selectObjectName = selectObjectName;
      // Seven digits mean a story dialog id, e.g. 1234567. A character id such as 101 instead
      // changes to the idol order view.
      if( selectObjectName.Length == 7 ) {
        TempData.StoryTempData tempStoryData = SingletonMonoBehaviour<TempData>.instance.storyTemp;
        int sortAttribute = SingletonMonoBehaviour<LocalData>.instance.storySelectIdolSortOrderData.idolSortAttribute;

        // 未読ストーリーへの遷移用データのセット
        Story.Manager.Instance.SetupTempStoryData(_storyDetailId, StageSceneDefine.eViewId.Story_Select_Idol_Order_Syllabary);

        tempStoryData.selectCharaId = _charaId;
        tempStoryData.selectCharaType = sortAttribute;
        _callbackPlateSelect( this );
      } else {
        ChangeView();
      }
    }
  }
}
