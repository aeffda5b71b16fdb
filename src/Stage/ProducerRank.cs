/*
 * Runs the producer rank top screen. Start chooses one of two paths. When the SSS feature is
 * enabled and the player has joined the ranking, it fetches data over the network and OnEndConnect
 * queues the resources. Otherwise Start queues the resources itself. Both paths end in
 * SceneManager.StartLoad. FinishLoad then loads the atlases, and its callback runs LoadAsync,
 * which fills the user info, the rank list, the leader card icon and, when top-page objects are
 * enabled, the ranking, reward and help buttons. Tutorials open one at a time: the general one
 * first, then the SSS one chained from FinishTutorial. While either is open, _isTutorial blocks
 * the OS back key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// プロデュース力ランキングTOP画面
    /// </summary>
    public class ProducerRank : ViewBaseWithPopupManage
    {
		//------- 定数 -------
		// プロデューサーランク画像
		protected const string USER_RANK_ICON = "icon_user_rank_{0:00}_01";
		// カードアトラス
		protected const string CARD_ATLAS_NAME = "Atlas/Card/{0}/{0}";
		// カードアイコン名
		protected const string CARD_ICON_NAME = "card_{0}_s";
		// ファン数取得画像
		protected const string GET_MONTH_FAN_TITLE_NAME = "text_plate_136";
		// ランキングボタンのテキスト
		const int			INDEX_TXT_RANKING_BUTTON		= 9;
		/// <summary>
		/// These are text indices in the ProducerRankCommon category. Text 20 is used when the
		/// player has no current fan rank, and text 21 is formatted with that rank.
		/// </summary>
		const int			INDEX_TXT_NO_MY_RANK			= 20;
		const int			INDEX_TXT_MY_RANK				= 21;
		// 報酬一覧の高さ
		const float			INFO_HEIGHT						= 550.0f;
		// 報酬一覧上下左右のマージン
		const float			INFO_MARGIN_TOP					= 80.0f;
		/// <summary>
		/// These margins, together with INFO_HEIGHT, size the help web view that PushHelpButton
		/// opens.
		/// </summary>
		const float			INFO_MARGIN_BOTTOM				= 130.0f;
		const float			INFO_MARGIN_LEFT				= 20.0f;
		const float			INFO_MARGIN_RIGHT				= 20.0f;

		//------- パラメータ -------
		// プロデューサーランク画像
		[SerializeField]
		protected UISprite			_userRankIcon;
		// ユーザー名テキスト
		[SerializeField]
		protected UILabel			_userNameLabel;
		// アイコン親
		[SerializeField]
		protected GameObject		_parentCardIcon;
        // アイコンPrefab
        [SerializeField]
        protected GameObject _prefabCardIcon;		
		// 所属ランクテキスト
		[SerializeField]
		private UILabel			_labelUserRank;
		
		// ランクリスト
		[SerializeField]
		private WrapScrollManager	_wrapScrollManager;

        // 所属ランクファン数テキスト
		[SerializeField]
		private UILabel			_labelUserFanNum;
		// 次の所属ランクファン数テキスト
		[SerializeField]
		private UILabel			_labelUserNextFanNum;
		// 最終位フレーム親
		[SerializeField]
		private GameObject		_rankSSSObject;
		/// <summary>
		/// This sprite, label and these buttons are set up only in the isDisplayRankTopPageObj
		/// branch of LoadAsync.
		/// </summary>
		[SerializeField]
		private UISprite		_nextRankTitleSprite;
		[SerializeField]
		private UILabel			_rankingLabel;
		[SerializeField]
		private StageButton2D	_rankingButton;
		[SerializeField]
		private StageButton2D	_rewardButton;
		[SerializeField]
		private StageButton2D	_helpButton;

		/// <summary>
		/// The popup manager is initialized in LoadAsync. While a popup is open, the reward and
		/// help buttons do nothing, and the OS back key closes the popup.
		/// </summary>
		[SerializeField]
		private ProducerRankPopupManager _popupManager;

		// スクロール説明チュートリアル
		private TutorialTextureManager	_rankSSSTutorialTextureManager;
		
		// アイコン
		private CardIcon	_cardIcon;

		//------- ロジック用 -------
		// ユーザーデータ
		private WorkUserData.UserData	_userData;
		// ランク(最終位ランク含む)データテーブル
		private Dictionary<int, MasterUserRank.UserRank>	_userRankData;

		//------- チュートリアル用 -------
		[SerializeField]
		private GameObject				_tutorialTextureManagerOrigin;
		/// <summary>
		/// _tutorialManager exists only when IsTutorialView was true during loading, and FinishLoad
		/// uses it under that same check. _isTutorial is true while either tutorial is on screen.
		/// </summary>
		private TutorialTextureManager	_tutorialManager;
		private bool					_isTutorial;

		// ========================================
		// MonoBehaviour functions.

		/// <summary>
		/// Awake
		/// </summary>
		void Awake()
		{
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.ProducerRank0001 ) );
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.ProducerRank0002 ) );
		}

		/// <summary>
		/// Start
		/// </summary>
		void Start()
		{
			TempData.ProducerFanRankingTempData fanRanking = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
			// プロデューサーランクSSSフラグをチェック
			fanRanking.CheckProducerRankSSSEnabled();
			// The server is contacted only when the SSS feature is enabled and the player has
			// joined the ranking. Otherwise the resources are queued at once, without a network
			// call.
			if ( GameDefine.PRODUCER_RANK_SSS_ENABLE && fanRanking.IsRankingJoined() )
			{
				Init();

				// 再ロード時に、前画面のEviewIDを戻す
				ResetPrevEViewId();
				// ネットワーク開始
				StartCoroutine( "StartConnect" );
			}
			else
			{
				// 一度だけTOP画面に飛ばす用のチュートリアルを開く
				if (IsTutorialView())
				{
					// The tutorial is created before StartLoad so its texture loads in the same
					// pass. FinishLoad then opens it.
					_tutorialManager = NGUITools.AddChild(gameObject, _tutorialTextureManagerOrigin).GetComponent<TutorialTextureManager>();
					_tutorialManager.Create();
					_tutorialManager.Init(TutorialTextureView.TutorialId.OtherProducerRankTop);
					_tutorialManager.StartLoad();
				}

				Init();
				
				// 画面の読み込みを開始
				SceneManager scene = SingletonMonoBehaviour<SceneManager>.instance;
				// 共通ロード
				scene.AddLoadResource("atlas_commonnew.unity3d");
				scene.AddLoadResource("atlas_producerrank.unity3d");
				
				// リストセット
				WorkCardData.CardData cardData = WorkDataUtil.GetLeaderCardData();
				
		        // The {0:000000} format pads the card id to six digits, so id 42 gives
		        // "card_000042_s.unity3d".
		        string resourcePath = String.Format("card_{0:000000}_s.unity3d", cardData.GetCardId());
		        scene.AddLoadResource(resourcePath);
				
				// When the load completes, it leads to FinishLoad.
				scene.StartLoad();
			}
		}

		// ネットワーク開始結果
 		private void OnEndConnect(Cute.NetworkTask.ResultCode error)
 		{
			// 一度だけTOP画面に飛ばす用のチュートリアルを開く
			if (IsTutorialView())
			{
				// This mirrors the non-network path in Start, but it runs after the server
				// response. Only this path can also queue the SSS tutorial.
				_tutorialManager = NGUITools.AddChild(gameObject, _tutorialTextureManagerOrigin).GetComponent<TutorialTextureManager>();
				_tutorialManager.Create();
				_tutorialManager.Init(TutorialTextureView.TutorialId.OtherProducerRankTop);
				_tutorialManager.StartLoad();
			}

			// 一度だけチュートリアルを開く
			if ( IsLoadProducerRankSSSTutorialView() )
			{
				// The SSS tutorial is loaded only when the player has joined the ranking and has
				// not finished it yet. It is opened later, by FinishLoad or by FinishTutorial.
				_rankSSSTutorialTextureManager = NGUITools.AddChild( gameObject, _tutorialTextureManagerOrigin ).GetComponent<TutorialTextureManager>();
				_rankSSSTutorialTextureManager.Create();
				_rankSSSTutorialTextureManager.Init( TutorialTextureView.TutorialId.ProducerRankSSS );
				_rankSSSTutorialTextureManager.StartLoad();
			}

			Init();
	
			// 画面の読み込みを開始
			SceneManager scene = SingletonMonoBehaviour<SceneManager>.instance;
			// 共通ロード
			scene.AddLoadResource("atlas_commonnew.unity3d");
			scene.AddLoadResource("atlas_producerrank.unity3d");
			TempData.ProducerFanRankingTempData fanRanking = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
			// プロデューサーランクTOPオブジェクト表示フラグ
			if ( fanRanking.isDisplayRankTopPageObj )
			{
				// The icon bundle for each of this month's rewards is queued, so those icons load
				// in the same pass as the screen.
				List<MasterMoPRankReward.MoPRankReward> moPRankRewardList = SingletonMonoBehaviour<MasterDataManager>.instance.masterMoPRankReward.GetRankRewardByMonth( fanRanking.nowMonth );
				int length = moPRankRewardList.Count;
				for ( int i = 0 ; i < length ; i++ )
				{
					scene.AddLoadResource( StageUtil.GetRewardIconAssetBundlePath( moPRankRewardList[ i ].rewardType,  moPRankRewardList[ i ].rewardId, 0 ) );
				}
			}
			
			// リストセット
			WorkCardData.CardData cardData = WorkDataUtil.GetLeaderCardData();
			
	        string resourcePath = String.Format("card_{0:000000}_s.unity3d", cardData.GetCardId());
	        scene.AddLoadResource(resourcePath);

			// The StartLoad call comes after all resources are queued, including the reward icons.
			scene.StartLoad();
		}

		/// <summary>
		/// 読み込み完了
		/// </summary>
		public override void FinishLoad()
		{
	        // This list must match the one that FinishLoadFadeIn unloads.
	        List<string> atlasList = new List<string>
			{
		        "Atlas/ProducerRank/ProducerRank", 
				"Atlas/CardIconCommon/CardIconCommon"
	        };

			// 共通Atlasを読み込む
	        SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList(atlasList, () =>
			{//ロードしたらUIRootがきちんと描画されない事があるのでロード後にSetActiveしなおす
				gameObject.SetActive(false);
				gameObject.SetActive(true);
				// ロード完了時処理
				LoadAsync();
				
				// Only one tutorial opens here: the general one takes precedence, and
				// FinishTutorial opens the SSS one after it closes. Each tutorial is marked
				// finished and saved as soon as it opens, so it will not open again even if it is
				// not closed normally.
				if (IsTutorialView())
				{
					_tutorialManager.FinishLoad();
					_tutorialManager.Open( FinishTutorial );
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish( TutorialDefine.eTutorialHelp.ProducerRank, true );
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
					_isTutorial = true;
				}
				// 最終位ランク チュートリアル表示
				else if ( IsProducerRankSSSTutorialView() )
				{
					_rankSSSTutorialTextureManager.FinishLoad();
					_rankSSSTutorialTextureManager.Open( FinishRankSSSTutorial );
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish( TutorialDefine.eTutorialHelp.ProducerRankSSS, true );
					SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
					_isTutorial = true;
				}
			});
			
			// 親クラスのコール
			base.FinishLoad();
		}

		/// <summary>
		/// ネットワーク接続開始
		/// </summary>
		private IEnumerator StartConnect()
		{
			ProducerRankTopTask task = new ProducerRankTopTask();
			// On success, OnEndConnect continues the load. The two error callbacks below do
			// nothing.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, OnEndConnect, ConnectError, CallbackConnectError));
		}
		
		void ConnectError(Cute.NetworkTask.ResultCode error)
		{
			// とりあえず何も処理しない
		}
		
		void CallbackConnectError(int error)
		{
			// とりあえず何も処理しない
		}
		
		/// <summary>
		/// チュートリアルを閉じた
		/// </summary>
		private void FinishTutorial()
		{
			// クリックしたか、他のチュートリアルを開く
			_isTutorial = false;

			// 最終位ランク チュートリアル表示
			if ( IsProducerRankSSSTutorialView() )
			{
				// This runs when the general tutorial closes. It shows the SSS tutorial right
				// after it, under the same conditions FinishLoad uses.
				_rankSSSTutorialTextureManager.FinishLoad();
				_rankSSSTutorialTextureManager.Open( FinishRankSSSTutorial );
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.SetTutorialFinish( TutorialDefine.eTutorialHelp.ProducerRankSSS, true );
				SingletonMonoBehaviour<LocalData>.instance.tutorialData.Save();
				_isTutorial = true;
			}
		}

		/// <summary>
		/// ランク最終位チュートリアルを閉じた
		/// </summary>
		private void FinishRankSSSTutorial()
		{
			// クリックしたか、他のチュートリアルを開く
			_isTutorial = false;
		}

		private void LoadAsync()
		{
			// LoadAsync reads the user data here, after the atlases are ready, and caches it for
			// the rest of the screen.
			_userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

			// プロデューサーランク画像
			NGUISurpport.ChangeSprite(_userRankIcon, string.Format(USER_RANK_ICON, _userData.producerRank), false);
			// ユーザー名テキスト
			_userNameLabel.text = _userData.userName;

			WorkCardData.CardData cardData = WorkDataUtil.GetLeaderCardData();
			// カードのアイコンをキャッシュに追加
			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( string.Format("card_{0:D6}_s.unity3d", cardData.GetCardId()));

			// The dictionary is keyed by rank id. SetPlateData and the next-rank fan calculation
			// both index it by rank number.
			MasterUserRank userRankData		= SingletonMonoBehaviour<MasterDataManager>.instance.masterUserRank;
			_userRankData = userRankData.dictionary;
			// 所属ランク
			_labelUserRank.text				= userRankData.GetUserRankName((int)_userData.producerRank);
			// 所属ランク ファン数
			_labelUserFanNum.text			= SingletonMonoBehaviour<WorkDataManager>.instance.charaData.CreateFanCountString(_userData.fan);

			TempData.ProducerFanRankingTempData fanRanking = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
			// 連続遷移フラグをオフ
			_isViewChange = false;
			// プロデューサーランクTOPオブジェクト表示フラグ
			if ( fanRanking.isDisplayRankTopPageObj )
			{
				// 最終位フレーム親アクティブオン
				_rankSSSObject.SetActive( true );

				// 最終位用次ランクファン数テキスト
				NGUISurpport.ChangeSprite( _nextRankTitleSprite, GET_MONTH_FAN_TITLE_NAME, true );
				MasterString masterString		= SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
				// A myNowFanRank above 0 means the player has a current rank. For example, 37 is
				// formatted into text 21; otherwise text 20 is shown unchanged.
				if ( fanRanking.myNowFanRank > 0 )
				{
					_labelUserNextFanNum.text = string.Format( masterString.GetText( MasterString.eCategory.ProducerRankCommon, INDEX_TXT_MY_RANK ), fanRanking.myNowFanRank );
				}
				else
				{
					_labelUserNextFanNum.text = masterString.GetText( MasterString.eCategory.ProducerRankCommon, INDEX_TXT_NO_MY_RANK );
				}

				// ランキングボタン テキスト
				_rankingLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.ProducerRankCommon, INDEX_TXT_RANKING_BUTTON );
				// イベント登録
				var onClickRankingDelegate = new EventDelegate( this, "PushRankingButton" );
				// The three buttons are bound by method name through EventDelegate, so those
				// private method names must stay as they are.
				_rankingButton.onClick.Add( onClickRankingDelegate );
				var onClickRewardDelegate = new EventDelegate( this, "PushRewardButton" );
				_rewardButton.onClick.Add( onClickRewardDelegate );
				var onClickHelpDelegate = new EventDelegate( this, "PushHelpButton" );
				_helpButton.onClick.Add( onClickHelpDelegate );

				// ポップアップ初期化
				_popupManager.Init();
			}
			else
			{
				// 最終位フレーム親非アクティブ化
				_rankSSSObject.SetActive( false );

				// 所属ランク次ファン数テキスト
				if( _userData.producerRank >= 8 )
				{
					// Rank 8 and above are treated as having no next rank, so "-人" is shown
					// instead of a fan count.
					_labelUserNextFanNum.text		= "-人";
				}
				else
				{
					// The fans still needed are the next rank's condition minus the current fans.
					// For example, at rank 3 with a rank 4 condition of 10000 and 7500 fans, 2500
					// is shown.
					int nextFanValue				= _userRankData[ (int)_userData.producerRank + 1 ].condition - _userData.fan;
					_labelUserNextFanNum.text		= SingletonMonoBehaviour<WorkDataManager>.instance.charaData.CreateFanCountString( nextFanValue );
				}
			}

			//ランクリストを作成 (ランクは1から始まる)
			_wrapScrollManager.CreateList( _userRankData.Count, InitPlate, SetPlateData );

			// アイコンを生成
			WorkCardData.CardData leaderCardData = WorkDataUtil.GetLeaderCardData();
			// The list is created with one row per rank entry, then the leader card icon is built.
			CreateCard((int)leaderCardData.GetCardId());
		}	

		/// <summary>
		/// ロード完了時完全実行
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			// This releases the atlases that FinishLoad loaded.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList(new List<string>
			{
				"Atlas/ProducerRank/ProducerRank", 
				"Atlas/CardIconCommon/CardIconCommon"
			});
			
			base.FinishLoadFadeIn();
		}

		/// <summary>
		/// [ページ遷移メソッド]戻るボタンを押した時の処理
		/// </summary>
		public override void OnClickBackButton()
		{
			base.OnClickBackButton();

			// ページ遷移
			ChangeView(StageSceneDefine.eViewId.Menu_Top);
		}
		
		//============================================
		// 汎用関数.

		/// <summary>
		/// カード生成
		/// </summary>
		protected void CreateCard(int cardId)
		{
			//カード生成
            if( _cardIcon == null)
            {
                // The icon is created once and reused. Later calls only refresh its card data and
                // display state.
                GameObject objCardIcon = NGUITools.AddChild(_parentCardIcon.gameObject, _prefabCardIcon);
                _cardIcon = objCardIcon.GetComponent<CardIcon>();
            }

	        MasterCardData.CardData masterCardData	= SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.dictionary[ cardId ];

			_cardIcon.SetProtectFlag(false);
			_cardIcon.SetMasterCardData( masterCardData, "Card/{0:000000}/card/card_{0:000000}_s");
			_cardIcon.SetRibbonType(0);
			_cardIcon.SetCardFrame(1);
			_cardIcon.SetCardStatus(0);
			_cardIcon.SetCircleClear();
			_cardIcon.SetSoloIcon(0);
			_cardIcon.HideStarRankIcon();
		}
		
		/// <summary>
		/// リストアイテム初期化
		/// </summary>
		private void InitPlate(GameObject plate)
		{
		}

		/// <summary>
		/// リストアイテムセット
		/// </summary>
		private void SetPlateData(GameObject obj, int index)
		{
			// The index is the zero-based row position and rank ids start at 1, so row 0 shows
			// rank 1.
			obj.GetComponent<ProducerRankPlate>().SetRankData(_userRankData[index + 1]);
		}

		/// <summary>
		/// ランキングボタンを押した
		/// </summary>
		private void PushRankingButton()
		{
			// _isViewChange is reset to false in LoadAsync. While it is set, repeated taps cannot
			// start another transition.
			if ( _isViewChange )
			{
				return;
			}

			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderTitleOutAnimation();
			// 遷移
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView(StageSceneDefine.eViewId.Producer_Rank_Fan_Ranking);
		}

		/// <summary>
		/// プロデュース力報酬リスト開く
		/// </summary>
		private void PushRewardButton()
		{
			// The reward popup opens only when no view change is under way and no popup is already
			// open.
			if (_isViewChange || _popupManager == null || _popupManager.IsOpen())
			{
				return;
			}

			_popupManager.OpenReleaseRewardPopup();
		}

		/// <summary>
		/// 説明ボタンを押した
		/// </summary>
		private void PushHelpButton()
		{
			if (_isViewChange || _popupManager == null || _popupManager.IsOpen())
			{
				return;
			}

			string webViewUrl = StageWebViewURl.GetWebViewURL( StageWebViewURl.eWebViewPage.PRODUCER_RANK_SSS );
			SingletonMonoBehaviour<SceneManager>.instance.OpenWebView
			(
				webViewUrl,
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Help0001 ),
				INFO_HEIGHT,
				INFO_MARGIN_TOP,
				INFO_MARGIN_BOTTOM,
				INFO_MARGIN_LEFT,
				INFO_MARGIN_RIGHT
			);
		}

		/// <summary>
		/// チュートリアルを開くか
		/// </summary>
		private bool IsTutorialView()
		{
			// The tutorial is shown only until its finish flag is saved in local data.
			return ( !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish( TutorialDefine.eTutorialHelp.ProducerRank ) );
		}

		/// <summary>
		/// チュートリアルを開くか
		/// </summary>
		private bool IsLoadProducerRankSSSTutorialView()
		{
			// This check decides whether the SSS tutorial is loaded, and it requires that the
			// player has joined the ranking. IsProducerRankSSSTutorialView below decides whether
			// it is opened, and it checks the feature flag and the top-page flag instead.
			TempData.ProducerFanRankingTempData fanRanking = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
			if ( !fanRanking.IsRankingJoined() )
			{
				return false;
			}
			return ( !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish( TutorialDefine.eTutorialHelp.ProducerRankSSS ) );
		}

		/// <summary>
		/// チュートリアルを開くか
		/// </summary>
		private bool IsProducerRankSSSTutorialView()
		{
			TempData.ProducerFanRankingTempData fanRanking = SingletonMonoBehaviour<TempData>.instance.producerFanRankingTemp;
			if ( !GameDefine.PRODUCER_RANK_SSS_ENABLE || !fanRanking.isDisplayRankTopPageObj )
			{
				return false;
			}
			return ( !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish( TutorialDefine.eTutorialHelp.ProducerRankSSS ) );
		}

		/// <summary>
		/// Osの戻るボタンを押した時の挙動 派生先で実装している場合はそちらが優先されます
		/// </summary>
		public override void OnPushOsBackKey()
		{
			// The back key is ignored while a tutorial is open. An open popup is closed with a
			// sound effect. Otherwise the key falls through to the base handling.
			if (_isTutorial)
			{
				return;
			}
			if ( _popupManager != null && _popupManager.IsOpen() )
			{
				// SE再生
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter );
				// 閉じる
				_popupManager.Close();
				return;
			}
			base.OnPushOsBackKey();
		}
    }
}
