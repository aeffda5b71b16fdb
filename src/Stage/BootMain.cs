/*
 * Runs the boot screen: it brings up the game's resources, logs in to the server, and then chooses
 * the first screen to show. Unity's Start clears the request flags and asks SceneManager to load.
 * FinishLoad runs Initialize, which does one-time resource setup, fixes up quality settings and
 * connects with a LoadTask. CallbackOnSuccessLoad registers common resources and may upload
 * migration data before calling base.FinishLoad. StartViewProcess then routes to asset download,
 * the tutorial, a resend of a live, medley, rehearsal, tour or party call recorded in the TempData
 * and LocalData singletons, the login bonus, or home. _taskRequestFlags keeps a second request of
 * the same kind from starting while one is in flight, and party recovery chains socket callbacks,
 * starting from CheckNodeErrorState.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
/// <summary>
/// Boot view that ViewBase drives. Its own state is the saved resources version, the in-flight
/// request bits and whether the tutorial boot art was shown; everything else it reads or writes
/// lives in shared singletons.
/// </summary>
public class BootMain : ViewBase
{
	//----------------------------------------------------
	// define

	// 挨拶背景テクスチャ名
	private const string BOOT_COMIC_TEXTURE_NAME = "Comic/999/comic_999_01_m";

	// 通信タスクフラグ
	public enum eTaskFlag
	{
		/// <summary>
		/// Each member is a bit index into _taskRequestFlags. liveStart is shared by the rehearsal
		/// start, live start and tour start requests, so only one of those three can be in flight
		/// at a time. liveEnd is shared by the rehearsal end and tour end requests. medleyBreak
		/// guards the medley break request, and load guards the tour load request.
		/// </summary>
		liveStart = 0,
		liveEnd,
		medleyBreak,
		load,

		/// <summary>
		/// Max sizes the BitArray built from this enum, so any new flag has to be declared before
		/// it or its index will fall outside the array.
		/// </summary>
		Max,
	};

	//----------------------------------------------------
	// serialize variables

	// チップス格納ルート
	[SerializeField]
	private GameObject	_rootTips;

	// 出会い学園チュートリアル
	[SerializeField]
	private UITexture _comicTexture = null;
	/// <summary>
	/// Initialize sets this label's text, and the comic texture, only when the tutorial step is not
	/// Finish.
	/// </summary>
	[SerializeField]
	private UILabel _comicTitle = null;

	//----------------------------------------------------
	// private variables

	// アセットのバージョンを比較する
	// ゲームスタートで最新のバージョンを返す為
	// 比較できるように保持しておく
	private string _beforeVer;

	// 通信タスクフラグ保有ビット配列
	private BitArray _taskRequestFlags = new BitArray ( (int)eTaskFlag.Max );

	// 通常時に起動している時も、チュートリアルのリソースを使用するため
	private bool _atTutorialOnIntialize = false;

	//----------------------------------------------------
	// system method

	/// <summary>
	/// アウェイク
	/// </summary>
	private void Awake()
	{
	}

	// Use this for initialization
	void Start ()
	{
		//----------------------
		//  初期化処理の前に読み込みが終了したら呼ばれる
		//----------------------
		_taskRequestFlags.SetAll( false );

		// ホーム用テンポラリデータを作った際は必ずフラグを立てる
		SingletonMonoBehaviour<TempData>.instance.homeTempData.isOpenInfo = true;
		// SceneManagerスタート
		SingletonMonoBehaviour<SceneManager>.instance.StartLoad();
	}
		
	//----------------------------------------------------
	// public method

	/// <summary>
	/// ViewBaseからの呼び出し
	/// </summary>
	public override void FinishLoad()
	{
		// Initialization needs several frames (resource setup and a network round trip), so it
		// runs as a coroutine. base.FinishLoad is not called here. It is called later, from
		// CallbackOnSuccessLoad or CoroutineAddUserTips, once the login load is done.
		StartCoroutine( Initialize() );
	}

	/// <summary>
	/// 次のViewプロセスを開始する
	/// </summary>
	public override void StartViewProcess()
	{
		// チュートリアル取得
		LocalData.TutorialData _data = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
		// Becomes true when at least one asset name is left in _list after all the additions and
		// voice filtering below.
		bool	_isDownload = false;

		// アセットダウンロードが必要かチェックし、リストを取得しておく
		// チュートリアルならチュートリアルのダウンロードリストを取得
		List<string> _list = new List<string>();
		// An unfinished tutorial only needs the tutorial asset set; otherwise the regular
		// pre-download list is used. Both lists are looked up by the current resources version
		// name.
		if ( _data.step != TutorialDefine.eTutorialStep.Finish ) {
			_list = Cute.Toolbox.AssetManager.GetTutorialDownloadList( StageUtil.GetResourcesVersionName() );
		} else {
			_list = Cute.Toolbox.AssetManager.GetPreDownloadList( StageUtil.GetResourcesVersionName() );
		}

		// カスタムタイトル保存データ
		LocalData.CustomTitleCallSaveData _customTitleCallSaveData = SingletonMonoBehaviour<LocalData>.instance.customTitleCallSaveData;
		// The saved custom-title entries are cleared and rebuilt from the master title patterns
		// every time this runs, so a pattern removed from master data also drops out of the saved
		// data. The data is then saved before its asset bundle names are read back.
		_customTitleCallSaveData.ResetCustomTitleInfo();
		// Every master pattern is copied, including its start and end dates. Any date filtering is
		// left to the save-data class.
		Dictionary< int, MasterTitlePattern.TitlePattern >	_dict = SingletonMonoBehaviour<MasterDataManager>.instance.masterTitlePattern.dictionary;
		foreach( KeyValuePair<int, MasterTitlePattern.TitlePattern> _kvp in _dict ) {
			_customTitleCallSaveData.AddCustomTitleCallInfo( _kvp.Value.groupId, _kvp.Value.rate, _kvp.Value.bg, _kvp.Value.bgm,
				_kvp.Value.voiceFile, _kvp.Value.voiceKey, _kvp.Value.startDate, _kvp.Value.endDate );
		}
		_customTitleCallSaveData.Save();
		// Bundles that the custom title entries need are added to the download check alongside the
		// base list.
		_list.AddRange (_customTitleCallSaveData.GetCustomTitleAssetBundlesList ());

		// カスタムタイトルのアセットダウンロード確認
		LocalData.CustomTitleCallSaveData.CustomTitleCallInfo _customTitleCallInfo = _customTitleCallSaveData.GetCustomTitleCallInfo ( );
		// カスタムタイトルの場合
		if ( _customTitleCallInfo.groupId == 1 ) {
			// ハイクオの場合
			if ( Cute.QualityManager.GetAssetQualityLevel () == Cute.QualityManager.AssetQualityLevel.Level_1 ) {
				// Only the custom title in group 1 at asset quality Level_1 needs this logo
				// bundle, and it is queued only when ResourcesManager does not already have it.
				string checkName = "title_logo_01.unity3d";
				if ( !SingletonMonoBehaviour<ResourcesManager>.instance.ExistsAssetBundle( checkName ) ) {
					_list.Add( checkName );
				}
			}
		}

		// ボイスオプションがダウンロードしない設定になっていれば
		// ボイスはダウンロードしない
		if( !SingletonMonoBehaviour<LocalData>.instance.option.downloadVoice )
		{
			// Voice entries are first collected and then removed in a second loop, because
			// removing them while indexing forward through _list would shift later items and skip
			// some of them.
			List<string>	_voiceDelList = new List<string>();
			for( int i=0 ; i<_list.Count ; i++ ) {
				// Voice bundles are recognised by the "v/" prefix on their path, for example
				// "v/chara_000.acb".
				if( _list[i].Substring(0,2) == "v/" ) {
					_voiceDelList.Add( _list[i] );
				}
			}
			for( int i=0 ; i<_voiceDelList.Count ; i++ ) {
				_list.Remove( _voiceDelList[i] );
			}
		}

		// 1つでも必要ならシーン遷移
		_isDownload = _list.Count > 0 ? true : false;

		// チップス用ルートを非表示
		_rootTips.gameObject.SetActive( false );

		// A required download takes priority over all other routing; the method returns right
		// after changing to the download view.
		if ( _isDownload ) {
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Asset_Download );
			return;
		} 

		// ボーナステンポラリデータ取得
		TempData.LoginBonusData		_bonusTemp	= SingletonMonoBehaviour<TempData>.instance.loginBonusData;
		// Live用テンポラリデータ取得
		TempData.LiveTempData		_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;


		// 終了フラグが立っていなければ、チュートリアル
		if ( _data.step != TutorialDefine.eTutorialStep.Finish ) {
			// The branches below are checked in a fixed order and the first match wins. The
			// recorded _liveErrorApiState is tested before the party node state, the destruction
			// flag and the login bonus. Several branches start a coroutine by its name as a
			// string, so renaming one of those methods without changing the string makes the call
			// fail at run time instead of at compile time.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Tutorial );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.Start) {
			// The start request is rebuilt from the locally saved play data. After that, the
			// filter and the selected live id are copied again when the saved live id is non-zero.
			SetPinyaRequestTempDataByLocalData();

			LocalData.LivePlayData _livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			if ( _livePlay.pinyaRequestCurrentSelectedLiveId != 0 ) {
				_liveTemp._pinyaRandomSelectFilterType = _livePlay.pinyaRandomFilterType;
				_liveTemp._pinyaRequestCurrentSelectedLiveId = _livePlay.pinyaRequestCurrentSelectedLiveId;
			}
			// SendLiveStartTask is guarded by the liveStart bit, the same bit used by the
			// rehearsal start and tour start requests.
			StartCoroutine ( "SendLiveStartTask" );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyNext) {
			// Every medley state first restores LiveTempData from the saved play data (units,
			// judgements, score, bonuses), because the resent request builds its parameters from
			// that temp data.
			SetMedleyTempDataByLocalData ();
			StartCoroutine ( "SendLiveMedleyNextTask" );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyStart) {
			// The medley start request then goes to the medley select screen on success.
			SetMedleyTempDataByLocalData ();
			StartCoroutine ( "SendLiveMedleyStartTask" );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleySetUnit) {
			// The medley set-unit request then goes to the live on success.
			SetMedleyTempDataByLocalData ();
			StartCoroutine ( "SendLiveMedleySetUnitTask" );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyBreak) {
			// The medley break request is guarded by the medleyBreak bit.
			SetMedleyTempDataByLocalData ();
			StartCoroutine ( "SendLiveMedleyBreakTask" );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyEnd) {
			// The medley end request ends on the encore screen unless the NonUpdate state
			// suppresses the change.
			SetMedleyTempDataByLocalData ();
			StartCoroutine ( "SendLiveMedleyEndTask" );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.MedleyLiveLot) {
			// The medley lot request goes to the medley select screen on success, whatever result
			// code it receives.
			SetMedleyTempDataByLocalData ();
			StartCoroutine ( "SendMedleyLiveLotTask" );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalStart &&
					!(bool)_liveTemp._sendDiscardStartFlag) {
			// 解体→通信エラー→リハ開始→通信エラー発生とした場合、解体のStartで通信をしているので、
			// リハの開始通信は行わない

			StartCoroutine ( "SendRehearsalStartTask" );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.RehearsalEnd) {
			// The rehearsal end request needs no saved data restored first.
			StartCoroutine ( "SendRehearsalEndTask" );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.TourStart) {
			SetTourTempDataByLocalData();
			// A tour first reloads the tour top data. The eTaskFlag argument selects the follow-up
			// request: liveStart leads to SendTourStartTask, and anything else leads to
			// SendTourEndTask.
			StartCoroutine ( "SendTourLoadTask", eTaskFlag.liveStart );
		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.TourBreak) {
			SetTourTempDataByLocalData();
			// The break case passes liveEnd, so the tour end request is sent after the load.
			StartCoroutine ( "SendTourLoadTask", eTaskFlag.liveEnd );
		} else if ( _liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyWaitPhpConnect ||
				    _liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyGetMatchingInfo ||
				    _liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyReturnChat ||
				    _liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyReturnLive ||
				    _liveTemp._liveNodeErrorApiState == LiveDefine.eLiveNodeErrorApiState.PartyReturnLiveResult ) {

			LocalData.LivePlayData _livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;

			// Each party case reloads the saved party play data and stamp data, and also reloads
			// LocalLiveData when a LocalDataManager instance exists, so the resent call and the
			// socket checks see the same state as before the error.
			switch( _liveTemp._liveErrorApiState ) {

			// For matching exec, the PHP request is resent first. CheckNodeErrorState runs only
			// after that request succeeds.
			case LiveDefine.eLiveErrorApiState.PartyMatchingExec:
				// 保存データを読み込む
				_livePlay.LoadPartyPlayData();
				SingletonMonoBehaviour<LocalData>.instance.LoadPartyStampData();
				// パーティ再生データ読み込み
				if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
				{
					LocalLiveData _liveLocalData  = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					_liveLocalData.LoadPartyPlayData();
				}
				StartCoroutine ( "SendPartyMatchingExecTask" );
				break;

			// For the party result, OnEndLivePartyResultTaskSuccess runs the node check after the
			// request, unless NonUpdate was set.
			case LiveDefine.eLiveErrorApiState.PartyResult:
				// 保存データを読み込む
				_livePlay.LoadPartyPlayData();
				SingletonMonoBehaviour<LocalData>.instance.LoadPartyStampData();
				// パーティ再生データ読み込み
				if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty()) {
					LocalLiveData _liveLocalData  = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					_liveLocalData.LoadPartyPlayData();
				}
				StartCoroutine ( "SendPartyResultTask" );
				break;

			// These three states need no PHP request, so the socket status check starts right
			// away.
			case LiveDefine.eLiveErrorApiState.PartyNodeReset:
			case LiveDefine.eLiveErrorApiState.PartyPlayingCheck:
			case LiveDefine.eLiveErrorApiState.PartyEndCheck:
				// 保存データを読み込む
				_livePlay.LoadPartyPlayData();
				SingletonMonoBehaviour<LocalData>.instance.LoadPartyStampData();
				// パーティ再生データ読み込み
				if ( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() )
				{
					LocalLiveData _liveLocalData  = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					_liveLocalData.LoadPartyPlayData();
				}
				CheckNodeErrorState();
				break;

			// パーティのエラーじゃないならエラーフラグを削除してリセットする
			default:
				// Both error states are set to None before the recursive call. The call then skips
				// every error branch and ends at destruction, login bonus or home, so the
				// recursion goes only one level deep. The recursive call also runs the download
				// check and rebuilds the custom-title save data a second time.
				_liveTemp._liveErrorApiState		= LiveDefine.eLiveErrorApiState.None;
				_liveTemp._liveNodeErrorApiState	= LiveDefine.eLiveNodeErrorApiState.None;

				_livePlay.ResetPartyPlayData();
				_livePlay.Reset();
				// パーティ再生データ読み込み
				if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
				{
					LocalLiveData _liveLocalData  = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					_liveLocalData.ResetPartyPlayData();
					_liveLocalData.Reset();
				}
				StartViewProcess();
				break;
			}

		} else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PartyRedisNoData) {
			LocalData.LivePlayData _livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			// After the data store lost the party record, the saved nodeStep decides which party
			// screen to return to.
			switch( _livePlay.nodeStep ) {
			// Data for matching had already arrived, so the player goes back to the matching
			// screen.
			case LocalData.LivePlayData.eNodeStep.PartyMatchingDataRecieve:
				// 保存データをロードし、キャラ選択へ遷移
				_livePlay.LoadPartyPlayData();
				SingletonMonoBehaviour<LocalData>.instance.LoadPartyStampData();
				// パーティ再生データ読み込み
				if ( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() ) {
					LocalLiveData _liveLocalData  = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					_liveLocalData.LoadPartyPlayData();
				}
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Party_Matching );
				break;
			// The party live had already started, so the player goes straight back into the live.
			case LocalData.LivePlayData.eNodeStep.PartyLiveStart:
				// 保存データをロードし、ライブへ遷移
				_livePlay.LoadPartyPlayData();
				SingletonMonoBehaviour<LocalData>.instance.LoadPartyStampData();
				// パーティ再生データ読み込み
				if ( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() ) {
					LocalLiveData _liveLocalData  = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					_liveLocalData.LoadPartyPlayData();
				}
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Single );
				break;
			// The result was being sent, so the player goes to the party result screen.
			case LocalData.LivePlayData.eNodeStep.PartyLiveResultSend:
				// 保存データをロードし、リザルトへ遷移
				_livePlay.LoadPartyPlayData();
				SingletonMonoBehaviour<LocalData>.instance.LoadPartyStampData();
				// パーティ再生データ読み込み
				if ( !SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty() ) {
					LocalLiveData _liveLocalData  = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					_liveLocalData.LoadPartyPlayData();
				}
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Party_Result );
				break;
			default:
				// Any other saved step clears the error and reroutes, in the same way as the
				// default case of the node-state switch above.
				_liveTemp._liveErrorApiState		= LiveDefine.eLiveErrorApiState.None;
				_liveTemp._liveNodeErrorApiState	= LiveDefine.eLiveNodeErrorApiState.None;

				_livePlay.ResetPartyPlayData();
				_livePlay.Reset();
				// パーティ再生データ読み込み
				if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
				{
					LocalLiveData _liveLocalData  = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
					_liveLocalData.ResetPartyPlayData();
					_liveLocalData.Reset();
				}
				StartViewProcess();
				break;
			}
		}else if (_liveTemp._liveErrorApiState == LiveDefine.eLiveErrorApiState.PinyaRandomLot) {
			// Only the pinya request fields are restored for the random lot; the live then goes to
			// guest selection on success.
			SetPinyaRequestTempDataByLocalData();
			StartCoroutine ( "SendPinyaRandomLiveLotTask" );
		} else if ( (bool)_liveTemp._sendDiscardStartFlag ) {
			// The destruction request is sent only when no error state matched. Its success and
			// error both lead to the login bonus or home.
			StartCoroutine ( "SendDestructionStartTask" );
		} else if ( _bonusTemp.IsExistLoginBonus() ) {
			// ボーナス達成をしていた場合は、ボーナス画面へ遷移
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Login_Bonus );
		} else {
			// This is the normal boot path once there is no download, no tutorial and no pending
			// recovery.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Home );
		}
	}

	//----------------------------------------------------
	// private method

	/// <summary>
	/// 初期化処理
	/// </summary>
	private IEnumerator Initialize()
	{
		// The version is recorded before resource setup and the login load. CallbackOnSuccessLoad
		// compares against it to see whether the resources version changed during boot.
		_beforeVer = StageUtil.GetResourcesVersionName ();

		// The flag is kept in TempData, so GameInitialize runs at most once per session even if
		// this boot view is entered again, for example after the recursive reroute or a return to
		// this view.
		if( !SingletonMonoBehaviour<TempData>.instance.tutorialGameInitialized )
		{
			LocalData.TutorialData tutorialData = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
			// The comic art and tips are only shown while the tutorial is unfinished. Setting
			// _atTutorialOnIntialize here turns on the version-change check after login.
			if ( tutorialData.step != TutorialDefine.eTutorialStep.Finish ) {
				_atTutorialOnIntialize = true;
				_comicTitle.text = "READY GO !";
				// Format is called with no arguments, and the constant has no placeholders, so the
				// name passes through unchanged.
				string textureName = string.Format( BOOT_COMIC_TEXTURE_NAME );
				_comicTexture.mainTexture = SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject<Texture2D> ( textureName );
				_rootTips.gameObject.SetActive( true );
			}

			// The coroutine waits for the ResourcesManager setup before marking it done, so a
			// setup that is interrupted is not recorded as finished.
			yield return StartCoroutine( SingletonMonoBehaviour<ResourcesManager>.instance.GameInitialize() );

			SingletonMonoBehaviour<TempData>.instance.tutorialGameInitialized = true;
		}

		//アセットバージョンチェック
		// ver.1.6.0以前より、アプリケーションバージョンを返すように仕様が変わり
		// アセットチェックが出来なくなった
		// プラットフォーム側とリソースマネージャのバージョン比較処理を移動

		// 楽曲データロードの為、先に設定情報のロードをしておく
		SingletonMonoBehaviour<LocalData>.instance.LoadSongSpeed();

		// 画質設定 LocalData.OptionData.eQualityType.Quality_Unknown なら端末スペックによる画質設定を行う
		LocalData.OptionData		_optionData = SingletonMonoBehaviour<LocalData>.instance.option;
		// An unknown live quality is replaced by a default chosen from the device. Only when live
		// quality is already known is an unknown MV quality copied from it; on the first branch
		// mv_quality is not changed here.
		if ( _optionData.quality == LocalData.OptionData.eQualityType.Quality_Unknown ) {
			StageUtil.SetDefaultLiveQuality();
		}
		else if ( _optionData.mv_quality == LocalData.OptionData.eQualityType.Quality_Unknown )
		{
			//mvのクオリティ設定がなければライブのクオリティに
			_optionData.mv_quality = _optionData.quality;
		}

		// Initialize does not finish until the connect coroutine has returned.
		yield return StartCoroutine( StartConnect() );
	}

	/// <summary>
	/// Loginタスクを作成して接続処理を開始する
	/// </summary>
	/// <returns></returns>
	public IEnumerator StartConnect()
	{
		// The login load uses three callbacks. In this class only the success callback continues
		// the boot; the fail and error callbacks have empty bodies.
		var task = new LoadTask();

		// パラメータ設定
		task.SetParameter();

		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect( 
				task, 
				CallbackOnSuccessLoad, 
				CallbackOnFailLoad, 
				CallbackOnErrorLoad ) );
	}

	//----------------------------------------------------

	/// <summary>
	/// タイトルボタン
	/// </summary>
	private void OnClickTitleButton()
	{
		// ソフトウェアのリセットを行い、タイトルからマスターデータを再取得して再起動
		Cute.ISoftwareReset.SoftwareReset();
	}

	//----------------------------------------------------

	/// <summary>
	/// コンテンツ取得成功時コールバック
	/// (ネットワーク接続終了時の処理を行う)
	/// </summary>
	/// <param name="error"></param>
	public void CallbackOnSuccessLoad( Cute.NetworkTask.ResultCode error )
	{
		// During a tutorial boot, a resources version that differs from the one saved in
		// Initialize shows a popup whose handler performs a software reset. The method returns
		// without calling base.FinishLoad, so boot stops at the popup.
		if ( _atTutorialOnIntialize && _beforeVer != StageUtil.GetResourcesVersionName () ) {
			SingletonMonoBehaviour<SceneManager>.instance.OpenSimplePopup(
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.System0044 ),
				SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.System0045 ), 
				Popup.eButtonType.OK, 
				11000, 32000,
				null,
				OnClickTitleButton,
				true );
			return;
		}

		// 別画面に遷移前にトップ画面で読み込んでいる画像を取得
		// 毎回フッターの起動チェック＋アトラス等の取得を無くし、軽くしておく
		List<string> _headValues = new List<string> ();

		// The common resources registered with SceneManager depend on the tutorial step. The
		// tutorial set is a fixed list, while the normal set also grows with the master campaign
		// and item data.
		LocalData.TutorialData _data = SingletonMonoBehaviour<LocalData>.instance.tutorialData;
		if ( _data.step != TutorialDefine.eTutorialStep.Finish ) {
			_headValues.Add ( "atlas_commonnew.unity3d" );

			// チュートリアル
			// SD・EPK・その他
			_headValues.Add( "atlas_tutorial.unity3d" );

			// アニメーション
			_headValues.Add( "anime_fl_tutorial_touchicon_00.unity3d" );
			_headValues.Add( "anime_fl_cmn_staminamax_00.unity3d" );
			_headValues.Add( "anime_fl_cmn_staminarecovery_00.unity3d" );

			// アイテムのイメージ
			// ハート
			_headValues.Add( "item_10001_s.unity3d" );
			_headValues.Add( "item_10002_s.unity3d" );
			_headValues.Add( "item_10003_s.unity3d" );
			// チケット
			_headValues.Add( "item_10011_s.unity3d" );
			_headValues.Add( "item_10012_s.unity3d" );
			_headValues.Add( "item_10013_s.unity3d" );
			// カード
			_headValues.Add( "item_10021_s.unity3d" );
			_headValues.Add( "item_10022_s.unity3d" );
			_headValues.Add( "item_10023_s.unity3d" );
			// 曲
			_headValues.Add( "item_10031_s.unity3d" );
			_headValues.Add( "item_10032_s.unity3d" );

			// チュートリアル時は特定のキューシートを取得
			_headValues.Add( "s/se_common_dl.acb" );
			// The tutorial list is registered as it stands, with the tutorial atlas, animations,
			// item icons and the shared cue sheet.
			SingletonMonoBehaviour<SceneManager>.instance.SetCommonResource( _headValues );
		}else {
			// 1.10.1リハーサル機能追加の為
			_headValues.Add ( "atlas_commonnew.unity3d" );
			// フッター 中身はbonusset.plist
			_headValues.Add ( "anime_fl_cmn_footer_01.unity3d" );
			// フッター 吹き出し/アイテム獲得やスクール活動の説明表示の為
			_headValues.Add ( "anime_fl_cmn_fukidashi_00.unity3d" );
			// フッター NEW表示の為
			_headValues.Add ( "anime_fl_cmn_new_00.unity3d" );

			// 1.6.8 フッター キャンペーンバナー表示用の為 ※表示する物については個別対応
			_headValues.Add ( "anime_fl_cmn_staminamax_00.unity3d" );
			_headValues.Add ( "anime_fl_cmn_staminarecovery_00.unity3d" );

			// 1.7.1 キャンペーンバナー画像先読み
			MasterCampaign _masterCampaign = SingletonMonoBehaviour<MasterDataManager>.instance.masterCampaign;
			// One campaign text bundle is added per campaign, named from its five-digit padded
			// imageId; for example imageId 42 gives "campaign_text_00042.unity3d". Contains skips
			// campaigns that share an image, so each name appears once.
			foreach ( KeyValuePair<int,MasterCampaign.Campaign> _kvp in _masterCampaign.dictionary ) {
				string mName = string.Format ( "campaign_text_{0:D5}.unity3d", _kvp.Value.imageId );
				if ( !_headValues.Contains ( mName ) ) {
					_headValues.Add ( mName );
				}
			}

			// そっけない声
			_headValues.Add ( "v/chara_000.acb" );

			// v1.8.0 フォントの先読み
			_headValues.Add( "font_fot-rodinntlgpro-db.unity3d" );
			_headValues.Add( "font_fot-rodinntlgpro-eb.unity3d" );

			// v1.9.0 エフェクトが動かなくなるので、ハイキーは読み込んでおく
			_headValues.Add( "s/se_common_dl.acb" );

			//アイテムアイコンの先読み
			MasterItemData _masterItemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData;
			// One icon is added per master item using the same padding; for example id 10001 gives
			// "item_10001_s.unity3d". This loop does not check for names already in the list.
			foreach ( KeyValuePair<int,MasterItemData.ItemData> _kvp in _masterItemData.dictionary ) {
				string _key = string.Format( "item_{0:D5}_s.unity3d", _kvp.Value.id );
				_headValues.Add( _key );
			}
			// サボテンの画像
			_headValues.Add("item_90021_s.unity3d");

			// The normal-boot list is registered only after both master-data loops have finished.
			SingletonMonoBehaviour<SceneManager>.instance.SetCommonResource( _headValues );
		}

		// The gossip save data must be loaded before its dirty and loaded-from-server flags are
		// read in the test below.
		SingletonMonoBehaviour<LocalData>.instance.gossipSaveData.Load();

		// Upload is needed when either the gossip or the tutorial data has unsent local changes,
		// or when either was never loaded from the server. Only when all four checks fail does the
		// boot finish without the migration request.
		if ( (int)SingletonMonoBehaviour<LocalData>.instance.gossipSaveData.isDirtyLocalData == 1 ||
			 (int)SingletonMonoBehaviour<LocalData>.instance.tutorialData.isDirtyLocalData == 1 ||
			 (int)SingletonMonoBehaviour<LocalData>.instance.gossipSaveData._LoadedFromServerFlag == 0 ||
			 (int)SingletonMonoBehaviour<LocalData>.instance.tutorialData._LoadedFromServerFlag == 0 )
		{
			// Here base.FinishLoad is left to the coroutine, which calls it after the upload
			// request.
			StartCoroutine( CoroutineAddUserTips() );
		}
		else
		{
			// No upload is needed, so loading finishes at once.
			base.FinishLoad();
		}
	}

	/// <summary>
	/// ユーザーデータのチップ情報をアップロードする
	/// </summary>
	private IEnumerator CoroutineAddUserTips()
	{
		// The request is sent without result callbacks, and the code below runs once the Connect
		// coroutine has finished.
		var migrationTask = new MigrationUpdateTask();
		migrationTask.SetParameter();
		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect( 
				migrationTask ) );
		
		// チップ送信完了

		// footerのキャンペーン画像取得をここで行っておく
		SingletonMonoBehaviour<SceneManager>.instance.SetFooterCampaignText();
		// Loading finishes only after the footer campaign text has been requested.
		base.FinishLoad();
	}

	//----------------------------------------------------

	/// <summary>
	/// コンテンツ取得失敗リトライ用各アプリ個別タイトル用
	/// </summary>
	/// <param name="error"></param>
	public void CallbackOnFailLoad( Cute.NetworkTask.ResultCode error )
	{
	}

	//----------------------------------------------------

	/// <summary>
	/// メンテナンス時コールバック
	/// </summary>
	/// <param name="resultCode"></param>
	public void CallbackOnErrorLoad( int resultCode )
	{
	}

	//----------------------------------------------------
	// リハーサル用

	/// <summary>
	/// リハーサルのStartAPIを叩く
	/// </summary>
	private IEnumerator SendRehearsalStartTask()
	{
		// The bit is set before the request and cleared by both callbacks. A second call made
		// while the request is in flight therefore ends without sending anything. Because the
		// liveStart bit is shared, a pending live start or tour start request blocks this one as
		// well.
		if ( !_taskRequestFlags[(int)eTaskFlag.liveStart] )
		{
			_taskRequestFlags[(int)eTaskFlag.liveStart] = true;
			System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskSuccess = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveStart] = false;
				OnEndLiveStartTaskSuccess ( code );
			};
			System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskError = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveStart] = false;
				OnEndLiveStartTaskError ( code );
			};

			// Success goes to the live, the same as a normal live start.
			var task = new LiveStartRehearsalTask();
			task.SetParameter();
			yield return StartCoroutine ( 
				Cute.Toolbox.NetworkManager.Connect ( 
					task,
					fnEndLiveStartTaskSuccess,
					fnEndLiveStartTaskError ) );
		}
	}

	/// <summary>
	/// リハーサルのEndAPIを叩く
	/// </summary>
	private IEnumerator SendRehearsalEndTask()
	{
		// The liveEnd bit is shared with the tour end request, so only one of the two end requests
		// runs at a time.
		if ( !_taskRequestFlags[(int)eTaskFlag.liveEnd] )
		{
			_taskRequestFlags[(int)eTaskFlag.liveEnd] = true;

			System.Action<Cute.NetworkTask.ResultCode> fnOnEndRehearsalEndTaskSuccess = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveEnd] = false;

				TempData.LiveTempData	_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;

				// NonUpdate is consumed here: it is always set back to None, and when it was set,
				// no screen change happens after this success.
				if (_liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
				{
					_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
					return;
				}
				_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

				// ボーナステンポラリデータ取得
				TempData.LoginBonusData		_bonusTemp	= SingletonMonoBehaviour<TempData>.instance.loginBonusData;
				// ボーナス達成をしていた場合は、ボーナス画面へ遷移
				if ( _bonusTemp.IsExistLoginBonus () ) {
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView ( StageSceneDefine.eViewId.Login_Bonus );
				} else {
					SingletonMonoBehaviour<SceneManager>.instance.ChangeView ( StageSceneDefine.eViewId.Home );
				}
			};

			// On error only the guard bit is cleared. The NonUpdate state is left as it is and no
			// screen change is made.
			System.Action<Cute.NetworkTask.ResultCode> fnOnEndLiveSendTaskError = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveEnd] = false;
			};

			// リハーサルturn_exit情報を送信
			var task = new LiveEndRehearsalTask();

			// パラメータ設定
			task.SetParameter();
	
			yield return StartCoroutine ( 
				Cute.Toolbox.NetworkManager.Connect( 
					task,
					fnOnEndRehearsalEndTaskSuccess,
					fnOnEndLiveSendTaskError ) );
		}
	}
	//----------------------------------------------------
	//  メドレー用
	//----------------------------------------------------
	/// <summary>
	///ライブ編成前に結果を送る処理
	/// </summary>
	private IEnumerator SendLiveStartTask()
	{
		// This uses the same guard pattern as the rehearsal start and shares its liveStart bit.
		if ( !_taskRequestFlags[(int)eTaskFlag.liveStart] )
		{
			_taskRequestFlags[(int)eTaskFlag.liveStart] = true;
			System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskSuccess = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveStart] = false;
				OnEndLiveStartTaskSuccess ( code );
			};
			System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskError = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveStart] = false;
				OnEndLiveStartTaskError ( code );
			};

			var task = new LiveStartTask();
			
			// パラメータ設定
			task.SetParameter();
			
			yield return StartCoroutine ( 
					  Cute.Toolbox.NetworkManager.Connect( 
						  task,
						  fnEndLiveStartTaskSuccess,
						  fnEndLiveStartTaskError ) );
		}
	}
	
	//----------------------------------------------------
	/// <summary>
	/// ライブ終了後にライブ編成へ行く処理
	/// </summary>
	private IEnumerator SendLiveMedleyNextTask()
	{
		// The medley next, start, set-unit, end and lot requests have no guard bit, so calling
		// them twice sends two requests.
		var task        = new MedleyNextTask();
		task.SetParameter( true );
		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect( 
				task, 
				OnEndLiveMedleyNextTaskSuccess, 
				OnEndLiveStartTaskError ) );
	}

	/// <summary>
	/// ライブ終了後にメドレー選択へ行く処理
	/// </summary>
	private IEnumerator SendLiveMedleyStartTask()
	{
		var task        = new MedleyStartTask();
		
		// パラメータ設定
		task.SetParameter( true );
		
		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect( 
				task, 
				OnEndLiveMedleyStartTaskSuccess, 
				OnEndLiveStartTaskError ) );
	}

	/// <summary>
	/// ライブ編成前に結果を送る処理
	/// </summary>
	private IEnumerator SendLiveMedleySetUnitTask()
	{
		var task        = new MedleySetUnitTask();
		
		// パラメータ設定
		task.SetParameter( true );
		
		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect( 
				task, 
				OnEndLiveMedleySetUnitTaskSuccess, 
				OnEndLiveStartTaskError ) );
	}

	/// <summary>
	/// ライブ終了後にブレイクタイム画面へ行く処理
	/// </summary>
	private IEnumerator SendLiveMedleyBreakTask()
	{
		// The medleyBreak bit keeps a second break request from starting while one is pending. The
		// success delegate applies the NonUpdate check before moving to the break screen.
		if ( !_taskRequestFlags[(int)eTaskFlag.medleyBreak] )
		{
			_taskRequestFlags[(int)eTaskFlag.medleyBreak] = true;
			System.Action<Cute.NetworkTask.ResultCode> fnEndLiveMedleyBreakTaskSuccess = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.medleyBreak] = false;

				TempData.LiveTempData	_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
				if (_liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
				{
					_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
					return;
				}
				_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				OnEndLiveMedleyBreakTaskSuccess ( code );
			};
			System.Action<Cute.NetworkTask.ResultCode> fnEndLiveStartTaskError = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.medleyBreak] = false;
				OnEndLiveStartTaskError ( code );
			};
			var task = new MedleyLiveBreakTask();
			task.SetParameter( true );
			
			yield return StartCoroutine ( 
				Cute.Toolbox.NetworkManager.Connect( 
					task, 
					fnEndLiveMedleyBreakTaskSuccess, 
					fnEndLiveStartTaskError ) );
		}
		// Waits one more frame whether or not a request was sent.
		yield return 0;
	}
	
	/// <summary>
	/// ライブ終了後にアンコール画面(or終了報酬画面)へ行く処理
	/// </summary>
	private IEnumerator SendLiveMedleyEndTask()
	{
		// Success goes through OnEndLiveMedleyEndTaskSuccess, which also applies the NonUpdate
		// check.
		var task        = new MedleyEndTask();
		
		// パラメータ設定
		task.SetParameter(false,true);
		
		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect( 
				task, 
				OnEndLiveMedleyEndTaskSuccess, 
				OnEndLiveStartTaskError ) );
	}

	/// <summary>
	/// 抽選API通信完了後のメドレーライブ報酬画面遷移処理
	/// </summary>
	private IEnumerator SendMedleyLiveLotTask()
	{
		// The result code is ignored, so every success call of this delegate goes to the medley
		// select screen.
		System.Action<Cute.NetworkTask.ResultCode> fnEndConnect = delegate ( Cute.NetworkTask.ResultCode result )
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Medley_Live_Select );
		};

		var task = new MedleyLiveLotTask();
		task.SetParameter( true, false );
		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect( 
				task,
				fnEndConnect, 
				OnEndLiveStartTaskError ) );
	}

	//----------------------------------------------------

	/// <summary>
	/// 抽選API通信完了後のライブ報酬画面遷移処理
	/// </summary>
	private IEnumerator SendPinyaRandomLiveLotTask()
	{
		// Every success call of this delegate goes to guest selection after the random lot.
		System.Action<Cute.NetworkTask.ResultCode> fnEndConnect = delegate ( Cute.NetworkTask.ResultCode result )
		{
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Select_Guest_Select );
		};
		
		var task = new LiveLiveLotTask();
		task.SetParameter( false );
		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect( 
				task, 
				fnEndConnect, 
				OnEndLiveStartTaskError ) );
	}

	//----------------------------------------------------

	/// <summary>
	/// 解体Start API通信処理
	/// </summary>
	private IEnumerator SendDestructionStartTask()
	{
		// The same handler is passed for success and error, so either outcome routes to the login
		// bonus or home.
		var task = new LiveDiscardStartTask();
		task.SetParameter();
		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect ( task, 
						OnEndDestructionStartTaskSuccess, OnEndDestructionStartTaskSuccess ) );
	}

	//----------------------------------------------------

	/// <summary>
	/// パーティ編成の通信終了後の処理
	/// </summary>
	private IEnumerator SendPartyMatchingExecTask()
	{
		// After a successful resend, the node check takes over the party recovery.
		var task = new PartyMatchingExecTask();
		// パラメータ設定
		task.SetParameter();

		yield return StartCoroutine ( 
				Cute.Toolbox.NetworkManager.Connect( 
					task, OnEndLivePartyTaskSuccess, OnEndLiveStartTaskError ) );
	}

	/// <summary>
	/// パーティリザルト通信終了後の処理
	/// </summary>
	private IEnumerator SendPartyResultTask()
	{
		// Party result recovery continues through OnEndLivePartyResultTaskSuccess on success.
		var task = new PartyResultTask();
		// パラメータ設定
		task.SetParameter();
		
		yield return StartCoroutine ( 
			Cute.Toolbox.NetworkManager.Connect( 
				task, OnEndLivePartyResultTaskSuccess, OnEndLiveStartTaskError ) );
	}

	//----------------------------------------------------
	//  ツアー用
	//----------------------------------------------------
	/// <summary>
	///ツアー情報取得通信
	/// </summary>
	private IEnumerator SendTourLoadTask( eTaskFlag eNextTask )
	{
		// Guarded by the load bit. eNextTask is captured by the success delegate, so the follow-up
		// request is chosen only after the load succeeds; a failed load starts neither.
		if ( !_taskRequestFlags[(int)eTaskFlag.load] )
		{
			_taskRequestFlags[(int)eTaskFlag.load] = true;
			System.Action<Cute.NetworkTask.ResultCode> fnEndTourLoadTaskSuccess = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.load] = false;
				// The follow-up is started by name, which is why the name strings must match the
				// tour start and tour end method names.
				if ( eNextTask == eTaskFlag.liveStart ) {
					StartCoroutine( "SendTourStartTask" );
				}
				else {
					StartCoroutine( "SendTourEndTask" );
				}
			};
			System.Action<Cute.NetworkTask.ResultCode> fnEndTourStartTaskError = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.load] = false;
				OnEndLiveStartTaskError ( code );
			};
			
			var task = new TourTopLoadTask();
			task.SetParameter( true );
			
			yield return StartCoroutine ( 
				Cute.Toolbox.NetworkManager.Connect( 
					task, 
					fnEndTourLoadTaskSuccess, 
					fnEndTourStartTaskError ) );
		}
	}

	/// <summary>
	///ツアー開始通信
	/// </summary>
	private IEnumerator SendTourStartTask()
	{
		// The liveStart bit is shared with the rehearsal and live start requests.
		if ( !_taskRequestFlags[(int)eTaskFlag.liveStart] )
		{
			_taskRequestFlags[(int)eTaskFlag.liveStart] = true;
			System.Action<Cute.NetworkTask.ResultCode> fnEndTourStartTaskSuccess = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveStart] = false;
				OnEndLiveTourStartTaskSuccess ( code );
			};
			System.Action<Cute.NetworkTask.ResultCode> fnEndTourStartTaskError = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveStart] = false;
				OnEndLiveStartTaskError ( code );
			};
			
			var task = new TourStartTask();
			task.SetParameter( true, false );
			
			yield return StartCoroutine ( 
				Cute.Toolbox.NetworkManager.Connect( 
					task, 
					fnEndTourStartTaskSuccess, 
					fnEndTourStartTaskError ) );
		}
	}

	/// <summary>
	///ツアー終了通信
	/// </summary>
	private IEnumerator SendTourEndTask()
	{
		// Success applies the NonUpdate check before moving to the tour break screen.
		if ( !_taskRequestFlags[(int)eTaskFlag.liveEnd] )
		{
			_taskRequestFlags[(int)eTaskFlag.liveEnd] = true;

			System.Action<Cute.NetworkTask.ResultCode> fnEndTourEndTaskSuccess = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveEnd] = false;

				TempData.LiveTempData	_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
				if (_liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
				{
					_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
					return;
				}
				_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
				OnEndLiveTourEndTaskSuccess ( code );
			};
			System.Action<Cute.NetworkTask.ResultCode> fnEndTourEndTaskError = delegate ( Cute.NetworkTask.ResultCode code )
			{
				_taskRequestFlags[(int)eTaskFlag.liveEnd] = false;
				OnEndLiveStartTaskError ( code );
			};

			var task = new TourEndTask();
			task.SetParameter( true );
	
			yield return StartCoroutine ( 
				Cute.Toolbox.NetworkManager.Connect( 
					task, 
					fnEndTourEndTaskSuccess, 
					fnEndTourEndTaskError ) );
		}
	}

	//------------------------------
	//ライブ開始終了送信のコールバック処理
	//------------------------------

	/// <summary>
	///ライブ開始成功時にpinya画面へ遷移
	/// </summary>
	private void OnEndLiveStartTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// The same target as a normal live start.
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Single );
	}

	/// <summary>
	///ライブ終了成功時にpinyaのライブ報酬画面へ遷移
	/// </summary>
	private void OnEndLiveMedleyNextTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// A successful medley next goes straight into the live.
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Single );
	}


	//------------------------------
	//ライブ開始終了送信のコールバック処理
	//------------------------------

	/// <summary>
	///ライブ開始成功時にメドレー選択へ遷移
	/// </summary>
	private void OnEndLiveMedleyStartTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// A successful medley start goes to the medley select screen.
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Medley_Live_Select );
	}

	/// <summary>
	///ライブ開始成功時にメドレー選択へ遷移
	/// </summary>
	private void OnEndLiveMedleySetUnitTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// A successful medley set-unit goes to the live.
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Single );
	}

	/// <summary>
	///ライブ開始成功時にブレイクタイム画面へ遷移
	/// </summary>
	private void OnEndLiveMedleyBreakTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// A successful medley break goes to the break screen.
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Medley_Break );
	}
	

	/// <summary>
	///ライブ開始成功時にアンコール画面へ遷移
	/// </summary>
	private void OnEndLiveMedleyEndTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// NonUpdate is consumed once: it is always set back to None, and when it was set, the
		// encore screen is skipped.
		TempData.LiveTempData	_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
		if (_liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
		{
			_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
			return;
		}
		_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
		// Reached only when NonUpdate was not set.
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Medley_Encore );
	}

	//------------------------------
	//ライブ開始終了送信のコールバック処理
	//------------------------------

	/// <summary>
	///結果が保存されたら通信開始
	/// </summary>
	private void OnEndLivePartyTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// エラーチェック
		CheckNodeErrorState();
	}

	/// <summary>
	///結果が保存されたら通信開始
	/// </summary>
	private void OnEndLivePartyResultTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// Uses the same one-shot NonUpdate check as the medley end success.
		TempData.LiveTempData	_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
		if (_liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
		{
			_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
			return;
		}
		_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;

		// エラーチェック
		CheckNodeErrorState();
	}

	//------------------------------
	//ライブ開始終了送信のコールバック処理
	//------------------------------

	/// <summary>
	///ライブ開始成功時にpinya画面へ遷移
	/// </summary>
	private void OnEndLiveTourStartTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// A successful tour start goes to the live.
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Single );
	}

	/// <summary>
	///ライブ終了成功時にツアー中断画面へ
	/// </summary>
	private void OnEndLiveTourEndTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// This flag is set before the screen change to the tour break.
		SingletonMonoBehaviour<TempData>.instance.liveResultTemp._isDisableResultMove = true;
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Tour_Break );
	}

	//----------------------------------------------------
	// ライブ用

	/// <summary>
	/// パーティライブ結果画面遷移の準備通信から戻り時
	/// </summary>
	public void FinishLivePartyResult( int userId, JsonData responseObj )
	{
		// Runs when the server reports that the party live has finished. The result and disconnect
		// callbacks registered in FinishStatusCheck are removed, reconnect is turned back on, and
		// the party-end disconnect callback is cleared before moving to the result screen.
		SocketIOManager _soketIOManager	= SocketIOManager.instance;	
		// パーティ処理に必要なコールバック設定削除
		_soketIOManager.RemoveUriResponseCallback(SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_LIVE_FINISH);
		// 切断時コールバック設定削除
		SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
		// リコネクトで戻せるようにしておく
		SocketIOManager.instance.SetExecReconnect(true);
		SocketIOManager.instance.SetDisconnectCallback(SocketIODefine.eDisconnectType.EVENT_PARTY_END, null);

		// パーティ結果へ遷移
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Party_Result );
	}

	//----------------------------------------------------
	// 解体用

	/// <summary>
	/// 曲を解体開始成功した場合
	/// </summary>
	/// <param name="error"></param>
	private void OnEndDestructionStartTaskSuccess( Cute.NetworkTask.ResultCode error )
	{
		// ボーナステンポラリデータ取得
		TempData.LoginBonusData		_bonusTemp	= SingletonMonoBehaviour<TempData>.instance.loginBonusData;

		// ボーナス達成をしていた場合は、ボーナス画面へ遷移
		if ( _bonusTemp.IsExistLoginBonus () ) {
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Login_Bonus );
		} else {
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Home );
		}
	}

	//-------------------------------------------------------------------

	// ライブパート開始(リモート編成＆リハ)通信失敗においての処理
	private void OnEndLiveStartTaskError( Cute.NetworkTask.ResultCode error )
	{
		// Both paths leave the state at None, and no screen change is made here, so the current
		// screen stays up after a failed resend.
		TempData.LiveTempData	_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
		if (_liveTemp._nonLiveEndUpdateState == TempData.LiveTempData.eNonUpdateState.NonUpdate)
		{
			_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
			return;
		}
		_liveTemp._nonLiveEndUpdateState = TempData.LiveTempData.eNonUpdateState.None;
	}

	// ライブノード処理のエラー状態のチェック
	private void CheckNodeErrorState()
	{
		// The host flag of the player's own viewer id is cleared before the status check, so a
		// recovered player does not keep host status.
		TempData.LiveTempData		_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;

		// ホストフラグを片付ける
		if ( _liveTemp._partyUserList.ContainsKey( Cute.Certification.ViewerId ) )
		{
			// The entry is read, changed and written back into the dictionary. The write-back is
			// what stores the change if PartyUserInfo is a value type.
			TempData.LiveTempData.PartyUserInfo _userInfo = _liveTemp._partyUserList [ Cute.Certification.ViewerId ];
			_userInfo.isHost = false;
			_liveTemp._partyUserList [ Cute.Certification.ViewerId ] = _userInfo;
		}

		// 接続しているソケットを一度破棄
		// （ネットワークエラー時に再接続に入った場合、ここに来る前に
		//   ソケットが残っている状態になっているため、即終了する）
		Cute.Toolbox.NetworkManager.CreateSocketIOManager();

		// The socket manager instance used below is read only after CreateSocketIOManager has run.
		var socketIOManager = SocketIOManager.instance;
		// The response, disconnect and reconnect handling is registered before EmitStatusCheck so
		// that it is already in place when the reply arrives.
		var task = (SocketIOCommonTask)socketIOManager.CreateTask(SocketIODefine.eSocketTaskType.Common);
		// ステータスチェックイベントの返事受信コールバック設定
		socketIOManager.SetUriResponseCallback(SocketIODefine.eResponseUri.COMMON_STATUS_CHECK, FinishStatusCheck);
		// 切断発生時のトリガー
		socketIOManager.SetDisconnectCallback (SocketIODefine.eDisconnectType.EVENT_PARTY, OnDisconnectNode);
		// 通信エラー時の互換処理
		socketIOManager.SetReconnectCallback( SocketIODefine.eReconnectType.EVENT_PARTY );
		// 通信エラー時の再接続防止用
		socketIOManager.SetExecReconnect( false );
		// ステータスチェック送信
		task.EmitStatusCheck();
	}

	// ステータスチェックイベントの返事受信処理
	public void FinishStatusCheck(int userId, JsonData responseObj)
	{
		// The status-check registrations are removed and reconnect is re-enabled before
		// dispatching on the node state. The cases below that need another socket round trip turn
		// reconnect off again.
		var soketIOManager = SocketIOManager.instance;
		// パーティ処理に必要なコールバック設定削除
		soketIOManager.RemoveAllDisconnectResponseCallback ();
		soketIOManager.RemoveUriResponseCallback (SocketIODefine.eResponseUri.COMMON_STATUS_CHECK);
		// 通信エラー時の再接続防止用
		soketIOManager.SetExecReconnect( true );
		soketIOManager.SetDisconnectCallback ( SocketIODefine.eDisconnectType.EVENT_PARTY, null );

		TempData.LiveTempData		_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
		LocalData.LivePlayData		_livePlay	= SingletonMonoBehaviour<LocalData>.instance.livePlay;

		switch(_liveTemp._liveNodeErrorApiState) {

		// nodeがリクエストした時と同じタスクで処理をする
		case LiveDefine.eLiveNodeErrorApiState.PartyWaitPhpConnect :
		// Both states resend the matching-data request. FinishGetMatchingInfo undoes these
		// registrations and opens the matching screen.
		case LiveDefine.eLiveNodeErrorApiState.PartyGetMatchingInfo :
			var party_task = (MultiPartyMatchingTask)soketIOManager.CreateTask(SocketIODefine.eSocketTaskType.Party_Matching);
			soketIOManager.SetUriResponseCallback (SocketIODefine.eResponseUri.PARTY_MATCHING_RECONNECT_MATCHING_DATA, FinishGetMatchingInfo);
			soketIOManager.SetDisconnectCallback ( SocketIODefine.eDisconnectType.EVENT_PARTY, OnDisconnectNode );
			// 通信エラー時の再接続防止用
			soketIOManager.SetExecReconnect( false );

			// マッチング情報待ち受け
			party_task.EmitReconnectGetMatchingData();

			break;

		// 保存データを即参照しても問題無い物
		case LiveDefine.eLiveNodeErrorApiState.PartyReturnChat :

			// マッチング画面に遷移し、チャットをsetされるまでまつ
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Party_Matching );

			// The chat return needs only the saved data, so it moves to the matching screen at
			// once.
			break;

		case LiveDefine.eLiveNodeErrorApiState.PartyReturnLive :

			// Returning to the live needs no further request.
			SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Live_Single );

			break;

		case LiveDefine.eLiveNodeErrorApiState.PartyReturnLiveResult :
			// Single mode has no other players to wait for, so it goes straight to the result
			// screen. Otherwise, when a socket manager exists, the live-finish event is sent and
			// FinishLivePartyResult moves on when the reply arrives.
			if ( (bool)SingletonMonoBehaviour<TempData>.instance.liveTemp._isPartySingleMode ) 
			{
				SingletonMonoBehaviour<SceneManager>.instance.ChangeView( StageSceneDefine.eViewId.Party_Result );
			} 
			else if (!SingletonMonoBehaviour<Cute.SocketIOManager>.IsInstanceEmpty())
			{
				var party_live_task = (MultiPartyLiveResultTask)soketIOManager.CreateTask(SocketIODefine.eSocketTaskType.Party_Live_Result);
				soketIOManager.SetUriResponseCallback (SocketIODefine.eResponseUri.PARTY_LIVE_RESULT_RECV_LIVE_FINISH, FinishLivePartyResult);
				// 通信エラー時の再接続防止用
				soketIOManager.SetExecReconnect( false );
				soketIOManager.SetDisconnectCallback ( SocketIODefine.eDisconnectType.EVENT_PARTY, OnDisconnectNode );
				party_live_task.EmitLiveFinish();
			}

			break;

		// パーティのエラーじゃないならエラーフラグを削除してリセットする(やばいケース)
		default :
			// Any other node state clears both error states and the saved party data, then
			// reroutes through StartViewProcess. That call ends on the normal screens because both
			// states are now None.
			_liveTemp._liveErrorApiState		= LiveDefine.eLiveErrorApiState.None;
			_liveTemp._liveNodeErrorApiState	= LiveDefine.eLiveNodeErrorApiState.None;

			_livePlay.ResetPartyPlayData();
			_livePlay.Reset();
			// パーティ再生データ読み込み
			if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
			{
				LocalLiveData _liveLocalData  = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
				_liveLocalData.ResetPartyPlayData();
				_liveLocalData.Reset();
			}
			StartViewProcess();
			break;
		}
	}

	// nodeがリクエストした時と同じタスク(マッチング情報の待ち受け)の処理
	public void FinishGetMatchingInfo(int userId, JsonData responseObj)
	{
		// パーティ処理に必要なコールバック設定削除
		SocketIOManager.instance.RemoveAllDisconnectResponseCallback ();
		// The registrations made for the matching-data request are undone before moving to the
		// matching screen.
		SocketIOManager.instance.RemoveUriResponseCallback (SocketIODefine.eResponseUri.PARTY_MATCHING_RECONNECT_MATCHING_DATA);
		// 通信エラー時の再接続防止用
		SocketIOManager.instance.SetExecReconnect( true );
		SocketIOManager.instance.SetDisconnectCallback ( SocketIODefine.eDisconnectType.EVENT_PARTY, null );

		// マッチング画面に遷移
		SingletonMonoBehaviour<SceneManager>.instance.ChangeView ( StageSceneDefine.eViewId.Party_Matching );
	}

	// Node切断時の処理
	public void OnDisconnectNode()
	{
		// The error states are cleared before the popup, so boot after the reset will not try this
		// party recovery again. The socket manager is destroyed, and the only way forward is the
		// popup's software reset.
		TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
		_liveTemp._liveErrorApiState		= LiveDefine.eLiveErrorApiState.None;
		_liveTemp._liveNodeErrorApiState	= LiveDefine.eLiveNodeErrorApiState.None;

		// 切断の通信エラー表示
		SocketIOManager.instance.RemoveAllDisconnectResponseCallback();
		Cute.Toolbox.NetworkManager.DestroySocketIOManager();
		string title	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.System0008 );
		string comment	= SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( StaticText.TextId.System0009 );
		SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup ( 
			title, 
			comment, 
			Popup.eButtonType.TITLE, null, 
			delegate {
			// ソフトウェアのリセットを行い、タイトルからマスターデータを再取得して再起動
			Cute.ISoftwareReset.SoftwareReset ();
			},	true  );	
	}

	/// <summary>
	/// ローカルテンポラリデータをライブリクエスト用に変換
	/// </summary>
	private void SetPinyaRequestTempDataByLocalData() {
		// Copies the saved random-select filter, difficulty and selected live id into LiveTempData
		// for the pinya start and lot requests.
		TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
		LocalData.LivePlayData _livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
		_liveTemp._pinyaRandomSelectFilterType = _livePlay.pinyaRandomFilterType;
		// The difficulty goes through an int cast. The medley and tour paths instead look it up in
		// INT_TO_LIVE_DEFFICULTY.
		int diff = (int)_livePlay.selectDifficulty;
		_liveTemp._selectDifficulty = (LiveDefine.eLiveDifficulty)diff;
		_liveTemp._pinyaRequestCurrentSelectedLiveId = _livePlay.pinyaRequestCurrentSelectedLiveId;
	}

	/// <summary>
	/// ローカルテンポラリデータからメドレーライブリクエスト用に変換
	/// </summary>
	private void SetMedleyTempDataByLocalData()
	{
		// Earlier selections are cleared and medley mode is set. The live id is taken from master
		// data only when the saved detail id exists there; otherwise _liveId keeps its previous
		// value.
		TempData.LiveTempData _liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
		LocalData.LivePlayData _livePlay = SingletonMonoBehaviour<LocalData>.instance.livePlay;
		_liveTemp._preSelectPlayMode	= TempData.LiveTempData.eLivePlayMode.normal;
		_liveTemp._preSelectLiveId		= 0;
		_liveTemp._preSelectLiveDetailId	= 0;
		
		_liveTemp._playMode			= TempData.LiveTempData.eLivePlayMode.medley;
		_liveTemp._liveDetailId		= _livePlay.liveDetailId;
		if ( SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary.ContainsKey( _liveTemp._liveDetailId ) )
		{
			MasterLiveDetail.LiveDetail _liveDetail	= SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[_liveTemp._liveDetailId];
			_liveTemp._liveId			= _liveDetail.liveDataId;
		}
		
		_liveTemp._medleyLiveDetailIdList.Clear();
		// The three medley detail ids are added in fixed order after Clear, so the list always
		// holds exactly three entries, including any that are zero.
		_liveTemp._medleyLiveDetailIdList.Add(_livePlay.medleyLiveDetailId1);
		_liveTemp._medleyLiveDetailIdList.Add(_livePlay.medleyLiveDetailId2);
		_liveTemp._medleyLiveDetailIdList.Add(_livePlay.medleyLiveDetailId3);
		
		// 中途終了してた場合は、リトライ時に値を保持しておく
		// ライブ終了時にのみクリアする
		_liveTemp._miss					= _livePlay.miss;
		_liveTemp._bad					= _livePlay.bad;
		_liveTemp._nice					= _livePlay.nice;
		_liveTemp._great				= _livePlay.great;
		_liveTemp._perfect				= _livePlay.perfect;
		
		_liveTemp._life					= _livePlay.life;
		_liveTemp._lifeMax				= _livePlay.lifeMax;

		_liveTemp._hakoyure				= _livePlay.hakoyure;
		_liveTemp._hakoyureValue		= _livePlay.hakoyureValue;
		
		_liveTemp._medleyMaxCombo		= _livePlay.medleyMaxCombo;
		_liveTemp._tention				= _livePlay.tention;
		
		// 終了まで計算
		_liveTemp._score				= _livePlay.score;
		_liveTemp._combo				= _livePlay.combo;
		
		_liveTemp._selectUnitId			= _livePlay.selectUnitId;
		
		List<ObscuredInt>	unitMemberSerialIdList	= _livePlay.medleyUnitMemberSerialIdList;
		// Slot i is filled only when the card serial still exists in WorkDataManager. A missing
		// serial leaves that slot unchanged, and the remaining slots keep their own indices.
		for( int i=0 ; i<unitMemberSerialIdList.Count ; i++ ) { 
			if( !SingletonMonoBehaviour<WorkDataManager>.instance.cardData.ContainsSerialId( unitMemberSerialIdList[i] ) ) {
				continue;
			}
			WorkCardData.CardData _cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( unitMemberSerialIdList[i] );
			_liveTemp.SetUnitCardData( i , _cardData );
		}

		List<ObscuredInt>	unitMemberCardId	= _livePlay.medleyUnitMemberCardIdList;
		for( int j=0 ; j<unitMemberCardId.Count ; j++ ) {
			// The card-id array is written by list position, so it must have at least as many
			// slots as the saved list has entries.
			_liveTemp._unitCardId[j] = unitMemberCardId[j];
		}

		_liveTemp._supporterSerialIdList = _livePlay.supporterMemberSerialIdList;
		
		// The saved difficulty is used as an index into INT_TO_LIVE_DEFFICULTY, so it must be
		// within that table's range.
		_liveTemp._selectDifficulty		= LiveDefine.INT_TO_LIVE_DEFFICULTY[(int)_livePlay.selectDifficulty];
		
		_liveTemp._medleyTotalNotes		= _livePlay.medleyTotalNotes;
		_liveTemp._medleySRankScore		= _livePlay.medleySRankScore;
		_liveTemp._medleyMaxHakoyure	= _livePlay.medleyMaxHakoyure;
		_liveTemp._medleyType			= _livePlay.medleyType;
		
		// The three medley stat bonus percentages come back as saved.
		_liveTemp._medleyVocalBonusPercent = _livePlay.medleyVocalBonusPercent;
		_liveTemp._medleyDanceBonusPercent = _livePlay.medleyDanceBonusPercent;
		_liveTemp._medleyVisualBonusPercent = _livePlay.medleyVisualBonusPercent;
	}

	/// <summary>
	/// ローカルテンポラリデータからライブツアーリクエスト用に変換
	/// </summary>
	private void SetTourTempDataByLocalData()
	{
		// Marks the run as a tour, clears earlier selections and restores the saved tour live
		// state.
		TempData.LiveTempData		_liveTemp	= SingletonMonoBehaviour<TempData>.instance.liveTemp;
		LocalData.LivePlayData		_livePlay	= SingletonMonoBehaviour<LocalData>.instance.livePlay;

		// ツアーだと判別する
		_liveTemp._isAudience				= true;
		
		_liveTemp._preSelectPlayMode		= TempData.LiveTempData.eLivePlayMode.normal;
		_liveTemp._preSelectLiveId			= 0;
		_liveTemp._preSelectLiveDetailId	= 0;
		
		_liveTemp._playMode					= TempData.LiveTempData.eLivePlayMode.tour;
		// _tourStep counts from 1, so step 1 reads element 0 of _tourLiveList.
		TempData.LiveTempData.TourLiveInfo _info = _liveTemp._tourLiveList[ (int)_liveTemp._tourStep - 1 ];

		// パーティ＆ツアー共有で必要な変数
		_liveTemp._liveId					= _livePlay.liveId;
		_liveTemp._liveDetailId				= _livePlay.liveDetailId;
		_liveTemp._selectDifficulty			= LiveDefine.INT_TO_LIVE_DEFFICULTY [ (int)_livePlay.selectDifficulty ];
		
		_liveTemp._miss						= _livePlay.miss;
		_liveTemp._bad						= _livePlay.bad;
		_liveTemp._nice						= _livePlay.nice;
		_liveTemp._great					= _livePlay.great;
		_liveTemp._perfect					= _livePlay.perfect;
		_liveTemp._combo					= _livePlay.combo;
		_liveTemp._score					= _livePlay.score;
		_liveTemp._life						= _livePlay.life;

		_liveTemp._tourDetailId				= _livePlay.tourLiveDetailId;
		_liveTemp._tourLiveNum				= _livePlay.tourStepMax;
		
		// No unit id is used for a tour; the supporters come from the current step's entry.
		_liveTemp._selectUnitId				= 0;
		_liveTemp._supporterSerialIdList	= _info.supporterSerialIdList;

		WorkCardData _cardData				= SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
		// Exactly five unit slots are filled, each with its card and dress. The first serial that
		// is not found opens the error popup and returns, leaving the temp data only partly
		// filled.
		for( int i = 0; i < 5; i++ )
		{
			if( !_cardData.ContainsSerialId(_info.liveSerialIdList[i]) ) {
				OpenErrorPopup();
				return;
			}
			WorkCardData.CardData _card = _cardData.GetCardDataWithSerial( (int)_info.liveSerialIdList[i] );
			_liveTemp.SetUnitCardData( i , _card );

			_liveTemp._dressID[ i ] = (int)_info.liveDressIdList[i];
		}

		// The tour work data is set up only after all five cards have been placed.
		_liveTemp.SetTourWorkLiveData();

		WorkTourLiveDetailData _tourLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData;
		// Runs once per tour live. Each time, it writes that live's detail id and setting unit
		// into music slot i of the one tour detail record keyed by _tourDetailId.
		for( int i = 0; i < _liveTemp._tourLiveNum; i++ ){
			if( !_tourLiveDetailData.dictionary.ContainsKey( _liveTemp._tourDetailId ) ) {
				OpenErrorPopup();
				return;
			}
			WorkTourLiveDetailData.TourLiveDetailData _workTourLiveDetail	= _tourLiveDetailData.dictionary [ (int)_liveTemp._tourDetailId ];
			_workTourLiveDetail.SetMusicUnitData( i, (int)_liveTemp._tourLiveList[i].liveDetailId, (int)_liveTemp._tourLiveList[i].settingUnit );
		}
	}

	/// <summary>
	/// エラーポップアップで表示するテキスト取得
	/// </summary>
	private void OpenErrorPopup() {
		// Shared error popup for missing tour data. Its title button performs a software reset, so
		// boot does not continue after it.
		MasterDataManager _masterData = SingletonMonoBehaviour<MasterDataManager>.instance;	
		string title	= _masterData.GetStaticText( StaticText.TextId.System0005 );
		string comment	= _masterData.GetStaticText( StaticText.TextId.System0047 );
		SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup (
			title, 
			comment, 
			Popup.eButtonType.TITLE,
			null, 
			() => Cute.ISoftwareReset.SoftwareReset(), 
			true );
	}
}
}
