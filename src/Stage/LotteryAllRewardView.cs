/*
 * Screen that lists a lottery campaign's reward ranks and opens a detail popup for each rank.
 * Start queues the background bundle and every distinct reward icon bundle of the campaign, then
 * starts loading. FinishLoad runs afterwards: it sets the title bar, builds one shared popup
 * holding the detail content, and wires each detail button to OnPushDetailButton with its rank.
 * Each press refills that same detail content through SetData and opens the popup; after closing,
 * OnClosedPopup deactivates it. The back key closes an open popup first and otherwise returns to
 * the lottery top view.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	/// <summary>
	/// LotteryReward画面
	/// </summary>
	public class LotteryAllRewardView : ViewBaseWithInOut
	{
		/// <summary>BGID</summary>
		public const int BG_ID = 5912;
		/// <summary>
		/// Lottery string indices for the title bar's title and explanation, both set in
		/// FinishLoad.
		/// </summary>
		private const int TITLE_TEXT_ID = 13;
		private const int EXPLAIN_TEXT_ID = 14;

		/// <summary>Popup高さ</summary>
		private const int REWARD_POPUP_HEIGHT = 483;
		/// <summary>Popupのソートレイヤー</summary>
		private const int POPUP_SORT_ORDER = 11000;
		/// <summary>Popupの深度</summary>
		private const int POPUP_DEPTH = 1100;
		/// <summary>文言ID</summary>
		private const int INDEX_STR_DETAIL = 30;


		/// <summary>Popup種別</summary>
		private enum ePopupType
		{
			Reward,   // 閲覧語報酬表示Popup
		}
	
		/// <summary>報酬詳細ボタン</summary>
		[SerializeField]
		private StageButton2D[] _detailButtons;
	
		/// <summary>報酬ボタンによる表示テキスト</summary>
		[SerializeField]
		private UILabel[] _detailLabels;
	
		/// <summary>TitleNothingPopupオブジェクト</summary>
		[SerializeField]
		private GameObject _popupNoTitleL;
		/// <summary>景品確認詳細Popupオブジェクト</summary>
		[SerializeField]
		private GameObject _allRewardDetailPopupObj;


		/// <summary>
		/// Anchor whose camera is bound to the scene's main camera in Awake, which runs before
		/// Start queues the loads.
		/// </summary>
		[SerializeField]
		private UIAnchor _anchor;

		/// <summary>Popupクラス</summary>
		private Popup _popupClass;
		
		
		/// <summary>景品確認詳細ポップアップスクリプトObject</summary>
		private LotteryAllRewardDetailPopup _rewardDetailPopupScript;

		/// <summary>
		/// Distinct asset bundle paths for the campaign's reward icons, built in Start; the
		/// Contains check keeps each path only once.
		/// </summary>
		private List<string> _loadList;


		private void Awake()
		{
			_anchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
		}

		/// <summary>
		/// 開始
		/// </summary>
		private void Start ()
		{
		    // Cleared at start; OnClickBackButton and OnPushOsBackKey both ignore input while it
		    // is false.
		    _backKeyFlag = false;
		
		    // BG_ID is formatted with D4, so 5912 queues bg_5912.unity3d.
		    SingletonMonoBehaviour<SceneManager>.instance.AddLoadResource( string.Format("bg_{0:D4}.unity3d", BG_ID ) );

			_loadList = new List<string>();

			// Without lottery data, Start returns here, so the icon bundles are not queued and
			// StartLoad is not called.
			if( SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData == null )
			{
				return;
			}
			
			WorkLotteryData.LotteryData inputLotteryData = SingletonMonoBehaviour<WorkDataManager>.instance.lotteryData.lotteryData;
			int campaignId = (int)inputLotteryData.campaignId;
			// Fetches the rows for every rank of the campaign, since the popup for any rank may be
			// opened later.
			List<MasterSpCampaignReward.SpCampaignReward> spCampaignRewardList = SingletonMonoBehaviour<MasterDataManager>.instance.masterSpCampaignReward.GetListWithCampaignIdOrderByCampaignIdAsc( campaignId );

			for( int i = 0 ; i < spCampaignRewardList.Count ; i++ )
			{
				MasterSpCampaignReward.SpCampaignReward data = spCampaignRewardList[i];
				string path = StageUtil.GetRewardIconAssetBundlePath( (int)data.rewardType, (int)data.rewardId, (int)data.rewardValue );
				// Several rows can share one icon bundle, so duplicates are skipped before the
				// list goes to the scene manager.
				if( _loadList.Contains(path) ){ continue; }
				_loadList.Add(path);
			}

			SingletonMonoBehaviour<SceneManager>.instance.AddLoadResources(_loadList);

		    SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
		}
	
		/// <summary>
		/// ロード終了時の呼び出しIF
		/// </summary>
		public override void FinishLoad()
		{
			base.FinishLoad();
			
			SingletonMonoBehaviour<SceneManager>.instance.SetBgId( StageSceneDefine.eBgId.LotteryAllReward );
			MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle( masterString.GetText( MasterString.eCategory.Lottery, TITLE_TEXT_ID ) );
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain( masterString.GetText( MasterString.eCategory.Lottery, EXPLAIN_TEXT_ID ) );

			// 縦長Popup
			GameObject popupObj =  Instantiate( _popupNoTitleL );
			// Parented under this view and set to unit scale, so the instantiated popup keeps its
			// prefab size in this hierarchy.
			popupObj.transform.SetParent( gameObject.transform );
			popupObj.transform.localScale = Vector3.one;
		
			_popupClass = popupObj.GetComponent<Popup>();
		
			// Kept inactive until a detail button opens it; OnClosedPopup makes it inactive again.
			_popupClass.gameObject.SetActive( false );
		
			// ボタンViewタイプ
			_popupClass.buttonType = Popup.eButtonType.CLOSE;
        
			// 深度
			_popupClass.SetDepth(POPUP_DEPTH);
		
			// sortOrder
			_popupClass.SetSortOrder(POPUP_SORT_ORDER);
		
			// Popupの表示・非表示演出終了時のコールバック設定
			_popupClass.SetCallbackFuncAfterClosingPopup( OnClosedPopup );
			
			// ボタンの押下時イベント設定
			EventDelegate closeButtonEventDelegate = new EventDelegate( this, "OnPushClosePopupButton" );
			// The close handler is bound by method name through EventDelegate, so renaming
			// OnPushClosePopupButton breaks this binding without any compile error.
			_popupClass.SetCallbackFuncForButton(Popup.eButtonIndex.FIRST, closeButtonEventDelegate );
		
			// 景品Popup作成
			CreateDetailPopup();

			// ボタンイベント設定
			string text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.Lottery, INDEX_STR_DETAIL );
			for( int i = 0 ; i < _detailButtons.Length ; i++ )
			{
				// A null entry stops the wiring, so buttons and labels after it get no handler or
				// text.
				if( _detailButtons[i] == null )
				{
					break;
				}
				// EventDelegate resolves OnPushDetailButton by name and fills its int parameter:
				// index 0 passes rank 1, index 1 passes rank 2, and so on.
				EventDelegate eventDelegate = new EventDelegate( this, "OnPushDetailButton" );
				
				// 順位を受け渡す
				eventDelegate.parameters[0].value = i + 1;
				
				_detailButtons[i].onClick.Add( eventDelegate );				

				// Every wired button gets the same detail text, so _detailLabels must be at least
				// as long as the run of wired buttons.
				_detailLabels[i].text = text;
			}


		}
	
		/// <summary>
		/// View開始
		/// </summary>
		public override void StartViewProcess()
		{
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();

			_isViewChange = false;
		}

			
		/// <summary>
		/// 報酬呼び出しボタン処理
		/// </summary>
		public void OnPushDetailButton( int rank)
		{
			// The popup is activated before its content is filled and opened.
			_popupClass.gameObject.SetActive( true );
		
			// 詳細データ取得
			_rewardDetailPopupScript.SetData( rank );
		
			// Height is reset to REWARD_POPUP_HEIGHT (483) every time a rank is opened.
			_popupClass.height = REWARD_POPUP_HEIGHT;

			//リスト再構築
			_rewardDetailPopupScript.gameObject.SetActive( false );
			// Toggling the content off and on after SetData fires its enable handlers again, now
			// with the new rows.
			_rewardDetailPopupScript.gameObject.SetActive( true );
		
			// Popup表示
			_popupClass.Open();
		}
	

	
		/// <summary>
		/// 報酬詳細Popup作成
		/// </summary>
		private void CreateDetailPopup()
		{
			GameObject obj = Instantiate( _allRewardDetailPopupObj );
		
			_rewardDetailPopupScript = obj.GetComponent<LotteryAllRewardDetailPopup>();
			
			// Init must run before any SetData, because SetData needs the texture cache that Init
			// creates.
			_rewardDetailPopupScript.Init ();
			
			// Requires _popupClass, so FinishLoad calls this only after the popup has been
			// instantiated and configured.
			_popupClass.AddChild( 0, obj );
		}
	
		
		/// <summary>
		/// Popupのバツボタンを押した時の処理
		/// </summary>
		private void OnPushClosePopupButton()
		{
			// The callback registered in FinishLoad, OnClosedPopup, deactivates the popup after
			// closing.
			_popupClass.Close();
		}
		
		/// <summary>
		/// Popup演出終了時の処理
		/// </summary>
		private void OnClosedPopup()
		{
			_popupClass.gameObject.SetActive( false );
		}
		
		/// <summary>
		/// 画面切り替え開始前通知
		/// </summary>
		public override void PrepareEndView()
		{
			base.PrepareEndView();
			
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();
		}
		
		/// <summary>
		/// タイトルに戻るボタン処理
		/// </summary>
		public override void OnClickBackButton()
		{
			// カードやメニュー画面からの画面遷移時に押せてしまうので制御
			if( _backKeyFlag == false ){ return; }
			
			ChangeView( StageSceneDefine.eViewId.Lottery_Top );
		}
		
		/// <summary>
		/// 戻るキー押下通知
		/// </summary>
		public override void OnPushOsBackKey()
		{
			if( _backKeyFlag == false )
			{
				return;
			}
			

		    // The cancel sound plays for both outcomes below.
		    SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId(SoundDefine.eSeId.Cancel_1);
			// An open popup takes the back key first; only when no popup is active does the key
			// leave the screen.
			if( _popupClass != null && _popupClass.IsActive() == true )
			{
				_popupClass.Close();
			}
			else
			{
				OnClickBackButton();
			}
		}
	}
}
