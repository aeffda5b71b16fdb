/*
 * Runs the per-idol gallery detail screen. It shows a scrolling grid of the idol's cards and a
 * large image of the selected card, which can switch to a small animated 2D character or a 3D
 * model. It also hosts a set of popups for card detail, voices, animations, the song booth and
 * downloads. Start may first reload album data over the network; InitStart then reads master and
 * work data, queues sounds and bundles, and builds the popups, while FinishLoad loads atlases and
 * InitViewing fills the grid. Input is gated by shared flags (_slideFlag, _isChangingView,
 * _backKeyFlag) and by _popupState, which OnCallbackPopupClose advances as popups close.
 * PrepareEndView releases downloaded bundles and destroys the 3D viewer.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// アイドルギャラリー詳細ビュー.

namespace Stage
{
/// <summary>
/// アイドルギャラリー詳細ビュークラス.
/// </summary>
public class GalleryDetail : ViewBase
{
#region ENUM
	/// <summary>
	/// カードの大きさ.
	/// </summary>
	public enum eCardSize
	{
		/// <summary>
		/// Normal is the resting layout. NormalToAll and NormalToRotate are the in-between states
		/// while the mask fades in, and SetAll and SetRotate complete them as All and Rotate.
		/// OnClick acts only on All and Rotate, so taps and the back key are ignored during a
		/// transition.
		/// </summary>
		Normal,             //! 通常 640*580.
		All,                //! 全体 640*960.
		Rotate,             //! 回転 1280*960.
		NormalToAll,        //! 通常から全体.
		NormalToRotate,     //! 通常から回転.
	};

	/// <summary>
	/// ポップアップの基本となるタイプ.
	/// </summary>
	public enum ePopupBaseType
	{
		/// <summary>
		/// Values index _prefabPopup, whose length is Max.
		/// </summary>
		None = -1,
		TitleL,
		TitleS,
		NoTitleL,
		NoTitleS,
		Max,
	};

	/// <summary>
	/// ポップアップのタイプ.
	/// </summary>
	public enum ePopupType
	{
		/// <summary>
		/// The order must match the rows of _popupData and the slots of _popup, because InitStart
		/// walks both with the same index and names each popup after the matching member.
		/// </summary>
		None = -1,
		IdolDetailPopup,
		SelectAnimePopup,
		IdolVoiceList,
		SoundBoothTop,
		SoundBoothDetail,
		SelectDownload,
		IdolAnimeList,
		Max
	};

	/// <summary>
	/// ポップアップの状態.
	/// </summary>
	public enum ePopupState
	{
		/// <summary>
		/// Tracks which popup is on top. The open handlers only open a new popup when the state is
		/// None.
		/// </summary>
		None,
		IdolDetailPopup,        // アイドル詳細.
		SelectAnimePopup,       // アニメ選択.
		IdolVoiceList,          // ボイス一覧.
		SoundBoothTop,          // サウンドブース一覧.
		SoundBoothDetail,       // サウンドブース詳細.
		SelectDownload,         // ダウンロード選択.
		IdolAnimeList,          // アイドルアニメ.
	};

	/// <summary>
	/// 表示のタイプ.
	/// </summary>
	public enum eViewStatus
	{
		/// <summary>
		/// SetSwitchTypeImage also casts a tab index to this type: tab 0 gets the left sprites, the
		/// index equal to ThreeDimension gets the right sprites, and any other index gets the
		/// center sprites.
		/// </summary>
		Normal,           //! 通常.
		Petit,            //! ペチ.
		ThreeDimension,   //! 3D.
		Max = 2,
	}

	/// <summary>
	/// 背景のタイプ.
	/// </summary>
	public enum eBackGroundType
	{
		None,             //! なし.
		Vertical,         //! 縦長.
	}

	/// <summary>
	/// ペチ背景のタイプ.
	/// </summary>
	public enum ePetitStagePath
	{
		/// <summary>
		/// The numeric value becomes the last part of the petit stage sprite name built in
		/// SetPetitStageImage.
		/// </summary>
		Normal = 1,       // 赤.
		Rare = 2,         // 青.
		SRare = 3,        // 黄.
		SSRare = 4,       // 虹.
	}

	/// <summary>
	/// Chooses between the on and off tab sprite and label style in SetSwitchTypeImage.
	/// </summary>
	public enum eButtonOnOff
	{
		Off,
		On
	}
#endregion //ENUM

#region STRUCT
	/// <summary>
	/// ポップアップ生成用データ.
	/// </summary>
	private struct PopupData
	{
		/// <summary>
		/// One row of _popupData. The base type picks the prefab to clone, and the callback strings
		/// are resolved by method name on this class through EventDelegate, so renaming
		/// OnPopupClose or OnDownloadClick detaches those buttons.
		/// </summary>
		public ePopupBaseType _baseType;
		public Popup.eButtonType _buttonType;
		public int _height;
		public string _callbackFuncNameForButton1;
		public string _callbackFuncNameForButton2;
		public string _callbackFuncNameForButton3;

		public PopupData( ePopupBaseType baseType, Popup.eButtonType buttonType, int height, string callbackFuncNameForButton1, string callbackFuncNameForButton2, string callbackFuncNameForButton3 )
		{
			_baseType = baseType;
			_buttonType = buttonType;
			_height = height;
			_callbackFuncNameForButton1 = callbackFuncNameForButton1;
			_callbackFuncNameForButton2 = callbackFuncNameForButton2;
			_callbackFuncNameForButton3 = callbackFuncNameForButton3;
		}
	}
#endregion //STRUCT

#region VARIABLE
	//! 外にスライドするタイプのパネル.
	[SerializeField]
	private ViewInOutAnime _viewInOutRightList;
	[SerializeField]
	private ViewInOutAnime _viewInOutLeftList;

	//! WrapScrollAdd用.
	[SerializeField]
	private WrapScrollManager _scrollManager;
	/// <summary>
	/// InitPlate clones this prefab TABLE_ICON_NUM times into each plate, and the clone must carry
	/// UIDragScrollView and GalleryCardIcon components, which are fetched without checks.
	/// </summary>
	[SerializeField]
	private GameObject _cardIconPrefab;
	[SerializeField]
	private UIScrollView _scrollView;

	//! 右側表示物.
	[SerializeField]
	private UILabel _fanLabel;
	[SerializeField]
	private UILabel _memorialLabel;
	[SerializeField]
	private UILabel _loveMaxLabel;
	[SerializeField]
	private UILabel _albumLabel;

	[SerializeField]
	private UILabel _soundLabel;          //! 「楽曲」ラベル.
	[SerializeField]
	private UILabel _flashLabel;          //! 「アニメ」ラベル.
	[SerializeField]
	private UILabel _storyLabel;          //! 「ストーリー」ラベル.
	[SerializeField]
	private UILabel _statusLabel;         //! 「ステータス」ラベル.
	[SerializeField]
	private UILabel _voiceLabel;          //! 「ボイス」ラベル.

	[SerializeField]
	private StageButton2D _soundButton;
	[SerializeField]
	private StageButton2D _animeButton;
	[SerializeField]
	private StageButton2D _storyButton;
	[SerializeField]
	private StageButton2D _statusButton;
	[SerializeField]
	private StageButton2D _voiceButton;

	//! アイドル立ち絵.
	[SerializeField]
	private UITexture _charaStand;
	/// <summary>
	/// Parent of _charaStand. SetAll sets its x to 0 for the All layout, and OnClick restores it
	/// from _localCharaPosition.
	/// </summary>
	[SerializeField]
	private GameObject _charaStandObject;

	//! 回転ボタンと全体ボタン.
	[SerializeField]
	private GameObject _maskObject;
	[SerializeField]
	private GameObject _rightObject;
	[SerializeField]
	private GameObject _rotateButtonObject;
	[SerializeField]
	private GameObject _allButtonObject;

	//! 最終ポジション調整用オブジェクト.
	[SerializeField]
	private GameObject _rotateBaseObject;
	[SerializeField]
	private GameObject _bottomAnchorObject;

	//!ボタン押下処理.
	[SerializeField]
	private GalleryCharaClick _galleryCharaClick;

	//! 回転ボタンと全体表示ボタン.
	[SerializeField]
	private StageButton2D _rotateButton;
	[SerializeField]
	private StageButton2D _allButton;
	/// <summary>
	/// View mode tabs. OnButtonGalleryView matches a tab by GameObject name ("Normal", "Petit",
	/// "3D"), while SetSwitchTypeImage picks sprites by array position, so names and order must
	/// agree.
	/// </summary>
	[SerializeField]
	private GameObject[] _switchButtons;

	//! 2d.
	[SerializeField]
	private GameObject _petitCharaObject;
	[SerializeField]
	private Gallery2DCharacter _2DCharacterAnime;
	[SerializeField]
	private UISprite _stageSprite;

	//! 3d.
	[SerializeField]
	private GameObject _prefab3DCharaViewer;
	[SerializeField]
	private GameObject _rotateBackButton;
	[SerializeField]
	private GameObject _modelDownloadButton;
	[SerializeField]
	private ConnectPlate _lodingIcon;

	[SerializeField]
	private StageButton2D _costumeChangeButton;
	[SerializeField]
	private StageButton2D _costumeSelectButton;

	//! 3Dモデルのロード後の待ち時間.
	[SerializeField]
	private float _clothResetStartTime = 0.0001f;
	/// <summary>
	/// Seconds OnEndLoadCharacterModel waits after the model loads before it hands camera control
	/// back and re-enables input. _clothResetStartTime is the shorter delay before the cloth reset.
	/// </summary>
	[SerializeField]
	private float _loadEndWaitTime = 1.2f;

	//! 3Dビューアーの設定値.
	private const float VIEWER_OFFSET_POS_X = -0.545f;
	/// <summary>
	/// Init3DCharaViewer uses this offset pair, and OnClick reapplies it when the viewer returns to
	/// landscape, so both places stay in step.
	/// </summary>
	private const float VIEWER_OFFSET_POS_Y = -0.155f;
	private const float VIEWER_CAMERA_DEPTH = 5f;
	private const float VIEWER_CAMERA_MAX_DISTANCE = 6f;
	private const float VIEWER_ROTATE_SENSITIVITY = 0.4f;
	private const float VIEWER_MOVE_SENSITIVITY = 0.001f;
	private const float VIEWER_PINCH_SENSITIVITY = 0.01f;

	//! ポップアップの表示順.
	private const int POPUP_SORT_ORDER = 11100;
	/// <summary>
	/// Every popup starts at POPUP_DEPTH. InitStart then raises the select-anime popup to
	/// POPUP_SELECT_DEPTH and the download popup to POPUP_DOWNLOAD_DEPTH, so they draw over the
	/// popup that opened them.
	/// </summary>
	private const int POPUP_DEPTH = 1120;
	private const int POPUP_SELECT_DEPTH = 1130;
	private const int POPUP_DOWNLOAD_DEPTH = 1200;

	//! ポップアップ.
	private readonly PopupData[] _popupData = new PopupData[]
	{
		new PopupData( ePopupBaseType.NoTitleL  , Popup.eButtonType.CLOSE         , 593                           , "OnPopupClose", null, null ),
		new PopupData( ePopupBaseType.TitleS    , Popup.eButtonType.CLOSE         , 515                           , "OnPopupClose", null, null ),
		new PopupData( ePopupBaseType.TitleS    , Popup.eButtonType.CLOSE         , 593                           , "OnPopupClose", null, null ),
		new PopupData( ePopupBaseType.TitleL    , Popup.eButtonType.CLOSE         , 590                           , "OnPopupClose", null, null ),
		new PopupData( ePopupBaseType.TitleL    , Popup.eButtonType.CLOSE         , 590                           , "OnPopupClose", null, null ),
		new PopupData( ePopupBaseType.TitleS    , Popup.eButtonType.OK_CANCEL     , 250                           , "OnPopupClose"    , "OnDownloadClick" , null ),
		new PopupData( ePopupBaseType.TitleL    , Popup.eButtonType.CLOSE         , 593                           , "OnPopupClose", null, null ),
	};
	[SerializeField]
	private GameObject[] _prefabPopup = new GameObject[(int)ePopupBaseType.Max];
	/// <summary>
	/// Filled by InitStart with one Popup per ePopupType and indexed by (int)ePopupType.
	/// </summary>
	private Popup[] _popup = new Popup[(int)ePopupType.Max];

	//! アイドル詳細ポップアップ.
	[SerializeField]
	private GameObject _idolDetailPopupPrefab;
	private GalleryPopupIdolDetail _galleryPopupIdolDetail;

	//! アニメ選択ポップアップ.
	[SerializeField]
	private GameObject _selectHeartAnimePrefab;
	private SelectPlayHeartAnimePopupDialog _selectAnimeScript;

	//! ボイスポップアップ.
	[SerializeField]
	private GameObject _idolVoicePopupPrefab;
	private GalleryVoiceListPopup _galleryVoiceListScript;

	//! サウンドブース一覧ポップアップ.
	[SerializeField]
	private GameObject _soundBoothTopPrefab;
	private GalleryPopupSoundBoothTop _gallerySoundBoothTop;

	//! サウンドブース詳細ポップアップ.
	[SerializeField]
	private GameObject _soundBoothDetailPrefab;
	private GalleryPopupSoundBoothDetail _gallerySoundBoothDetail;

	//! ダウンロードポップアップ.
	[SerializeField]
	private GameObject _selectDownloadPrefab;
	private LiveSelectDownLoadPopup _selectDownload;

	//! アイドルアニメポップアップ.
	[SerializeField]
	private GameObject _idolAnimePopupPrefab;
	private GalleryAnimeListPopup _galleryAnimeListScript;

	//! ポップアップ状態.
	private ePopupState _popupState = ePopupState.None;

	//! プレートの参照.
	private int _plateCount;
	/// <summary>
	/// Plates keyed by creation order, as counted by _plateCount, each time the scroll manager
	/// calls InitPlate.
	/// </summary>
	private Dictionary<int, GameObject> _plateList = new Dictionary<int, GameObject>();

	//! カードの実数.
	private int _cardCount;

	//! 表示対象データ.
	private List<MasterCardData.CardData> _cardDataList = new List<MasterCardData.CardData>();
	/// <summary>
	/// Scratch list for the current download request. It is cleared and refilled before each
	/// DownloadAssetGroupWithLoadAsset call.
	/// </summary>
	private List<string> _downLoadList = new List<string>();
	/// <summary>
	/// Every bundle this view has requested. A name already in this list means it was fetched
	/// before, so the download is skipped. PrepareEndView releases the whole group.
	/// </summary>
	private List<string> _downLoadReleaseList = new List<string>();

	//! アトラスのリスト.
	private List<string> _assetList;

	/// <summary>
	/// Idol id read from galleryTempData. It keys the master chara data and
	/// GalleryManager.dictionary.
	/// </summary>
	private int _charaId;
	/// <summary>
	/// Set by SetSelectedIdolDisplay. Once true, PlateSetData stops choosing the first owned card
	/// as the selection when plates are rebound during scrolling.
	/// </summary>
	private bool _initialFlag;
	private Vector3 _baseCharaPosition;
	/// <summary>
	/// When false, PrepareEndView skips the title bar and list slide-out animations.
	/// </summary>
	public bool _enableOutAnimation = true;

	//! 選択物.
	private int _selectedIndex;
	/// <summary>
	/// _selectedIndex indexes _cardDataList. _selectedScript is the icon showing the select mark;
	/// CallbackSprite clears its mark when another card is chosen.
	/// </summary>
	private GalleryCardIcon _selectedScript;

	//! 判定用ボイスデータ.
	private SoundDefine.VoiceData _judgingVoiceData;

	/// <summary>
	/// Set when the song booth list closes in order to open its detail popup. OnCallbackPopupClose
	/// then moves to SoundBoothDetail instead of None.
	/// </summary>
	private bool _isConversionFlag;

	//! サウンドするぜ詳細.
	private WorkLiveData.LiveData _liveData;
	/// <summary>
	/// Supplied by the song booth detail and invoked once the chosen song's sound and score bundles
	/// are available.
	/// </summary>
	private System.Action _callbackDownloadEnd;

	//! カードの大きさ.
	private eCardSize _cardSize = eCardSize.Normal;
	private Vector3 _localCharaPosition;
	/// <summary>
	/// Target position of the stand in rotate mode, computed once in InitStart. _finishPosition
	/// copies it each time rotation starts.
	/// </summary>
	private Vector3 _finishBasePosition;
	private Vector3 _finishPosition;
	private readonly float BASE_CHARA_SCALE = 0.8f;
	private readonly float FINISH_SCALE = 1.6f;
	private readonly Vector3 FINISH_ROTATION = new Vector3(0, 0f, 90f);

	/// <summary>
	/// Seconds of mask fade elapsed. SetMaskCoverAll and SetMaskCoverRotate divide it by
	/// ANIMATION_TIME to get the alpha, and reset it to 0 when the fade completes.
	/// </summary>
	private float _animationTime;
	private readonly float ANIMATION_TIME = 0.3f;
	private readonly float ANIMATION_TIME_ADD = 0.07f;
	private UISprite _mask;

	//! 音楽再生中か判定するフラグ.
	private bool _isMusicPlay;
	/// <summary>
	/// Stop request for the once-per-second timer. SetInvoke consumes it by clearing it and not
	/// rescheduling.
	/// </summary>
	private bool _isMusicStop;

	//! ドキドキアニメの判定フラグ.
	private bool _isDearnessAnimePlay;

	//! イベントアニメの判定フラグ.
	private bool _isEventAnimePlay;

	//! 視聴曲プレートクラス.
	private GallerySoundBoothDetailMusicPlate _musicPlate;

	//! 再生時間計算用.
	private int _currentMusicTimeMin;
	/// <summary>
	/// Playback time shown on the music plate, kept as minutes and seconds. CallbackResetTime
	/// zeroes both.
	/// </summary>
	private int _currentMusicTimeSec;

	//! ステータス画面から戻ったときのプロフィール表示用フラグ.
	private int _returnFromProfCardId = 0;

	//SSRのカードのインデックス.
	private readonly int SSR_RARITY				= 7;

	//! スライドを取り消すフラグ.
	//! 一連の処理の中で、ビューをスライドさせる時にカードをタッチすると、
	//! カードが元の位置から動かなくなる場合があるので、
	//! スライドの前にはフラグをYESにする。
	//! 最後まで見た時にビューのCallbackでNOに戻す。
	private bool _slideFlag;
	/// <summary>
	/// Seconds after StartViewProcess before SetSlideFlag clears _slideFlag and sets _backKeyFlag,
	/// in case the slide-in callback has not already done so.
	/// </summary>
	private readonly float SLIDE_FLAG_CALLBACK = 0.8f;

	//ビュー変更中か.
	private bool _isChangingView;

	//ボイスボタンの判定済みか.
	private bool _isVoiceButtonJudge;

	//! 表示状態.
	private eViewStatus _viewStatus;

	//! 推しメン.
	private int _selectCardSeriesId;

	//! ガシャのインデックス.
	private readonly int SR_GACHA_RARITY = 2;
	/// <summary>
	/// Serves as the two-digit title index in the common event bundle name and as the rarity
	/// threshold for the gacha platinum effect.
	/// </summary>
	private readonly int SSR_GACHA_RARITY = 3;

	//! ローディング用リスト.
	private List<string> _loadList;
	/// <summary>
	/// Card of the most recent request from the animation list. The Dearness download callback
	/// reads it later, after the download completes.
	/// </summary>
	private MasterCardData.CardData _cardData;

	//! アニメ再生時のホワイトアウト.
	private readonly string ANIME_WHITEOUT_PATH		= "Anime/Event/Common/pf_fl_eve_dropCommonWhiteOut_00";
	private readonly string ANIME_START_LABEL		= "in";
	private readonly int ANIME_WHITEOUT_SORT_ORDER = 12000;
	private readonly int ANIME_END_WHITEOUT_SORT_ORDER = 12020;

	//アニメ再生時のカードの画像.
	private readonly string IMG_ASSET_CHARA_NAME_PATH	= "card_bg_{0:000000}.unity3d";
	/// <summary>
	/// For card 100001 and index 3 this yields card_gacha_100001_03_title.unity3d.
	/// </summary>
	private readonly string IMG_ASSET_TITLE_PATH		= "card_gacha_{0:000000}_{1:00}_title.unity3d";
	/// <summary>
	/// The chara id is padded to three digits, so chara 7 gives chara_gacha_007_name.unity3d.
	/// </summary>
	private readonly string IMG_ASSET_CARD_NAME_PATH	= "chara_gacha_{0:000}_name.unity3d";

	//! アセットのパスなど.
	private readonly string TAB_LEFT_ON			= "tab_02_01_on";
	private readonly string TAB_CENTER_ON			= "tab_02_02_on";
	private readonly string TAB_RIGHT_ON			= "tab_02_03_on";
	private readonly string TAB_LEFT_OFF			= "tab_02_01_off";
	private readonly string TAB_CENTER_OFF			= "tab_02_02_off";
	private readonly string TAB_RIGHT_OFF			= "tab_02_03_off";

	/// <summary>
	/// Both placeholders take the card id, padded to at least three digits: card 5 gives
	/// Card/005/card/card_005_s.
	/// </summary>
	private readonly string CARD_S_PATH			= "Card/{0:000}/card/card_{0:000}_s";
	/// <summary>
	/// Callers pass charaId twice, then the pose. Chara 12 with pose 3 gives
	/// Chara/012/normal/chara_012_03_base.
	/// </summary>
	private readonly string CHARA_PATH				= "Chara/{0:D3}/normal/chara_{1:D3}_{2:D2}_base";

	private readonly string PETIT_STAGE			= "petit_stage_{0:00}_{1}";

	//! プレートの数.
	private readonly int TABLE_ICON_NUM = 4;

	//! アニメ選択ポップアップを閉じられるか判定するフラグ.
	private bool _animeNotFlag = true;

	//! 着せ替え用衣装リスト.
	private List<int> _costumeIdList = new List<int>();

	//! タイトルバー用.
	private StaticText.TextId TITLE_BAR			= StaticText.TextId.Gallery0012;
	private StaticText.TextId TITLE_EXPLAIN		= StaticText.TextId.Gallery0036;

	/// <summary>
	/// Two-slot formats, filled in InitStart with the current count and the maximum count.
	/// </summary>
	private StaticText.TextId RELEASE_NUM			= StaticText.TextId.Gallery0002;
	private StaticText.TextId HAVE_NUM				= StaticText.TextId.Gallery0003;

	//楽曲、動画、ストーリー、ステータス、ボイス
	private StaticText.TextId SOUND_LIST			= StaticText.TextId.Gallery0004;
	private StaticText.TextId ANIME_LIST			= StaticText.TextId.Gallery0005;
	private StaticText.TextId STORY_LIST			= StaticText.TextId.Gallery0006;
	private StaticText.TextId STATUS				= StaticText.TextId.Gallery0007;
	private StaticText.TextId VOICE				= StaticText.TextId.Gallery0008;

	//イベントアニメ演出.
	public LiveResultStatusSrareAnime _baseAnimeCommon;
	/// <summary>
	/// A new component is added to this GameObject for each event animation request. The objects it
	/// creates are destroyed in the matching OnEvent...AnimeFinish handler.
	/// </summary>
	public LiveResultStatusMainRareAnime _baseAnimeSpecial;

	//アイドルプロフィールカード.
	private static readonly string CARD_CARAVAN_ANIME = "Anime/LiveResult/pf_fl_lir_cardNew_01";

#endregion //VARIABLE

	/// <summary>
	/// 初期化処理.
	/// </summary>
	void Awake()
	{
		// The viewer must exist before InitStart calls Init3DCharaViewer and before any handler
		// touches _3DCharaViewer.
		Create3DCharaViewer();
	}

	/// <summary>
	/// 通信処理.
	/// </summary>
	IEnumerator Start()
	{
		// Returning from this detail view or from the profile view requires a fresh album download
		// first. The profile card id is moved into _returnFromProfCardId and zeroed in temp data,
		// so it is acted on only once.
		var aTempData = TempData.instance.galleryTempData;
		if(aTempData.returnViewId == StageSceneDefine.eViewId.IdolGalleryDetail
		   || aTempData.returnViewId == StageSceneDefine.eViewId.IdolGalleryProfile
		  )
		{
			if( aTempData.profileCardId > 0 )
			{
				_returnFromProfCardId = aTempData.profileCardId;
				aTempData.profileCardId = 0;
			}
			// Cleared before loading, so a later entry through the gallery list is not treated as
			// a return.
			TempData.instance.galleryTempData.returnViewId = StageSceneDefine.eViewId.None;
			yield return StartCoroutine( LoadAlbum() );
		}
		else
		{
			InitStart();
			// InitStart queues sounds and resources on SceneManager, so it must run before
			// StartLoad.
			SceneManager.instance.StartLoad();
		}
	}

	/// <summary>
	/// アルバム情報を取得.
	/// </summary>
	IEnumerator LoadAlbum()
	{
		var aTask = new AlbumLoadTask();
		// On success, CallbackSuccessLoadAlbum refreshes GalleryManager and then runs the same
		// InitStart and StartLoad sequence as a fresh entry.
		yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( aTask, CallbackSuccessLoadAlbum, CallbackFail, CallbackError ) );
	}

	/// <summary>
	/// アルバム情報受信成功時.
	/// </summary>
	private void CallbackSuccessLoadAlbum( NetworkTask.ResultCode result )
	{
		GalleryManager aGalleryManager = GalleryManager.Instance;
		// GalleryManager data must be rebuilt before InitStart, which reads
		// GalleryManager.Instance.dictionary[_charaId].
		aGalleryManager.SetLoadCharacter();
		aGalleryManager.SetGalleryData();

		//次入った時に必要な情報を取得して、ビューを描画してStartする。
		InitStart();
		SceneManager.instance.StartLoad();
	}

	/// <summary>
	/// 通信失敗時.
	/// </summary>
	private void CallbackError( int errorCode )
	{
	}
	/// <summary>
	/// 通信失敗時.
	/// </summary>
	private void CallbackFail( NetworkTask.ResultCode error )
	{
	}

	/// <summary>
	/// アセットロード.
	/// </summary>
	public override void FinishLoad()
	{
		// _assetList is kept in a field so FinishLoadFadeIn can unload the same four atlases
		// later.
		base.FinishLoad();

		_assetList = new List<string>();
		_assetList.Add( "Atlas/Gallery/Gallery" );
		_assetList.Add( "Atlas/CardIconCommon/CardIconCommon" );
		_assetList.Add( "Atlas/Detail/Detail" );
		_assetList.Add( "Atlas/Room/Common/RoomCommon" );

		//.ロード中のボタン押下防止.
		_slideFlag = true;

		//完成物が表示してしまうので非表示にする.
		_stageSprite.gameObject.SetActive( false );

		// InitViewing runs in the completion callback, after the gallery SE cue sheet is added and
		// the atlas list has loaded.
		UIAtlasManager.instance.LoadUIAtlasList
		(
			_assetList,
			() =>
			{
				//SE.
				SingletonMonoBehaviour<AudioManager>.instance.AddSeGalleryCueSheet();

				InitViewing();
			}
		);
	}

	/// <summary>
	/// ビュー開始.
	/// </summary>
	public override void StartViewProcess()
	{
		var aMasterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
		var aSceneManager = SingletonMonoBehaviour<SceneManager>.instance;

		//タイトルバー.
		_charaId = SingletonMonoBehaviour<TempData>.instance.galleryTempData.charaId;
		MasterCharaData.CharaData aCharaData = aMasterDataManager.masterCharaData.dictionary[ _charaId ];
		// TITLE_BAR is a format string, and the idol name fills slot 0.
		aSceneManager.SetTitleBarTitle( String.Format( aMasterDataManager.GetStaticText( TITLE_BAR ), aCharaData.name ) );
		aSceneManager.SetTitleBarExplain( aMasterDataManager.GetStaticText( TITLE_EXPLAIN ) );

		//スクロールビューを外から見えるように.
		_viewInOutRightList.PlayInAnimation( true );
		_viewInOutLeftList.PlayInAnimation( true );
		//タイトルバーを外から見えるように.
		aSceneManager.PlayTitleBarSceneInAnimation();

		// Fallback release of the input lock after SLIDE_FLAG_CALLBACK seconds. FinishSceneInAnime
		// clears the same flags when the right list finishes sliding in.
		Invoke( "SetSlideFlag", SLIDE_FLAG_CALLBACK );
	}

	/// <summary>
	/// 表示の初期化.
	/// </summary>
	public void InitStart()
	{
		// Builds everything the view needs before assets load: layout positions, labels, popups,
		// the card list, and the queue of sounds and bundles. It runs once per entry, either from
		// Start or after the album reload.
		_viewInOutRightList.Init( false, true );
		_viewInOutLeftList.Init( false, true );

		//! 初期位置の記録.
		_localCharaPosition = _charaStandObject.transform.localPosition;
		// The negated stand x cancels the stand's local offset in the rotate target position.
		float aCharaPosX = -_localCharaPosition.x;

		//!最終ポジションの記録.
		_finishBasePosition = _rotateBaseObject.transform.localPosition;
		_finishBasePosition.x *= BASE_CHARA_SCALE;
		// Example: with rotate base (100, 200), stand x 50 and bottom anchor y -300, x becomes
		// 100*0.8-50 = 30 and y becomes (200+300)*0.8 = 400.
		_finishBasePosition.x += aCharaPosX;

		//!下端のオブジェクトを基に最終のY位置を設定. カメラがどう写していても一番下はココになる.
		_finishBasePosition.y -= _bottomAnchorObject.transform.localPosition.y;
		_finishBasePosition.y *= BASE_CHARA_SCALE;

		_mask = _maskObject.GetComponent<UISprite>();

		// Taps on the enlarged card reach OnClick through this callback.
		_galleryCharaClick.CallbackOnClick = OnClick;

		var aMasterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
		var aWorkDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
		var aSceneManager = SingletonMonoBehaviour<SceneManager>.instance;

		_charaId = SingletonMonoBehaviour<TempData>.instance.galleryTempData.charaId;

		MasterCharaData.CharaData aCharaData = aMasterDataManager.masterCharaData.dictionary[_charaId];
		GalleryManager.GalleryData aGalleryData = GalleryManager.Instance.dictionary[_charaId];
		WorkAlbumData aAlbumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;

		//ギャラリー画面全体のプロパティ.
		_fanLabel.text				 = aWorkDataManager.charaData.CreateFanCountString( (int)aGalleryData.fan, false );	//应援
		// Counts are cast to int before formatting. _fanLabel uses the shared fan count formatter
		// instead.
		_memorialLabel.text			 = String.Format( aMasterDataManager.GetStaticText( RELEASE_NUM ), (int)aGalleryData.memorialCount, (int)aGalleryData.memorialMaxCount );//解锁
		_loveMaxLabel.text			 = String.Format( aMasterDataManager.GetStaticText( HAVE_NUM ), (int)aGalleryData.loveCount, (int)aGalleryData.loveMaxCount ); //持有
		_albumLabel.text			 = String.Format( aMasterDataManager.GetStaticText( HAVE_NUM ), (int)aGalleryData.albumCount, (int)aGalleryData.albumMaxCount );//持有
		_baseCharaPosition			 = _charaStand.gameObject.transform.localPosition;

		//ポップアップの生成.
		for( int i = 0; i < (int)(ePopupType.Max); i++ )
		{
			GameObject aPopupObject = null;

			// Row i of _popupData selects which base prefab is cloned for popup i.
			aPopupObject = Instantiate( _prefabPopup[ (int)( _popupData[ i ]._baseType ) ] );
			Popup aPopup = aPopupObject.GetComponent<Popup>();
			aPopup.transform.SetParent( gameObject.transform );
			aPopup.transform.localScale = Vector3.one;
			aPopup.height		= _popupData[ i ]._height;
			aPopup.buttonType	= _popupData[ i ]._buttonType;
			aPopup.SetSortOrder( POPUP_SORT_ORDER );
			aPopup.SetDepth( POPUP_DEPTH );

			_popup[ i ] = aPopup;
			_popup[ i ].name = ((ePopupType)i).ToString();
			if( _popupData[ i ]._callbackFuncNameForButton1 != null )
			{
				// Button callbacks are bound by method name, so the strings in _popupData must
				// name methods on this class. Only the first and second button names are wired
				// here.
				EventDelegate aEventDelegate = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton1);
				_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, aEventDelegate);
			}
			if( _popupData[ i ]._callbackFuncNameForButton2 != null )
			{
				EventDelegate aEventDelegate = new EventDelegate(this, _popupData[i]._callbackFuncNameForButton2);
				_popup[i].SetCallbackFuncForButton(Popup.eButtonIndex.SECOND, aEventDelegate);
			}
			// Every popup reports its opening to CallbackOpeningPopup, which unlocks input, and
			// its closing to OnCallbackPopupClose, which advances _popupState.
			_popup[i].SetCallbackFuncAfterOpningPopup( CallbackOpeningPopup );
			_popup[i].SetCallbackFuncAfterClosingPopup( OnCallbackPopupClose );
		}

		//表示カードデータの初期化. 元のPrefabを基に生成し、それを親を基準にしてPrefab化する.
		_cardDataList = aMasterDataManager.masterCardData.GetListWithCharaIdOrderByIdAsc( _charaId );
		// Sorts by albumId in ascending order: albumId 3 comes before 5. Equal ids return 0, and
		// List.Sort keeps no particular order among them.
		_cardDataList.Sort( (MasterCardData.CardData a, MasterCardData.CardData b) =>
		{
			if( a.albumId < b.albumId ) return -1; //! 降順: -1 昇順: 1.
			if( a.albumId > b.albumId ) return 1;
			return 0;
		});

		//SEの読み込み.
		if( aCharaData.voice != String.Empty )
		{
			// The chara voice sheet is queued only when the master record has a non-empty voice;
			// chara 7 gives v/chara_007.acb.
			aSceneManager.AddLoadSound( string.Format( "v/chara_{0:D3}.acb", _charaId ) );
		}

		//アルバムが開放済でないと意味がないので.
		if( aGalleryData.isAlbum )
		{
			//サウンドさせたボタンの掲示判定用.
			bool aForEachFlag = false;
			// Whether a card has voice is judged on one cue, Home_Comment1, for every card.
			_judgingVoiceData = SoundDefine.GetCardVoiceData( SoundDefine.eCardVoiceCueId.Home_Comment1 );

			for( int i = 0; i < _cardDataList.Count; i++ )
			{
				MasterCardData.CardData aCardMasterData;
				MasterCardComments.CardComments aCardCommentMasterData;

				aCardMasterData = _cardDataList[ i ];
				//ギャラリー表示カードのコメント取得.
				aCardCommentMasterData = aMasterDataManager.masterCardComments.Get( (int)aCardMasterData.id, (byte)_judgingVoiceData._type, (byte)_judgingVoiceData._index );

				//カードの所持判定.
				if( aAlbumData.dictionary.ContainsKey( (int)aCardMasterData.id ) == true )
				{
					// aForEachFlag stays true once any owned card has been seen, so every later
					// card in the loop passes the ownership half of the voice button test.
					aForEachFlag = true;

					//! アルバムカードアイコン.
					aSceneManager.AddLoadResource( string.Format( "card_{0:D6}_s.unity3d", aCardMasterData.id ) );
					//! ペットカード.
					aSceneManager.AddLoadResource( string.Format( "card_petit_{0:D6}.unity3d", aCardMasterData.id ) );
					//! アイドルキャラ.
					aSceneManager.AddLoadResource( string.Format( "chara_{0:D3}_{1:D2}_base.unity3d", _charaId, (int)aCardMasterData.pose ) );

					if( aCardCommentMasterData.isVoice )
					{
						//! ボイスを再生するときのSE.
						aSceneManager.AddLoadSound( string.Format( "v/card_{0:000000}.acb", aCardMasterData.id ) );
					}

					//Live2Dカードなら
					if( (int)aCardMasterData.id == (int)aCardMasterData.seriesId)
					{
						string card = string.Format("card_live_{0}.unity3d", aCardMasterData.id);
						aSceneManager.AddLoadResource(card);
						GalleryResourceController.Instance.AddLiveCharacterTemporaryList(card);
					}
				}

				// The voice button is enabled by the first card that has voice at or after any
				// owned card; _isVoiceButtonJudge then stops later cards from disabling it.
				// Example: an owned card without voice followed by an unowned card with voice
				// disables the button, then enables it.
				if( !_isVoiceButtonJudge )
				{
					if( aCardCommentMasterData.isVoice && aForEachFlag )
					{
						_voiceButton.isEnabled = true;
						_isVoiceButtonJudge = true;
					}
					else
					{
						_voiceButton.isEnabled = false;
					}
				}
			}
		}
		else
		{
			//アルバムが未開放の時の読み込み.
			//basendで落としてあったほうがよい.
			if( _cardDataList.Count > 0 )
			{
				// Without the album, only the first card's base stand image is queued. This
				// matches what PlateSetData displays in that case.
				aSceneManager.AddLoadResource( string.Format( "chara_{0:D3}_{1:D2}_base.unity3d", _charaId, (int)_cardDataList[0].pose ) );
			}
		}

		//未招集アイドルの場合、ペットサイズ、3Dビューアー無効化.
		if( aGalleryData.fan == 0 )
		{
			for(int i = 0; i < _switchButtons.Length; i++ )
			{
				_switchButtons[i].SetActive( false );
			}
			_allButtonObject.SetActive( false );
			_rotateButtonObject.SetActive( false );
			SetCostumeChangeButtonActive( false );
		}

		// Init3DCharaViewer needs the viewer built in Awake. InitCostumeInfo then destroys
		// whichever costume button the DRESS_SHOP_ENABLE setting does not use.
		Init3DCharaViewer();
		InitCostumeInfo();

		//LIVE2D読み込み.
		aSceneManager.AddLoadResource( string.Format( "anime_fl_liv_2dchara.unity3d" ) );

		//--------------------------アルバム演出で使用するアセットの読み込み------------------------------//

		//アンロック済みのジャケットダウンロード
		GalleryManager.Instance.SetJacketDataList();
		List<GalleryManager.GalleryJacketData> aLockJacketList = GalleryManager.Instance.jacketDataList;
		// Queues one bundle per jacket in GalleryManager's jacket list; jacket 12 gives
		// jacket_0012.unity3d.
		for ( int jacket = 0; jacket < aLockJacketList.Count; jacket++ )
		{
			aSceneManager.AddLoadResource( string.Format( "jacket_{0:D4}.unity3d", aLockJacketList[ jacket ].jacketId ) );
		}

		//花びらパーティクル.
		aSceneManager.AddLoadResource( string.Format( "anime_fl_sinaidomax_flowerpetal_00.unity3d" ) );
		//ハートパーティクル.
		aSceneManager.AddLoadResource( string.Format( "anime_fl_sinaidomax_heart_00.unity3d" ) );
		//ドキドキアニメのギャラのアセット名
		aSceneManager.AddLoadResource( string.Format( "anime_fl_sinaidomax_main_00.unity3d" ) );


		//SEのアセット名.
		aSceneManager.AddLoadResource( string.Format( "se_gallery" ) );

		aSceneManager.AddLoadResource("s/se_caravan.acb");
		aSceneManager.AddLoadResource("s/se_party.acb");

		//アルバム開放されていなければボタンを掲示しないよ!.
		if( !aGalleryData.isAlbum )
		{
			// Without the album, every feature button is disabled. With the album, only the sound
			// button starts disabled, and it is enabled below when the song booth lists any
			// jacket.
			_soundButton.isEnabled		= false;
			_animeButton.isEnabled		= false;
			_storyButton.isEnabled		= false;
			_statusButton.isEnabled		= false;
			_voiceButton.isEnabled		= false;
			_rotateButton.isEnabled		= false;
			_allButton.isEnabled		= false;
		}
		else
		{
			_soundButton.isEnabled = false;
		}

		//アイドル詳細ポップアップ.
		var aIdolDetailPopupGObj = Instantiate( _idolDetailPopupPrefab ) as GameObject;
		// Each content prefab is parented into its popup, and its component is looked up
		// afterwards through GetComponent.
		_popup[ (int)ePopupType.IdolDetailPopup ].AddChild( aIdolDetailPopupGObj, 0, 0 );//! ポップアップ内の親になるのでなるべく名前を変えないように.
		_galleryPopupIdolDetail = aIdolDetailPopupGObj.GetComponent<GalleryPopupIdolDetail>();
		_galleryPopupIdolDetail.CreateDetailFrame();

		//アニメ選択ポップアップ.
		var aSelectHeartAnimeGObj = Instantiate( _selectHeartAnimePrefab ) as GameObject;
		_popup[ (int)ePopupType.SelectAnimePopup ].AddChild( aSelectHeartAnimeGObj, 0, 0 );//! ポップアップ内の親になるのでなるべく名前を変えないように.
		// The select-anime popup receives CallbackSelectAnimeOpen as its after-opening callback
		// and a higher depth than the detail popup.
		_popup[ (int)ePopupType.SelectAnimePopup ].SetCallbackFuncAfterOpningPopup( CallbackSelectAnimeOpen );
		_popup[ (int)ePopupType.SelectAnimePopup ].SetDepth( POPUP_SELECT_DEPTH );
		_selectAnimeScript = aSelectHeartAnimeGObj.GetComponent<SelectPlayHeartAnimePopupDialog>();
		_galleryPopupIdolDetail.SetSelectHeart( _selectAnimeScript, _popup[ (int)ePopupType.SelectAnimePopup ] );
		// The detail popup calls back into this class when heart animation selection starts, and
		// reports through CallbackAnimePlayFlag whether the selection popup may be closed.
		_galleryPopupIdolDetail.CallbackOnDearness = CallbackOnDearness;

		//最後にアニメを流した時点でボイスを流さないよ.
		_galleryPopupIdolDetail.CallbackBackKeyFlag = CallbackAnimePlayFlag;

		//ボイスポップアップ.
		var aIdolVoicePopupObject = Instantiate( _idolVoicePopupPrefab ) as GameObject;
		_popup[ (int)ePopupType.IdolVoiceList ].AddChild( aIdolVoicePopupObject, 0, 0 );//! ポップアップ内の親になるのでなるべく名前を変えないように.
		_galleryVoiceListScript = aIdolVoicePopupObject.GetComponent<GalleryVoiceListPopup>();
		_galleryVoiceListScript.InitVoiceList();

		//サウンドブース一覧ポップアップ.
		var aSoundBoothTopObject = Instantiate( _soundBoothTopPrefab ) as GameObject;
		_popup[ (int)ePopupType.SoundBoothTop ].AddChild( aSoundBoothTopObject, 0, 0 );//! ポップアップ内の親になるのでなるべく名前を変えないように.

		//チュートリアル上開放されていないと起動でエラーが起きるから.
		if( aGalleryData.isAlbum )
		{
			// Song booth setup is skipped without the album, so _gallerySoundBoothTop stays null
			// and OnSoundBoothOpen and OnSoundBoothDetailOpen return early.
			_gallerySoundBoothTop = aSoundBoothTopObject.GetComponent<GalleryPopupSoundBoothTop>();
			_gallerySoundBoothTop.Init();
			_gallerySoundBoothTop.CallbackDetailOpenTop = OnSoundBoothDetailOpen;
			_gallerySoundBoothTop.SetCharaId( _charaId );
			_gallerySoundBoothTop.Reset();

			//! 聞けるとき限定でサウンドブースのボタンを押せるようにする.
			List<int> sortLiveList = _gallerySoundBoothTop.GetJacketIdList();
			if( sortLiveList.Count > 0 )
			{
				_soundButton.isEnabled = true;
			}
		}

		//サウンドブース詳細ポップアップ.
		var aSoundBoothDetailObject = Instantiate( _soundBoothDetailPrefab ) as GameObject;
		_popup[ (int)ePopupType.SoundBoothDetail ].AddChild( aSoundBoothDetailObject, 0, 0 );//! ポップアップ内の親になるのでなるべく名前を変えないように.
		_gallerySoundBoothDetail = aSoundBoothDetailObject.GetComponent<GalleryPopupSoundBoothDetail>();

		//ダウンロードポップアップ.
		var aSelectDownloadObject = Instantiate( _selectDownloadPrefab ) as GameObject;
		_popup[ (int)ePopupType.SelectDownload ].AddChild( aSelectDownloadObject, 0, 0 );//! ポップアップ内の親になるのでなるべく名前を変えないように.
		_popup[ (int)ePopupType.SelectDownload ].SetDepth( POPUP_DOWNLOAD_DEPTH );
		_selectDownload = aSelectDownloadObject.GetComponent<LiveSelectDownLoadPopup>();
		_selectDownload.Init();

		//アイドルアニメーションポップアップ.
		var aIdolAnimeListPopupObject = Instantiate( _idolAnimePopupPrefab ) as GameObject;
		_popup[ (int)ePopupType.IdolAnimeList ].AddChild( aIdolAnimeListPopupObject, 0, 0 );//! ポップアップ内の親になるのでなるべく名前を変えないように.
		_galleryAnimeListScript = aIdolAnimeListPopupObject.GetComponent<GalleryAnimeListPopup>();
		_galleryAnimeListScript.InitVoiceList( _charaId );
		_galleryAnimeListScript.SetAnimeList();
		_galleryAnimeListScript.CallbackAnimeData = CallbackAnimeListAnimeData;

		// Input starts locked. FinishSceneInAnime or SetSlideFlag unlocks it.
		_backKeyFlag = false;

		// Costume selection reports the chosen id into _currentCostumeId. Closing the selection
		// popup reloads the 3D model for the selected card's series.
		CostumeSelectManager.CallbackChangeCostumeId aChangeCostumeAction = (int costumeId) =>
		{
			_currentCostumeId = costumeId;
		};
		SingletonMonoBehaviour<CostumeSelectManager>.instance.callbackChangeCostumeId = aChangeCostumeAction;

		CostumeSelectManager.CallbackClosePopup aClosePupupAction = () =>
		{
			ChangeCharaModel( (int)_cardDataList[ _selectedIndex ].seriesId );
		};
		SingletonMonoBehaviour<CostumeSelectManager>.instance.callbackClosePopup = aClosePupupAction;
	}

	/// <summary>
	/// ビュー表示.
	/// </summary>
	public void InitViewing()
	{
		var aMasterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;

		_soundLabel.text	= aMasterDataManager.GetStaticText( SOUND_LIST );//楽曲
		_flashLabel.text	= aMasterDataManager.GetStaticText( ANIME_LIST );//动画
		_storyLabel.text	= aMasterDataManager.GetStaticText( STORY_LIST );//ストーリー
		_statusLabel.text	= aMasterDataManager.GetStaticText( STATUS );//ステータス
		_voiceLabel.text	= aMasterDataManager.GetStaticText( VOICE );//ボイス

		_cardCount = _cardDataList.Count;

		// The number of rows is the card count divided by four and rounded up: 10 cards give
		// CeilToInt(2.5) = 3 plates.
		int aDataLength = Mathf.CeilToInt( _cardCount / (float)TABLE_ICON_NUM );
		//表示するカードの数の1/4切り上げ.
		_scrollManager.CreateList( aDataLength, InitPlate, PlateSetData );

		//スライドインでビューを表示したら必要な演出を行う.
		EventDelegate aEventDelegate = new EventDelegate( this, "FinishSceneInAnime" );
		_viewInOutRightList.SetInCallBack( aEventDelegate );

		//! ボタン押下状態の初期化.
		int aButtonLength = _switchButtons.Length;
		// Tab 0 starts highlighted, matching the initial Normal view status.
		for( int i = 0; i < aButtonLength; i++ )
		{
			if( i == 0 )
			{
				SetSwitchTypeImage( i, eButtonOnOff.On );
			}
			else
			{
				SetSwitchTypeImage( i, eButtonOnOff.Off );
			}
		}

		_petitCharaObject.gameObject.SetActive( false );
	}

	/// <summary>
	/// プレートの初期化(GtridのInitで指定する.
	/// </summary>
	public void InitPlate( GameObject clone )
	{
		// The scroll manager calls this for each plate object it creates. Each plate gets exactly
		// TABLE_ICON_NUM icon children for PlateSetData to fill.
		for( int i = 0; i < TABLE_ICON_NUM; i++ )
		{
			//カードアイコンの生成.
			GameObject aObj = NGUITools.AddChild( clone, _cardIconPrefab );
			aObj.GetComponent<UIDragScrollView>().scrollView = _scrollView;
		}

		_plateList.Add( _plateCount, clone );
		_plateCount++;
	}

	/// <summary>
	/// セット(データサイズの参照位置から呼ばれる).
	/// </summary>
	public void PlateSetData( GameObject plateObj, int dataIndex )
	{
		// Only the last row can be partial. With 10 cards, row 2 needs (2+1)*4 = 12 > 10 slots, so
		// 10-8 = 2 icons stay active and the other two are hidden.
		int aActivedCounter = TABLE_ICON_NUM;
		if( _cardCount < ( dataIndex + 1 ) * TABLE_ICON_NUM )
		{
			aActivedCounter = _cardCount - ( dataIndex * TABLE_ICON_NUM );
		}
		WorkAlbumData aAlbumData = SingletonMonoBehaviour<WorkDataManager>.instance.albumData;

		int aObjLength = plateObj.transform.childCount;
		for( int i = 0; i < aObjLength; i++ )
		{
			GameObject aObj = plateObj.transform.GetChild( i ).gameObject;

			if( i < aActivedCounter )
			{
				aObj.SetActive( true );
				int aIndex = ( dataIndex * TABLE_ICON_NUM ) + i;

				if( aIndex < _cardCount )
				{
					MasterCardData.CardData aCardMasterData = _cardDataList[ aIndex ];
					GalleryCardIcon aScript = aObj.GetComponent<GalleryCardIcon>();

					//! カード持っているかで表示内容を分ける.
					if( aAlbumData.dictionary.ContainsKey( (int)aCardMasterData.id ) == true )
					{
						WorkAlbumData.AlbumData aAlbumCardData = aAlbumData.dictionary[ (int)aCardMasterData.id ];

						string aPath = string.Format( CARD_S_PATH, aCardMasterData.id );
						Texture2D aTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( aPath, true, false );

						aScript.SetTexture( aTex );
						// Owned cards receive the press callback, which opens the detail popup.
						// Unowned cards below receive only the tap callback and no press callback.
						aScript.SetShowIcon( aCardMasterData, true, CallbackSprite, aIndex, CallbackOnPressSprite, (bool)aAlbumCardData.isLoveMax );
						// With no return card pending, the first owned card bound becomes the
						// selection and sets the stand image, the series and the 2D character.
						if( !_initialFlag && _returnFromProfCardId == 0 )
						{
							SetSelectedIdolDisplay( aIndex, aScript );

							//! 推しメンの初回決定とアイドルアニメーション.
							_selectCardSeriesId = (int)aCardMasterData.seriesId;
							_2DCharacterAnime.InitCharacter( (int)aCardMasterData.id );
						}
						else if( _returnFromProfCardId > 0 && (int)aCardMasterData.id == _returnFromProfCardId )
						{
							//見てる詳細画面のカードIDとアイドルが一致したらそのポジションが選択されたカードになる.
							if( !_initialFlag )
							{
								//! 推しメンの初回決定とアイドルアニメーション.
								_selectCardSeriesId = (int)aCardMasterData.seriesId;
								_2DCharacterAnime.InitCharacter( (int)aCardMasterData.id );
							}
							// When returning from the profile, that card's icon is marked selected
							// each time its plate is bound. The series and 2D character are set
							// only the first time.
							SetSelectedIdolDisplay( aIndex, aScript );
						}
					}
					else
					{
						aScript.SetShowIcon( aCardMasterData, false, CallbackSprite, aIndex, null, false );
					}
				}
			}
			else
			{
				aObj.SetActive( false );
			}
		}

		GalleryManager.GalleryData aGalleryData = GalleryManager.Instance.dictionary[_charaId];

		//要りそうだから立ち絵を所持悔いなくても設定しておく.
		if( !aGalleryData.isAlbum )
		{
			//! 立ち絵.
			if( _cardDataList.Count > 0 )
			{
				// Without the album nothing is selectable, so the stand falls back to the first
				// card in albumId order.
				string aPath = string.Format( CHARA_PATH, _cardDataList[0].charaId, _cardDataList[0].charaId, _cardDataList[0].pose);
				Texture2D aTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( aPath, true, false );
				_charaStand.mainTexture = aTex;
				_charaStand.width   = ResourcesManager.calcTextureSize( aTex.width );
				_charaStand.height  = ResourcesManager.calcTextureSize( aTex.height );
				StageUtil.SetImagePosition( _charaStand, _cardDataList[0], _baseCharaPosition );
			}
		}
	}

	//! カード所持で決定できるので分離.
	private void SetSelectedIdolDisplay( int index, GalleryCardIcon cardIconScript )
	{
		// Loads the selected card's stand texture, sizes the widget from calcTextureSize, and
		// places it relative to _baseCharaPosition.
		MasterCardData.CardData aCardMasterData = _cardDataList[ index ];
		string aPath = string.Format( CHARA_PATH, aCardMasterData.charaId, aCardMasterData.charaId, aCardMasterData.pose);
		Texture2D aTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( aPath, true, false );
		_charaStand.mainTexture = aTex;
		_charaStand.width   = ResourcesManager.calcTextureSize( aTex.width );
		_charaStand.height  = ResourcesManager.calcTextureSize( aTex.height );

		StageUtil.SetImagePosition( _charaStand, aCardMasterData, _baseCharaPosition );

		_selectedIndex = index;
		_selectedScript = cardIconScript;
		cardIconScript.SetSelectFlag( true );
		// Once set, PlateSetData stops auto-selecting, and the selection changes only through
		// CallbackSprite.
		_initialFlag = true;
	}

	//! プレートクリック時の処理.
	public void CallbackPlateClick( int index )
	{
	}

#region ゲーム的処理
	/// <summary>
	/// アイドル詳細ポップアップへ遷移.
	/// </summary>
	public void OnIdolDetailOpen()
	{
		//ビューのスライド中はボタンを効かなくする.
		if( _slideFlag ||  _isChangingView )
		{
			// Every entry point below returns early while the view is sliding in or changing,
			// because a touch at that time can leave a card stuck out of position.
			return;
		}

		if( _cardSize == eCardSize.Normal )
		//アイドル詳細ポップアップを開く.
		{
			// Opens the detail popup for the current selection in Normal size only.
			// CallbackOnPressSprite checks the popup state and _backKeyFlag.
			CallbackOnPressSprite( _selectedIndex );
		}
	}

	/// <summary>
	/// サウンドブースポップアップへ遷移.
	/// </summary>
	public void OnSoundBoothOpen()
	{
		//ビューのスライド中はボタンを効かなくする.
		if( _slideFlag ||  _isChangingView )
		{
			return;
		}

		if( _gallerySoundBoothTop == null )
		{
			return;
		}

		//サウンドブース一覧ポップアップを開く.
		if(
			( _popupState == ePopupState.None )
			&& _backKeyFlag
			&& ( _cardSize == eCardSize.Normal )
		)
		{
			// Locks the 3D camera with the same 127 mask used at viewer init while the popup is
			// up. OnPopupClose unlocks horizontal rotation again.
			_3DCharaViewer.SetCameraControllLockFlag( 127 );

			// The screen mask is raised only around the Open call.
			SceneManager.instance.SetMaskActive(true);


			_backKeyFlag = false;
			_popup[ (int)ePopupType.SoundBoothTop ].Open();
			_popupState = ePopupState.SoundBoothTop;

			SceneManager.instance.SetMaskActive(false);
		}
	}

	/// <summary>
	/// サウンドブース詳細ポップアップへ遷移.
	/// </summary>
	public void OnSoundBoothDetailOpen( int index )
	{
		//サウンドブースポップアップから来た場合.
		//もしくは、サウンドプースポップアップで選択肢を選んだ場合.
		if( ( _popupState == ePopupState.SoundBoothTop ) && _backKeyFlag )
		{
			if( _gallerySoundBoothTop == null )
			{
				return;
			}

			// _isConversionFlag makes the upcoming close of the list popup move _popupState to
			// SoundBoothDetail rather than None.
			_backKeyFlag = false;
			_isConversionFlag = true;

			_popup[ (int)ePopupType.SoundBoothTop ].Close();

			if( _downLoadList.Count > 0 )
			{
				_downLoadList.Clear();
			}

			// The equalizer bundle is downloaded only the first time in this view. Later opens
			// find it in _downLoadReleaseList and open the detail directly.
			if( !_downLoadReleaseList.Contains( "anime_fl_rom_equalizer_00.unity3d" ) )
			{
				_downLoadReleaseList.Add( "anime_fl_rom_equalizer_00.unity3d" );
				_downLoadList.Add( "anime_fl_rom_equalizer_00.unity3d" );
			}
			if( _downLoadList.Count > 0 )
			{
				System.Action aCallBack = () =>
				{
					OpenSoundBoothDetail( index );
				};
				StartCoroutine
				(
					SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset
					(
						_downLoadList, aCallBack,
						true, false
					)
				);

				return;
			}
			OpenSoundBoothDetail( index );
		}
	}
	private void OpenSoundBoothDetail( int index )
	{
		// The detail popup is filled from the list popup's sorted live data and GalleryManager's
		// non-open ids before it opens. index chooses the starting entry.
		List<WorkLiveData.LiveData> sortLiveList = _gallerySoundBoothTop.GetSortLiveDataList();
		_gallerySoundBoothDetail.Init( sortLiveList );

		List<int> nonOpenList = GalleryManager.Instance.nonOpenLiveDataIdList;
		_gallerySoundBoothDetail.SetNonOpneList( nonOpenList );

		_gallerySoundBoothDetail.Reset( index );
		// These callbacks let the detail popup open the download popup, report play state, start
		// the timer and reset the time shown.
		_gallerySoundBoothDetail.CallbackDownloadOpen = CallbackOpenDownload;
		_gallerySoundBoothDetail.CallbackPlayMusic = CallbackMusicPlay;
		_gallerySoundBoothDetail.CallbackSetInvoke = CallbackStartInvoke;
		_gallerySoundBoothDetail.CallbackTimeReset = CallbackResetTime;
		_musicPlate = _gallerySoundBoothDetail.GetMusicPlate();
		_popup[ (int)ePopupType.SoundBoothDetail ].Open();
	}

	/// <summary>
	/// ダウンロードポップアップへ遷移.
	/// </summary>
	public void CallbackOpenDownload( WorkLiveData.LiveData liveData, System.Action callback )
	{
		//サウンドブース詳細ポップアップから来た場合.
		if( _popupState == ePopupState.SoundBoothDetail && _backKeyFlag )
		{
			// The live data and completion callback are stored for OnDownloadClick, which runs
			// when the OK button is pressed.
			_backKeyFlag = false;
			_liveData = liveData;
			_callbackDownloadEnd = callback;
			_popup[ (int)ePopupType.SelectDownload ].Open();
			_popupState = ePopupState.SelectDownload;
		}
	}

	/// <summary>
	/// 曲が再生中か判定を得る.
	/// </summary>
	public void CallbackMusicPlay( bool flag )
	{
		// A false flag also raises _isMusicStop, so a running SetInvoke chain ends on its next
		// tick.
		_isMusicPlay = flag;

		if( !flag )
		{
			_isMusicStop = true;
		}
	}

	/// <summary>
	/// 時間を計算開始.
	/// </summary>
	public void CallbackStartInvoke()
	{
		// Starts the one-second chain. SetInvoke reschedules itself while music plays.
		Invoke( "SetInvoke", 1f );
	}

	/// <summary>
	/// 毎秒ごとの楽曲時間の計算.
	/// </summary>
	private void SetInvoke()
	{
		// Each tick adds one second. At 0:59 the next tick reaches 60, which rolls over to 1:00.
		int aOneMinute = 60;

		if( _isMusicPlay && !_isMusicStop )
		{
			//計算.
			_currentMusicTimeSec++;

			if( _currentMusicTimeSec == aOneMinute )
			{
				_currentMusicTimeMin++;
				_currentMusicTimeSec = 0;
			}

			// The plate is refreshed only while the detail popup is on top, but the count keeps
			// running.
			if( _popupState == ePopupState.SoundBoothDetail )
			{
				_musicPlate.UpdateMusicTime( _currentMusicTimeSec, _currentMusicTimeMin );
			}

			Invoke( "SetInvoke", 1f );
		}
		else if( _isMusicStop ) //ポップアップ中で音楽中断中.
		{
			_isMusicStop = false;
		}
	}

	/// <summary>
	/// 中断されたときのための時間リセット.
	/// </summary>
	public void CallbackResetTime()
	{
		_currentMusicTimeMin = 0;
		_currentMusicTimeSec = 0;
	}

	/// <summary>
	/// ダウンロード選択でOKを押した時.
	/// </summary>
	public void OnDownloadClick()
	{
		// Music id 12 gives l/song_0012.acb, and live id 5 gives musicscores_m005.bdb.
		string se = string.Format( "l/song_{0:D4}.acb", _liveData.GetMusicId() );
		string bdb = string.Format( "musicscores_m{0:D3}.bdb", _liveData.GetId() );

		//演出用アセットはダウンロード済みであればSTOPリリースのため。
		if( !_downLoadReleaseList.Contains( se ) )
		{
			_downLoadReleaseList.Add( se );
			_downLoadReleaseList.Add( bdb );
		}
		else
		{
			_popup[ (int)ePopupType.SelectDownload ].Close();

			//演出のアセットがあれば演出開始.
			if( _callbackDownloadEnd != null )
			{
				_callbackDownloadEnd.Invoke();
			}
			return;
		}

		if( _downLoadList.Count > 0 )
		{
			_downLoadList.Clear();
		}

		// Only this song's two bundles are downloaded. The completion callback closes the popup,
		// then runs _callbackDownloadEnd.
		_downLoadList.Add( se );
		_downLoadList.Add( bdb );

		System.Action aCallBack = () =>
		{
			_popup[ (int)ePopupType.SelectDownload ].Close();

			//演出のアセットがあれば演出開始.
			if( _callbackDownloadEnd != null )
			{
				_callbackDownloadEnd.Invoke();
			}
		};
		StartCoroutine
		(
			SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset
			(
				_downLoadList, aCallBack,
				true, false
			)
		);
	}

	/// <summary>
	/// アイドルボイスポップアップへ遷移.
	/// </summary>
	public void OnIdolVoiceOpen()
	{
		//ビューのスライド中はボタンを効かなくする.
		if( _slideFlag ||  _isChangingView )
		{
			return;
		}

		if(
			( _popupState == ePopupState.None )
			&& _backKeyFlag
			&& ( _cardSize == eCardSize.Normal )
		)
		{
			_3DCharaViewer.SetCameraControllLockFlag( 127 );

			GalleryManager aGalleryManager = GalleryManager.Instance;
			MasterCardData.CardData aCardData = _cardDataList[_selectedIndex];
			// The voice list depends on whether the selected card's Home_Comment1 entry has voice.
			MasterCardComments.CardComments aCardCommentMasterData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get( (int)aCardData.id, (byte)_judgingVoiceData._type, (byte)_judgingVoiceData._index );
			aGalleryManager.SetVoiceList( (bool)aCardCommentMasterData.isVoice );
			_galleryVoiceListScript.SetVoiceList( aGalleryManager.voiceList, _charaId, (int)aCardData.id );
			_popup[ (int)ePopupType.IdolVoiceList ].Open();
			_popupState = ePopupState.IdolVoiceList;
		}
	}

	/// <summary>
	/// アニメーションポップアップを開く.
	/// </summary>
	public void OnAnimePopupOpen()
	{
		//ビューのスライド中はボタンを効かなくする.
		if( _slideFlag ||  _isChangingView )
		{
			return;
		}

		if(
			( _popupState == ePopupState.None )
			&& _backKeyFlag
			&& ( _cardSize == eCardSize.Normal )
		)
		{
			_3DCharaViewer.SetCameraControllLockFlag( 127 );

			// _popupState is set right after Open so the close and open callbacks can identify
			// this popup.
			_popup[ (int)ePopupType.IdolAnimeList ].Open();
			_popupState = ePopupState.IdolAnimeList;
		}
	}

	/// <summary>
	/// ストーリーへ遷移
	/// </summary>
	public void OnStoryButton()
	{
		//ビューのスライド中はボタンを効かなくする.
		if( _slideFlag ||  _isChangingView )
		{
			return;
		}

		if( _popupState == ePopupState.None &&
			//ポップアップの動きが無い.
			_backKeyFlag  &&
			( _cardSize == eCardSize.Normal ) )
		{
			//先に戻るシーン目的値をセットしておかないと、
			//アイドル一覧が表示中で切り替わってしまう。
			TempData.instance.galleryTempData.returnViewId = StageSceneDefine.eViewId.IdolGalleryDetail;

			// Leaves this view for the story selection of this idol. Start later sees the return
			// id and reloads album data.
			Story.Manager.Instance.ChangeIdolStorySelectView( _charaId );
		}
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	public void CallbackAnimeListAnimeData( GalleryManager.GalleryAnimeData animeData )
	{
		GalleryManager aGalleryManager = GalleryManager.Instance;

		// Every branch below reads _cardData, including the Dearness download callback, which runs
		// later.
		_cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[ animeData.cardId ];
		switch( animeData.animeState )
		{
			//アニメタイプごとに処理を変える.
			case GalleryManager.eAnimeState.Evolution:

				// Fills evolution temp data for a replay: evolve item 1 always, items 2 and 3 only
				// when they are positive, then sets galleryAnime.
				TempData.EvolutionTempData aEvolutionTempData = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
				aEvolutionTempData.Reset();
				aEvolutionTempData.baseCardId = _cardData.id;
				aEvolutionTempData.cardId = _cardData.evolutionId;
				aEvolutionTempData.beforeRarity = _cardData.rarity;
				//必要アイテムの指定.
				MasterCardEvolveItem.CardEvolveItem aCardEvolveItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardEvolveItem.dictionary[ (int)_cardData.evolutionType ];
				aEvolutionTempData[0] = aCardEvolveItem.evolveItem1;
				if( aCardEvolveItem.evolveItem2 > 0 ){ aEvolutionTempData[1] = aCardEvolveItem.evolveItem2; }
				if( aCardEvolveItem.evolveItem3 > 0 ){ aEvolutionTempData[2] = aCardEvolveItem.evolveItem3; }
				//ギャラリー開放モードのフラグ.
				aEvolutionTempData.galleryAnime = true;
				//戻り先の状態を指定.
				aGalleryManager.returnPopupState = GalleryManager.eReturnPopup.Anime;
				//RetuenPopupでAnimeを指定した時の、ビュー内の状態を指定.
				aGalleryManager.returnAnimeState = GalleryManager.eAnimeState.Evolution;

				// _isChangingView blocks further input until the view change takes effect.
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Member_Evolution_Anim, false );
				_isChangingView = true;

				break;

			case GalleryManager.eAnimeState.Dearness:

				LiveResultHeartMaxAnime.eType aAnimeType;

				//アニメ再生に必要なアセットのリストの作成.
				List<string> loadList = new List<string>();
				// Example: card 100001 of chara 7 in pose 2 gives chara_007_02_base.unity3d and
				// v/card_100001.acb.
				string aAssetBundleCharaName = string.Format( "chara_{0:D3}_{1:D2}_base.unity3d", _cardData.charaId, _cardData.pose );

				loadList.Add( aAssetBundleCharaName );
				loadList.Add( string.Format( "v/card_{0}.acb", _cardData.id ) );

				if( animeData.dearnessType == GalleryManager.eDearnessType.Half )
				{
					aAnimeType = LiveResultHeartMaxAnime.eType.Half;
				}
				else
				{
					aAnimeType = LiveResultHeartMaxAnime.eType.Max;
				}

				//アニメが再生中で判定し、途中で何回の遷移も防止.
				_backKeyFlag = false;
				// _isDearnessAnimePlay makes OnPushOsBackKey ignore the back key until
				// OnAnimeFinish runs.
				_isDearnessAnimePlay = true;

				//DLしてからアニメ再生.
				System.Action aCallBack = () =>
				{
					// The lambda captures aAnimeType and reads _cardData when the download
					// finishes.
					_galleryAnimeListScript.SetAnimeStart( (int)_cardData.id, aAnimeType, OnAnimeFinish );
				};
				StartCoroutine
				(
					SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset
					(
						loadList, aCallBack,
						true, false
					)
				);


				break;
			//ここから3つはSpecial初めてのアニメ.
			case GalleryManager.eAnimeState.Event:

				// Every event replay needs the common white-out bundle; the rest of _loadList
				// depends on the card. The matching finish handler releases _loadList as a group.
				_loadList = new List<string>();
				_loadList.Add( "anime_fl_eve_dropcommonwhiteout_00.unity3d" );

				//SRとSSR以上の場合.
				if( SingletonMonoBehaviour<MasterDataManager>.instance.masterCaravanMainIdol.GetWithMainIdol( (int)_cardData.id ) != null )
				{
					// Cards registered as caravan main idols use the special component in caravan
					// mode. Party main idols, checked next, use it in party mode.
					_baseAnimeSpecial = this.gameObject.AddComponent<LiveResultStatusMainRareAnime>();
					_baseAnimeSpecial.type				= LiveResultCaravanAnimeBase.ViewType.GalleryCaravan;
					_baseAnimeSpecial.SetCardData( (int)_cardData.id );
					_baseAnimeSpecial._galleryParent	= this.transform;
					_baseAnimeSpecial.OnEventAnimeFinish = OnEventSpecialAnimeFinish;

					// Card 100001 gives anime_fl_eve_drop_100001_00.unity3d.
					_loadList.Add( string.Format( "anime_fl_eve_drop_{0:000000}_00.unity3d", _cardData.id ) );

					//アニメが再生中で判定し、途中で何回の遷移も防止.
					_backKeyFlag = false;
					_isEventAnimePlay = true;
					_galleryAnimeListScript.SetEventAnimeStart();

					//演出の終了を知らせる.
					if( _baseAnimeSpecial != null )
					{
						// InitWhiteOutAnime is passed as the completion callback, so the component
						// proceeds only after all bundles are loaded.
						StartCoroutine
						(
							SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset
							(
								_loadList, _baseAnimeSpecial.InitWhiteOutAnime,
								true, false
							)
						);
					}
				}
				//SRとSSR以上の場合.
				else if( SingletonMonoBehaviour<MasterDataManager>.instance.masterPartyMainIdol.GetWithMainIdol( (int)_cardData.id ) != null )
				{
					_baseAnimeSpecial = this.gameObject.AddComponent<LiveResultStatusMainRareAnime>();
					_baseAnimeSpecial.type				= LiveResultCaravanAnimeBase.ViewType.GalleryParty;
					_baseAnimeSpecial.SetCardData( (int)_cardData.id );
					_baseAnimeSpecial.OnEventAnimeFinish = OnEventSpecialAnimeFinish;
					_baseAnimeSpecial._galleryParent	= this.transform;

					_loadList.Add( string.Format( "anime_fl_eve_drop_{0:000000}_00.unity3d", _cardData.id ) );

					//アニメが再生中で判定し、途中で何回の遷移も防止.
					_backKeyFlag = false;
					_isEventAnimePlay = true;
					_galleryAnimeListScript.SetEventAnimeStart();

					//演出の終了を知らせる.
					if( _baseAnimeSpecial != null )
					{
						StartCoroutine
						(
							SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset
							(
								_loadList, _baseAnimeSpecial.InitWhiteOutAnime,
								true, false
							)
						);
					}
				}
				else
				{
					// All other cards use the common component. A rarity of exactly 7 picks the
					// SSR bundles and title index 3; any other rarity picks the SR bundles and
					// index 2.
					_baseAnimeCommon = this.gameObject.AddComponent<LiveResultStatusSrareAnime>();

					//SSRである場合.
					if( (int)_cardData.rarity == SSR_RARITY )
					{
						_baseAnimeCommon.type				= LiveResultCaravanAnimeBase.ViewType.GallerySSR;
						_loadList.Add( "anime_fl_eve_dropcommonssr_00.unity3d" );
						_loadList.Add( string.Format( IMG_ASSET_CHARA_NAME_PATH, _cardData.id ) );
						_loadList.Add( string.Format( IMG_ASSET_TITLE_PATH, _cardData.id, SSR_GACHA_RARITY ) );
						_loadList.Add( string.Format( IMG_ASSET_CARD_NAME_PATH, _cardData.charaId ) );
					}
					else
					{
						_baseAnimeCommon.type				= LiveResultCaravanAnimeBase.ViewType.GallerySR;
						_loadList.Add( "anime_fl_eve_dropcommonsr_00.unity3d" );
						_loadList.Add( string.Format( IMG_ASSET_CHARA_NAME_PATH, _cardData.id ) );
						_loadList.Add( string.Format( IMG_ASSET_TITLE_PATH, _cardData.id, SR_GACHA_RARITY ) );
						_loadList.Add( string.Format( IMG_ASSET_CARD_NAME_PATH, _cardData.charaId ) );
					}
					_baseAnimeCommon.OnEventAnimeFinish = OnEventCommonAnimeFinish;
					_baseAnimeCommon._galleryParent		= this.transform;
					// The component receives this transform as parent and the card id, and reports
					// completion to OnEventCommonAnimeFinish.
					_baseAnimeCommon._galleryCardId		= (int)_cardData.id;

					//アニメが再生中で判定し、途中で何回の遷移も防止.
					_backKeyFlag = false;
					_isEventAnimePlay = true;
					_galleryAnimeListScript.SetEventAnimeStart();

					//演出の終了を知らせる.
					if( _baseAnimeCommon != null )
					{
						StartCoroutine
						(
							SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset
							(
								_loadList, _baseAnimeCommon.InitWhiteOutAnime,
								true, false
							)
						);
					}
				}
			break;

			case GalleryManager.eAnimeState.Gasha:

				// Builds a one-card gacha result for the replay.
				TempData.GachaTempData aGachaTempData = SingletonMonoBehaviour<TempData>.instance.gachaTemp;
				aGachaTempData.Clear();
				//ギャラリー開放モード
				aGachaTempData.galleryAnime = true;
				//ガシャ結果取得用のデータ.
				GachaGetDataBase aGachaGetData = new GachaGetCardData( animeData.cardId, 1, 0, 0, 0 );
				aGachaTempData.Add(aGachaGetData);
				//今回引いたカードがSSR以上なら、ガシャ演出もSSR以上の演出にする
				if( (int)_cardData.rarity >= SSR_GACHA_RARITY )
				{
					aGachaTempData.platinumRun = true;
				}
				else
				{
					aGachaTempData.platinumRun = false;
				}

				//戻り先の状態を指定.
				aGalleryManager.returnPopupState = GalleryManager.eReturnPopup.Anime;
				//RetuenPopupでAnimeを指定した時の、ビュー内の状態を指定.
				aGalleryManager.returnAnimeState = GalleryManager.eAnimeState.Gasha;

				// The return state set above tells this view to reopen the animation list when the
				// gacha view comes back.
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Gacha_Anim, false );
				_isChangingView = true;

				break;
			default:
			break;
		}

	}
#endregion //ゲーム的処理

	/// <summary>
	/// 全体表示ボタン押下時の処理.
	/// </summary>
	public void OnAllButton()
	{
		// Works only from the resting Normal layout with no popup. It sets the transition state,
		// hides the surrounding UI and starts the mask fade, and SetMaskCoverAll finishes it into
		// All.
		if( ( _cardSize == eCardSize.Normal ) && ( _popupState == ePopupState.None ) )
		{
			_cardSize = eCardSize.NormalToAll;

			_rightObject.SetActive( false );
			_rotateButtonObject.SetActive( false );
			_allButtonObject.SetActive( false );
			SetCostumeChangeButtonActive( false );

			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive( false );
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive( false );

			//マスクの生成.
			_mask.alpha = 0f;
			_maskObject.SetActive( true );
			// The first tick runs after 0.07 s with _animationTime already at 0.07, so the alpha
			// is about 0.23. At 0.07 s per step, the fifth tick (about 0.35) exceeds 1.
			Invoke( "SetMaskCoverAll", ANIMATION_TIME_ADD );
			_animationTime += ANIMATION_TIME_ADD;

			_backKeyFlag = false;
		}
	}

	/// <summary>
	/// 回転ボタン押下時の処理.
	/// </summary>
	public void OnRotateButton()
	{
		if( ( _cardSize == eCardSize.Normal ) && ( _popupState == ePopupState.None ) )
		{
			// Same gate as OnAllButton. The title bar, footer and pegasus object are also hidden,
			// and OnClick shows them again.
			_cardSize = eCardSize.NormalToRotate;

			//! 回転処理で利用する最終位置.
			_finishPosition = _finishBasePosition;

			_rightObject.SetActive( false );
			_rotateButtonObject.SetActive( false );
			_allButtonObject.SetActive( false );
			SetCostumeChangeButtonActive( false );

			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive( false );
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive( false );
			SingletonMonoBehaviour<SceneManager>.instance.SetPegasusObjectActive( false );

			//! マスクの生成.
			_mask.alpha = 0;
			_maskObject.SetActive( true );
			Invoke( "SetMaskCoverRotate", ANIMATION_TIME_ADD );
			_animationTime += ANIMATION_TIME_ADD;

			// In 3D, the camera is turned off during the fade and the viewer switches to portrait.
			// SetRotate turns the camera back on.
			if( _viewStatus == eViewStatus.ThreeDimension )
			{
				_3DCharaViewer.SetCameraActive( false );
				_3DCharaViewer.ChangeOrientation( CharaViewer3DCamera.Orientation.Portrait, Vector3.zero );
			}

			_backKeyFlag = false;
		}
	}

	/// <summary>
	/// モデルダウンロード開始.
	/// </summary>
	public void OnModelDownloadClick()
	{
		// LoadCharacterModel loads the model for _currentCardId, as set by the most recent
		// ChangeCharaModel.
		_modelDownloadButton.SetActive( false );
		LoadCharacterModel();
	}

	/// <summary>
	/// 衣装チェンジボタン押下.
	/// </summary>
	public void OnCostumeChangeButtonClick()
	{
		//キャンペーン用衣装.
		List<ObscuredInt> costumeIdList = SingletonMonoBehaviour<CostumeSelectManager>.instance.visibleCostumeIdList;

		// Cycles through the visible costumes: with 3 entries, index 2 advances to 3 and wraps to
		// 0.
		_currentCostumeIndex++;
		if( _currentCostumeIndex >= costumeIdList.Count )
		{
			_currentCostumeIndex = 0;
		}

		_currentCostumeId = costumeIdList[ _currentCostumeIndex ];
		ChangeCharaModel( (int)_cardDataList[ _selectedIndex ].seriesId );
	}

	/// <summary>
	/// 着せ替えボタン押下.
	/// </summary>
	public void OnCostumeSelectButtonClick()
	{
		// Opens the costume selection for the current card and costume. Its callbacks registered
		// in InitStart update _currentCostumeId and reload the model.
		SingletonMonoBehaviour<CostumeSelectManager>.instance.OpenCardCostumeSelect( _currentCardId, _currentCostumeId, false, false );
	}

#region 大きさ変更共通

	private void SetMaskCoverAll()
	{
		// Called every ANIMATION_TIME_ADD seconds. The alpha is the elapsed time over
		// ANIMATION_TIME, and the first value above 1 ends the fade.
		_mask.alpha = _animationTime / ANIMATION_TIME;

		//完全に表示された時に処理.
		if( _mask.alpha > 1 )
		{
			_animationTime = 0;
			SetAll();
		}
		else
		{
			Invoke( "SetMaskCoverAll", ANIMATION_TIME_ADD );
			_animationTime += ANIMATION_TIME_ADD;
		}
	}

	private void SetMaskCoverRotate()
	{
		// Follows the same rule as SetMaskCoverAll but finishes through SetRotate.
		_mask.alpha = _animationTime / ANIMATION_TIME;

		//完全に表示された時に処理.
		if( _mask.alpha > 1 )
		{
			_animationTime = 0;
			SetRotate();
		}
		else
		{
			Invoke( "SetMaskCoverRotate", ANIMATION_TIME_ADD );
			_animationTime += ANIMATION_TIME_ADD;
		}
	}

	/// <summary>
	/// サイズが大きい時
	/// </summary>
	private void SetAll()
	{
		// Completes the All transition: hides the tabs, centers the stand in Normal view and
		// enables the BoxCollider that OnClick disables again on return. Petit and 3D make no
		// layout change.
		_cardSize = eCardSize.All;
		SetTabButtonVisible( false );
		switch( _viewStatus )
		{
			case eViewStatus.Normal:
			{
				Vector3 aNewPos = _charaStandObject.transform.localPosition;
				aNewPos.x = 0;
				_charaStandObject.transform.localPosition = aNewPos;

				BoxCollider aCollider = GetComponent<BoxCollider>();
				aCollider.enabled = true;

			}
			break;
			case eViewStatus.Petit:
			{
			}
			break;
			case eViewStatus.ThreeDimension:
			{
			}
			break;
		}
		_maskObject.SetActive( false );
	}

	private void SetRotate()
	{
		// In Normal view the stand moves to _finishPosition, is rotated 90 degrees about Z and
		// scaled to 1.6, and StageUtil adjusts its position from there.
		_cardSize = eCardSize.Rotate;
		Vector3 aVector = Vector3.one;
		aVector.x = FINISH_SCALE;
		aVector.y = FINISH_SCALE;
		aVector.z = FINISH_SCALE;
		SetTabButtonVisible( false );

		switch( _viewStatus )
		{
			case eViewStatus.Normal:
			{
				_charaStand.transform.localPosition = _finishPosition;
				_charaStand.transform.localRotation = Quaternion.Euler( FINISH_ROTATION );
				_charaStand.transform.localScale    = aVector;

				MasterCardData.CardData aCardMasterData = _cardDataList[ _selectedIndex ];
				// The selected card is passed so StageUtil can adjust the final position for that
				// card.
				StageUtil.SetRotatePosition( _charaStand, aCardMasterData, _finishPosition );

				BoxCollider aCollider = GetComponent<BoxCollider>();
				aCollider.enabled = true;
			}
			break;
			case eViewStatus.Petit:
			{
			}
			break;
			// In the rotated 3D layout, the pinch and vertical move locks are lifted, multi-touch
			// is turned on and the back-rotate button is shown. OnClick reverses each of these.
			case eViewStatus.ThreeDimension:
			{
				//カメラ有効化.
				_3DCharaViewer.SetCameraActive( true );

				//スクリーン移動
				//ピンチ
				_3DCharaViewer.SubCameraControllLockFlag( CharaViewer3DCameraController.ControllType.Pinch );
				//上下移動
				_3DCharaViewer.SubCameraControllLockFlag( CharaViewer3DCameraController.ControllType.MoveVertical );

				//TouchManagerのタッチポイント2点制御
				SingletonMonoBehaviour<TouchManager>.instance.SetMultiTouchOn();

				_rotateBackButton.SetActive( true );
			}
			break;
		}
		_maskObject.SetActive( false );
	}
#endregion //大きさ変更共通

	/// <summary>
	/// クリック処理.
	/// </summary>
	public void OnClick()
	{
		// Returns from All or Rotate to Normal. A tap in any other size does nothing.
		BoxCollider aCollider = GetComponent<BoxCollider>();

		switch( _cardSize )
		{
			case eCardSize.All:

				//サイズ変更.
				_cardSize = eCardSize.Normal;

				//オブジェクトの数.
				_rightObject.SetActive( true );
				_rotateButtonObject.SetActive( true );
				_allButtonObject.SetActive( true );

				//位置変更.
				Vector3 aAllNewPos = _charaStandObject.transform.localPosition;
				// Only x was changed in SetAll, so only x is restored.
				aAllNewPos.x = _localCharaPosition.x;
				_charaStandObject.transform.localPosition = aAllNewPos;

				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive( true );
				SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive( true );

				//! タブのオブジェクトを表示.
				SetTabButtonVisible( true );

				//! 反応しないように.
				aCollider.enabled = false;

				_backKeyFlag = true;

				// The costume button is shown again only when DRESS_SHOP_ENABLE is set.
				if( GameDefine.DRESS_SHOP_ENABLE )
				{
					SetCostumeChangeButtonActive( true );
				}
			break;

			case eCardSize.Rotate:

				//サイズ変更.
				_cardSize = eCardSize.Normal;

				//位置変更.
				_charaStand.transform.localScale = Vector3.one;
				_charaStand.transform.localRotation = Quaternion.Euler( Vector3.zero );
				MasterCardData.CardData aCardMasterData = _cardDataList[ _selectedIndex ];
				StageUtil.SetImagePosition( _charaStand, aCardMasterData, _baseCharaPosition );

				//オブジェクトの数.
				_rightObject.SetActive( true );
				_rotateButtonObject.SetActive( true );
				_allButtonObject.SetActive( true );

				SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarActive( true );
				SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive( true );
				SingletonMonoBehaviour<SceneManager>.instance.SetPegasusObjectActive( true );

				//! タブのオブジェクトを表示.
				SetTabButtonVisible( true );

				_backKeyFlag = true;

				if( GameDefine.DRESS_SHOP_ENABLE )
				{
					SetCostumeChangeButtonActive( true );
				}

				if( _viewStatus == eViewStatus.ThreeDimension )
				{
					// Restores landscape with the same offset Init3DCharaViewer uses, and locks
					// pinch and vertical move again.
					var offset_pos = new Vector3(VIEWER_OFFSET_POS_X, VIEWER_OFFSET_POS_Y, 0);

					_3DCharaViewer.ChangeOrientation( CharaViewer3DCamera.Orientation.Landscape, offset_pos );

					//スクリーン移動
					//ピンチを無効化
					_3DCharaViewer.AddCameraControllLockFlag( CharaViewer3DCameraController.ControllType.Pinch );
					_3DCharaViewer.AddCameraControllLockFlag( CharaViewer3DCameraController.ControllType.MoveVertical );

					// The costume button is set up from the card id the viewer currently shows.
					SetupCostumeChangeButton( _3DCharaViewer.viewCharacter.data._cardId );

					//TouchManagerのタッチポイント2点制御
					SingletonMonoBehaviour<TouchManager>.instance.SetMultiTouchOff();

					_rotateBackButton.SetActive( false );
				}

				//! 反応しないように.
				aCollider.enabled = false;

			break;
		}
	}

#region ポップアップ関連

	/// <summary>
	/// アニメーションの終了を通知できるようにしておく
	/// </summary>
	public void OnAnimeFinish()
	{
		// Clears the dearness flag and unlocks input when the heart animation ends.
		_galleryAnimeListScript.SetAnimeFinish();
		_isDearnessAnimePlay = false;
		_backKeyFlag = true;
	}


	/// <summary>
	/// 特別なイベントアニメーションの終了を通知.
	/// </summary>
	public void OnEventSpecialAnimeFinish()
	{
		//演出で使用したアセットを開放する.
		SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup( _loadList );

		// Releases the bundles listed in _loadList and destroys the objects the special animation
		// created, then unlocks input.
		Destroy( _baseAnimeSpecial._whiteoutObj );
		Destroy( _baseAnimeSpecial.animeObj );
		_galleryAnimeListScript.SetAnimeFinish();
		_isEventAnimePlay = false;
		_backKeyFlag = true;
	}

	/// <summary>
	/// 一般のイベントアニメーションの終了を通知.
	/// </summary>
	public void OnEventCommonAnimeFinish()
	{
		//演出で使用したアセットを開放する.
		SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup( _loadList );

		// The common animation also owns an end white-out object, which is destroyed along with
		// the others.
		Destroy( _baseAnimeCommon._whiteoutObj );
		Destroy( _baseAnimeCommon.animeObj );
		Destroy( _baseAnimeCommon._endWhiteoutObj );
		_galleryAnimeListScript.SetAnimeFinish();
		_isEventAnimePlay = false;
		_backKeyFlag = true;
	}

	/// <summary>
	/// ポップアップを閉じるときのコールバック.
	/// </summary>
	private void OnCallbackPopupClose()
	{
		//遷移先が複数の場合のみ、ここで遷移状況を制御する必要がある.
		switch( _popupState )
		{
			// Closing the detail popup returns to None. Closing the select-anime popup returns to
			// IdolDetailPopup, because the detail popup remains open beneath it.
			case ePopupState.IdolDetailPopup:
				_popupState = ePopupState.None;
			break;

			case ePopupState.SelectAnimePopup:
				_popupState = ePopupState.IdolDetailPopup;
			break;

			case ePopupState.IdolVoiceList:
				_popupState = ePopupState.None;
			break;

			//! サウンドブース一覧からサウンドブース詳細へ遷移する場合.
			case ePopupState.SoundBoothTop:
				// A close caused by OnSoundBoothDetailOpen continues to the detail popup. Any
				// other close of the list returns to None.
				if( _isConversionFlag )
				{
					_isConversionFlag = false;
					_popupState = ePopupState.SoundBoothDetail;
				}
				else
				{
					_popupState = ePopupState.None;
				}
			break;

			case ePopupState.SoundBoothDetail:
				_popupState = ePopupState.None;
			break;

			case ePopupState.SelectDownload:
				// The download popup sits over the song booth detail, which remains open.
				_popupState = ePopupState.SoundBoothDetail;
			break;

			case ePopupState.IdolAnimeList:
				_popupState = ePopupState.None;
			break;

			default:
			break;
		}

		// Input is unlocked after every close.
		_backKeyFlag = true;
	}

	/// <summary>
	///クリック時処理.
	/// </summary>
	private void CallbackSprite( int index, GameObject obj )
	{
		// Tapping the card that is already selected does nothing.
		if( _selectedIndex != index )
		{
			MasterCardData.CardData aCardMasterData = _cardDataList[ index ];
			GalleryCardIcon aScript = obj.GetComponent<GalleryCardIcon>();

			_selectedScript.SetSelectFlag( false );
			aScript.SetSelectFlag( true );
			_selectedScript = aScript;
			_selectedIndex = index;

			switch( _viewStatus )
			{
				case eViewStatus.Normal:

					SetCardSprite( aCardMasterData );

					break;
				case eViewStatus.Petit:

					// In Petit view, cards of the same series share the 2D character, so tapping
					// one of them moves only the select mark.
					if( _selectCardSeriesId == (int)aCardMasterData.seriesId )
					{
						return;
					}
					_selectCardSeriesId = (int)aCardMasterData.seriesId;
					SetPetitStageImage( aCardMasterData );
					_2DCharacterAnime.ChangeSprite( (int)aCardMasterData.id );

					break;
				case eViewStatus.ThreeDimension:

					// In 3D the model is reloaded for the new card's series.
					ChangeCharaModel( (int)_cardDataList[ _selectedIndex ].seriesId );

					break;
			}
		}
	}

	private void SetCardSprite( MasterCardData.CardData cardMasterData )
	{
		//! テクスチャ差替え.
		string aPath = string.Format( CHARA_PATH, cardMasterData.charaId, cardMasterData.charaId, cardMasterData.pose);
		Texture2D aTex = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D>( aPath, true, false );
		_charaStand.mainTexture = aTex;
		_charaStand.width   = ResourcesManager.calcTextureSize( aTex.width );
		_charaStand.height  = ResourcesManager.calcTextureSize( aTex.height );

		StageUtil.SetImagePosition( _charaStand, cardMasterData, _baseCharaPosition );
	}

	/// <summary>
	/// プレスを処理するタイミング.
	/// </summary>
	private void CallbackOnPressSprite( int index )
	{
		//外部ストレージにデータがあるか確認する、読み込みしてからカードビュー遷移.
		if( ( _popupState == ePopupState.None ) && _backKeyFlag )
		{
			// Clears _backKeyFlag so repeated presses do not queue a second download.
			_3DCharaViewer.SetCameraControllLockFlag( 127 );

			SceneManager.instance.SetMaskActive(true);

			_backKeyFlag = false;
			MasterCardData.CardData aCardMasterData = _cardDataList[ index ];

			// Card 100001 gives card_100001_l.unity3d and card_petit_100001.unity3d.
			string aCardAssetBundleName = string.Format( "card_{0:D6}_l.unity3d", aCardMasterData.id );
			string aPetitCardAssetBundleName = string.Format( "card_petit_{0:D6}.unity3d", aCardMasterData.id );

			if( _downLoadList.Count > 0 )
			{
				_downLoadList.Clear();
			}

			// Both bundles are requested only on the first press for that card in this view. Later
			// presses open the popup immediately.
			if( !_downLoadReleaseList.Contains( aCardAssetBundleName ) )
			{
				_downLoadReleaseList.Add( aCardAssetBundleName );
				_downLoadReleaseList.Add( aPetitCardAssetBundleName );

				_downLoadList.Add( aCardAssetBundleName );
				_downLoadList.Add( aPetitCardAssetBundleName );
			}
			if( _downLoadList.Count > 0 )
			{
				System.Action aCallBack = () =>
				{
					OpenIdolDetailPopup( aCardMasterData );
				};
				StartCoroutine
				(
					SingletonMonoBehaviour<ResourcesManager>.instance.DownloadAssetGroupWithLoadAsset
					(
						_downLoadList, aCallBack,
						true, false
					)
				);

				return;
			}

			OpenIdolDetailPopup( aCardMasterData );
		}
	}

	/// <summary>
	/// アイドル詳細ポップアップを開く処理.
	/// </summary>
	private void OpenIdolDetailPopup( MasterCardData.CardData cardMasterData )
	{
		// Clears the mask raised in CallbackOnPressSprite, whether the popup opened immediately or
		// after a download.
		_galleryPopupIdolDetail.SetCardData( cardMasterData, null );
		_popup[ (int)ePopupType.IdolDetailPopup ].Open();
		_popupState = ePopupState.IdolDetailPopup;

		SceneManager.instance.SetMaskActive(false);
	}

	/// <summary>
	/// ドキドキアニメ選択の遷移.
	/// </summary>
	private void CallbackOnDearness()
	{
		// Input stays locked until CallbackSelectAnimeOpen sees the selection popup open.
		_backKeyFlag = false;
		if( _popupState == ePopupState.IdolDetailPopup )
		{
			_popupState = ePopupState.SelectAnimePopup;
		}
	}

	/// <summary>
	/// ドキドキアニメ選択のポップアップ展開時.
	/// </summary>
	private void CallbackSelectAnimeOpen()
	{
		// Unlocks input only when the popup opened as part of the dearness flow.
		if( _popupState == ePopupState.SelectAnimePopup )
		{
			_backKeyFlag = true;
		}
	}

	/// <summary>
	/// ドキドキアニメ選択での特殊処理判定用.
	/// </summary>
	public void CallbackAnimePlayFlag( bool flag )
	{
		// False makes OnPopupClose refuse to close the select-anime popup.
		_animeNotFlag = flag;
	}

	/// <summary>
	/// ポップアップを閉じる.
	/// </summary>
	private void OnPopupClose()
	{
		//キーフラグを制御して複数押下.
		if( _backKeyFlag )
		{
			// Clears _backKeyFlag first, so repeated presses during the close animation do
			// nothing; OnCallbackPopupClose sets it again.
			_backKeyFlag = false;
			bool isCamera = true;
			switch( _popupState )
			{
				case ePopupState.IdolDetailPopup:
					_popup[ (int)ePopupType.IdolDetailPopup ].Close();
					break;
				//!アニメポップアップではこれでは判定にならない.
				case ePopupState.SelectAnimePopup:
					// When closing is refused, the flag is restored at once and nothing else
					// changes.
					if( _animeNotFlag )
					{
						_popup[ (int)ePopupType.SelectAnimePopup ].Close();
						// Closing select-anime or download leaves another popup open, so the 3D
						// camera stays locked.
						isCamera = false;
					}
					else
					{
						_backKeyFlag = true;
						return;
					}
					break;
				case ePopupState.IdolVoiceList:
					_popup[ (int)ePopupType.IdolVoiceList ].Close();
					AudioManager aManager = SingletonMonoBehaviour<AudioManager>.instance;
					//STOPはなぜか判定だけで鳴らせても、選択肢状態だと判定外かもしくは実行されないのでこのままで.
					if ( aManager.isPlayingVoice())
					{
						// Any voice still playing from the list is stopped when the list closes.
						aManager.StopVoice();
					}
					break;
				case ePopupState.SoundBoothTop:
					_popup[ (int)ePopupType.SoundBoothTop ].Close();
					break;
				case ePopupState.SoundBoothDetail:
					_popup[ (int)ePopupType.SoundBoothDetail ].Close();
					break;
				case ePopupState.SelectDownload:
					_popup[ (int)ePopupType.SelectDownload ].Close();
					isCamera = false;
					break;
				case ePopupState.IdolAnimeList:
					_popup[ (int)ePopupType.IdolAnimeList ].Close();
					break;
				default:
					break;
			}

			if(isCamera)
			{
				// Only horizontal rotation is unlocked again. The other controls stay locked until
				// the next view or layout change.
				_3DCharaViewer.SubCameraControllLockFlag( CharaViewer3DCameraController.ControllType.RotateHorizon );
			}
		}
	}

	/// <summary>
	/// ポップアップオープン中.
	/// </summary>
	public void CallbackOpeningPopup()
	{
		// Unlocks input once a popup has opened. The voice and animation lists also get their own
		// after-opening step.
		_backKeyFlag = true;
		switch( _popupState )
		{
			case ePopupState.IdolVoiceList:
				_galleryVoiceListScript.CallbackAfterOpeningPopup();
				break;
			case ePopupState.IdolAnimeList:
				_galleryAnimeListScript.CallbackAfterOpeningPopup();
				break;

			default:break;
		}
	}
#endregion //ポップアップ関連

#region ビュー遷移関連
	/// <summary>
	/// 戻るボタン.
	/// </summary>
	public override void OnClickBackButton()
	{
		//最低実装必須.
		base.OnClickBackButton();

		// _isChangingView blocks the other entry points while the view changes.
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.IdolGallery, false );
		_isChangingView = true;
	}

	/// <summary>
	/// ビュー終了前の処理.
	/// </summary>
	public override void PrepareEndView()
	{
		//SEの破棄.
		SingletonMonoBehaviour<AudioManager>.instance.RemoveSeGalleryCueSheet();

		//楽曲が再生中なら停止してBGMを再生.
		if( SingletonMonoBehaviour<AudioManager>.instance.IsPlayingSong() )
		{
			// A song still playing from the booth is stopped and the BGM saved in galleryTempData
			// is resumed.
			SingletonMonoBehaviour<AudioManager>.instance.StopSong();
			_isMusicPlay = false;
			SingletonMonoBehaviour<AudioManager>.instance.PlayBgmFromName ( SingletonMonoBehaviour<TempData>.instance.galleryTempData.currentBgm, false);
		}

		if( _downLoadReleaseList.Count > 0 )
		{
			// Releases every bundle fetched by card presses, song downloads and the equalizer
			// request in this view.
			SingletonMonoBehaviour<ResourcesManager>.instance.RemoveAssetGroup( _downLoadReleaseList );
		}

		if ( !_enableOutAnimation )
		{
			base.PrepareEndView();
		}
		else
		{
			//ペットビューのときはアニメーションを停止しておく.
			if( _viewStatus == eViewStatus.Petit )
			{
				// In Petit view the 2D animation is paused before the slide-out.
				_2DCharacterAnime.Pause();
			}

			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
			//スクロールビューをスライドアウトさせる.
			_viewInOutRightList.PlayOutAnimation( true );
			_viewInOutLeftList.PlayOutAnimation( true );

			base.PrepareEndView();
		}

		//3Dモデル解放.
		Destroy3DCharaViewer();

		// The viewer is destroyed after the base end processing, and the costume selection state
		// is cleared.
		SingletonMonoBehaviour<CostumeSelectManager>.instance.Clear();
	}

	    //.※スライドインを基に演出を入れる場合はこれを使う.
	private void FinishSceneInAnime()
	{
		// Unlocks input when the slide-in ends. This is the primary path; SetSlideFlag is the
		// timed fallback.
		_slideFlag = false;
		_backKeyFlag = true;

		//! アニメを見た後ならアニメポップアップへ.
		if( GalleryManager.Instance.returnPopupState == GalleryManager.eReturnPopup.Anime )
		{
			// After returning from an evolution or gacha replay, reopens the animation list on the
			// tab that was used and resets the return state.
			_popup[ (int)ePopupType.IdolAnimeList ].Open();
			_popupState = ePopupState.IdolAnimeList;
			GalleryManager aGalleryManager = GalleryManager.Instance;
			//ボタンを以前押下ていたものにする.
			_galleryAnimeListScript.SetSwitchButton( aGalleryManager.returnAnimeState );
			aGalleryManager.returnPopupState = GalleryManager.eReturnPopup.None;
			aGalleryManager.returnAnimeState = GalleryManager.eAnimeState.Evolution; //初期値は進化アニメーション.
		}
		else if( _returnFromProfCardId > 0 )
		{
			// Reopens the detail popup for the card the profile screen showed; PlateSetData has
			// already selected it.
			OnIdolDetailOpen();
			_returnFromProfCardId = 0;
		}
	}

	    //.タイマー経過後にSlideFlagをfalseにする.
	private void SetSlideFlag()
	{
		// Each flag is changed only when it still holds the locked value.
		if( _slideFlag )
		{
			_slideFlag = false;
		}

		if( !_backKeyFlag )
		{
			_backKeyFlag = true;
		}
	}
#endregion //ビュー遷移関連

	/// <summary>
	/// 「OSの戻る」用コールバック.
	/// </summary>
	public override void OnPushOsBackKey()
	{
		//ビューのスライド中はボタンを効かなくする.
		if( _slideFlag ||  _isChangingView )
		{
			return;
		}

		// An open costume selection takes the back key first.
		if ( SingletonMonoBehaviour<CostumeSelectManager>.instance.isOpenCostumeSelect )
		{
			SingletonMonoBehaviour<CostumeSelectManager>.instance.CloseCostumeSelect( true );
			return;
		}

		//ドキドキアニメ中は戻れないように
		if( !_isDearnessAnimePlay && !_isEventAnimePlay)
		{
			//パーティジャケットへ行くと重なるのでキーの反応はシステム側で行う.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Cancel_1, false );

			//アニメ再生中は戻るキーは受け付けないので、戻せない.
			//キーフラグを使って制御するのが妥当だと思う.
			if( _backKeyFlag )
			{
					//フッターのボタンやラジオボタンを、全部切れば戻れるから、とりあえずはバック処理.
					if( _popupState != ePopupState.None )
					{
						// With input unlocked, the back key closes the top popup or leaves the
						// view.
						OnPopupClose();
					}
					else
					{
						OnClickBackButton();
					}
			}
			//サイズ変更ドしている場合.
			else
			{
				if( _cardSize == eCardSize.All || _cardSize == eCardSize.Rotate ) //! eCardSize.NormalToAll など演出中は戻せないように.
				{
					OnClick();
				}
			}
		}
	}

#region gallery-viewer

	//ペット・3D切り替え.

	/// <summary>
	/// ボタン.
	/// </summary>
	public void OnButtonGalleryView( GameObject button )
	{
		// Ignored while the mask fade is running (the mask is active) or when there are no tabs.
		if( _switchButtons.Length == 0 || _maskObject.activeSelf )
		{
			return;
		}

		// Each tab other than the pressed one is switched to its off image.
		for( int i = 0; i < _switchButtons.Length; i++ )
		{
			//押下ボタン判定.
			if( button.name == _switchButtons[ i ].name )
			{
				//ボタンのオブジェクト名称で処理をさせる.
				switch( _switchButtons[ i ].name )
				{
					case "Normal":
						{
							if( _viewStatus != eViewStatus.Normal )
							{
								// Switching to Normal restores the stand image, hides the 2D and
								// 3D views and the download button, re-enables rotate and all, and
								// locks the 3D camera.
								SetSwitchTypeImage( i, eButtonOnOff.On );

								_charaStandObject.SetActive( true );
								SetCardSprite( _cardDataList[ _selectedIndex ] );

								_petitCharaObject.gameObject.SetActive( false );
								_3DCharaViewer.SetCameraActive( false );
								_modelDownloadButton.SetActive( false );

								_viewStatus = eViewStatus.Normal;

								_rotateButton.isEnabled = true;
								_allButton.isEnabled = true;

								_3DCharaViewer.SetCameraControllLockFlag( 127 );

								SwitchActiveEnableCostumeButton( false );
							}
						}
						break;
					case "Petit":
						{
							if( _viewStatus != eViewStatus.Petit )
							{
								SetSwitchTypeImage( i, eButtonOnOff.On );

								// Switching to Petit sets the stage sprite and 2D character for
								// the selection and records its series for CallbackSprite. Rotate
								// and all are disabled.
								_charaStandObject.SetActive( false );
								_petitCharaObject.gameObject.SetActive( true );
								SetPetitStageImage( _cardDataList[ _selectedIndex ] );
								//アイドルキャラクター.
								_2DCharacterAnime.ChangeSprite( (int)_cardDataList[ _selectedIndex ].id );
								_selectCardSeriesId = (int)_cardDataList[ _selectedIndex ].seriesId;

								_3DCharaViewer.SetCameraActive( false );
								_modelDownloadButton.SetActive( false );

								_stageSprite.gameObject.SetActive( true );

								_viewStatus = eViewStatus.Petit;

								_rotateButton.isEnabled = false;
								_allButton.isEnabled = false;

								_3DCharaViewer.SetCameraControllLockFlag( 127 );

								SwitchActiveEnableCostumeButton( false );
							}
						}
						break;
					case "3D":
						{
							// Switching to 3D shows the viewer and loads the model.
							// ChangeCharaModel shows the download button instead when bundles are
							// missing. All stays disabled.
							if( _viewStatus != eViewStatus.ThreeDimension )
							{
								SetSwitchTypeImage( i, eButtonOnOff.On );

								_charaStandObject.SetActive( false );
								_petitCharaObject.gameObject.SetActive( false );

								_3DCharaViewer.gameObject.SetActive( true );
								_3DCharaViewer.SetCameraActive( true );

								_rotateButton.isEnabled = true;
								_allButton.isEnabled = false;

								SetupCostumeChangeButton( (int)_cardDataList[_selectedIndex].seriesId );

								ChangeCharaModel( (int)_cardDataList[ _selectedIndex ].seriesId );

								_3DCharaViewer.SubCameraControllLockFlag( CharaViewer3DCameraController.ControllType.RotateHorizon );

								_viewStatus = eViewStatus.ThreeDimension;
							}
						}
						break;
				}
			}
			else
			{
				SetSwitchTypeImage( i, eButtonOnOff.Off );
			}
		}
	}

	/// <summary>
	/// 表示モードボタンの画像切り換え.
	/// </summary>
	private void SetSwitchTypeImage( int switchNum, eButtonOnOff buttonOnOff = eButtonOnOff.Off )
	{
		// Indexes outside _switchButtons are ignored.
		if( switchNum < _switchButtons.Length )
		{
			StageButton2D aButton = _switchButtons[ switchNum ].GetComponent<StageButton2D>();

			//ボタン画像選択.
			if( buttonOnOff == eButtonOnOff.On )
			{
				switch( (eViewStatus)switchNum )
				{
					case eViewStatus.Normal:    aButton.normalSprite = TAB_LEFT_ON;
						break;
					case eViewStatus.ThreeDimension:    aButton.normalSprite = TAB_RIGHT_ON;
						break;
					default:    aButton.normalSprite = TAB_CENTER_ON;
						break;
				}
			}
			else
			{
				switch( (eViewStatus)switchNum )
				{
					case eViewStatus.Normal:    aButton.normalSprite = TAB_LEFT_OFF;
						break;
					case eViewStatus.ThreeDimension:    aButton.normalSprite = TAB_RIGHT_OFF;
						break;
					default:    aButton.normalSprite = TAB_CENTER_OFF;
						break;
				}
			}

			//テキストの色制御.
			UILabel[] aLabels = aButton.GetComponentsInChildren<UILabel>(true);
			int aLength = aLabels.Length;
			for( int i = 0; i < aLength; i++ )
			{
				if( buttonOnOff == eButtonOnOff.On )
				{
					NGUISurpport.SetTextFormat( aLabels[ i ], TextDefine.eFontSize.Size_17, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Tab );
				}
				else
				{
					NGUISurpport.SetTextFormat( aLabels[ i ], TextDefine.eFontSize.Size_17, TextDefine.eFontColor.Black, TextDefine.eTextType.White_Tab );
				}
			}
		}
	}

	/// <summary>
	/// ペットと3Dのボタンのスイッチ.
	/// </summary>
	private void SetTabButtonVisible( bool flag )
	{
		// Hides or shows every tab together. SetAll and SetRotate hide them, and OnClick shows
		// them again.
		for( int i = 0; i < _switchButtons.Length; i++ )
		{
			_switchButtons[ i ].SetActive( flag );
		}
	}

	/// <summary>
	/// ペットビューのステージ画像セット.
	/// </summary>
	private void SetPetitStageImage( MasterCardData.CardData masterCardData )
	{
		// Rarities 1-2 map to 1, 3-4 to 2, 5-6 to 3 and 7-8 to 4; any other rarity leaves 0. For a
		// numeric attribute 2 and rarity 5 the sprite is petit_stage_02_3.
		int aStagePetitNumber = 0;

		//レア度での差分用ステージ画像へのパス.
		switch( (int)masterCardData.rarity )
		{
			case 1:
			case 2:
				aStagePetitNumber = (int)ePetitStagePath.Normal;
				break;
			case 3:
			case 4:
				aStagePetitNumber = (int)ePetitStagePath.Rare;
				break;
			case 5:
			case 6:
				aStagePetitNumber = (int)ePetitStagePath.SRare;
				break;
			case 7:
			case 8:
				aStagePetitNumber = (int)ePetitStagePath.SSRare;
				break;
		}

		//パスが出来上がったら判定測箇所の適用.
		string aStagePetitPath = string.Format( PETIT_STAGE, masterCardData.attribute, aStagePetitNumber );
		_stageSprite.spriteName = aStagePetitPath;

		// The sprite is resized to match the size of the newly chosen sprite.
		ResourcesManager.ResizeUISprite( _stageSprite );
	}
#endregion //gallery-viewer

#region Create 3D Character Viewer
	/// <summary>
	/// The viewer is created in Awake, initialized in InitStart and destroyed in PrepareEndView.
	/// </summary>
	private CharaViewer3D		_3DCharaViewer;
	/// <summary>
	/// Card id last passed to ChangeCharaModel, which is a seriesId at every call site here.
	/// LoadCharacterModel loads this id.
	/// </summary>
	private int					_currentCardId;
	/// <summary>
	/// Position in CostumeSelectManager.visibleCostumeIdList used by the change button.
	/// </summary>
	private int					_currentCostumeIndex = 0;
	private int					_currentCostumeId	 = 0;

	private void Create3DCharaViewer()
	{
		// The viewer receives the card and chara master tables directly.
		_3DCharaViewer = CharaViewer3D.Create( _prefab3DCharaViewer, null );
		_3DCharaViewer.masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
		_3DCharaViewer.masterCharaData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCharaData;
	}
	private void Destroy3DCharaViewer()
	{
		// Returns early once the viewer has been destroyed, so a second call does nothing.
		if( _3DCharaViewer == null )
		{
			return;
		}

		Destroy( _3DCharaViewer.gameObject );
		_3DCharaViewer = null;
	}

	private void Init3DCharaViewer()
	{
		var param = new CharaViewer3D.ViewerParam();

		param._viewportRect				= new Rect( 0.0f, 0.0f, 1.0f, 1.0f ); // 描画ビュー.
		// The viewport rect is normalized, while the input rect is in pixels and covers the whole
		// screen.
		param._inputRect					= new Rect( 0.0f, 0.0f, Screen.width, Screen.height );

		param._cameraOffsetPos			= new Vector3( VIEWER_OFFSET_POS_X, VIEWER_OFFSET_POS_Y, 0.0f );//カメラオフセット

		param._cameraDepth				= VIEWER_CAMERA_DEPTH;
		param._cameraDistanceMax			= VIEWER_CAMERA_MAX_DISTANCE;
		param._isUseAssetBundle			= true;

		param._isSimpleMode				= false;

		param._controllRotateSensitivity	= VIEWER_ROTATE_SENSITIVITY;
		param._controllMoveSensitivity	= VIEWER_MOVE_SENSITIVITY;
		param._controllPinchSensitivity	= VIEWER_PINCH_SENSITIVITY;

		param._controllLockFlags			= 127; // 127 := 0x7f => 1111111 .

		_3DCharaViewer.Init( ref param );
		// The viewer is kept inactive until the 3D tab is chosen.
		_3DCharaViewer.gameObject.SetActive( false );

		_isExistCommonModelAsset = false;
	}

	private void InitCostumeInfo()
	{
		_costumeIdList.Clear();
		_currentCostumeIndex = 0;
		_currentCostumeId = 0;

		// With DRESS_SHOP_ENABLE, the select button is kept but disabled and the change button is
		// destroyed. Otherwise, _costumeIdList takes the common dress list without entries equal
		// to 100 and the select button is destroyed.
		if( GameDefine.DRESS_SHOP_ENABLE )
		{
			SetCostumeButtonEnable( false );
			Destroy( _costumeChangeButton.gameObject );
		}
		else
		{
			List<ObscuredInt> commonDressList = TempData.instance.dressTempData.commonDressList;
			for ( int i = 0; i < commonDressList.Count; i++ )
			{
				if ( (int)commonDressList[i] == 100 )
					continue;

				_costumeIdList.Add( commonDressList[i] );
			}

			Destroy( _costumeSelectButton.gameObject );
		}
	}
	private StageButton2D GetCostumeButton()
	{
		// Returns the button InitCostumeInfo keeps for the current setting.
		if( GameDefine.DRESS_SHOP_ENABLE )
		{
			return _costumeSelectButton;
		}

		return _costumeChangeButton;
	}
	private void SetCostumeChangeButtonActive( bool isActive )
	{
		StageButton2D button = GetCostumeButton();
		// Returns early when no costume button is referenced.
		if( button == null )
		{
			return;
		}

		button.gameObject.SetActive( isActive );
	}

	private void SetCostumeButtonEnable( bool isEnable )
	{
		StageButton2D button = GetCostumeButton();
		if( button == null )
		{
			return;
		}

		button.isEnabled = isEnable;
	}

	private void SwitchActiveEnableCostumeButton( bool value )
	{
		// The select button for DRESS_SHOP_ENABLE is only enabled or disabled; the change button
		// is shown or hidden.
		if( GameDefine.DRESS_SHOP_ENABLE )
		{
			SetCostumeButtonEnable( value );
		}
		else
		{
			SetCostumeChangeButtonActive( value );
		}
	}

	private void SetupCostumeChangeButton( int cardId )
	{
		// The costume button is offered only for cards whose model dress id is a common dress.
		int modelDressId = StageUtil.GetModelDressId( cardId );
		if( StageUtil.IsModelCommonDressId( modelDressId ) )
		{
			SwitchActiveEnableCostumeButton( true );
		}
		else
		{
			SwitchActiveEnableCostumeButton( false );
		}
	}

	private int GetSelectCostumeId( int cardId )
	{
		// Cards whose model uses a common dress take the current costume; all other cards get 0.
		int modelDressId = StageUtil.GetModelDressId( cardId );
		if( StageUtil.IsModelCommonDressId( modelDressId ) )
		{
			return _currentCostumeId;
		}

		return 0;
	}

	private void SetupViewerAssetBundle( int cardId, ref List<string> assetBundleList )
	{
		// Collects the card's animation bundle names and registers each of them with the viewer.
		CharaViewer3DUtil.GetAssetBundleList( cardId, ref assetBundleList );

		for( int i = 0; i < assetBundleList.Count; i++ )
		{
			_3DCharaViewer.AddAnimationAsset( assetBundleList[ i ] );
		}
	}

	/// <summary>
	/// True once any common-dress model is known to have all bundles local. ChangeCharaModel then
	/// skips CheckAssetBundle and may enable the costume button.
	/// </summary>
	private bool _isExistCommonModelAsset = false;

	private void CheckAssetBundle( int cardId )
	{
		// シティー運用では無効化.
		if( GameDefine.DRESS_SHOP_ENABLE )
		{
			return;
		}

		int modelDressId = StageUtil.GetModelDressId( cardId );
		if( !StageUtil.IsModelCommonDressId( modelDressId ) )
		{
			return;
		}

		List<string> assetBundleList = new List<string>();

		// Loads each common costume into the viewer without displaying it and checks its bundles.
		// One complete set is enough to set _isExistCommonModelAsset.
		for ( int i = 0; i < _costumeIdList.Count; i++ )
		{
			_3DCharaViewer.ChangeCharacter( cardId, _costumeIdList[i], false );
			assetBundleList.Clear();
			SetupViewerAssetBundle( cardId, ref assetBundleList );

			if ( _3DCharaViewer.isExistAllAssetBundle() )
				_isExistCommonModelAsset = true;
		}
	}

	private void ChangeCharaModel( int cardId )
	{
		// Ignored while a load is in progress.
		if( _3DCharaViewer.isLoading ) return;

		//初回ロード時、アセットバンドルの存在チェック処理を実行
		if( _currentCardId != cardId && !_isExistCommonModelAsset )
		{
			CheckAssetBundle( cardId );
		}

		//カードが切り替わった場合、着せ替えリストを再生成
		if( _currentCardId != cardId )
		{
			// The visible costume list is rebuilt only when the card changes.
			SingletonMonoBehaviour<CostumeSelectManager>.instance.CreateVisibleCostumeList( cardId );
		}

		_currentCardId = cardId;
		int costumeId = GetSelectCostumeId( cardId );

		// Animation bundles are registered only when ChangeCharacter returns true.
		bool isChange = _3DCharaViewer.ChangeCharacter( cardId , costumeId , false );
		if( isChange )
		{
			List<string> assetBundleList = new List<string>();
			SetupViewerAssetBundle( cardId, ref assetBundleList );
		}

		//モデルアセットが保存されていなかったら
		if( !_3DCharaViewer.isExistAllAssetBundle() )
		{
			//ダウンロードボタン表示
			_modelDownloadButton.SetActive(true);
			_rotateButton.isEnabled = false;
		}

		// The steps below run only when the viewer reported a change.
		if( !isChange )
		{
			return;
		}

		_rotateButton.isEnabled = false;
		_3DCharaViewer.SetCameraActive( false );

		//着せ替え選択無効.
		SetCostumeButtonEnable( false );

		//着せ替えボタンの表示制御.
		SetupCostumeChangeButton( cardId );

		//モデルアセットが保存されている場合.
		if( _3DCharaViewer.isExistAllAssetBundle() )
		{
			//ダウンロードボタン非表示
			_modelDownloadButton.SetActive( false );

			//ダウンロードしたらもう一度モデルをロード
			LoadCharacterModel();
		}
		else
		{
			if( !GameDefine.DRESS_SHOP_ENABLE && _isExistCommonModelAsset )
			{
				SetCostumeButtonEnable( true );
			}
		}
	}

	private void LoadCharacterModel()
	{
		// Ignored while a load is in progress.
		if ( _3DCharaViewer.isLoading ) return;

		//.モデル表示終了するまで各ボタン押下を阻止.
		SceneManager.instance.SetMaskActive( true );
		// Input stays locked and the mask stays up until the timer in OnEndLoadCharacterModel
		// releases them.
		_backKeyFlag = false;

		//ロード中は着せ替え選択を無効化.
		SetCostumeButtonEnable( false );

		//再ロードの場合にリセットしとく
		//ロード終了までは、2点制御に関する情報はリセットしておく.
		_3DCharaViewer.ResetCamera();
		_3DCharaViewer.SetCameraControllLockFlag( 127 );

		//ローディングアイコン表示
		_lodingIcon.StartAnim();

		List<string> assetBundleNameList = new List<string>();
		// The resource list is built from _currentCardId, so ChangeCharaModel must have set it
		// first.
		CharaViewer3DUtil.GetResouceList( _currentCardId, ref assetBundleNameList );

		// OnEndLoadCharacterModel runs once every listed bundle has loaded.
		StartCoroutine( _3DCharaViewer.LoadAll( assetBundleNameList , OnEndLoadCharacterModel ) );
	}

	private void OnEndLoadCharacterModel()
	{
		// Limits the camera height from the loaded character, then starts animation 0.
		_3DCharaViewer.SetCameraHeightLimitCharaBase();

		//アニメーションの再生
		_3DCharaViewer.ChangeAnimation( 0, true );

		//リセットタイミング調整用.
		NGUISurpport.Timer( this, _clothResetStartTime, ()
			=>
			{
				// The cloth reset runs after _clothResetStartTime.
				_3DCharaViewer.ResetCharaCloth();
			}
		);

		//処理が行われていく関係上、コールバック作成でビューとの関係性を隔てる.
		NGUISurpport.Timer( this, _loadEndWaitTime, ()
			=>
			{
				//ビューワー制御許可.
				_3DCharaViewer.SaveCamera();
				// After _loadEndWaitTime, the camera state is saved and turned on, the animation
				// is unpaused and horizontal rotation is unlocked.
				_3DCharaViewer.SetCameraActive( true );
				_3DCharaViewer.PauseAnimation( false );

				//縦回転.
				_3DCharaViewer.SubCameraControllLockFlag( CharaViewer3DCameraController.ControllType.RotateHorizon );

				//.各ボタンの押下を許可する.
				_rotateButton.isEnabled = true;

				_backKeyFlag = true;

				//ローディングアイコン非表示
				_lodingIcon.FinishAnim();

				// A model that uses a common dress confirms that common assets exist and enables
				// the costume button.
				int modelDressId = StageUtil.GetModelDressId( _currentCardId );
				if( StageUtil.IsModelCommonDressId( modelDressId ) )
				{
					_isExistCommonModelAsset = true;
					SetCostumeButtonEnable( true );
				}

				//.ボタン押下の阻止を解除.
			    SceneManager.instance.SetMaskActive( false );
			}
		);
	}

#endregion // Create 3D Character Viewer
    /// <summary>
    /// ロード後処理
    /// ギャラリー演出で使用するアセットの情報を、ローカルステッタスに残さない
    /// </summary>
    public override void FinishLoadFadeIn()
    {
        // Unloads the atlases that FinishLoad loaded, using the same _assetList.
        SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList( _assetList );

        //ギャラリー再生後に復帰して、続けてドキドキ演出を見る場合は、再度アセットDLしない為
        //アセットリストのリリースは行わない
        if( !GalleryManager.Instance.CheckNextScene() )
        {
            //ギャラリー演出で使用したダウンロードアセット情報を削除
            GalleryResourceController.Instance.ReleaseLoadTemporaryList();
        }

        // Temporary gallery bundles are kept when GalleryManager reports a following scene, so
        // replaying an animation does not download them again.
        base.FinishLoadFadeIn();
    }
}
}
