/*
 * Runs the member evolution (training) screen, from choosing a card through the server request to
 * showing the result. Start queues card, item and atlas bundles, with one path for the evolution
 * tutorial and one for normal play. FinishLoad then loads atlases and textures and calls InitView,
 * which wires the list and result child scripts and uses TempData.evolutionTemp.status to show
 * either the list (0) or the result (1). Deciding in the confirm popup fills evolutionTemp with
 * the card's stats before evolution, sends MemberEvolutionTask, and on success sets status 1 and
 * switches to the animation view. Input is gated by shared flags: _tapOnFlag, _backInvalidFlag,
 * _popupOnOffFlag and _confirmOnOffFlag.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using Cute;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	// メンバー強化
	public class MemberEvolution : MemberBase {

		/// <summary>
		/// 難易度ビット.
		/// </summary>
		public enum difficultyBit : int {
			/// <summary>
			/// Each value is a distinct power of two, so several difficulties can be OR-ed into one
			/// int mask; for example Regular | Master gives 2 + 8 = 10.
			/// </summary>
			Debut   = 1,
			Regular = 2,
			Pro     = 4,
			Master  = 8
		}

		/// <summary>
		/// 強化状態
		/// </summary>
		public enum eEvolutionState : int {
			/// <summary>
			/// Stored as an int in _evolutionState. ChangeEvolution, OnClickBackButton and
			/// PrepareEndView switch on it to decide which panel to animate or leave.
			/// </summary>
			List   = 0,	// リスト
			Result = 1, // 結果
		}

		#region Property
		#endregion Property

		#region Member variables
		/// <summary>
		/// Root of the list panel. Its MemberEvolutionList component is cached in InitStart, and it
		/// is toggled against _memberEvolutionResult so only one panel is active.
		/// </summary>
		[SerializeField]
		private GameObject _memberEvolutionList;        // 一覧一式
		/// <summary>
		/// Template that SetInnerDataOfPopup instantiates into the large title popup. It is used by
		/// both the normal and the tutorial confirm popup and must carry
		/// MemberPopupEvolutionConfirm.
		/// </summary>
		[SerializeField]
		private GameObject _evolutionConfirmPopup;      // ポップアップ内部じゃない
		/// <summary>
		/// Template for the small story popup opened after an evolution with animation; it must
		/// carry MemberPopupEvolutionResultStory.
		/// </summary>
		[SerializeField]
		private GameObject _evolutionResultPopup;       // 結果表示用
		[SerializeField]
		private GameObject _memberEvolutionResult;      // 結果一式
		/// <summary>
		/// Template shown only when the server answers the evolve request with
		/// RC_EVOLUTION_ERROR_DUPLICATE_CARD_ID.
		/// </summary>
		[SerializeField]
		private GameObject _evolutionDuplicatePopup;    // メンバー強化重複
		/// <summary>
		/// Hidden in Start and shown only inside the atlas-loaded callback in FinishLoad, so the
		/// frame never appears before its atlases exist.
		/// </summary>
		[SerializeField]
		private GameObject _memberFrame;                // アイドル選択枠
		[SerializeField]
		protected UIAtlas _commonAtlas = null;          // 共通アトラス

		/// <summary>
		/// Hidden during the evolution tutorial and shown on the normal path.
		/// </summary>
		[SerializeField]
		private GameObject _switchObject;               // 切り替えスイッチ(アルバム)

		/// <summary>
		/// Instantiated in Start only when IsTutorialView is true; OpenEvolutionTutorial later uses
		/// the resulting _tutorialManager under the same condition.
		/// </summary>
		[SerializeField]
		private GameObject _tutorialTexturerManagerPrefab;	// テクスチャ貼り付けマネージャープレハブ

		/// <summary>
		/// Instantiated, together with the result tutorial template, only when
		/// evolutionTutorialTemp.tutorialFlag is set.
		/// </summary>
		[SerializeField]
		private GameObject _tutorialObject;			    // チュートリアル
		[SerializeField]
		private GameObject _tutorialResultObject;       // 結果チュートリアル

		/// <summary>
		/// Template for the item detail dialog. The live instance is kept in _itemDialog so the OS
		/// back key can close it.
		/// </summary>
		[SerializeField]
		private GameObject _memberItemPopupDetail;      // 所持(足りてない), 消費, 所持のディテール画面

		/// <summary>
		/// Parent transform for the tutorial arrow animation created in Start.
		/// </summary>
		[SerializeField]
		private GameObject	_arrowAnimeObject;

		private MemberEvolutionList			_memberEvolutionListScript;
		private MemberPopupEvolutionConfirm	_memberEvolutionConfirmScript;
		private MemberEvolutionResult		_memberEvolutionResultScript;

		/// <summary>
		/// Holds an eEvolutionState value as an int. It is set in InitView and switched back to
		/// List by ChangeEvolution.
		/// </summary>
		private int							_evolutionState;

		/// <summary>
		/// Set by SetConfirmPopup and read by StartLoad after the decide button, so StartLoad
		/// relies on a confirm popup having been opened first.
		/// </summary>
		private WorkCardData.CardData		_cardData;

		/// <summary>
		/// Set by SetTutorialConfirmPopup and read by OnClickTutorialDecideButton to build the
		/// evolution state without contacting the server.
		/// </summary>
		private MasterCardData.CardData		_masterCardData;

		/// <summary>
		/// Cleared when the list opens in tutorial mode and set again by CallbackConfirmOn. It
		/// gates SetTutorialConfirmPopup and CallbackFromItem.
		/// </summary>
		private bool						_confirmOnOffFlag = true;

		/// <summary>
		/// Filled in FinishLoad; FinishLoadFadeIn unloads this same list.
		/// </summary>
		private List<string>				_atlasList = new List<string>();

		private MemberEvolutionTask			_evolutionTask = null;

		private EvolutionTutorial			_tutorialClass;			// チュートリアル
		private EvolutionResultTutorial		_tutorialResultClass;       // 結果チュートリアル

		/// <summary>
		/// True only when the result panel opens during the tutorial. It is consumed once, by
		/// SetResultTutorialExplain or by the OS back handler.
		/// </summary>
		private bool						_tutorialResultFlag = false;
		/// <summary>
		/// Starts false on the tutorial result path. While it is false, OnClickResultOkButton
		/// ignores taps in an unfinished tutorial; CallbackTutorialResultFlag sets it to true.
		/// </summary>
		private bool						_tutorialResultButtonFlag = true;

		/// <summary>
		/// Created only in the tutorial branch of Start; CallbackConfirmOn shows it.
		/// </summary>
		private MelvefenPlayer				_arrowAnime;            // 矢印アニメ

		/// <summary>
		/// Non-null while an item detail dialog is open. OnPushOsBackKey closes that dialog before
		/// anything else.
		/// </summary>
		private GameObject					_itemDialog = null;				// 所持、消費、所持のディテールダイアログ

		/// <summary>
		/// Consumable item ids collected in the non-tutorial branch of Start. FinishLoad downloads
		/// their textures, and the list stays empty in tutorial mode.
		/// </summary>
		private List<int>					_itemIdList = new List<int>();

		/// <summary>
		/// Set when the duplicate-card error popup opens, so that the OS back key performs the
		/// software reset instead of just closing the popup.
		/// </summary>
		private bool						_titleCallbackFlag = false;

		// On表示フラグ
		private ViewInOutAnime				_viewInOutRightList = null;
		/// <summary>
		/// Both animators are taken from the child scripts in InitStart. They carry the in and out
		/// callbacks that drive the flag changes after each transition.
		/// </summary>
		private ViewInOutAnime				_viewInOutRightResult = null;

		// ポップアップ外画面座標
		protected Vector3 POPUP_SCREEN_OUT_POS = new Vector3 ( Screen.width * 2.0f , 0.0f , 0.0f );

		// 定数
		private const int RELEASE_REWARD_POPUP_BASE_HEIGHT = 200;	// 解放ポップアップ土台の高さ
		private const int REWARD_ITEM_POS_HEIGHT = 50;				// アイテム描画開始位置の高さ
		private const int REWARD_ITEM_HEIGHT = 93;					// 報酬1件当たりの高さ
		/// <summary>
		/// Used as the height of both the story popup and the duplicate-error popup.
		/// </summary>
		private const int RESULT_STORY_POPUP = 320;					// ポップアップサイズ
		/// <summary>
		/// Resource path loaded through ResourcesManager in the tutorial branch of Start to build
		/// the arrow animation.
		/// </summary>
		private const string ARROW_ANIME_FILE = "Anime/Tutorial/pf_fl_tutorial_touchIcon_00";

		// エラーコード
		private const int RC_EVOLUTION_ERROR_DUPLICATE_CARD_ID	= 1901;		// 重複(マスタはあるのにitm_cardにはないカードの再取得)
		#endregion Memer variables

		#region Public Methods
		// Use this for initialization
		IEnumerator Start () {

			// Must run first, because InitView and StartViewProcess use the child scripts and view
			// animators that it caches.
			InitStart();

			// Stays hidden until the atlas-loaded callback in FinishLoad turns it back on.
			_memberFrame.SetActive( false );

			_protectFlag = true;

			// テンポラリを取得
			TempData.EvolutionTutorialTempData evolutionTutorialData = SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp;

			// リソースコントローラ取得
			MemberResourceController memberResourceController = MemberResourceController.Instance;

			// チュートリアル
			if ( evolutionTutorialData.tutorialFlag ){

				// ローカルデータを取得
				LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;

				// チュートリアル
				GameObject tutorialObject = GameObject.Instantiate ( _tutorialObject );
				// Setting transform.parent keeps the world scale, so localScale is reset to one
				// afterwards.
				tutorialObject.transform.parent = gameObject.transform;
				tutorialObject.transform.localScale = Vector3.one;
				_tutorialClass = tutorialObject.GetComponent<EvolutionTutorial>();
				_tutorialClass.Init ( (int)tutorialData.type , _downloadManager );

				// 結果チュートリアル
				GameObject tutorialResultObject = NGUITools.AddChild ( gameObject , _tutorialResultObject );
				// The result tutorial is created up front even on the list path, because the
				// result panel may be entered later with the same flag still set.
				_tutorialResultClass = tutorialResultObject.GetComponent<EvolutionResultTutorial>();
				_tutorialResultClass.Init ( (int)tutorialData.type , _downloadManager );

				// 矢印アニメ
				GameObject arrowAnime = GameObject.Instantiate ( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( ARROW_ANIME_FILE ) ) as GameObject;
				// The player component is added at runtime to the loaded animation prefab
				// instance.
				_arrowAnime = arrowAnime.AddComponent<MelvefenPlayer>();
				_arrowAnime.sortOffset = 10000;
				// SetParent keeps world values by default, so the local scale and position are
				// reset on the next lines.
				_arrowAnime.transform.SetParent ( _arrowAnimeObject.transform );
				_arrowAnime.transform.localScale = Vector3.one;
				_arrowAnime.transform.localPosition = Vector3.zero;
				// Stays hidden until CallbackConfirmOn runs at the end of the tutorial
				// explanation.
				_arrowAnime.gameObject.SetActive ( false );

				_switchObject.SetActive ( false );
				// In tutorial mode MemberManager is always added; the normal branch skips it when
				// the previous view was Member_Top.
				gameObject.AddComponent<MemberManager>();

				// 選択可能なカードId
				int cardId = MemberDefine.tutorialCardList[ (GameDefine.eAttributeType)(int)tutorialData.type ];
					
				// マスターデータを取得
				MasterCardData.CardData cardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData( cardId );
				// Bundle names pad the id to six digits; id 42 gives "card_000042_s.unity3d". Both
				// the base card and its evolved card are queued.
				memberResourceController.AddLoadResourceList ( string.Format ( "card_{0:D6}_s.unity3d" , cardData.id ) , false);
				memberResourceController.AddLoadResourceList ( string.Format ( "card_{0:D6}_s.unity3d" , cardData.evolutionId ) , false);
				// Stored in the tutorial temp so later tutorial steps can read the card chosen for
				// this attribute.
				evolutionTutorialData.cardData = cardData;

				// 強化特技中なら
				TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
				// Status 1 means a result is waiting to be shown, so the evolved card's voice cue
				// sheet is queued; card 42 gives "v/card_000042.acb".
				if ( evolutionTemp.status == 1 ) {
					memberResourceController.AddLoadResourceList ( string.Format("v/card_{0:D6}.acb" , evolutionTemp.cardId ) , false);
				}
			}
			else {
	
				// メンバートップから遷移してきた時はマネージャを作成しない
				if ( SingletonMonoBehaviour<SceneManager>.instance.GetPrevViewId() != StageSceneDefine.eViewId.Member_Top ) {
					// Coming from Member_Top skips creating the manager; any other previous view
					// adds one.
					gameObject.AddComponent<MemberManager>();
				}

				_switchObject.SetActive ( true );

				// IsTutorialView is true while the MemberEvolution help has not been marked
				// finished.
				if ( IsTutorialView() ) {
					_tutorialManager = NGUITools.AddChild ( gameObject , _tutorialTexturerManagerPrefab ).GetComponent<TutorialTextureManager>();	// テクスチャマネージャープレハブから生成
					_tutorialManager.Create();

					// チュートリアル定義タイプを指定
					_tutorialManager.Init ( TutorialTextureView.TutorialId.IdolTrainingTop );
					_tutorialManager.StartLoad ( null , true );
				}
					
				// requestList removes duplicate evolution ids, so each evolved bundle is queued
				// once. Two owned copies of a card with evolution id 200 produce a single request,
				// and cards whose evolution id is 0 or less are skipped.
				List<int> requestList = new List<int>();
				List<WorkCardData.CardData> memberList = _workCardData.GetMemberList();
				for ( int i = 0 ; i < memberList.Count ; i++ ) {
					WorkCardData.CardData card = memberList[i];
					if( requestList.Contains( card.GetEvolutionId() ) == false && card.GetEvolutionId() > 0 ){
						memberResourceController.AddLoadResourceList ( string.Format ( "card_{0:D6}_s.unity3d" , card.GetEvolutionId() ) , false);
						requestList.Add ( card.GetEvolutionId() );
					}
				}
				// アイテムリストを取得
				Dictionary<int,WorkItemData.ItemData> _itemList = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary;

				// 消耗アイテムをロードリストに登録
				foreach ( KeyValuePair<int,WorkItemData.ItemData> itemData in _itemList ) {
					// Both bounds are exclusive: id 10001 is queued and 20000 is not. The second
					// argument passes tutorialFlag, which is always false inside this branch.
					if ( itemData.Value.GetId() > 10000 && itemData.Value.GetId() < 20000 ) {	// 消耗系
						memberResourceController.AddLoadResourceList ( string.Format ( "item_{0:D5}_s.unity3d" , itemData.Value.GetId() ) , evolutionTutorialData.tutorialFlag );
						_itemIdList.Add ( itemData.Value.GetId() );
					}
				}

				// 強化特技中なら
				TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
				// Same voice cue preload as in the tutorial branch, for a result that is still
				// waiting to be shown.
				if ( evolutionTemp.status == 1 ) {
					memberResourceController.AddLoadResourceList ( string.Format("v/card_{0:D6}.acb" , evolutionTemp.cardId ) , false);
				}

				// 手札の更新
				MemberSingleton<MemberEvolutionManager>.instance.Init();

				// アルバムアイドル描き写しチェック(情報更新)
				yield return StartCoroutine ( LoadAlbum () ); 
			}

			// チュートリアルが終了していない場合は重い処理が伴う場合が多いのでチュートリアル開始後にリソースのロードリストに追加する			
			memberResourceController.AddLoadResourceList ( "atlas_detail.unity3d" , false );
			memberResourceController.AddLoadResourceList ( "atlas_cardiconcommon.unity3d" , false );
			memberResourceController.AddLoadResourceList ( "atlas_member.unity3d" , false );
			memberResourceController.AddLoadResourceList ( "atlas_item.unity3d" , false );			
			// Commits every entry queued above, from either branch, so all AddLoadResourceList
			// calls must come before it.
			memberResourceController.RegistLoadResourceList();

			SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
			// Stays false until InitView sets it to true once the view is built.
			_isStart = false;			
		}

		/// <summary>
		/// アルバムロード
		/// </summary>
		/// <returns><c>null</c>, if album was loaded, <c>IEnumerator</c> otherwise.</returns>
		private IEnumerator LoadAlbum (){
			// Start yields on this coroutine, so the album request completes before the atlas
			// bundles are queued. StartLoad later reads the album data.
			AlbumLoadTask task = new AlbumLoadTask();
			yield return StartCoroutine ( Cute.Toolbox.NetworkManager.Connect( task ,
				( Cute.NetworkTask.ResultCode result ) => { CallbackSuccessLoadAlbum ( result ); },
				( Cute.NetworkTask.ResultCode error ) => { CallbackFail(error); },
				( int errorCode ) => { CallbackError(errorCode); }));
		}
		
		private void CallbackSuccessLoadAlbum ( Cute.NetworkTask.ResultCode result ) {
		}
		
		private void CallbackError( int errorCode ){
		}
		
		private void CallbackFail( Cute.NetworkTask.ResultCode error ){
		}

		/// <summary>
		/// ロード終了
		/// </summary>
		public override void FinishLoad(){

			// テンポラリを取得
			TempData.EvolutionTutorialTempData evolutionTutorialData = SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp;

			// The Member atlas is left out during the evolution tutorial; the Detail and
			// CardIconCommon atlases are always requested.
			if ( evolutionTutorialData.tutorialFlag == false ){
				_atlasList.Add( "Atlas/Member/Member" );
			}
			_atlasList.Add( "Atlas/Detail/Detail" );
			_atlasList.Add( "Atlas/CardIconCommon/CardIconCommon" );

			// メンバー強化ビューにいるとき、特訓チュートリアル終了していたら、特訓チュートリアルを開始する
			OpenEvolutionTutorial();
			// Everything after the atlases load runs in this callback, including texture downloads
			// and the final InitView call.
			SingletonMonoBehaviour<UIAtlasManager>.instance.LoadUIAtlasList( _atlasList , () => {
				// カメラの加工の関係でデータセット後にはnGui開始前に非アクティブ状態になっているのでここでアクティベーションを戻す
				gameObject.SetActive( false );
				gameObject.SetActive( true );

				_memberFrame.SetActive( true );

				// 強化特技中なら
				TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
				// With a result pending, the item textures download first, then the evolved card's
				// texture, and only then InitView runs. Otherwise InitView runs right after the
				// item textures.
				if ( evolutionTemp.status == 1 ) {
					_downloadManager.SetDownloadAndLoadTextureList( _itemIdList, () => {
				    	_downloadManager.SetDownloadAndLoadTexture ( evolutionTemp.cardId , () => {
							InitView();
				    	} , 2);
					} , 5 );
				}
				else {
					_downloadManager.SetDownloadAndLoadTextureList( _itemIdList, () => {
						InitView();
					} , 5 );
				}
			});

			// 遷移時の上スキャンを防止する
			_backInvalidFlag = true;
		}

		/// <summary>
		/// ビュー開始時の処理を行う
		/// </summary>
		public override void StartViewProcess(){

			// 強化状態を取得
			TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;

			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneInAnimation();

			// Only statuses 0 and 1 play an in animation; any other value leaves both panels
			// without one.
			switch ( evolutionTemp.status ){
			case 0:	// 一覧から
				_viewInOutRightList.PlayInAnimation( true );
				break;
			case 1:	// 結果から
				_viewInOutRightResult.PlayInAnimation( true );
				evolutionTemp.status = 0; // 一度みたら先頭に戻っても演出を行わない
				break;
			}
		}

		/// <summary>
		/// シーンStart後初期化
		/// </summary>
		public void InitStart(){

			// Both components must exist on the serialized roots; the calls that follow
			// dereference them without a check.
			_memberEvolutionListScript = _memberEvolutionList.GetComponent<MemberEvolutionList>();
			_memberEvolutionResultScript = _memberEvolutionResult.GetComponent<MemberEvolutionResult>();

			// Viewアニメーション
			_viewInOutRightList = _memberEvolutionListScript.GetViewRightAnime();
			_viewInOutRightResult = _memberEvolutionResultScript.GetViewRightAnime();
			_viewInOutRightList.Init( false , true );
			_viewInOutRightResult.Init( false , true );
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void InitView(){

			// 強化状態を取得
			TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;

			// テンポラリを取得
			TempData.EvolutionTutorialTempData evolutionTutorialData = SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp;

			// 強化一式一覧作成			
			_memberEvolutionListScript.CreateEvolutionList( _downloadManager );
			// List taps are routed here: a card's evolve button goes to SetConfirmPopup, tutorial
			// taps go to the tutorial handlers, and item taps go to CallbackFromItem.
			_memberEvolutionListScript.CallbackOnClick = SetConfirmPopup;
			_memberEvolutionListScript.CallbackTutorialOnClick = SetTutorialConfirmPopup;
			_memberEvolutionListScript.CallbackTutorialCardOnClick = CallbackOnClickCardId;
			// 消費、保有アイテムクリック
			_memberEvolutionListScript.CallbackItemClick = CallbackFromItem;

			// The lambda adds the list's own scroll manager, so SetDetailPopup can disable that
			// scroll view while the detail popup is open.
			_memberEvolutionListScript.CallbackCardOnClick = ( int cardIndex , int serialId ) => {
				CallbackOnClickPress(cardIndex , serialId , _memberEvolutionListScript.scrollManager ); };

			// 強化一式チェックポイント(相手)(相手が選択された時との兼ね合いで必要)
			_memberEvolutionResultScript.CallbackOnClick = CallbackOnClickPress;
			_memberEvolutionResultScript.CallbackTutorialOnClick = CallbackOnClickCardId;
			// Runs before _memberPopupIdolScript is given its protect callback on the next line.
			CreatePopup();
			// Changing protection in the idol popup refreshes the icon in both the list and the
			// result panel, so the two stay in agreement.
			_memberPopupIdolScript.CallbackProtect = ( int serialId , bool flag ) => {
				// プロテクトすると一覧のアイコン表示も切り替え
				_memberEvolutionListScript.ChangeIdolProtectIcon( serialId , flag );
				_memberEvolutionResultScript.SetProtectIcon ( flag );
			};

			// 強化一式結果作成
			_memberEvolutionResultScript.CreateEvolutionResult( _downloadManager );
			
			// Status 0 opens the list panel. The in-animation callback is chosen by method name,
			// so renaming a target method silently breaks the binding.
			if ( evolutionTemp.status == 0 ){

				// 結果を非表示
				_memberEvolutionResult.SetActive( false );

				// 強化一式をアクティブに
				_evolutionState = (int)eEvolutionState.List ;

				SetEvolutionBaseTitleBar();

				// In tutorial mode the end of the in animation starts the tutorial through
				// FinshSceneInAnimation. Popups stay disabled until CallbackConfirmOn.
				if ( evolutionTutorialData.tutorialFlag ){

					EventDelegate eventDelegate;
					eventDelegate = new EventDelegate( this , "FinshSceneInAnimation" );
					_viewInOutRightList.SetInCallBack( eventDelegate );

					// ポップアップ、オープンオンフラグをオフ
					_popupOnOffFlag = false;
					_confirmOnOffFlag = false;
				}
				else {

					EventDelegate eventDelegate;
					// FinishSceneStart re-enables the back button once the list has slid in.
					eventDelegate = new EventDelegate( this , "FinishSceneStart" );
					_viewInOutRightList.SetInCallBack( eventDelegate );
				}

			}else if ( evolutionTemp.status == 1 ){

				// 一覧を非表示
				_memberEvolutionList.SetActive( false );

				// 強化一式をアクティブに
				_memberEvolutionResult.SetActive( true );

				// The tutorial result shows the master card data for cardId and starts the result
				// explanation after the in animation.
				if ( evolutionTutorialData.tutorialFlag ){

					_memberEvolutionResultScript.SetEvolutionTutorialResult ( evolutionTemp.cardId );

					// These flags hold back OK and popup taps until the result tutorial reports
					// back through CallbackTutorialResultFlag.
					_tutorialResultFlag = true;
					_tutorialResultButtonFlag = false;
					_popupOnOffFlag = false;

					EventDelegate eventDelegate;
					eventDelegate = new EventDelegate( this , "SetResultTutorialExplain" );
					_viewInOutRightResult.SetInCallBack( eventDelegate );

				}
				else {
					// The normal result reads the real card by serial id. When doAnimeFlag is
					// still set, the story popup opens after the in animation; StartLoad clears
					// the flag if the evolved card is already in the album.
					_memberEvolutionResultScript.SetEvolutionResult ( evolutionTemp.serialId , evolutionTemp.cardId );
					// 強化演出中なら
					if ( evolutionTemp.doAnimeFlag ) {
						EventDelegate eventDelegate;
						eventDelegate = new EventDelegate( this , "SetResultStoryPopup" );
						_viewInOutRightResult.SetInCallBack( eventDelegate );
					}
					else{
						EventDelegate eventDelegate;
						eventDelegate = new EventDelegate( this , "FinishSceneStart" );
						_viewInOutRightResult.SetInCallBack( eventDelegate );
					}
				}

				// Set after either result branch, so back and OK handling both follow the result
				// path.
				_evolutionState = (int)eEvolutionState.Result;

				SetEvolutionResultTitleBar();
			}

			// The out callback is set only on the list animator here; the result animator gets its
			// out callbacks where each exit starts.
			EventDelegate outAnimeCallback;
			outAnimeCallback = new EventDelegate( this , "FinishSceneOutAnime" );
			_viewInOutRightList.SetOutCallBack( outAnimeCallback );

			// 終了
			StartCoroutine( StartIn() );

			// Marks the view as built; Start cleared this flag before loading began.
			_isStart = true;
		}

		//読み込みカーテン演出後
		private IEnumerator StartIn(){
			// A 0.1 s wait plus a 0.5 s timer delays the loading fade-out by about 0.6 s after
			// InitView.
			yield return new WaitForSeconds(0.1f);
			NGUISurpport.Timer( this, 0.5f, SingletonMonoBehaviour<SceneManager>.instance.StartLoadFadeOut );
		}

		/// <summary>
		/// 一覧画面変更
		/// </summary>
		public void ChangeEvolution(){

			// From the list, this opens the animation view. From the result, it clears
			// evolutionTemp and switches back to the list panel in place.
			switch ( _evolutionState ) {
			case (int)eEvolutionState.List:	// リストを結果に戻す
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Member_Evolution_Anim , false );
				_backInvalidFlag = false;
				break;
			case (int)eEvolutionState.Result: // 結果の場合
				// テンポラリを取得
				TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
				// Cleared so that StartLoad or the tutorial decide can fill evolutionTemp again
				// for the next evolution.
				evolutionTemp.Reset();

				_memberEvolutionList.SetActive( true );
				_memberEvolutionResult.SetActive( false );
				_evolutionState = (int)eEvolutionState.List;

				// Viewアニメーション
				_viewInOutRightList.PlayInAnimation( true );

				SetEvolutionBaseTitleBar();
				_backInvalidFlag = false;

				AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
				// A profile voice started from the result panel is stopped when the player returns
				// to the list.
				if ( audioManager.isPlayingVoice() ) {
					audioManager.StopVoice();
				}

				break;
			}
		}
		
		/// <summary>
		/// 先頭カードをタップ時
		/// </summary>
		public void OnTapCommentFrame()
		{
			// テンポラリを取得
			TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;

			// コメントを取得
			ulong key = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.GetKey( evolutionTemp.cardId , 5 , 1 );
			// The comment key is built from the evolved card id in evolutionTemp. Only comments
			// flagged as voiced play audio.
			MasterCardComments.CardComments comment = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardComments.Get( key );

			//－－－－－#############　音割れ対策　－－－－－－－－－－－－－－－－－－－－－－
			if ( comment.isVoice ) {

				// 全ての音を停止
				AudioManager audioManager = SingletonMonoBehaviour<AudioManager>.instance;
				// Stopping first means a new tap never plays over a voice that is still running.
				audioManager.StopVoice();
				
				// 音声の読み込み
				audioManager.LoadCardVoice( evolutionTemp.cardId  );
				
				// 音声を再生
				audioManager.PlayVoiceCard( evolutionTemp.cardId  , SoundDefine.eCardVoiceCueId.Profile , false );
			}
			//－－－－－#############　音割れ対策　－－－－－－－－－－－－－－－－－－－－－－
		}

		/// <summary>
		/// 特訓確認ポップアップ
		/// </summary>
		/// <param name="cardData">カードデータ</param>
		public void SetConfirmPopup( WorkCardData.CardData cardData ){

			// The flag is cleared at once and restored by SetTapOn after ORDER_TAP_WAIT, so a
			// quick double tap opens only one popup.
			if ( _tapOnFlag ) {
				_tapOnFlag = false;
				// 重複したらボタン無効にする
				bool duplicateFlag = false;

				// 確認ポップアップを生成
				Popup popup = _popupTitleL.GetComponent<Popup>();
				// The single _popupTitleL popup is reused; SetInnerDataOfPopup removes whatever
				// content an earlier popup left in it.
				popup.height = 600f;
				popup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
				GameObject popData = SetInnerDataOfPopup( popup , _evolutionConfirmPopup , 0.0f , 0.0f , false );
				_memberEvolutionConfirmScript = popData.GetComponent<MemberPopupEvolutionConfirm>();
				_memberEvolutionConfirmScript.CreateEvolutionConfirm( _downloadManager );

				// Kept for StartLoad, which builds the request from this card once the decide
				// button is pressed.
				_cardData = cardData;

				// 確認テキストのステータスをセット
				bool eventDuplicateFlag = false;
				WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;

				// The event-unit check runs only while an event deck is active.
				if( SingletonMonoBehaviour<TempData>.instance.eventDeckData.eventFlag
					&& workDataManager.eventUnitData.IsDuplicateUnit( cardData.serialId, _cardData.GetEvolutionId() ) )
				{
					eventDuplicateFlag = true;
				}
				
				// セットされているかチェック
				if ( workDataManager.unitData.IsDuplicateUnit( cardData.serialId, _cardData.GetEvolutionId() ) || eventDuplicateFlag ) {
					duplicateFlag = true;
					_memberEvolutionConfirmScript.SetConfirmTextState( MemberPopupEvolutionConfirm.eEvolutionConfirm.Duplicate );
				}else if( workDataManager.cardData.IsHavingCard( _cardData.GetEvolutionId() ) ){
					_memberEvolutionConfirmScript.SetConfirmTextState( MemberPopupEvolutionConfirm.eEvolutionConfirm.Already );
				}else{
					_memberEvolutionConfirmScript.SetConfirmTextState( MemberPopupEvolutionConfirm.eEvolutionConfirm.None );
				}

				// 素材となるカードの画像をDLしてくる
				_downloadManager.SetDownloadAndLoadTexture ( cardData.GetCardId() , () => {
					_downloadManager.SetDownloadAndLoadTexture ( cardData.GetEvolutionId() , () => {
						_memberEvolutionConfirmScript.SetEvolutionConfirm( cardData , () =>{
							popup.Open();
							if( duplicateFlag ){
								popup.SetEnabledButton ( Popup.eButtonIndex.SECOND , false );
							} else {
								popup.SetEnabledButton ( Popup.eButtonIndex.SECOND , true );
							}
						});
					} , 3);
				} , 2);

				//　戻るボタンが押された時
				EventDelegate buttonDelegate;
				// NGUI EventDelegate binds by method name; parameters[0] fills the Popup argument
				// of OnClickCancelButton.
				buttonDelegate = new EventDelegate ( this , "OnClickCancelButton");
				buttonDelegate.parameters[0].value = popup;
				popup.SetCallbackFuncForButton ( Popup.eButtonIndex.FIRST , buttonDelegate );

				// 決定ボタンが押された時
				EventDelegate decideDelegate;
				decideDelegate = new EventDelegate ( this , "OnClickDecideButton" );
				decideDelegate.parameters[0].value = popup;
				popup.SetCallbackFuncForButton ( Popup.eButtonIndex.SECOND , decideDelegate );

				// 決定音
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId ( SoundDefine.eSeId.Decide_1 );

				// ポップアップを関数に渡しておく
				_popup = popup;

				// Restores _tapOnFlag after the wait; the decide handler clears it again.
				NGUISurpport.Timer( this, MemberBase.ORDER_TAP_WAIT, SetTapOn );
			}
		}
		/// <summary>
		/// 特訓確認ポップアップ
		/// </summary>
		/// <param name="cardData">カードデータ</param>
		public void SetTutorialConfirmPopup( MasterCardData.CardData cardData ){

			// Gated by _confirmOnOffFlag rather than _tapOnFlag and has no duplicate check. Its
			// decide button leads to OnClickTutorialDecideButton, which sends no server request.
			if ( _confirmOnOffFlag ) {

				// 確認ポップアップを生成
				Popup popup = _popupTitleL.GetComponent<Popup>();
				popup.height = 600f;
				popup.buttonType = Popup.eButtonType.DECIDE_CANCEL;
				GameObject popData = SetInnerDataOfPopup( popup , _evolutionConfirmPopup , 0.0f , 0.0f , false );
				_memberEvolutionConfirmScript = popData.GetComponent<MemberPopupEvolutionConfirm>();
				_memberEvolutionConfirmScript.CreateEvolutionConfirm( _downloadManager );

				_masterCardData = cardData;

				// 素材となるカードの画像をDLしてくる
				_downloadManager.SetDownloadAndLoadTexture ( cardData.id , () => {
					_downloadManager.SetDownloadAndLoadTexture ( cardData.evolutionId , () => {
						_memberEvolutionConfirmScript.SetEvolutionTutorialConfirm( cardData , () =>{
							popup.Open();
						});

					} , 3);
				} , 2);

				//　戻るボタンが押された時
				EventDelegate buttonDelegate;
				buttonDelegate = new EventDelegate ( this , "OnClickCancelButton");
				buttonDelegate.parameters[0].value = popup;
				popup.SetCallbackFuncForButton ( Popup.eButtonIndex.FIRST , buttonDelegate );

				// 決定ボタンが押された時
				EventDelegate decideDelegate;
				decideDelegate = new EventDelegate ( this , "OnClickTutorialDecideButton" );
				decideDelegate.parameters[0].value = popup;
				popup.SetCallbackFuncForButton ( Popup.eButtonIndex.SECOND , decideDelegate );

				// 決定音
				SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId ( SoundDefine.eSeId.Decide_1 );

				// ポップアップを関数に渡しておく
				_popup = popup;
			}
		}

		/// <summary>
		/// 強化結果ストーリーポップアップ
		/// </summary>
		public void SetResultStoryPopup(){

			// 情報ポップアップを生成
			Popup popup = _popupTitleS.GetComponent<Popup>();
			// Uses the small title popup, sized the same as the duplicate-error popup.
			popup.height = RESULT_STORY_POPUP;
			popup.buttonType = Popup.eButtonType.COMMU_CLOSE;
			GameObject popData = SetInnerDataOfPopup( popup , _evolutionResultPopup , 0.0f , 0.0f , false );

			// とじるが押された時
			EventDelegate closeDelegate;
			closeDelegate = new EventDelegate ( this , "OnClickCloseButton" );
			closeDelegate.parameters[0].value = popup;
			popup.SetCallbackFuncForButton ( Popup.eButtonIndex.FIRST , closeDelegate );

			// ストーリーボタンが押された時
			EventDelegate storyDelegate;
			storyDelegate = new EventDelegate ( this , "OnClickStoryButton" );
			storyDelegate.parameters[0].value = popup;
			popup.SetCallbackFuncForButton ( Popup.eButtonIndex.SECOND , storyDelegate );

			// 決定音
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId ( SoundDefine.eSeId.Decide_1 );

			// 強化演出のテキストを設定
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			// evolutionTemp.charaId must be a key in masterCharaData; the Dictionary indexer
			// throws otherwise.
			MasterCharaData.CharaData charaData = masterDataManager.masterCharaData.dictionary[ SingletonMonoBehaviour<TempData>.instance.evolutionTemp.charaId ];
			MemberPopupEvolutionResultStory popupResultStoryScript = popData.GetComponent<MemberPopupEvolutionResultStory>();
			popupResultStoryScript.SetExplainLabel( string.Format( masterDataManager.GetStaticText ( StaticText.TextId.Idle0127 ) , charaData.name ) ); // <color=#aa0000ff>{0}</color>を強化しました！<br>会話可能になりました♪<br>今すぐストーリーを見てみますか？

			// ポップアップを関数に渡しておく
			_popup = popup;

			// The back button, blocked since FinishLoad, is re-enabled only once this popup has
			// finished opening.
			_popup.SetCallbackFuncAfterOpningPopup ( () => {
				_backInvalidFlag = false;
			});

			// オープン処理
			_popup.Open();
		}

		/// <summary>
		/// 使用アイテムをクリックした
		/// </summary>
		/// <param name="itemId">Item identifier.</param>
		public void CallbackFromItem( int itemId ) {

			// Both flags must be set, so item taps are ignored during a tap cooldown and before
			// the tutorial explanation ends.
			if ( _tapOnFlag && _confirmOnOffFlag ) {

				MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[ itemId ];
				_itemDialog = NGUITools.AddChild( gameObject , _memberItemPopupDetail );
				_itemDialog.GetComponent<MemberPopupDetailItem>().Init( itemData , _downloadManager , null );

				// The list's scroll view is released while the item dialog sits on top of it.
				_memberEvolutionListScript.scrollManager.ReleaseScrollView();
			}
		}

		/// <summary>
		/// ポップアップ下の中身を切り替える
		/// </summary>
		/// <returns>The inner data of popup.</returns>
		/// <param name="popup">Popup.</param>
		/// <param name="basePopup">Base popup.</param>
		/// <param name="posX">Position x.</param>
		/// <param name="posY">Position y.</param>
		/// <param name="sortFlag">Sort flag.</param>
		private GameObject SetInnerDataOfPopup( Popup popup , GameObject basePopup , float posX , float posY , bool sortFlag ) {

			// ポップアップにあるものを削除
			popup.RemoveChild();

			// 呼び出しボタンに連動するポップアップ下の内容の生成
			GameObject popChild = GameObject.Instantiate ( basePopup );
			// Templates may be inactive in the scene, so each instance is switched on.
			popChild.SetActive ( true );
			// Only x and y are overwritten and z keeps the template value. Every call in this
			// class passes 0 for both.
			Vector3 pos = popChild.transform.localPosition;
			pos.x = posX;
			pos.y = posY;
			popChild.transform.localPosition = pos;
			
			// ポップアップ下を動的に変更
			popup.AddChild ( popChild );

			return popChild;
		}

		/// <summary>
		/// 特訓確認ポップアップの決定ボタンがクリックされた時
		/// </summary>
		private void OnClickDecideButton(Popup popup){
			// Back and taps stay blocked while the evolve request runs; on success CallbackSuccess
			// leaves the view.
			_backInvalidFlag = true;

			// ポップアップ、オープンオンフラグをオフ
			_tapOnFlag = false;

			// ポップアップを閉じる
			popup.Close ();
			_popup = null;

			// 強化状態をセットアップ
			StartCoroutine ( StartLoad() );
		}

		/// <summary>
		/// 確認ポップアップの決定ボタンがクリックされた時
		/// (チュートリアル)
		/// </summary>
		private void OnClickTutorialDecideButton(Popup popup){
			_backInvalidFlag = true;

			// ポップアップ、オープンオンフラグをオフ
			_tapOnFlag = false;

			// テンポラリを取得
			// 強化状態をセットアップ
			TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			// Reset before filling, so values from an earlier evolution cannot carry over.
			evolutionTemp.Reset();
			evolutionTemp.baseCardId = _masterCardData.id;
			evolutionTemp.cardId = _masterCardData.evolutionId;
			evolutionTemp.beforeRarity = (int)_masterCardData.rarity;
			// Each stat before evolution is the master minimum plus its bonus; hpMin 120 and
			// bonusHp 20 give beforeHp 140.
			evolutionTemp.beforeHp = (int)_masterCardData.hpMin+(int)_masterCardData.bonusHp;
			evolutionTemp.beforeVocal = (int)_masterCardData.vocalMin+(int)_masterCardData.bonusVocal;
			evolutionTemp.beforeDance = (int)_masterCardData.danceMin+(int)_masterCardData.bonusDance;
			evolutionTemp.beforeVisual = (int)_masterCardData.visualMin+(int)_masterCardData.bonusVisual;

			// アイテムIdを取得
			MasterCardEvolveItem.CardEvolveItem evolutionItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardEvolveItem.dictionary [ _masterCardData.evolutionType ];
			// Slot 0 always gets evolveItem1. Slots 1 and 2 are written only for ids above 0.
			evolutionTemp[0] = evolutionItem.evolveItem1;
			if( evolutionItem.evolveItem2 > 0 ){
				evolutionTemp[1] = evolutionItem.evolveItem2;
			}
			if( evolutionItem.evolveItem3 > 0 ){
				evolutionTemp[2] = evolutionItem.evolveItem3;
			}

			evolutionTemp.doAnimeFlag = true;	// 特訓演出を行う

			// ポップアップを閉じる
			popup.Close ();

			_popup = null;
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromId ( SoundDefine.eSeId.Decide_1 );

			// ロードスタート
			evolutionTemp.status = 1;
			// Status 1 is set without a server call, so when this view opens again, InitView shows
			// the tutorial result.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Member_Evolution_Anim , false);
		}
		
		/// <summary>
		/// 強化結果ポップアップのストーリーボタンがクリックされた時
		/// </summary>
		private void OnClickStoryButton(Popup popup){

			// 会話見る際に選択オブジェクトの名前保存
			TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			// The character id is stored as text; charaId 101 becomes "101".
			SingletonMonoBehaviour<TempData>.instance.storyTemp.selectObjectName = evolutionTemp.charaId.ToString ();
			SingletonMonoBehaviour<TempData>.instance.storyTemp.idolStoryType = IdolStoryType.Episode;

			// ポップアップ、オープンオンフラグをオフ
			_backInvalidFlag = true;
			_tapOnFlag = false;

			// ポップアップを閉じる
			popup.Close ();

			_popup = null;
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Story_Select_Idol_Order , false );
		}

		private IEnumerator StartLoad () {

			TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;

			// リザルト時にセットアップデータ
			evolutionTemp.Reset();
			// The card's state before evolution is recorded ahead of the request, so the result
			// panel can compare it with the evolved card.
			evolutionTemp.baseCardId = _cardData.GetCardId();
			evolutionTemp.cardId = _cardData.GetEvolutionId();
			evolutionTemp.charaId = _cardData.GetCharaId();
			evolutionTemp.beforeRarity = _cardData.GetRarity();
			// GetParam indices 0 to 3 are stored as HP, vocal, dance and visual, in that order.
			evolutionTemp.beforeHp = _cardData.GetParam ( 0 );
			evolutionTemp.beforeVocal = _cardData.GetParam ( 1 );
			evolutionTemp.beforeDance = _cardData.GetParam ( 2 );
			evolutionTemp.beforeVisual = _cardData.GetParam ( 3 );

			// Item numbers 1 to 3 map to slots 0 to 2; GetEvolveItemId(2) goes to
			// evolutionTemp[1]. Ids of 0 or less leave the slot as Reset left it.
			for ( int i = 1 ; i <= 3 ; i++ ) {
				if ( _cardData.GetEvolveItemId ( i ) > 0 ) {
					evolutionTemp[i- 1] = _cardData.GetEvolveItemId ( i );
				}
			}
			// フォトコレクションに登録済みならば演出を行わない
			WorkAlbumData workAlbumData =  SingletonMonoBehaviour<WorkDataManager>.instance.albumData;

			// When the evolved card is already in the album, the story animation is skipped;
			// otherwise the flag keeps the value Reset gave it.
			if ( workAlbumData.dictionary.ContainsKey ( _cardData.GetEvolutionId() ) ) {
				evolutionTemp.doAnimeFlag = false; // 演出を行わない
			}

			_evolutionTask = new MemberEvolutionTask();
			// The request identifies the card only by its serial id.
			_evolutionTask.SetParameter( _cardData.serialId );

			yield return StartCoroutine ( Cute.Toolbox.NetworkManager.Connect( _evolutionTask ,
				( Cute.NetworkTask.ResultCode result ) => { CallbackSuccess ( result ); },
				( Cute.NetworkTask.ResultCode error ) => { CallbackLoad(error); },
				( int errorCode ) => { CallbackErrorCode(errorCode); }));
		}

		// 成功時
		private void CallbackSuccess ( Cute.NetworkTask.ResultCode resultCode ) {

			// 特訓成功時演出レジューム用
			TempData.EvolutionTempData evolutionTemp = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			// Status 1 is set before the view changes, so returning to this view opens the result
			// panel.
			evolutionTemp.status = 1;

			// ストーリーでNEW表示があるかどうかチェック
			WorkStoryData workStoryData = SingletonMonoBehaviour<WorkDataManager>.instance.storyData;
			List<WorkStoryData.StoryDetailData> storyList = workStoryData.GetReleasedIdolStoryDataList();
			
			int len = storyList.Count;
			// The loop stops at the first OPEN story, so the footer story icon is checked at most
			// once.
			for ( int i = 0 ; i < len ; i++ ) {
				if ( storyList [ i ].status == StoryDefine.STATUS.OPEN ) {
					//フッター用のニューアイコン更新
					SingletonMonoBehaviour<SceneManager>.instance.CheckFooterNewIcon(Footer.eButtonType.Story);
					break;
				}
			}

			// ロードスタート
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Member_Evolution_Anim, false );
		}

		// ロード時
		private void CallbackLoad ( Cute.NetworkTask.ResultCode error ) {
		}
		
		// サーバーエラー時
		private void CallbackErrorCode ( int errorCode ) {

			// Only the duplicate-card code opens a popup here; any other code is not handled in
			// this method.
			switch( errorCode ){
			case RC_EVOLUTION_ERROR_DUPLICATE_CARD_ID:

				// 確認ポップアップを生成
				Popup popup = _popupTitleS.GetComponent<Popup>();
				popup.height = RESULT_STORY_POPUP;
				popup.buttonType = Popup.eButtonType.TITLE;
				SetInnerDataOfPopup ( popup , _evolutionDuplicatePopup , 0.0f , 0.0f , false );

				// タイトルへボタンが押された時
				EventDelegate titleDelegate;
				// Bound with no parameter, because OnTitleCallbackButton takes none.
				titleDelegate = new EventDelegate ( this , "OnTitleCallbackButton" );
				popup.SetCallbackFuncForButton ( Popup.eButtonIndex.FIRST , titleDelegate );

				// Makes the OS back key on this popup perform the same reset as its button.
				_titleCallbackFlag = true;

				// ポップアップを関数に渡しておく
				_popup = popup;

				// オープン処理
				_popup.Open();
				break;
			}
		}

		/// <summary>
		/// タイトルへ
		/// </summary>
		private void OnTitleCallbackButton(){
			// Resets the whole application and returns to the title.
			Cute.ISoftwareReset.SoftwareReset();
		}

		/// <summary>
		/// 確認ポップアップのキャンセルボタンが押された時
		/// </summary>
		private void OnClickCancelButton(Popup popup){
			
			// ポップアップをキャンセル時の処理
			popup.Close();
		}
		
		/// <summary>
		/// 結果OKボタン
		/// </summary>
		public void OnClickResultOkButton () {

			// While the tutorial is unfinished, OK sends the tutorial step only after the result
			// tutorial has released the button. Once it is finished, OK slides the result out and
			// FinishSceneFromResult returns to the list.
			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			if ( tutorialData.step != TutorialDefine.eTutorialStep.Finish ){
				if ( _tutorialResultButtonFlag ){
					StartCoroutine( StartConnect() );
				}
			} else {

				EventDelegate eventDelegate;
				eventDelegate = new EventDelegate( this , "FinishSceneFromResult" );
				_viewInOutRightResult.SetOutCallBack( eventDelegate );
				// Viewアニメーション
				_viewInOutRightResult.PlayOutAnimation( true );
			}
		}

		// チュートリアルを通信する
		public IEnumerator StartConnect() {

			// 強化の通信開始
			TutorialTask task = new TutorialTask();
			// Reports the Evolve step of the server-side tutorial.
			task.SetParameter( TutorialDefine.eTutorialServerStep.Evolve , false );

			// Only a success callback is given; error handling is left to NetworkManager.
			yield return StartCoroutine ( Cute.Toolbox.NetworkManager.Connect( task ,
				( Cute.NetworkTask.ResultCode result ) => { CallbackTutorial ( result ); },
				null,
				null));
		}
		
		/// <summary>
		/// The result code is not inspected. The local step moves to StoryLive and is saved before
		/// the tutorial view opens.
		/// </summary>
		public void CallbackTutorial ( Cute.NetworkTask.ResultCode error ) {

			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;

			// ローカルデータを次に進める
			tutorialData.step = TutorialDefine.eTutorialStep.StoryLive;
			// Saved right away, so a restart resumes at StoryLive.
			tutorialData.Save();

			// 画面遷移
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Tutorial , false );
		}

		// ビュー開始時のタイトルバー情報
		private void SetEvolutionBaseTitleBar(){
			// Title and explanation for the list panel, read from the static text master.
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle ( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText ( StaticText.TextId.Idle0005 ) );	// プロダクション特訓
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain ( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText ( StaticText.TextId.Idle0042 ) );	// パワーアップさせるプロデュースメンバーを選んで下さい？
		}
		// ビュー開始時のタイトルバー情報
		private void SetEvolutionResultTitleBar(){
			// Title and explanation for the result panel.
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarTitle ( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText ( StaticText.TextId.Idle0109 ) );		// 限界突破完了
			SingletonMonoBehaviour<SceneManager>.instance.SetTitleBarExplain ( SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText ( StaticText.TextId.Idle0099 ) );		// プロデュースメンバーをパワーアップさせました♪
		}
			
		// システムボタンで戻る
		public override void OnClickBackButton() {

			// 下ボタンが押されたら キャッチ操作使用不可
			if ( _backInvalidFlag == false ) {

				// From the list, back leaves for member top. From the result, it plays the out
				// animation and then returns to the list.
				switch ( _evolutionState ) {

				case (int)eEvolutionState.List:// 一覧の場合
					ChangeViewMemberTop();
					break;

				case (int)eEvolutionState.Result:// 結果の場合
					EventDelegate eventDelegate;
					eventDelegate = new EventDelegate( this , "FinishSceneFromResult" );
					_viewInOutRightResult.SetOutCallBack( eventDelegate );
					// Viewアニメーション
					_viewInOutRightResult.PlayOutAnimation( true );
					// Blocks further back presses until the list's in animation re-enables them.
					_backInvalidFlag = true;
					break;
				}
			}
		}

		/// <summary>
		/// 次のビューへ遷移する前トリガー
		/// </summary>
		public override void PrepareEndView(){

			// 再生中の音声を消す
			if ( SingletonMonoBehaviour<AudioManager>.instance.isPlayingVoice() ) {
				SingletonMonoBehaviour<AudioManager>.instance.StopVoice();
			}

			// This delegate is attached only to the result animator; InitView already gave the
			// list animator the same method as its out callback.
			EventDelegate eventDelegate;
			eventDelegate = new EventDelegate( this , "FinishSceneOutAnime" );

			// The title bar plays its out animation alongside the panel.
			SingletonMonoBehaviour<SceneManager>.instance.PlayTitleBarSceneOutAnimation();

			switch( _evolutionState ) {
			case (int)eEvolutionState.List:
				// Viewアニメーション
				_viewInOutRightList.PlayOutAnimation( true );
				break;
			case (int)eEvolutionState.Result:
				// Viewアニメーション
				_viewInOutRightResult.SetOutCallBack( eventDelegate );
				_viewInOutRightResult.PlayOutAnimation( true );
				break;
			}
		}
		
		/// <summary>
		/// シーンアウトアニメーション終了時の処理
		/// </summary>
		public override void FinishLoadFadeIn()
		{
			// Unloads exactly the atlases that FinishLoad requested, before the base class
			// finishes the fade.
			SingletonMonoBehaviour<UIAtlasManager>.instance.UnLoadUIAtlasList ( _atlasList );
			base.FinishLoadFadeIn();
		}
		
		/// <summary>
		/// シーンアウトアニメーション終了時の処理
		/// </summary>
		private void FinishSceneOutAnime()
		{
			// Releases the resources queued for unloading once a panel has slid out.
			ReleaseUnloadResourceList();
		}

		/// <summary>
		/// シーンインアニメーション終了時
		/// </summary>
		private void FinshSceneInAnimation () {

			// チュートリアル
			_tutorialClass.StartTutorial();
			// When the tutorial explanation reports back, CallbackConfirmOn turns popups on again
			// and shows the arrow.
			_tutorialClass.CallbackOnOff = CallbackConfirmOn;

			// 起点変更
			_backInvalidFlag = false;
		}

		/// <summary>
		/// ビュー停止イベントを受ける(Viewの選択ボタンのOnClickにより呼ばれる)
		/// </summary>
		/// <param name="popup">Popup.</param>
		public override void OnClickCloseButton(Popup popup) {

			// Delegates entirely to MemberBase; this override keeps the handler reachable as a
			// popup button target.
			base.OnClickCloseButton(popup);
		}

		private void SetResultTutorialExplain () {

			// Runs once. Clearing the flag prevents the OS back handler from starting the result
			// tutorial a second time.
			if ( _tutorialResultFlag ){
				// チュートリアル
				_tutorialResultClass.StartTutorial();
				_tutorialResultClass.CallbackOnOff = CallbackTutorialResultFlag;

				_tutorialResultFlag = false;

				// リザルト用テンポラリをオフにして再入場した時にはチュートリアルを表示しないように
				TempData.EvolutionTutorialTempData evolutionTutorialData = SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp;
				// Later visits to this view take the normal path instead of the tutorial.
				evolutionTutorialData.tutorialFlag = false;
			}
			// 起点変更
			_backInvalidFlag = false;
		}

		public void CallbackConfirmOn () {
			// ポップアップ、オープンオンフラグをオン
			_popupOnOffFlag = true;
			_confirmOnOffFlag = true;
			// _arrowAnime exists only when the tutorial branch of Start ran, which is also the
			// only path that hooks this callback.
			_arrowAnime.gameObject.SetActive ( true );
		}

		public void CallbackTutorialResultFlag (){
			_popupOnOffFlag = true;
			// Releases the result OK button and popup taps once the result explanation ends.
			_tutorialResultButtonFlag = true;
		}

		/// <summary>
		/// チュートリアルビューの時はtrue
		/// </summary>
		private bool IsTutorialView() {
			// True until the MemberEvolution help is recorded as finished.
			return !SingletonMonoBehaviour<LocalData>.instance.tutorialData.IsTutorialFinish ( TutorialDefine.eTutorialHelp.MemberEvolution );
		}

		private void FinishSceneFromResult(){
			// Called after the result out animation, so ChangeEvolution takes its Result branch
			// and returns to the list.
			ChangeEvolution();
		}

		private void FinishSceneStart(){
			// 起点変更
			_backInvalidFlag = false;

			// Clears the list animator's in-callback, so later list in animations do not run this
			// again.
			_viewInOutRightList.SetInCallBack( null );
		}

		/// <summary>
		/// ミッション報酬チェック
		/// </summary>
		private void CheckMissionReward () {
			// Clearing the flag after queuing the popup data means the reward popup is shown only
			// once.
			if ( SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear ) {
				SingletonMonoBehaviour<MissionReward>.instance.SetRewardPopupData ();
				SingletonMonoBehaviour<TempData>.instance.missionTempData.isMissionClear = false;
			}
		}
		#endregion Public Methods

		#region Protected Methods
		/// <summary>
		/// OSの戻るキーが押された時(Androidのみ)
		/// </summary>
		public override void OnPushOsBackKey() {

			// チュートリアル中なら
			if( _isTutorial ){
				// All OS back input is ignored while the help tutorial is open.
				return;
			}

			// Back is handled only when neither the back block nor the tap cooldown is active.
			if ( !_backInvalidFlag && _tapOnFlag) {

				base.OnPushOsBackKey();

				LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
				// With the tutorial finished, priority runs: item dialog, then the open popup
				// (reset for the duplicate error, detail close, plain close), then normal back
				// navigation.
				if ( tutorialData.step == TutorialDefine.eTutorialStep.Finish ){
					if ( _itemDialog != null ) {
						_itemDialog.GetComponent<MemberPopupDetailItem>().CloseItemDialog();
						_itemDialog = null;
					}
					else if ( _popup != null ) {
						if ( _titleCallbackFlag ){
							OnTitleCallbackButton();
						}
						else if ( _detailPopupOnFlag ){
							OnClickCloseButton ( _popup );
						}
						else {
							_popup.Close();
							_popup = null;
						}
					}
					else {
						OnClickBackButton();
					}
				}
				else {
					// During the tutorial, back only closes dialogs and never navigates. If the
					// result tutorial is still pending, it starts before the popup closes.
					if ( _itemDialog != null ) {
						_itemDialog.GetComponent<MemberPopupDetailItem>().CloseItemDialog();
						_itemDialog = null;
					} else if ( _popup != null ) {
						if ( _tutorialResultFlag ){
							_tutorialResultClass.StartTutorial();
							_tutorialResultClass.CallbackOnOff = CallbackTutorialResultFlag;

							_tutorialResultFlag = false;
						}
						_popup.Close();
						_popup = null;
					}
				}
			}
		}
		#endregion Protected Methods

		#region Private Methods
		// チュートリアル中の時に、特訓一覧ビューに来たらチュートリアルを開始する
		private void OpenEvolutionTutorial() {

			TempData.EvolutionTutorialTempData evolutionTutorialData = SingletonMonoBehaviour<TempData>.instance.evolutionTutorialTemp;
			// The help tutorial opens only outside the evolution tutorial flow; _tutorialManager
			// was created in Start under the same condition.
			if ( IsTutorialView() && (evolutionTutorialData.tutorialFlag == false) ) {	// チュートリアル未終了かつ、メニューから入った時チュートリアルが開始

				// 生成したチュートリアルを開放　＞　オープン
				_tutorialManager.FinishLoad ();
				// When the help closes, FinishTutorial runs and then mission rewards are checked;
				// without the help, rewards are checked at once.
				_tutorialManager.Open ( () => {
					FinishTutorial ();
					CheckMissionReward ();
				}, null, null);


				LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
				// Marked finished and saved as soon as the help opens, so it does not appear again
				// even if the app stops part way through.
				tutorialData.SetTutorialFinish ( TutorialDefine.eTutorialHelp.MemberEvolution , true );
				tutorialData.Save();

				// チュートリアル中の時はシステムボタンなどタッチ調整を行う
				_isTutorial = true;
			}else{
				CheckMissionReward ();
			}
		}

		/// <summary>
		/// メンバーリストのプレス時
		/// </summary>
		/// <param name="cardIndex">押されたメンバーのカードインデックス</param>
		public void CallbackOnClickPress( int cardIndex , int serialId , WrapScrollManager scrollManager ) {

			// Requires popups to be allowed and no tap cooldown; the tap flag is cleared before
			// the detail popup opens.
			if ( _popupOnOffFlag ) {
				if( _tapOnFlag ){
					_tapOnFlag = false;

					/// 呼び出し元のフラグをなしにしておく.
					if( CallbackSetFlag != null ) {
						// Tells the caller that the press was taken, when a caller registered for
						// this.
						CallbackSetFlag( false );
					}

					SetDetailPopup( cardIndex , serialId , scrollManager );
				}
			}
		}

		/// <summary>
		/// 詳細情報のポップアップセット(Start→各詳細シーンから呼び出す分)
		/// </summary>
		public void SetDetailPopup ( int cardIndex , int serialId , WrapScrollManager scrollManager ) {

			// 通信のリクエスト課題のため、無効化したスクロールをポップアップ終了後に有効化していく
			_detailPopup.SetCallbackFuncAfterClosingPopup( () => {
				// On close, scrolling comes back only if it was enabled before the popup, and the
				// view is clamped back into its bounds.
				if( scrollManager.defaultEnabledScrollView ){
					scrollManager.enabledScrollView = true;
					StageUtil.RestrictWithinBounds( scrollManager.GetScrollView() );
				}
			} );

			// Records the current state before disabling it; enabled true is stored as true,
			// turned off now and turned on again on close.
			scrollManager.defaultEnabledScrollView = scrollManager.enabledScrollView;

			if( scrollManager.defaultEnabledScrollView ){
				scrollManager.enabledScrollView = false;
			}

			// The base class builds and opens the detail popup for this card.
			base.SetDetailPopup( cardIndex , serialId );
		}
		#endregion Private Methods
	}
}
