// ライブ中断時の上部ポップアップのスクリプト
// リスポーン・ポーズ中断
// リスポーンキャンセル時も中断	

using UnityEngine;
using Cute;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// Drives one Popup through four panels chosen by _status. On the live-failure panel, the left
	/// button leads to the retire panel, and the right button leads to the continue panel or the
	/// buy-jewel panel depending on the jewel count. The continue panel's right button sends a
	/// pre-continue request, then a continue request, and ends in Resume. The retire panel's right
	/// button sends an interrupt or medley-end request and ends the live scene on success. The
	/// buy-jewel panel's right button opens the jewel purchase sequence. The left button on each of
	/// the last three panels returns to the live-failure panel.
	/// </summary>
	public class Continue : MonoBehaviour
	{
		/// <summary>
		/// Applied only in Init through SetSortOrder, alongside POPUP_DEPTH through SetDepth. Since
		/// Init runs once per component, changing either value later has no effect on an existing
		/// popup.
		/// </summary>
		private const int POPUP_SORT_ORDER = 1000;									// アタッチポップアップのソートオーダー
		private const int POPUP_DEPTH = 50;											// 親パネルのデプス

		/// <summary>
		/// Each SetXxxPopup method writes its own height to _popupClass.height before opening, so
		/// every panel switch resizes the popup. Init also uses the live-failure height as the
		/// starting value.
		/// </summary>
		private const int LIVEFAILURE_POPUP_HEIGHT = 320;							// ライブ失敗時のポップアップの高さ
		private const int CONTINUE_POPUP_HEIGHT = 320;								// ライブ途中終了時のポップアップの高さ
		private const int RETIRE_POPUP_HEIGHT = 310;								// 今すぐやめた時のポップアップの高さ
		private const int CONTINUE_BUYJEWEL_POPUP_HEIGHT = 385;						// 今すぐ始めたくてジュエルが足りない時のポップアップの高さ
		private const int ENCORE_CONFIRM_POPUP_HEIGHT = 330;						// アンコール用の推移確認の高さ
		private const float ENCORE_CONFIRM_POPUP_POS_OFFSET = -5f;					// アンコール用の推移確認のためのオフセット

		/// <summary>
		/// Each SetXxxPopup method writes one of these to buttonType before opening. The FIRST and
		/// SECOND callbacks bound in Init never change, so what left and right actually do is
		/// decided by _status in PushLeftButton and PushRightButton.
		/// </summary>
		private const Popup.eButtonType LIVEFAILUIRE_POPUP_BUTTON_TYPE = Popup.eButtonType.RETIRE_JEWEL;	// ライブ失敗時のポップアップボタンタイプ
		private const Popup.eButtonType CONTINUE_POPUP_BUTTON_TYPE = Popup.eButtonType.NO_JEWEL;			// ライブ途中終了時のポップアップボタンタイプ
		private const Popup.eButtonType RETIRE_POPUP_BUTTON_TYPE = Popup.eButtonType.RETIRE_NO;				// 今すぐやめた時のポップアップボタンタイプ
		private const Popup.eButtonType CONTINUE_BUYJEWEL_POPUP_BUTTON_TYPE = Popup.eButtonType.BUYJEWEL_CANCEL;		// 今すぐ始めたくてジュエルが足りない時のポップアップボタンタイプ

		/// <summary>
		/// These indexes are read from the EventMedley category only inside Init, and only when a
		/// medley is at its second stage; otherwise the retire panel uses static texts.
		/// </summary>
		private const int INDEX_STR_ENCORE_SKIP_EXPLAIN = 55;						// マスタ用文字列のインデックス(EventMedley)「MEDLEYENCORE00055 アンコールをスキップしてもいいですか？」
		private const int INDEX_STR_ENCORE_SKIP_TITLE = 56;							// マスタ用文字列のインデックス(EventMedley)「MEDLEYENCORE00056 アンコールスキップのご確認」
		private const int INDEX_STR_ENCORE_SKIP_ATTENTION_1 = 62;					// マスタ用文字列のインデックス(EventMedley)「MEDLEYENCORE00062 アンコールスキップ
		private const int INDEX_STR_ENCORE_SKIP_ATTENTION_2 = 63;					// マスタ用文字列のインデックス(EventMedley)「MEDLEYENCORE00063 不可の場合があります。」

		/*--------------------------
		 * eContinueStatus
		 * ポップアップステータス種別
		 *-------------------------*/
		public enum eContinueStatus
		{
			/// <summary>
			/// The entry state: SetContinue always opens this panel first, and the left button (and
			/// so the back button) on every other state leads back to it.
			/// </summary>
			liveFailurePopup = 0,						// ライブ失敗時のポップアップ表示
			continuePopup,								// ライブ途中終了時のポップアップ表示
			retirePopup,								// 今すぐやめた時のポップアップ表示
			continueBuyJewelPopup						// 今すぐ始めたくてジュエルが足りない時のポップアップ表示
		}

		/*------------------------
		 * eTaskFlag
		 * 各Task実行中フラグ
		 *-----------------------*/
		public enum eTaskFlag
		{
			/// <summary>
			/// Bit index into _taskRequestFlags. It is set while a pre-continue or continue request
			/// is in flight; Max only sizes the BitArray.
			/// </summary>
			liveContinue,
			Max
		}

		/// <summary>
		/// Makes Init run once per component. Text, icon and position adjustments made there are
		/// therefore applied only once and are never recomputed.
		/// </summary>
		private bool _isInit = false;										// 初期化フラグ
		/// <summary>
		/// Run by Resume before anything is hidden; it may be null, in which case Resume only
		/// hides.
		/// </summary>
		private System.Action _resumeCallback = null;						// コールバック再開
		/// <summary>
		/// Created in Init from _popupTitleS, so the button handlers and Resume expect Init to have
		/// run first.
		/// </summary>
		private Popup _popupClass = null;									// ポップアップ関連クラス
		/// <summary>
		/// Set at the end of each button handler. It is cleared by OpenPopup and by failed continue
		/// requests, so it gates presses per shown panel.
		/// </summary>
		private bool _pushedButton = false;									// ボタンを押下したフラグ

		/// <summary>
		/// A snapshot taken in PushRightButton and OnBuyJewel. SetContinuePopup and
		/// SetContinueBuyJewelPopup format their labels from this value rather than re-reading the
		/// user data.
		/// </summary>
		private int _haveJewelCount = 0;									// 保持しているジュエルの数
		/// <summary>
		/// The declared value is overwritten in Init and then again by SetLiveFailurePopup before
		/// anything is shown.
		/// </summary>
		private eContinueStatus _status = eContinueStatus.liveFailurePopup;		// ポップアップステータス
		/// <summary>
		/// Cleared at the start of every SetContinue, so a new session can always send a continue
		/// request.
		/// </summary>
		private System.Collections.BitArray _taskRequestFlags = new System.Collections.BitArray((int)eTaskFlag.Max);		// タスクリクエスト送信フラグ

		/// <summary>
		/// Instantiated once in Init; the instance must carry a Popup component.
		/// </summary>
		[SerializeField] private GameObject _popupTitleS = null;				// POPUPタイトルプレハブ
		[SerializeField] private GameObject _liveFailurePopup = null;			// ライブ失敗時のポップアップPanel
		[SerializeField] private UILabel _liveFailurePopupTitleText = null;		// ライブ失敗時のポップアップタイトルのラベル
		[SerializeField] private UILabel _liveFailurePopupExplainText = null;	// ライブ失敗時のポップアップ補足説明1のラベル
		[SerializeField] private UILabel _liveFailurePopupExplainText2 = null;	// ライブ失敗時のポップアップ補足説明2のラベル
		[SerializeField] private GameObject _continuePopup = null;				// ライブ途中終了時のポップアップPanel	
		[SerializeField] private UILabel _continuePopupTitleText = null;		// ライブ途中終了時のポップアップタイトルのラベル
		[SerializeField] private UILabel _continuePopupExplainText = null;		// ライブ途中終了時のポップアップ説明のラベル
		[SerializeField] private UILabel _beforeJewelLabel = null;				// ジュエル変動前の文字列表示ラベル
		[SerializeField] private UILabel _afterJewelLabel = null;				// ジュエル変動後の文字列表示ラベル
		[SerializeField] private GameObject _continueBuyJewelPopup = null;		// 今すぐ始めたくてジュエルが足りない時のポップアップパネル
		[SerializeField] private UILabel _continueBuyJewelPopupTitleText = null;	// 今すぐ始めたくてジュエルが足りない時のポップアップタイトルのラベル
		[SerializeField] private UILabel _continueBuyJewelPopupExplainText = null;	// 今すぐ始めたくてジュエルが足りない時のポップアップ説明のラベル
		[SerializeField] private UILabel _continueBuyJewelPopupWaringText = null;	// 今すぐ始めたくてジュエルが足りない時のポップアップ注意文言のラベル
		[SerializeField] private UILabel _beforeBuyJewelLabel = null;			// 今すぐ始めたくてジュエルが足りない時のポップアップ文言置換用ラベル
		[SerializeField] private GameObject _retirePopup = null;				// 今すぐやめた時のポップアップパネル	
		[SerializeField] private UILabel _retirePopupTitleText = null;			// 今すぐやめた時のポップアップタイトルのラベル
		[SerializeField] private UILabel _retirePopupExplainText = null;		// 今すぐやめた時のポップアップ説明のラベル
		/// <summary>
		/// Activated in Init and in SetContinue, deactivated in Resume, so its visibility follows
		/// the popup session.
		/// </summary>
		[SerializeField] private UIPanel _shopPanel = null;						// ショップ選択画面 購入後に実行するコールバック付き

		/// <summary>
		/// Opened from the buy-jewel panel's right button with OnBuyJewel as the completion
		/// callback.
		/// </summary>
		[SerializeField] private ShopBuyJewelSeqence _buyJewelSequence = null;	// ジュエル購入へ誘導するクラス

		/// <summary>
		/// These attention objects are only activated and filled in Init, for a medley at its
		/// second stage.
		/// </summary>
		[SerializeField] private GameObject _attentionObject = null;			// 注意を促す出しアタッチオブジェクト
		[SerializeField] private UISprite _attentionIcon = null;				// 注意を促すアイコンスプライト
		[SerializeField] private UILabel _attentionExplainText1 = null;			// 説明用文言
		[SerializeField] private UILabel _attentionExplainText2 = null;			// 説明用文言(補足)


		/*------------------------------
		 * 実行中の処理
		 *-----------------------------*/
		public eContinueStatus status
		{
			// Setting this changes which branch the button handlers take, but does not change
			// which panel is visible.
			get{ return _status; }
			set{ _status = value; }
		}

		/*--------------------------------
		 * 初期化
		 *-------------------------------*/
		public void Init()
		{
			// Because of this guard, the medley checks below reflect the state at the first Init
			// only.
			if( _isInit ) return;
			_isInit = true;

			// ポップアップステータスにライブ途中終了ポップアップをセットする
			_status = eContinueStatus.continuePopup;

			// POPUPタイトル生成
			GameObject titleL = Instantiate( _popupTitleS );
			// SetParent without the worldPositionStays argument keeps the world transform, so the
			// local scale is reset afterwards to get unit scale under this object.
			titleL.transform.SetParent( this.gameObject.transform );
			titleL.transform.localScale = Vector3.one;
			_popupClass = titleL.GetComponent<Popup>();
			// Only a starting value; every SetXxxPopup call overwrites it.
			_popupClass.height = LIVEFAILURE_POPUP_HEIGHT;

			// ポップアップにライブ失敗ポップアップPanelとライブ途中終了ポップアップPanelを設定する
			_popupClass.AddChild( _liveFailurePopup, 0,0 );
			// All four panels sit at offset 0,0 in the same popup. Each SetXxxPopup method
			// activates exactly one of them and deactivates the other three.
			_popupClass.AddChild( _continuePopup, 0,0 );
			_popupClass.AddChild( _retirePopup, 0,0 );
			_popupClass.AddChild( _continueBuyJewelPopup, 0,0 );

			// 各タイトルにテキスト付与
			// ライブ失敗ポップアップ
			_liveFailurePopupTitleText.text = SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0050 );
			// string.Format fills the text's placeholder with the jewel cost CONTINUE_JEWEL_NUM.
			_liveFailurePopupExplainText.text = string.Format( SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0049 ), GameDefine.CONTINUE_JEWEL_NUM );
			_liveFailurePopupExplainText2.text = SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0048 );
			// ライブ途中終了ポップアップ
			_continuePopupTitleText.text = SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0008 );
			_continuePopupExplainText.text = string.Format( SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0009 ), GameDefine.CONTINUE_JEWEL_NUM );
			// 今すぐ始めたくてジュエルが足りない時のポップアップ
			_continueBuyJewelPopupTitleText.text = SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0008 );
			// The buy-jewel panel reuses the continue panel's title and explanation texts; only
			// the warning and the held-count label differ.
			_continueBuyJewelPopupExplainText.text = string.Format( SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0009 ), GameDefine.CONTINUE_JEWEL_NUM );
			_continueBuyJewelPopupWaringText.text = SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0010 );

			var liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// The same medley second-stage test appears in SetRetirePopup, which picks the height,
			// and in PushRightButton, which picks the request; all three must stay in agreement.
			if( liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley &&
				liveTemp._medleyStep == TempData.LiveTempData.eMeldeyStep.second_stage ) {

				// 説明文言の見た目調整
				_attentionObject.SetActive( true );
				MasterString masterString = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

				_retirePopupTitleText.text = masterString.GetText( MasterString.eCategory.EventMedley,
																   INDEX_STR_ENCORE_SKIP_TITLE );
				_retirePopupExplainText.text = masterString.GetText( MasterString.eCategory.EventMedley,
																	 INDEX_STR_ENCORE_SKIP_EXPLAIN );

				_attentionExplainText1.text = masterString.GetText( MasterString.eCategory.EventMedley,
																	INDEX_STR_ENCORE_SKIP_ATTENTION_1 );
				_attentionExplainText2.text = masterString.GetText( MasterString.eCategory.EventMedley,
																	INDEX_STR_ENCORE_SKIP_ATTENTION_2 );

				// 左寄せにするためにアイコンの位置調整
				Vector3 adjust = _attentionIcon.transform.localPosition;
				// Moves the icon left by half the first label's width; for example, a width of 300
				// moves it 150 units. This is applied once, because Init runs once.
				adjust.x -= _attentionExplainText1.width * 0.5f;
				_attentionIcon.transform.localPosition = adjust;

				// 変動しないのでViewのときにしかやらない
				Vector3 popupAdjust = _retirePopup.transform.localPosition;
				// Raises the retire panel by 15 units. Since Init never runs again, the offset
				// does not accumulate.
				popupAdjust.y += 15f;
				_retirePopup.transform.localPosition = popupAdjust;

			} else {
				// Outside a medley second stage, the retire panel uses the static retire texts and
				// the attention object stays as it is.
				_retirePopupTitleText.text = SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0011 );
				_retirePopupExplainText.text = SingletonMonoBehaviour <MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0012 );
			}


			// ボタン押下時のコールバック構築
			EventDelegate left = new EventDelegate( this, "PushLeftButton" );
			// EventDelegate binds by method name, so renaming PushLeftButton or PushRightButton
			// means changing these strings too.
			EventDelegate right = new EventDelegate( this, "PushRightButton" );

			// ボタン押下時のコールバック設定
			_popupClass.SetCallbackFuncForButton( Popup.eButtonIndex.FIRST, left );
			// FIRST is the left button and SECOND is the right button; these bindings are set once
			// and reused for every panel.
			_popupClass.SetCallbackFuncForButton( Popup.eButtonIndex.SECOND, right );

			// ソートオーダーをセットする
			_popupClass.SetSortOrder( POPUP_SORT_ORDER );

			// デプスをセットする
			_popupClass.SetDepth( POPUP_DEPTH );

			// ショップボタンを追加
			_shopPanel.gameObject.SetActive( true );

		}

		/*----------------------------------
		 * ポップアップ以外のタッチを有効にする
		 *---------------------------------*/
		public void Resume()
		{
			// The callback runs before the shop panel, the popup and this object are hidden.
			if( _resumeCallback != null )
			{
				_resumeCallback();
			}

			// SetContinue reactivates all three objects hidden here, so the session can be
			// reopened.
			_shopPanel.gameObject.SetActive( false );

			// ポップアップを消す
			_popupClass.gameObject.SetActive( false );

			gameObject.SetActive( false );
		}

		/*-----------------------------------
		 * ポップアップを表示する
		 *----------------------------------*/
		public void SetContinue()
		{
			// Clears the in-flight request bit so that a request left set from an earlier session
			// does not block the continue button.
			_taskRequestFlags.SetAll( false );

			this.gameObject.SetActive( true );	// 自分自身を表示する（パーティクル再生のため）
			// Only the first call does real work; later calls fall through to reopening the popup.
			Init();

			// ポップアップを表示する
			_popupClass.gameObject.SetActive( true );

			// ショップボタンを追加
			_shopPanel.gameObject.SetActive( true );

			// 継続推移ポップアップから開始する
			SetLiveFailurePopup();
		}

		/*--------------------------------
		 * 再開時のコールバック設定
		 *-------------------------------*/
		public void SetResumeCallback( System.Action callbackFunc )
		{
			// Replaces any earlier callback; passing null means Resume runs no callback.
			_resumeCallback = callbackFunc;
		}

		/*------------------------------------
		 * 左ボタン押下時
		 * リスポーンキャンセル(ライブ失敗時)
		 * ポーズ中断キャンセル(リタイア画面)
		 * リスポーン中断確認(ライブ途中終了)
		 *-----------------------------------*/
		private void PushLeftButton()
		{
			// One press per opened panel: _pushedButton is cleared in OpenPopup or when a continue
			// request fails, so a second tap before the next panel opens is dropped.
			if( _pushedButton ) return;
			// This check runs before _pushedButton is set, so a press rejected here does not block
			// later presses.
			if( !_popupClass.IsCanClose() ) return;		// ポップアップの状態が可以外の時は実行しない

			// ボタン押下時のステータス判定
			if( _status == eContinueStatus.liveFailurePopup )
			{
				// ライブ失敗時の左ボタンはリタイア画面への動線
				// リタイア画面に推移する
				_popupClass.SetCallbackFuncAfterClosingPopup( SetRetirePopup );
				// The retire panel opens from the after-close callback, and its OpenPopup clears
				// _pushedButton again.
				_popupClass.Close();
			}else if(  _status == eContinueStatus.continuePopup 
					|| _status == eContinueStatus.continueBuyJewelPopup )
			{
				// リタイア時と継続時のポップアップは左ボタン押下時処理が一緒なので
				// 継続失敗時のポップアップに戻す
				_popupClass.SetCallbackFuncAfterClosingPopup( SetLiveFailurePopup );
				// The continue and buy-jewel panels share the same left action: reopen the
				// live-failure panel after the popup closes.
				_popupClass.Close();
			}else if( _status == eContinueStatus.retirePopup )
			{
				// 継続失敗時のポップアップに戻す
				_popupClass.SetCallbackFuncAfterClosingPopup( SetLiveFailurePopup );
				_popupClass.Close();
			}

			// Set even when no branch matched, which blocks further presses until OpenPopup runs.
			_pushedButton = true;
		}

		/*------------------------------------
		 * 右ボタン押下時
		 * リスポーン開始(ライブ失敗時)
		 * ポーズ中断(リタイア画面)
		 * リスポーン続行(ライブ途中終了画面)
		 *-----------------------------------*/
		private void PushRightButton()
		{
			// Same single-press guard as the left button; after a retire request or a successful
			// continue request the flag stays set, because no panel is reopened.
			if( _pushedButton ) return;
			// Same IsCanClose gate as the left button.
			if( !_popupClass.IsCanClose() ) return;		// ポップアップの状態が可以外の時は実行しない

			// ボタン押下時のステータス判定
			if( _status == eContinueStatus.liveFailurePopup )
			{
				// ライブ失敗時の右ボタンは最後まで進める、
				// CONTINUE_JEWEL_NUM以上ジュエルを持っている場合は、継続確認画面に推移する
				_haveJewelCount = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
				// The threshold is inclusive. For example, with a cost of 10, holding 10 jewels
				// leads to the continue panel and holding 9 leads to the buy-jewel panel.
				if( _haveJewelCount >= GameDefine.CONTINUE_JEWEL_NUM )
				{
					_popupClass.SetCallbackFuncAfterClosingPopup( SetContinuePopup );
				}
				else
				{
					// 持っているジュエルがCONTINUE_JEWEL_NUM未満の場合,ジュエル購入画面へ案内する
					_popupClass.SetCallbackFuncAfterClosingPopup( SetContinueBuyJewelPopup );
				}
				// The chosen panel is opened by the after-close callback.
				_popupClass.Close();
			}else if( _status == eContinueStatus.continuePopup )
			{
				// 継続成功時の右ボタンは、リスポーン継続
				StartLivePreContinueGameApi();
			}else if( _status == eContinueStatus.retirePopup )
			{
				// リタイア時の右ボタンはリタイアする
				var temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				// Same medley second-stage test as in Init and SetRetirePopup.
				if( temp._playMode == TempData.LiveTempData.eLivePlayMode.medley &&
					temp._medleyStep == TempData.LiveTempData.eMeldeyStep.second_stage ) {

					// アンコールスキップ専用処理に入る
					temp.InitScore();
					// Scores are reset before the medley-end request is sent.
					StartCoroutine( StartEncoreLiveSkipApi() );

				} else {

					// Any other mode abandons the live through the interrupt request.
					StartCoroutine( StartLiveInterruptApi() );
				}
			}else if( _status == eContinueStatus.continueBuyJewelPopup )
			{
				// 今すぐ始めたくてジュエルが足りない時のポップアップの右ボタンはジュエル購入画面に遷移する
				_popupClass.Close();
				// The popup is closed with no after-close callback, because
				// SetContinueBuyJewelPopup already removed it. The popup reopens only through
				// OnBuyJewel.
				_buyJewelSequence.Open( () => OnBuyJewel(), null );
			}
			_pushedButton = true;
		}

		/*---------------------------------
		 * 宝石購入後に実行されるコールバック
		 *--------------------------------*/
		private void OnBuyJewel()
		{
			// The count is re-read after purchase. If it is still below the cost, the buy-jewel
			// panel reopens showing the new count.
			_haveJewelCount = (int)SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData.GetJewelCount();
			if( _haveJewelCount >= GameDefine.CONTINUE_JEWEL_NUM )
			{
				SetContinuePopup();
			}
			else
			{
				// 持っているジュエルがCONTINUE_JEWEL_NUM未満の場合,ジュエル購入画面へ案内する
				SetContinueBuyJewelPopup();
			}
		}

		/*---------------------------------
		 * Popup描画する
		 *--------------------------------*/
		private void OpenPopup()
		{
			// Popupを開く
			_popupClass.Open();

			// 左右ボタン押下済みフラグをOFFに戻す
			_pushedButton = false;
		}

		/*---------------------------------
		 * ジュエル購入画面からポップアップに戻る
		 *--------------------------------*/
		private void OnCancelJewel( Popup popup )
		{
			// Closes the popup passed in, not _popupClass, then shows the buy-jewel panel again
			// with the stored count.
			popup.Close();
			SetContinueBuyJewelPopup();
		}

		/*--------------------------------
		 * ライブ失敗時のポップアップを設定
		 *-------------------------------*/
		private void SetLiveFailurePopup()
		{
			// Every SetXxxPopup method writes _status, activates one panel, sets buttonType and
			// height, picks the button sounds, then calls OpenPopup.
			_status = eContinueStatus.liveFailurePopup;
			_liveFailurePopup.SetActive( true );
			_continueBuyJewelPopup.SetActive( false );
			_continuePopup.SetActive( false );
			_retirePopup.SetActive( false );

			// ボタンを設定する
			_popupClass.buttonType = LIVEFAILUIRE_POPUP_BUTTON_TYPE;
			_popupClass.height = LIVEFAILURE_POPUP_HEIGHT;

			var liveController = SingletonMonoBehaviour<LiveController>.instance;
			// Unlike the other panels, both buttons here play an enter sound rather than a
			// cancel/enter pair.
			if( liveController.isUseLiveCommonSe )
			{
				_popupClass.firstButtonSeId = SoundDefine.eSeId.Live_Common_Enter;
				_popupClass.secondButtonSeId = SoundDefine.eSeId.Live_Common_Enter;
			}
			else
			{
				_popupClass.firstButtonSeId = SoundDefine.eSeId.Decide_1;
				_popupClass.secondButtonSeId = SoundDefine.eSeId.Decide_1;
			}

			// ポップアップ描画開始処理
			OpenPopup();
		}

		/*-------------------------------
		 * ライブ成功時ポップアップの設定を行う
		 *------------------------------*/
		private void SetContinuePopup()
		{
			// 継続時に減るジュエルの数はSetContinuePopup前で計算しておく
			_beforeJewelLabel.text = _haveJewelCount.ToString();
			// Shows the count after paying. For example, holding 12 with a cost of 10 shows 12
			// before and formats 2 after.
			_afterJewelLabel.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0022 ),
												   ( _haveJewelCount - GameDefine.CONTINUE_JEWEL_NUM ) );

			_status = eContinueStatus.continuePopup;
			_liveFailurePopup.SetActive( false );
			_continueBuyJewelPopup.SetActive( false );
			_continuePopup.SetActive( true );
			_retirePopup.SetActive( false );
			// Drops the after-close callback that led here. The continue flow sets Resume as the
			// after-close callback only once the continue request succeeds.
			_popupClass.RemoveCallbackFuncAfterClosingPopup();

			// ボタン設定
			_popupClass.buttonType = CONTINUE_POPUP_BUTTON_TYPE;
			_popupClass.height = CONTINUE_POPUP_HEIGHT;

			var liveController = SingletonMonoBehaviour<LiveController>.instance;
			if( liveController.isUseLiveCommonSe )
			{
				_popupClass.firstButtonSeId = SoundDefine.eSeId.Live_Common_Cancel;
				_popupClass.secondButtonSeId = SoundDefine.eSeId.Live_Common_Enter;
			}
			else
			{
				_popupClass.firstButtonSeId = SoundDefine.eSeId.Cancel_1;
				_popupClass.secondButtonSeId = SoundDefine.eSeId.Decide_1;
			}

			// ポップアップ描画開始処理
			OpenPopup();
		}

		/*-------------------------------
		 * ライブ中断時ポップアップの設定を行う
		 *------------------------------*/
		private void SetRetirePopup()
		{
			// The retire panel keeps no jewel state; only its height depends on the medley mode.
			_status = eContinueStatus.retirePopup;
			_liveFailurePopup.SetActive( false );
			_continueBuyJewelPopup.SetActive( false );
			_continuePopup.SetActive( false );
			_retirePopup.SetActive( true );

			// The medley encore case uses a taller panel, matching the extra attention lines shown
			// in that case.
			if( SingletonMonoBehaviour<TempData>.instance.liveTemp._playMode == TempData.LiveTempData.eLivePlayMode.medley &&
				SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyStep == TempData.LiveTempData.eMeldeyStep.second_stage ) {

				// モードメドレーのアンコールは高さが異なるので調整
				_popupClass.height = ENCORE_CONFIRM_POPUP_HEIGHT;

			} else {

				_popupClass.height = RETIRE_POPUP_HEIGHT ;
			}

			// ボタン設定
			_popupClass.buttonType = RETIRE_POPUP_BUTTON_TYPE;

			var liveController = SingletonMonoBehaviour<LiveController>.instance;
			if( liveController.isUseLiveCommonSe )
			{
				_popupClass.firstButtonSeId = SoundDefine.eSeId.Live_Common_Cancel;
				_popupClass.secondButtonSeId = SoundDefine.eSeId.Live_Common_Enter;
			}
			else
			{
				_popupClass.firstButtonSeId = SoundDefine.eSeId.Cancel_1;
				_popupClass.secondButtonSeId = SoundDefine.eSeId.Decide_1;
			}

			// ポップアップ描画開始処理
			OpenPopup();
		}

		/*-------------------------------
		 * ポップアップ 今すぐ始めたくてジュエルが足りない時のポップアップの設定を行う
		 *------------------------------*/
		private void SetContinueBuyJewelPopup()
		{
			// Fills the held-count label from the _haveJewelCount snapshot.
			_beforeBuyJewelLabel.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.Live0021 ), _haveJewelCount );
			_status = eContinueStatus.continueBuyJewelPopup;
			_liveFailurePopup.SetActive( false );
			_continueBuyJewelPopup.SetActive( true );
			_continuePopup.SetActive( false );
			_retirePopup.SetActive( false );
			_popupClass.RemoveCallbackFuncAfterClosingPopup();	// 以前のコールバックが積まれている場合もあるので削除しておく


			// ボタン設定
			_popupClass.buttonType = CONTINUE_BUYJEWEL_POPUP_BUTTON_TYPE;
			// The tallest of the four heights, which leaves room for the warning label.
			_popupClass.height = CONTINUE_BUYJEWEL_POPUP_HEIGHT;


			var liveController = SingletonMonoBehaviour<LiveController>.instance;
			if( liveController.isUseLiveCommonSe )
			{
				_popupClass.firstButtonSeId = SoundDefine.eSeId.Live_Common_Cancel;
				_popupClass.secondButtonSeId = SoundDefine.eSeId.Live_Common_Enter;
			}
			else
			{
				_popupClass.firstButtonSeId = SoundDefine.eSeId.Cancel_1;
				_popupClass.secondButtonSeId = SoundDefine.eSeId.Decide_1;
			}

			// ポップアップ描画開始処理
			OpenPopup();
		}




		/*---------------------------------------
		 * リスポーン再開前機能のAPIにパラメーターを設定して通信を開始する
		 *--------------------------------------*/
		private void StartLivePreContinueGameApi()
		{
			// Ignores repeated right presses while a pre-continue or continue request is in
			// flight.
			if( !_taskRequestFlags[(int)eTaskFlag.liveContinue])
			{
				_taskRequestFlags[(int)eTaskFlag.liveContinue] = true;

				LiveContinuePreProcessTask task = new LiveContinuePreProcessTask();
				// The same callback is passed as both the success and error handler, so it decides
				// the outcome from the result code.
				task.SetParameter();

				// 成功した場合にリスポーン再開APIへの通信を開始する
				StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, CallbackLivePreContinueGameApi, CallbackLivePreContinueGameApi, null ) );
			}
		}

		/*--------------------------------------
		 * リスポーン再開前機能のAPIの通信コールバック(常に呼ばれます)
		 *-------------------------------------*/
		private void CallbackLivePreContinueGameApi( NetworkTask.ResultCode error )
		{
			// On success the request bit stays set until CallbackLiveContinueGameApi finishes the
			// chain.
			if( error == NetworkTask.ResultCode.SUCCESS)
			{
				// 再開前処理成功時はリスポーン本処理を開始する
				StartCoroutine( StartLiveContinueGameApi() );
			}
			else
			{
				// Both flags are cleared so the user can press right again on the continue panel,
				// which is still open.
				_taskRequestFlags[(int)eTaskFlag.liveContinue] = false;
				_pushedButton = false;
			}
		}

		/*---------------------------------------
		 * リスポーン再開機能のAPIにパラメーターを設定して通信を開始する
		 *--------------------------------------*/
		private IEnumerator StartLiveContinueGameApi()
		{
			// Sent only after the pre-continue request succeeds.
			LiveContinueGameTask task = new LiveContinueGameTask();
			task.SetParameter();

			// 成功した場合にリスポーン再開APIへの通信を開始する
			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, CallbackLiveContinueGameApi, CallbackLiveContinueGameApi, null ) );
		}

		/*--------------------------------------
		 * リスポーン再開機能のAPIの通信コールバック(常に呼ばれます)
		 *-------------------------------------*/
		private void CallbackLiveContinueGameApi( NetworkTask.ResultCode error )
		{
			if( error == NetworkTask.ResultCode.SUCCESS)
			{
				// 画面ユーザーデータ更新処理
				SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();

				// Resume runs once the popup has finished closing, and the live resumes through
				// _resumeCallback.
				_popupClass.SetCallbackFuncAfterClosingPopup( Resume );
				_popupClass.Close();
			}
			else
			{
				// Re-enables the buttons on the open continue panel after a failure.
				_pushedButton = false;
			}
			// Cleared on both outcomes, which ends the in-flight window begun in
			// StartLivePreContinueGameApi.
			_taskRequestFlags[(int)eTaskFlag.liveContinue] = false;
		}

		/*---------------------------------------
		 * リスポーン中断機能のAPIにパラメーターを設定して通信を開始する
		 *--------------------------------------*/
		private IEnumerator StartLiveInterruptApi()
		{
			// The task parameters are set before the local data below is reset.
			LiveInterruptTask task = new LiveInterruptTask();
			task.SetParameter();
			// ローカルデータの削除(１０連チャンに関連するもののみ)
			TempData.LiveTempData tempData = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Only tour mode also resets its tour play data.
			if( tempData._playMode == TempData.LiveTempData.eLivePlayMode.tour )
			{
				// ツアーの場合は、ツアーのプレイデータもリセットする
				SingletonMonoBehaviour<LocalData>.instance.livePlay.ResetTourPlayData( false );
			}
			// The local live data is reset before the request is sent, whatever result the request
			// later returns.
			SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();	// ローカルデータのライブ情報を削除しておく

			// ローカルディスプレイのリセット処理
			if( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
			{
				// Runs only when a LocalDataManager instance exists.
				LocalLiveData liveLocalData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				liveLocalData.Reset(); // ローカルデータのライブを削除する
			}

			// CallbackLiveInterruptApi handles both outcomes but acts only on success.
			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, CallbackLiveInterruptApi, CallbackLiveInterruptApi, null ) );
		}

		/*---------------------------------------
		 * リスポーン中断機能のAPIの通信コールバック(常に呼ばれます)
		 *--------------------------------------*/
		private void CallbackLiveInterruptApi( NetworkTask.ResultCode error )
		{
			// On success the next screen is chosen by play mode: the medley top, the tour top, or
			// live select.
			if( error == NetworkTask.ResultCode.SUCCESS )
			{
				TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				if( temp._playMode == TempData.LiveTempData.eLivePlayMode.medley )
				{
					// UIに戻る前にメドレーライブ情報を破棄する
						
					// メドレーのレスポンス(処理成功)
					SingletonMonoBehaviour<LiveController>.instance.EndLiveScene( StageSceneDefine.eViewId.Medley_Top );

					// 1.メドレーの個別楽曲プレイ時, 閲覧状態があれば復帰させる
					if( temp.isReturnEventView() )
					{
						// Restores the selection saved before the medley when isReturnEventView is
						// true, then resets the saved fields to normal and 0.
						temp._playMode = temp._preSelectPlayMode;
						temp._liveId = temp._preSelectLiveId;
						temp._liveDetailId = temp._preSelectLiveDetailId;
						temp._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
						temp._preSelectLiveId = 0;
						temp._preSelectLiveDetailId = 0;
					}
					// Cleared whether or not the earlier view was restored.
					temp.EventReturnDataClear();
					
				}else if( temp._playMode == TempData.LiveTempData.eLivePlayMode.tour )
				{
					// UIに戻る前にツアーライブ情報を破棄する
						
					// ツアーのレスポンス(処理成功)
					SingletonMonoBehaviour<LiveController>.instance.EndLiveScene( StageSceneDefine.eViewId.Tour_Top );

					// ツアー選択前の状態に復帰させる
					temp._playMode = temp._preSelectPlayMode;
					// Tour mode always restores the saved selection, without the isReturnEventView
					// check used for medley.
					temp._liveId = temp._preSelectLiveId;
					temp._liveDetailId = temp._preSelectLiveDetailId;
					temp._preSelectPlayMode = TempData.LiveTempData.eLivePlayMode.normal;
					temp._preSelectLiveId = 0;
					temp._preSelectLiveDetailId = 0;
					temp.EventReturnDataClear();
				} else {
					
					// ライブ選択画面に戻る
					SingletonMonoBehaviour<LiveController>.instance.EndLiveScene( StageSceneDefine.eViewId.Live_Select );
				}

			}
		}

		/*---------------------------------------
		 * アンコール用専用処理のAPIにパラメーターを設定して通信を開始する
		 *--------------------------------------*/
		private IEnumerator StartEncoreLiveSkipApi()
		{
			// Used only for the encore skip, and only after InitScore has run in PushRightButton.
			MedleyEndTask task = new MedleyEndTask();
			task.SetParameter( true, false );
			yield return StartCoroutine( Cute.Toolbox.NetworkManager.Connect( task, CallbackEncoreLiveSkipApi, CallbackEncoreLiveSkipApi, null ) );
		}

		/*---------------------------------------
		 * アンコール用専用処理のコールバック(常に呼ばれます)
		 *--------------------------------------*/
		private void CallbackEncoreLiveSkipApi( NetworkTask.ResultCode error )
		{
			if( error == NetworkTask.ResultCode.SUCCESS )
			{
				TempData.LiveTempData temp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				// In the NonUpdate state the state is reset to None and the method returns early,
				// skipping the local reset and the scene change.
				if( temp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate )
				{
					// 当APIはステータス制御をしないように書かれているので戻す
					temp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
					return;	// 更新メッセージを出さない
				}
				// 当APIはステータス制御をしないように書かれているので戻す
				temp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

				// ローカルディスプレイのリセット処理
				SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
				// The same local data reset as in StartLiveInterruptApi, done here only after
				// success and before the scene moves to the result evaluation view.
				if( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
				{
					LocalLiveData liveLocalData = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					liveLocalData.Reset(); // ローカルデータのライブを削除する
				}

				// リザルト評価画面に遷移する
				SingletonMonoBehaviour<LiveController>.instance.EndLiveScene( StageSceneDefine.eViewId.Live_Result_Evaluation );
			}
		}

		/*-----------------------------------
		 * ポップアップ表示中に
		 * 端末ハードボタンの戻るボタンを押下したことを検知する
		 * リザルト or リスポーン or ポーズまでの間の検出を行う
		 *----------------------------------*/
		public void OnPushBackButton()
		{
			// _popupClass does not exist until Init runs, so the back button is ignored before
			// then.
			if( !_isInit ){
				return;	// 初期化前の場合は動かさない
			}

			// Popupが表示中の場合のみ処理する
			if( _popupClass.IsActive() )
			{
				LiveController liveScene = SingletonMonoBehaviour<LiveController>.instance;
				// The back button plays the enter sound on the live-failure panel and a cancel
				// sound on the others, then runs the left button handler, including its IsCanClose
				// and _pushedButton guards.
				if( _status == eContinueStatus.liveFailurePopup )
				{
					// 決定音
					if( liveScene.isUseLiveCommonSe )
					{
						// The live common sound set is chosen by the same isUseLiveCommonSe flag
						// the panels use for their buttons.
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Live_Common_Enter );
					}
					else
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Common_Enter );
					}

				}else
				{
					// キャンセル音
					if( liveScene.isUseLiveCommonSe )
					{
						// The cancel sound plays even if PushLeftButton then ignores the press.
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Live_Common_Cancel );
					}
					else
					{
						SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId( SoundDefine.eSeId.Cancel_1 );
					}
				}
				// 戻るボタン押下時の挙動は左ボタンと同じ
				// 左ボタン押下時処理を動かす
				PushLeftButton();
			}
		}
	}
}
