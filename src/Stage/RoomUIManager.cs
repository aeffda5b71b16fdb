/*
 * Holds the room screen's UI references and sets them up for the view being shown. These are the
 * buttons, labels, anchors, popup prefabs and popup instances. Start caches the RoomDataManager,
 * marks the UI as shown, initialises the two slide-in panels and the room name. InitUI is a
 * coroutine that reads the current view id from SceneManager and shows either the own-room or the
 * other-room button set. It then adds NEW badges, the tutorial text box or the side bar, sets the
 * like button and room labels, and finally calls the callback. SetActiveUI shows or hides the UI
 * parts together with the header and footer, and has its own path in View control mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Stage
{
	public partial class RoomUIManager : SingletonMonoBehaviour<RoomUIManager>
	{
        //いいね数増加バチ表示のパス
        private const string LIKE_LOG_BATCH_ANIME_FILE = "Anime/Common/pf_fl_cmn_fukidashi_00";
        /// <summary>
        /// Path of the number text node, relative to the root of the speech-bubble animation; it is
        /// the same string as SHOP_NEW_BATCH_TEXT_PATH.
        /// </summary>
        private const string LIKE_LOG_BATCH_TEXT_PATH = "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00";
        /// <summary>
        /// Same value as ROOM_NEW_BATCH_ANIME_SORT_ORDER (10100), so the like-count badge and the
        /// NEW badges sit at one level, below the popup orders of 12000 and up.
        /// </summary>
        private const int LIKE_LOG_BATCH_ANIME_SORT_ORDER = 10100;

        //みせるくん矢印アニメーションのパス
        private const string ARROW_ANIME_FILE = "Anime/Tutorial/pf_fl_tutorial_touchIcon_00";
        /// <summary>
        /// At 13000 the arrow draws above type-1 popups (12000) and at the same order as
        /// ROOOM_SIMPLE_POPUP_ORDER.
        /// </summary>
        private const int ARROW_ANIME_SORT_ORDER = 13000;

        //NEWバッチ用アニメーションのパス
        private const string SHOP_NEW_BATCH_ANIME_FILE = "Anime/Common/pf_fl_cmn_fukidashi_00";
        private const string SHOP_NEW_BATCH_TEXT_PATH = "MOT_root/OBJ_dum_num_00/MOT_dum_num_00/TXT_txt_num00";
        /// <summary>
        /// InitUI passes this order for both the shop-button and the side-bar NEW badges.
        /// </summary>
        private const int ROOM_NEW_BATCH_ANIME_SORT_ORDER = 10100;

        /// <summary>
        /// Depth and sort order are kept as separate values: this one is the depth, the sort orders
        /// follow.
        /// </summary>
        private const int POPUP_DEPTH_TYPE1 = 1200;        //両ボタン　ポップアップの現在の深度
		private const int POPUP_SORTORDER_TYPE1 = 12000;    //ポップアップの深度
		/// <summary>
		/// Type-2 popups use 16000, above type-1 popups (12000) and simple popups (13000).
		/// </summary>
		private const int POPUP_SORTORDER_TYPE2 = 16000;    //ポップアップの深度
		private const float POPUP_TITL_HEIGHT_TYPE1 = 350f;   //両ボタン　ポップアップの画像サイズ

        private const string SIDE_BAR_TEX_ARROW_L = "icon_arrow_03_l";
        private const string SIDE_BAR_TEX_ARROW_R = "icon_arrow_03_r";
        /// <summary>
        /// The side-bar badge offsets are passed as the last two arguments of
        /// RoomFlashAnimation.Init, placing the badge relative to the side-bar button.
        /// </summary>
        private const float SIDE_BAR_NEW_ICON_POS_X = 22.0f;
        private const float SIDE_BAR_NEW_ICON_POS_Y = 12.0f;
        /// <summary>
        /// Offsets for the shop-button badge, passed the same way in InitUI.
        /// </summary>
        private const float SHOP_NEW_ICON_POS_X = 45.0f;
        private const float SHOP_NEW_ICON_POS_Y = 45.0f;
        private const float SIDE_BAR_SLIDE_ADJUST = -50.0f;

        private const float ROOM_CHANGE_POP_UP_HEIGHT = 283f;    //ルーム切替ポップアップの高さ

        private const float ROOM_CHANGE_IMPOSSIBLE_POP_UP_HEIGHT = 400f;    //切替不可時ポップアップの高さ
		/// <summary>
		/// Public so other classes can place simple popups. Depth 1210 is just above
		/// POPUP_DEPTH_TYPE1 (1200), and order 13000 lies between the two popup sort orders.
		/// </summary>
		public const int ROOOM_SIMPLE_POPUP_DEPTH = 1210;   //シンプルポップアップの深度
		public const int ROOOM_SIMPLE_POPUP_ORDER = 13000;  //シンプルポップアップの表示順
		
		/// <summary>
		/// The three positions are spaced 102 apart: 85, 187 (85+102) and 289 (187+102).
		/// </summary>
		private const float MYSET_DISABLE_SIZE = 344f;			//サイズ
		private const float MYSET_DISABLE_POS_GIVE_PRESENT = 85f;	//位置
		private const float MYSET_DISABLE_POS_ROOM_EFFECT = 187f;	//位置
		private const float MYSET_DISABLE_POS_ALL_RECEIPT = 289f;   //位置

        //シリアライズフィールド
		[SerializeField]
		private GameObject _roomUIGameObject;
		[SerializeField]
		private GameObject _roomPopupGameObject;
        /// <summary>
        /// InitUI switches both arrays as groups: in Room_Mine and Room_Tutorial every own-room
        /// object is activated and every other-room object deactivated, and Room_Other does the
        /// reverse.
        /// </summary>
        [SerializeField] private GameObject[] _myRoomButtons;
        [SerializeField] private GameObject[] _othersRoomButtons;

        /// <summary>
        /// SetActiveUI toggles the bottom, bottom-left and bottom-right anchors; the center anchor
        /// is only exposed through roomUICenter.
        /// </summary>
        [SerializeField] private UIAnchor _roomUIBottomRight;
		[SerializeField] private UIAnchor _roomUIBottomLeft;
        [SerializeField] private UIAnchor _roomUIBottom;
        [SerializeField] private UIAnchor _roomUICenter;
        /// <summary>
        /// Both panels get Init(false, true) in Start.
        /// </summary>
        [SerializeField] private ViewInOutAnime _rightInObject;
		[SerializeField] private ViewInOutAnime _leftInObject;

		/// <summary>
		/// Shown or hidden together with the other UI parts in SetActiveUI.
		/// </summary>
		[SerializeField] private StageButton2D _fullDispButton;                    // UI表示on/off
		/// <summary>
		/// In Room_Other the parent of this button is hidden, so every sibling under that parent
		/// goes with it.
		/// </summary>
		[SerializeField] private StageButton2D _viewModeSwitchButton;              // ビューモード切り替え
		/// <summary>
		/// InitUI attaches the shop NEW badge to this button's GameObject.
		/// </summary>
		[SerializeField] private StageButton2D _shopButton;                        // みせるくんショップ
        [SerializeField] private StageButton2D _storehouseButton;                  // 倉庫

        [SerializeField] private StageButton2D _allReceiptButton;                  // アイテム/受取一括      
		[SerializeField] private StageButton2D _mySetButton;                       // 部屋着替え/一括設定
		/// <summary>
		/// Hidden in the tutorial and in other players' rooms.
		/// </summary>
		[SerializeField] private StageButton2D _likeLogButton;                     // お客さんログ
		[SerializeField] private StageButton2D _likeButton;                        // みせるコイン＆いいねボタン
		[SerializeField] private UISprite      _likeButtonIcon;                    // みせるコイン＆いいねボタンのスプライト  
		[SerializeField] private UISprite      _likeButtonText;                    // みせるコイン＆いいねボタンのスプライト  

		[SerializeField] private StageButton2D _myRoomButton;              // 自部屋

		[SerializeField] private StageButton2D _roomEffectButton;          // 効果削除
		/// <summary>
		/// Hidden in the tutorial and in other players' rooms, like the log button.
		/// </summary>
		[SerializeField] private StageButton2D _allReceiveButton;	// 一括受取

		[SerializeField] private StageButton2D _visitFriendsButtonMy;      // 友達の部屋へ行くボタン
		[SerializeField] private StageButton2D _visitRandomButtonMy;       // ランダムの部屋へ行くボタン
        [SerializeField] private StageButton2D _roomChangeButtonMy;        // ルーム切替

		[SerializeField] private StageButton2D _visitFriendsButton;        // 友達の部屋へ行くボタン
		[SerializeField] private StageButton2D _visitRandomButton;         // ランダムの部屋へ行くボタン
		[SerializeField] private StageButton2D _likeLogOtherButton;        // 他人の部屋用部屋閲覧ログ

		/// <summary>
		/// Enabled only when roomNumMax is greater than 1; with a single room it stays disabled.
		/// </summary>
		[SerializeField] private StageButton2D _roomChangeButtonOther;     // ルーム切替
		[SerializeField] private StageButton2D _givePresentWareHouseButton;     // 倉庫ボタン

		[SerializeField] private GameObject _viewModeButtonUI;      // ビューモードでのUIボタン

        /// <summary>
        /// Shown only in Room_Mine; hidden in every other view by InitUI.
        /// </summary>
        [SerializeField] private StageButton2D _roomRenameButton;   // 部屋名変更ボタン
		/// <summary>
		/// Set only when the stored name is non-empty; an empty name leaves whatever text the label
		/// already had.
		/// </summary>
		[SerializeField] private UILabel _roomRenameLabel;			// 部屋名変更名テキスト
		[SerializeField] private UILabel _mainRoomLabel;			// メインルーム用テキスト
		/// <summary>
		/// Sprite name is ICON_NAME_ROOM_NO plus the room id padded to two digits, e.g. id 3 gives
		/// "icon_room_03".
		/// </summary>
		[SerializeField] private UISprite _roomNumIcon;				// 部屋番号アイコン(自部屋)
		/// <summary>
		/// SetActiveUI shows or hides this plate only in Room_Mine.
		/// </summary>
		[SerializeField] private GameObject _profilePlateObject;    // プロフィールプレート
        [SerializeField] private UILabel _otherRoomNameLabel;       // 他人の部屋名テキスト
        [SerializeField] private UILabel _otherMainRoomLabel;       // 他人のメインルーム用テキスト
        [SerializeField] private UISprite _otherRoomNumIcon;        // 他人の部屋番号アイコン(他プレイヤーの部屋)

		[SerializeField] private GameObject _prefabPopupRename;		// 名称変更ポップアップ
        /// <summary>
        /// Read by other code through the mainRoomFlag property.
        /// </summary>
        private bool _mainRoomFlag;                                 // メインルームボタン押下フラグ（ON：メインルームに変更する）
        /// <summary>
        /// Exposed read-only through the inputRename property.
        /// </summary>
        private string _inputRename;                                // 名称変更：部屋名変更ワード前処理済み文字列

        /// <summary>
        /// Outside the tutorial, SideBarInit is called in the own room; in Room_Other the tween's
        /// GameObject is deactivated.
        /// </summary>
        [SerializeField] private StageButton2D _sideBarButton;         // 開閉ボタン
        [SerializeField] private TweenPosition _sideBarTween;          // スライドアニメ用
        [SerializeField] private UISprite _sideBarPlate;               // SideBar画像
        private Vector3 _sideBarPosXStart;                             // スライドアニメ始点
        private Vector3 _sideBarPosXEnd;                               // スライドアニメ終点

		[SerializeField] private GameObject _prefabPopupAllReceive;	// 一括受取のポップアップ
		[SerializeField] private GameObject _prefabPopupLikeSeparate; // 変換：いいね数のポップアップ
		[SerializeField] private GameObject _prefabPopupChangeNameConfirm;	// 変換：部屋名変更確認のポップアップ
		[SerializeField] private GameObject _prefabPopupAllReceipt;	// 一括受取のポップアップ
		[SerializeField] private GameObject _prefabPopupAllReceiptResult;   // 一括受取結果のポップアップ
		[SerializeField] private GameObject _prefabPopupMysetList;			// きせかえリストのポップアップ
		[SerializeField] private GameObject _prefabPopupMysetConfir;	// きせかえ確認のポップアップ
		[SerializeField] private GameObject _prefabPopupMysetResult;        // きせかえ結果のポップアップ
        [SerializeField] private GameObject _objectNowLoadingAnim;          // Nowloading演出OBJ

        /// <summary>
        /// InitUI resets it with SetStartPos and deactivates it; SetActiveUI reactivates it only
        /// when showing the UI in View control mode.
        /// </summary>
        [SerializeField] private RoomScreenThumbnail _roomScreenThumbnail;  // スクリーンショット
		/// <summary>
		/// Filled by SetAllData when entering another player's room.
		/// </summary>
		[SerializeField] private RoomOtherProfilePanel _otherProfilePlate;  // 他プレイヤーのプロフィールプレート

        /// <summary>
        /// Cached in Start and used by InitUI in every view, so Start must run before InitUI or the
        /// room-name lookup throws on a null reference.
        /// </summary>
        private RoomDataManager _roomDataManager;

        private Popup _popupTitleS;				// S場合オブジェクト
		private Popup _popupTitleSSub;			// S場合オブジェクト
		private Popup _popupNoTitleS;			// S場合オブジェクト
        private Popup _popupTitleL;				// L場合オブジェクト
		private Popup _popupNoTitleL;			// L場合オブジェクト

		private RoomPopupStorehouse _popupStorehouse;		            // 倉庫ポップアップ
		private RoomPopupShop _popupShop;				                // みせるくんショップポップアップ
		private RoomPopupLikeLog _popupLikeLog;						    // ログ
		private RoomPopupEffect _popupEffect;							// 凸演出
		private RoomPopupSoundBoothTop _popupSoundBoothTop;			    // サウンドブース（トップ）
		private RoomPopupSoundBoothDetail _popupSoundBoothDetail;		// サウンドブース（詳細）
		private RoomPopupBuyConfirm _popupBuyConfirm;					// 購入確認
		private RoomPopupBuyConclude _popupBuyConclude;				    // 購入完了
		private RoomPopupSellConfirm _popupSellConfirm;				    // 売却前確認
		private RoomPopupSellWarning _popupSellWarning;				    // 売却注意
		private RoomPopupSellConclude _popupSellConclude;				// 売却完了
		private RoomPopupStoreConfirm _popupStoreConfirm;				// 収納前確認
		private RoomPopupStoreConclude _popupStoreConclude;			    // 収納完了
		private RoomPopupLevelupConfirm _popupLevelupConfirm;			// レベルアップ確認
		private RoomPopupLevelupCancelConfirm _popupLevelupCancelConfirm;	    // レベルアップキャンセル前確認
		private RoomPopupLevelupCancelConclude _popupLevelupCancelConclude;	    // レベルアップキャンセル完了
		private RoomPopupLevelupShortenConfirm _popupLevelupShortenConfirm;	    // レベルアップ短縮
		private RoomPopupExpandStorehouseConfirm _popupExpandStorehouseConfirm;	// 倉庫拡張確認
		private RoomPopupExpandStoreHouseConclude _popupExpandStorehouseConclude;	            // 倉庫拡張完了
		private RoomPopupInfo _popupInfo;								                        // インフォ
		private RoomPopupLikeReward _popupLikeReward;					                        // いいね受取
		private RoomPopupLikedReward _popupLikedReward;					                        // 褒められた報酬受取演出
		private RoomPopupBuyMusicConfirm _popupBuyMusicConfirm;			                        // ミュージック購入確認
		private RoomPopupBuyMusicConclude _popupBuyMusicConclude;		                        // ミュージック購入完了
		private RoomPopupBuyMusicConclude _popupBuyMusicConcludeLive;	                        // ミュージック購入完了
		private RoomPopupGivePresentConfirm _popupGivePresentConfirm;	                        // プレゼント確認
		private RoomPopupFriendsList _popupFriendsList;					                        // フレンドリスト
		private RoomPopupVisitRandomConfirm _popupVisitRandomConfirm;	                        // ランダム部屋へ行く確認
		private RoomPopupLevelupError _popupLevelupError;				                        // レベルアップエラー
		private LiveResultHeartMaxPopup _popupGiveHeartMax;			                            // ハート上限

		private RoomPopupRename _popupRename;							                    // 部屋名変更
        private RoomPopupRoomChange _popupRoomChangeConfirm;                                // ルーム切替
        private RoomPopupRoomImpossibleChange _popupRoomChangeImpossibleConfirm;            // ルーム切替できない
		private RoomPopupAllReceive _popupAllReceive;						                // 一括受取のポップアップ
		private RoomPopupLikeNumSeparate _popupLikeSeparate;			                    // 変換：いいね数のポップアップ
		private RoomPopupChangeNameConfirm _popupChangeNameConfirm;			                // 変換：部屋名変更確認のポップアップ
		private RoomPopupItemReceive _popupItemReceive;						                // 受け取り完了のポップアップ
		private RoomPopupAllReceipt _popupAllReceipt;						                // 一括受取のポップアップ
		private RoomPopupAllReceiptResult _popupAllReceiptResult;			                // 一括受取結果のポップアップ
		private RoomPopupMysetList _popupMysetList;							                // きせかえリストのポップアップ
		private RoomPopupMysetConfirm _poupMysetConfirm;					                // きせかえ確認のポップアップ
		private RoomPopupMysetResult _poupMysetResult;						                // きせかえ結果のポップアップ

		private RoomTutorialTextBox _tutorialTextBox;					                // チュートリアル用テキストボックス
		private TutorialTextureManager _tutorialManager;						        // チュートリアル用テキストマネージャー

		private bool _fullDisp;												            // UI表示on/off

		/// <summary>
		/// Its count is exposed as openPopupCount.
		/// </summary>
		private List<Popup> _openPopupList = new List<Popup>();							// 表示中のポップアップ
        
        /// <summary>
        /// One delegate per button type, since the dictionary holds a single value per key.
        /// </summary>
        private Dictionary<RoomUIManager.eButtonType, EventDelegate> _buttonEventDelegateDatas = new Dictionary<RoomUIManager.eButtonType, EventDelegate>();//登録したイベント管理

        /// <summary>
        /// Unlike button events, each popup type can hold a list of delegates.
        /// </summary>
        private Dictionary<RoomUIManager.ePopupType, List<EventDelegate>> _popupButtonEventDelegateDatas = new Dictionary<RoomUIManager.ePopupType, List<EventDelegate>>();//登録したイベント管理

		/// <summary>
		/// Starts as true, so the side bar is treated as closed until changed.
		/// </summary>
		private bool _isSideBarHide = true;					                            // サイドバー非表示中

		/// <summary>
		/// Each badge animation is created lazily with ??, so a repeated InitUI reuses the existing
		/// instance instead of replacing it.
		/// </summary>
		private RoomFlashAnimation _likeCountAnime;	// いいね数のアニメ
		private RoomFlashAnimation _arrowAnime;	// 矢印のアニメ
        private RoomFlashAnimation _shopNewAnime;	// ショップNEWのアニメ
		private RoomFlashAnimation _sideBarNewAnime;	// サイドバーNEWのアニメ
		private MelvefenPlayer _loadingFlashAnimeLoading;					                // ロード中アニメーション制御用

        /// <summary>
        /// Starts at NONE and is exposed read-only through tutorialArrowType.
        /// </summary>
        private RoomDefine.eTutorialArrowType _tutorialArrowType = RoomDefine.eTutorialArrowType.NONE;      // チュートリアル:カーソル情報

        // 全受取データ
        private Dictionary<int,AllReciveData> _allReceiveData = new Dictionary<int,AllReciveData>();
        /// <summary>
        /// Both dictionaries are returned by reference through their properties, so callers change
        /// the same instances this class holds.
        /// </summary>
        private Dictionary<int,AllReciveData> _allReceiveDataForRoomItem = new Dictionary<int,AllReciveData>();

		//------------------------------------------------------------------------
		//インスペクタのフィールド
		//------------------------------------------------------------------------
		[SerializeField] private GameObject _prefabPopupTitleS;			// S場合オブジェクト
		[SerializeField] private GameObject _prefabPopupNoTitleS;		// S場合オブジェクト
		[SerializeField] private GameObject _prefabPopupTitleL;			// L場合オブジェクト
		[SerializeField] private GameObject _prefabPopupNoTitleL;		// L場合オブジェクト
		[SerializeField] private GameObject _prefabPopupStorehouse;	    // 倉庫ポップアップのプレハブ
		[SerializeField] private GameObject _prefabPopupShop;			// みせるくんショップポップアップのプレハブ
		[SerializeField] private GameObject _prefabPopupLikeLog;		// ログポップアップのプレハブ
		[SerializeField] private GameObject _prefabPopupFriendsList;	// フレンドリストのプレハブ
		[SerializeField] private GameObject _prefabPopupSoundBoothTop;	// サウンドブース（トップ）のプレハブ
		[SerializeField] private GameObject _prefabPopupSoundBoothDetail;	// サウンドブース（詳細）のプレハブ
		[SerializeField] private GameObject _prefabPopupEffect;		// 凸演出のプレハブ
		[SerializeField] private GameObject _prefabPopupBuyConfirm;	// 購入確認のプレハブ
		[SerializeField] private GameObject _prefabPopupBuyConclude;	// 購入完了のプレハブ
		[SerializeField] private GameObject _prefabPopupSellConfirm;	// 売却前確認のプレハブ
		[SerializeField] private GameObject _prefabPopupSellWarning;	// 売却注意のプレハブ
		[SerializeField] private GameObject _prefabPopupSellConclude;	// 売却完了のプレハブ
		[SerializeField] private GameObject _prefabPopupStoreConfirm;	// 収納前確認のプレハブ
		[SerializeField] private GameObject _prefabPopupStoreConclude;	// 収納完了のプレハブ
		[SerializeField] private GameObject _prefabPopupLevelupConfirm;	// レベルアップ確認のプレハブ
		[SerializeField] private GameObject _prefabPopupLevelupCancelConfirm;	// レベルアップキャンセル前確認のプレハブ
		[SerializeField] private GameObject _prefabPopupLevelupCancelConclude;	// レベルアップキャンセル完了のプレハブ
		[SerializeField] private GameObject _prefabPopupLevelupShortenConfirm;	// レベルアップ短縮のプレハブ
		[SerializeField] private GameObject _prefabPopupLevelupShortenError;	// レベルアップ短縮エラーのプレハブ
		[SerializeField] private GameObject _prefabPopupExpandStorehouseConfirm;	// 倉庫拡張確認のプレハブ
		[SerializeField] private GameObject _prefabPopupExpandStoreHouseConclude;	// 倉庫拡張完了のプレハブ
		[SerializeField] private GameObject _prefabPopupInfo;					// インフォのプレハブ
		[SerializeField] private GameObject _prefabPopupLikeReward;			// いいね受取のプレハブ
		[SerializeField] private GameObject _prefabPopupLikedReward;			// ほめられ受取演出プレハブ
		[SerializeField] private GameObject _prefabPopupSoundBoothMusicDownload;	// ミュージックダウンロードのプレハブ
		[SerializeField] private GameObject _prefabPopupBuyMusic;				// ミュージック購入のプレハブ
		[SerializeField] private GameObject _prefabPopupBuyMusicConclede;		// ミュージック購入完了のプレハブ
		[SerializeField] private GameObject _prefabPopupBuyMusicConcledeLive;	// ミュージック購入完了のプレハブ
		[SerializeField] private GameObject _prefabPopupGivePresentConfirm;	// プレゼント確認のプレハブ
		/// <summary>
		/// Instantiated under _roomUIGameObject at 0,0 only in Room_Tutorial.
		/// </summary>
		[SerializeField] private GameObject _prefabTutorialTextBox;			// チュートリアルのテキストボックスのプレハブ
		[SerializeField] private GameObject _prefabTutorialManager;			// チュートリアルのテキスト管理クラスのプレハブ
		[SerializeField] private GameObject _prefabPopupVisitRandomConfirm;	// ランダム部屋へ行く確認のプレハブ
        [SerializeField] private GameObject _prefabPopupRoomChange;                   // ルーム切替のプレハブ
        [SerializeField] private GameObject _prefabPopupRoomChangeImpossible;         // ルーム切替できないのプレハブ
		[SerializeField] private GameObject _prefabPopupItemReceive;         // 受け取り完了ポップアップ

		// ボタンのアイコン・テキスト
		[SerializeField] private GameObject shopButtonIcon;
		/// <summary>
		/// Icon and text objects come in pairs, each matched by a static position vector below.
		/// </summary>
		[SerializeField] private GameObject shopButtonText;
		
		[SerializeField] private GameObject effectButtonIcon;
		[SerializeField] private GameObject effectButtonText;

		[SerializeField] private GameObject storeHouseButtonIcon;
		[SerializeField] private GameObject storeHouseButtonText;
			
		[SerializeField] private GameObject likeLogButtonIcon;
		[SerializeField] private GameObject likeLogButtonText;
			
		private static Popup.CallbackFuncWithoutParams crs;

		/// <summary>
		/// Sprite names in pairs for the two like-button states; icon and text each have a LIKE and
		/// a LIKED variant.
		/// </summary>
		private string ICON_NAME_LIKE = "icon_button_047";
		private string ICON_NAME_LIKED = "icon_button_048";

		private string TEXT_NAME_LIKE = "text_button_019";
		private string TEXT_NAME_LIKED = "text_button_020";

        /// <summary>
        /// Prefix joined with the room id formatted as "D2" to name the room-number sprite.
        /// </summary>
        private string ICON_NAME_ROOM_NO = "icon_room_";

		//調整用
		private static Vector3 shopButtonIconPos = new Vector3( 0, 12, 0);
		private static Vector3 shopButtonTextPos = new Vector3( 0, -24, 0);

		private static Vector3 effectButtonIconPos = new Vector3( 0, 12, 0);
		private static Vector3 effectButtonTextPos = new Vector3( 0, -24, 0);

		/// <summary>
		/// The storehouse pair is offset slightly differently (11.5 and -24.3) from the other three
		/// buttons.
		/// </summary>
		private static Vector3 storeHouseButtonIconPos = new Vector3( 0, 11.5f, 0);
		private static Vector3 storeHouseButtonTextPos = new Vector3( 0, -24.3f, 0);

		private static Vector3 likeLogButtonIconPos = new Vector3( 0, 12, 0);
		private static Vector3 likeLogButtonTextPos = new Vector3( 0, -24, 0);


        public GameObject roomUIGameObject { get { return _roomUIGameObject; } }
        public GameObject roomPopupGameObject { get { return _roomPopupGameObject; } }
		public UIAnchor roomUICenter { get { return _roomUICenter; } }
		public bool mainRoomFlag { get { return _mainRoomFlag; } }
		public string inputRename { get { return _inputRename; } }
		public RoomScreenThumbnail roomScreenThumbnail { get { return _roomScreenThumbnail; } }
		public RoomOtherProfilePanel otherProfilePlate { get { return _otherProfilePlate; } }
		/// <summary>
		/// Number of entries in _openPopupList.
		/// </summary>
		public int openPopupCount { get { return _openPopupList.Count; } }

		public Popup popupTitleL { get { return _popupTitleL; } }
		public RoomPopupStorehouse popupStorehouse { get { return _popupStorehouse; } }
		public RoomPopupLikeLog popupLikeLog { get { return _popupLikeLog; } }
		public RoomPopupSoundBoothDetail popupSoundBoothDetail { get { return _popupSoundBoothDetail; } }
		public RoomPopupSellConfirm popupSellConfirm { get { return _popupSellConfirm; } }
		public RoomPopupSellWarning popupSellWarning { get { return _popupSellWarning; } }
		public RoomPopupBuyMusicConfirm popupBuyMusicConfirm { get { return _popupBuyMusicConfirm; } }
		public RoomPopupGivePresentConfirm popupGivePresentConfirm { get { return _popupGivePresentConfirm; } }

		public RoomTutorialTextBox tutorialTextBox { get { return _tutorialTextBox; } }
		public TutorialTextureManager tutorialManager { get { return _tutorialManager; } }

		public bool fullDisp { get { return _fullDisp; } }
		public RoomDefine.eTutorialArrowType tutorialArrowType { get { return _tutorialArrowType; } }

		/// <summary>
		/// Returns the live dictionary, not a copy.
		/// </summary>
		public Dictionary<int,AllReciveData> allReceiveData { get { return _allReceiveData; } }
		public Dictionary<int,AllReciveData> allReceiveDataForRoomItem { get { return _allReceiveDataForRoomItem; } }

        //---------------------------------------------------------------------------

		private void Start()
        {
            _roomDataManager = RoomSingleton<RoomDataManager>.instance;

            // _fullDisp is the inverse of UI visibility (SetActiveUI stores !activeFlag), so false
            // means the UI is shown.
            _fullDisp = false;
			_rightInObject.Init( false, true );
			_leftInObject.Init( false, true );

			// Room-name setup runs once here; InitUI fills the labels again from RoomDataManager.
			InitRoomName();
		}


		/// <summary>
		/// UIを作って配置していく
		/// </summary>
		public IEnumerator InitUI(System.Action callback)
		{
			//ルームのScreenShotは無効化しておく
			StageSceneDefine.eViewId viewId = SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId();

			// The thumbnail is put back to its start position before it is hidden, so it is
			// already placed when SetActiveUI shows it again.
			_roomScreenThumbnail.SetStartPos();
			_roomScreenThumbnail.gameObject.SetActive(false);
            // The tutorial room uses the own-room button set. A view id that is neither own,
            // tutorial nor other room skips both branches, and the buttons keep their previous
            // state.
            if(viewId == StageSceneDefine.eViewId.Room_Mine || viewId == StageSceneDefine.eViewId.Room_Tutorial){
				for( int i=0; i<_myRoomButtons.Length; i++ ){
					_myRoomButtons[i].SetActive(true);
				}
                for (int i = 0; i < _othersRoomButtons.Length; i++) {
                    _othersRoomButtons[i].SetActive(false);
                }

				if(viewId == StageSceneDefine.eViewId.Room_Mine){
					// The like-count animation object is created only for Room_Mine, not for the
					// tutorial.
					_likeCountAnime = _likeCountAnime ?? new RoomFlashAnimation();
                    // The RoomTop tutorial coroutine must finish before the NEW badges below are
                    // set up.
                    yield return StartCoroutine(StartTutorial(TutorialDefine.eTutorialHelp.RoomTop));

					// NEW用アニメをshopButtonにセットする
	                _shopNewAnime = _shopNewAnime ?? new RoomFlashAnimation();
	                // The badge is always initialised, but it plays only when the shop reports new
	                // items.
	                _shopNewAnime.Init( SHOP_NEW_BATCH_ANIME_FILE, _shopButton.gameObject,ROOM_NEW_BATCH_ANIME_SORT_ORDER, SHOP_NEW_ICON_POS_X, SHOP_NEW_ICON_POS_Y);
	                if (SingletonMonoBehaviour<WorkDataManager>.instance.roomData.IsRoomItemShopNew())
	                {
	                    _shopNewAnime.Play();
	                    // Sets the bubble at the badge's root to the New balloon type so it shows
	                    // the NEW look.
	                    StageUtil.SetFlashFukidashiBalloonType(GameDefine.eFlashTypeFukidashiBalloon.New, _shopNewAnime.GetRoot());
	                }
        		}
                if (viewId == StageSceneDefine.eViewId.Room_Tutorial)
                {
					// The tutorial text box is created at 0,0 under the room UI root and
					// initialised immediately.
					_tutorialTextBox = RoomUtil.CreatePrefab( _prefabTutorialTextBox, _roomUIGameObject, 0, 0 ).GetComponent<RoomTutorialTextBox>();
					_tutorialTextBox.Init();
					_arrowAnime = _arrowAnime ?? new RoomFlashAnimation();
					_likeLogButton.gameObject.SetActive( false );
					_allReceiveButton.gameObject.SetActive( false );
				}
                else {
                    // Reached only in Room_Mine here, since the tutorial branch above skips it.
                    SideBarInit();
                }

                if (viewId == StageSceneDefine.eViewId.Room_Mine) {
                    // NEW用アニメをsideBarButtonにセットする
                    _sideBarNewAnime = _sideBarNewAnime ?? new RoomFlashAnimation();
                    // The side-bar badge reuses the shop badge's animation file and sort order,
                    // with its own offsets.
                    _sideBarNewAnime.Init(SHOP_NEW_BATCH_ANIME_FILE, _sideBarButton.gameObject, ROOM_NEW_BATCH_ANIME_SORT_ORDER, SIDE_BAR_NEW_ICON_POS_X, SIDE_BAR_NEW_ICON_POS_Y);
                    // Track 0 is set to the "Loop" animation, and SideBarNewIconCheck then decides
                    // whether the badge shows.
                    _sideBarNewAnime.SetAnimeName(0, "Loop");
                    SideBarNewIconCheck();
                }
			}
            else if (viewId == StageSceneDefine.eViewId.Room_Other) {
                // Other player's room: own-room buttons off, other-room buttons on, the reverse of
                // the branch above.
                for (int i = 0; i < _myRoomButtons.Length; i++) {
                    _myRoomButtons[i].SetActive(false);
                }
                for (int i = 0; i < _othersRoomButtons.Length; i++) {
                    _othersRoomButtons[i].SetActive(true);
                }

                // 他プレイヤーのプロフィールプレート更新
                _otherProfilePlate.SetAllData();

                // いいねボタンの設定
                SetEnableLikeButton(!SingletonMonoBehaviour<TempData>.instance.roomTemp.todayLikedFlag);

				// Side bar, bulk-receive and log buttons are own-room features and are switched
				// off here.
				_viewModeSwitchButton.transform.parent.gameObject.SetActive(false);
				_sideBarTween.gameObject.SetActive(false);
				_allReceiveButton.gameObject.SetActive(false);
				_likeLogButton.gameObject.SetActive(false);

                // ルーム数に応じて切替ボタンを押させないない様にする
				if( 1 < _roomDataManager.roomNumMax ){
					// For example, roomNumMax of 2 enables switching, and 1 disables it.
					_roomChangeButtonOther.isEnabled = true;
				}else{
					_roomChangeButtonOther.isEnabled = false;
				}
			}

			// 部屋名の表示設定
			string roomName = _roomDataManager.GetRoomName(_roomDataManager.roomId);
			// The view id is read again and only Room_Mine takes the own-room labels.
			// Room_Tutorial falls into the else branch, so it fills the other-room labels and
			// hides the rename button.
			if (SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine)
			{
				if (roomName != string.Empty)
				{
					_roomRenameLabel.text = roomName;
				}
				_roomRenameButton.gameObject.SetActive(true);
				// The main-room label is visible only when IsMainRoom is true; its text is set
				// whether or not it shows.
				_mainRoomLabel.gameObject.SetActive(_roomDataManager.IsMainRoom());
				_mainRoomLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0153);
				// D2 pads to at least two digits: id 5 gives "icon_room_05", id 12 gives
				// "icon_room_12".
				_roomNumIcon.spriteName = ICON_NAME_ROOM_NO + _roomDataManager.roomId.ToString("D2");
			}
			else
			{
				if (roomName != string.Empty)
				{
					_otherRoomNameLabel.text = roomName;
				}
				_roomRenameButton.gameObject.SetActive(false);
				// The other-room counterpart uses the Room0154 text instead of Room0153.
				_otherMainRoomLabel.gameObject.SetActive(_roomDataManager.IsMainRoom());
				_otherMainRoomLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Room0154);
				_otherRoomNumIcon.spriteName = ICON_NAME_ROOM_NO + _roomDataManager.roomId.ToString("D2");
			}

			//親のUIに対するTouchを復帰する為に一度OFF＞ONにする
			this.gameObject.SetActive(false);
			this.gameObject.SetActive(true);

			// The callback is optional and runs only after every step above, including the
			// tutorial coroutine.
			if( callback != null ){
				callback();
			}
		}

        /// <summary>
        /// UIのアクティブを切り替える
        /// </summary>
		public void SetActiveUI( bool activeFlag )
		{
			// Stored inverted: hiding the UI (activeFlag false) sets _fullDisp true.
			_fullDisp = !activeFlag;
			// View control mode has its own show path; hiding in View mode only adds a step before
			// the general hide below.
			if(RoomControllerBaseSingleton.instance.controlMode == RoomDefine.eControlMode.View ){
				if(activeFlag ){
					// Showing in View mode brings back the thumbnail on the "Room" layer with a
					// reduced set of parts. It returns early, so the bottom-left anchor, header,
					// footer, ResetButtonPosition and profile plate are not touched.
					_roomScreenThumbnail.gameObject.SetActive(true);
					_roomScreenThumbnail.gameObject.layer = LayerMask.NameToLayer("Room");
					_roomUIBottomRight.gameObject.SetActive( activeFlag );
					_fullDispButton.gameObject.SetActive( activeFlag );
					_viewModeSwitchButton.gameObject.SetActive( activeFlag );
					_roomUIBottom.gameObject.SetActive( activeFlag );
					SetViewModeUI( true );
					return;
				}
				// Hiding in View mode turns the thumbnail off, then falls through to hide every
				// part below.
				_roomScreenThumbnail.gameObject.SetActive(false);
			}

			_roomUIBottom.gameObject.SetActive( activeFlag );
			_roomUIBottomLeft.gameObject.SetActive( activeFlag );
			_roomUIBottomRight.gameObject.SetActive( activeFlag );
			_fullDispButton.gameObject.SetActive( activeFlag );
			_viewModeSwitchButton.gameObject.SetActive( activeFlag );

			// The scene header and footer follow the same flag as the room UI.
			SingletonMonoBehaviour<SceneManager>.instance.SetHeaderActive( activeFlag );
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterActive( activeFlag );

			// Runs on both show and hide, except for the early return when showing in View mode.
			ResetButtonPosition();

			// The profile plate is switched only in Room_Mine; in the tutorial and other rooms it
			// keeps its state.
			if(SingletonMonoBehaviour<SceneManager>.instance.GetCurrentViewId() == StageSceneDefine.eViewId.Room_Mine )
			{
				_profilePlateObject.SetActive( activeFlag );
			}
		}
    }
}
