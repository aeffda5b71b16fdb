/*
 * Runs the medley live-select view. AddLoadResource queues the jackets, scores, backgrounds and
 * sound banks for the medley songs in TempData.liveTemp. Once loading ends, the view fills its
 * title, icon, ribbon and jacket slots and plays an intro before any button responds. The intro is
 * a state machine: ChangeState steps it Wait, Title, Jacket, Frame, Finish, and Update polls the
 * Melvefen players' current labels to advance it, fire sound effects, or skip it on a touch
 * release. FinishLoad runs Init the first time and GrooveChange on later runs, which follow a
 * groove reroll that calls AddLoadResource again. The LocalData flag isMedleySelectedGroove
 * decides whether the intro and scene-out animations play and where the decide button leads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Cute;
using MELVEFEN.Main;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// Needs AddLoadResource to run before Init or GrooveChange, since both read _medleyData and
	/// the textures it queues.
	/// </summary>
	public class LiveSelectMedley : LiveSelectViewBase
	{
		/// <summary>
		/// ChangeState advances through these values in declaration order. Finish has no case
		/// there, so the sequence stops once it reaches Finish.
		/// </summary>
		enum eAnimeStatus
		{
			Wait = 0,
			Title,
			Jacket,
			Frame,
			Finish
		}

		#region Constant

		//! 背景ID
		const int BASE_BG_ID = 4000;

		//! 題名画像名
		const string TITLE_SPRITE_NAME = "ev_300_text_live_title_{0:D2}";
		//! アイコン画像名
		const string ICON_SPRITE_NAME = "icon_type_{0:D2}";
		//! 難易度リボン画像名
		const string DIFFICULTY_SPRITE_NAME = "icon_live_difficulty_{0:D2}";

		//! アンコール説明文の固定文言SE番号
		const int INDEX_STR_ENCORE_EXPLAIN = 15;
		//! 決定ボタン文言
		const StaticText.TextId STATIC_TEXT_DECIDE = StaticText.TextId.Common0003;

		// 各オブジェクトの名前
		const string TITLE_ANIME_OBJ_NAME = "Anime/Event/Medley/pf_fl_eve_musicCategory_00";
		/// <summary>
		/// Init instantiates this prefab once for each of the four _jacketAnime slots and parents
		/// each copy under the matching _jacketList entry.
		/// </summary>
		const string JACKET_ANIME_OBJ_NAME = "Anime/Event/Medley/pf_fl_eve_cdJacket_00";

		//! Animation Name
		//! ここでの jacket は Unity の jacketWindow ではなく Melvefen の CDjacket
		const string ANIME_NAME_JACKET_IN = "jacket_in";
		/// <summary>
		/// Update treats this label as the end of a regular jacket's animation and moves on to the
		/// next slot.
		/// </summary>
		const string ANIME_NAME_JACKET_NEXT = "jacket_next";
		/// <summary>
		/// Only ForceFinishAnimation plays this label, to jump regular jackets to their final pose.
		/// </summary>
		const string ANIME_NAME_JACKET_END = "jacket_end";
		/// <summary>
		/// Played only in the last jacket slot, which holds the encore song.
		/// </summary>
		const string ANIME_NAME_ENCORE_JACKET_IN = "jacketEncore_in";
		/// <summary>
		/// Ends the encore slot: Update reads it as that slot finishing, and ForceFinishAnimation
		/// plays it when skipping.
		/// </summary>
		const string ANIME_NAME_ENCORE_JACKET_END = "jacketEncore_end";

		//! 楽曲jacket画像名
		const string IMG_MUSIC_JACKET_NAME = "OBJ_dum_jacket_00/MOT_dummyJacketMove_00/PLN_object0";
		//! 楽曲難易度Label名
		const string LABEL_NAME_MUSIC_LEVEL = "TXT_level";

		//! SE名
		const string SE_BASE_NAME = "se_";
		//! 使用するSEのCUE名
		const string SE_ACB_NAME = "se_groove";
		//! フレームインSE名
		const string SE_NAME_FRAME_IN = "se_groove_selectmusic_7";

		//! SEの番号桁数
		const int SE_DIGIT = 3;
		//! プレビューのフェードイン時間
		const int SOUND_FADE_TIME = 1000;
		//! アニメーションソートオフセット
		const int ANIME_TITLE_OFFSET = 900;
		/// <summary>
		/// Jackets get the larger of the two sort offsets given to the Melvefen players.
		/// </summary>
		const int ANIME_JACKET_OFFSET = 1000;

		// グルーヴ再抽選可能な回数
		const int LIMIT_GROOVE_CHANGE = 2;

		#endregion

		#region member
		//! アニメーションステータスDictionary
		readonly System.Collections.Generic.Dictionary<int, string> _titleAnimeInNameDictionary = new System.Collections.Generic.Dictionary<int, string> {
			{ 1, "cute_in" },
			{ 2, "cool_in" },
			{ 3, "passion_in" },
			{ 4, "all_in" }
		};
		//! アニメーションエンドステータスDictionary
		readonly System.Collections.Generic.Dictionary<int, string> _titleAnimeEndNameDictionary = new System.Collections.Generic.Dictionary<int, string> {
			{ 1, "cute_end" },
			{ 2, "cool_end" },
			{ 3, "passion_end" },
			{ 4, "all_end" }
		};

		//! シーンアウトアニメーション中フラグ
		bool _isSceneOutAnime = false;

		//! イベントメドレーデータ
		MasterMedleyData.MedleyData _medleyData = null;

		//! アニメーションステータス
		eAnimeStatus _animeStatus = eAnimeStatus.Wait;
		//! TItle用Melvefenプレイヤー
		MelvefenPlayer _titleAnime;
		//! Jacket用Melvefenプレイヤー
		MelvefenPlayer[] _jacketAnime = new MelvefenPlayer[4];
		//! 現在再生しているJacketアニメーション数
		int _nowJacketAnimeCount = 0;

		//! アニメーション再生中
		bool _isPlayingAnime = false;
		//! Title用SE再生管理フラグ
		bool _seTitleFlag = true;
		//! Jacket用SE再生管理フラグ
		bool _seJacketFlag = true;
		//! Title再生中のアニメーション
		string _titleSeName = string.Empty;
		//! Jacket再生中のアニメーション
		string _jacketSeName = string.Empty;

		// 初期化済み
		bool _bInit = false;

		//! グルーヴ再抽選費用
		int _nGrooveChangeCost = 0;

		//! メドレーの小節数配列
		ObscuredInt[] _medleyNotesNumArray;
		#endregion

		#region serialize

		#region アニメーション
		//! TitleのView
		[SerializeField]
		GameObject _titleObject = null;
		//! JacketのView、楽曲数
		[SerializeField]
		List<GameObject> _jacketList = null;
		#endregion

		#region 表示
		//! 楽曲題名Label
		[SerializeField]
		UILabel _musicTitleLabel = null;
		//! 楽曲タイプアイコン
		[SerializeField]
		UISprite _musicTypeIcon = null;
		//! 楽曲難易度
		[SerializeField]
		UISprite _difficultyRibbon = null;
		//! アンコール説明文Label
		[SerializeField]
		UILabel _encoreExplainText = null;
		#endregion

		#region 進むボタン
		//! ソロ開始ボタン
		[SerializeField]
		StageButton2D _decideButton = null;
		//! 決定ボタンテキスト
		[SerializeField]
		UILabel _decideButtonText = null;
		#endregion

		#region グルーヴ再抽選ボタン
		/// <summary>
		/// Init adds the click handler only when rerolling is allowed at that moment; otherwise the
		/// button starts disabled.
		/// </summary>
		[SerializeField]
		StageButton2D _btnGrooveChange = null;
		/// <summary>
		/// Groove reroll button label.
		/// </summary>
		[SerializeField]
		UILabel _lbGrooveChange = null;
		#endregion

		//! フレームアウトアニメーション
		[SerializeField]
		ViewInOutAnime _viewInOutAnime = null;
		//! ポップアップのアンカー
		[SerializeField]
		UIAnchor _centerAnchor = null;

		/// <summary>
		/// Init instantiates this prefab as a child of this object and keeps its
		/// MedleyGrooveChangePopup component.
		/// </summary>
		[SerializeField]
		GameObject _prefabGrooveChangePopup;
		/// <summary>
		/// Stays null if instantiation returns nothing. OnPushOsBackKey checks for null, but the
		/// reroll paths call it directly.
		/// </summary>
		MedleyGrooveChangePopup _grooveChangePopup;
		#endregion

		/// <summary>
		/// Points the popup anchor at the main camera and the live-select base object, so the popup
		/// is laid out against the screen.
		/// </summary>
		void Awake()
		{
			// ポップアップの時のソフトキーの大きさをセットする為
			_centerAnchor.uiCamera = SingletonMonoBehaviour<SceneManager>.instance.mainCamera;
			// The anchor's container comes from the scene manager's base object, not from this
			// view.
			_centerAnchor.container = SingletonMonoBehaviour<LiveSelectSceneManager>.instance.GetBaseObject();
		}

		/// <summary>
		/// Prepares the in/out frame animation before any intro runs. StartFrameAnime and
		/// PrepareEndView later play it.
		/// </summary>
		void Start()
		{
			_viewInOutAnime.Init(false, true);
		}

		/// <summary>
		//! リソースロード時の追加処理がある場合はオーバーライドしてください
		/// </summary>
		public override void AddLoadResource()
		{
			//! 演出の状態を初期化
			_animeStatus = eAnimeStatus.Wait;

			// フレームアニメ
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_cmn_footer_01.unity3d", false);

			// ふきだしアニメ
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_cmn_fukidashi_00.unity3d", false);

			// NEWアイコン
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_cmn_new_00.unity3d", false);

			// ツメキラリアニメ
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_cmn_staminarecovery_00.unity3d", false);

			// スタミナ全回復アニメ
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData("anime_fl_cmn_staminamax_00.unity3d", false);

			// 選択したメドレーに使われている楽曲のリソース
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// Each medley entry resolves through two lookups: detail id to detail row, then detail
			// row's liveDataId to live row. Dictionary indexers throw if either id is missing.
			MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;
			// For each medley song this queues its medium jacket texture and its score file; only
			// the first entry also gets its song bank.
			for( int i = 0; i < liveTemp._medleyLiveDetailIdList.Count; ++i )
			{
				MasterLiveDetail.LiveDetail liveDetailData = masterLiveDetail.dictionary[liveTemp._medleyLiveDetailIdList[i]];
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[liveDetailData.liveDataId];
				// jacket
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture( LiveSelectDownloadManager.eTextureType.Jacket_M, liveData.jacketId );
				// Big譜面
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData( string.Format( "musicscores_m{0:D3}.bdb", liveData.id ), false );
				// 楽曲(1曲目のみ)
				if (i == 0)
				{
					// Only entry 0's song bank is loaded, matching Init and GrooveChange, which
					// preview only the first song.
					SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData(
						string.Format("l/song_{0:D4}.acb", liveData.musicDataId), false);
				}
			}

			// アニメを再生するので読み込む(1個だけ)
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData( "s/se_groove.acb", false );

			// フラットアウトアニメーション
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData( "anime_fl_eve_musiccategory_00.unity3d", false );
			// These two bundles hold the title and jacket prefabs that Init instantiates from
			// TITLE_ANIME_OBJ_NAME and JACKET_ANIME_OBJ_NAME.
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadData( "anime_fl_eve_cdjacket_00.unity3d", false );
		
			// メドレー情報取得
			WorkMedleyUserData.MedleyUserData medleyData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
			// Stored for later use: Init and GrooveChange read _medleyData.eventId, and
			// SetJacketData reads its eventLiveId.
			_medleyData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get( (int)medleyData.eventId );

			// lunaticのjacket
			if (masterLiveData.dictionary.ContainsKey((int)_medleyData.eventLiveId))
			{
				// The encore jacket is queued only when eventLiveId exists in live data.
				// SetJacketData uses the same check before reading that texture.
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[ (int)_medleyData.eventLiveId ];
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture( LiveSelectDownloadManager.eTextureType.Jacket_M, liveData.jacketId );
			}

			// 背景
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture( LiveSelectDownloadManager.eTextureType.Live_Bg, BASE_BG_ID + (int)liveTemp._medleyType );
			// The ids must match ChangeBg. For example, medley type 2 gives background id 4002 and
			// sub-background id 2.
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.AddLoadDataWithCreateTexture( LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, (int)liveTemp._medleyType );

			// リソース読み込み
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.LoadData();

			// LiveIdを保存
			liveTemp._preSelectLiveDetailId = liveTemp._liveDetailId;
		}

		/// <summary>
		/// リソースロード時の追加処理がある場合はオーバーライドしてください
		/// </summary>
		public override void FinishLoad()
		{
			// Hides every footer element before the view is built or refreshed.
			SingletonMonoBehaviour<SceneManager>.instance.SetFooterAllDisable();

			// 2回目以降はグルーヴ再抽選が行われているかで処理を分ける
			bool isSelectedGroove = (1 == (int)SingletonMonoBehaviour<LocalData>.instance.livePlay.isMedleySelectedGroove);
			// _bInit becomes true only at the end of Init, so later FinishLoad calls take the
			// GrooveChange branch. GrooveChange refreshes text and jackets without creating new
			// Melvefen players.
			if (_bInit == false)
			{
				Init();

				// 初回はグルーヴ再抽選直後の可能性があるので その場合は部ユニ選択画面へ
				if (isSelectedGroove == true)
					ShowUnitSelectLayer();
			}
			else
			{
				// Reached after a groove reroll's out animation calls AddLoadResource again. The
				// jacket players, button handlers and popup from Init are reused.
				GrooveChange();
			}

			// シーンイン処理の開始
			NGUISurpport.Timer(this, 0.5f, SingletonMonoBehaviour<LiveSelectSceneManager>.instance.PreparedSceneStart);
		}

		/// <summary>
		/// ビューの演出を開始
		/// </summary>
		public override void StartViewProcess()
		{
			// メドレーが改めて選択された場合の処理
			gameObject.SetActive(false);
			// Turning the object off and back on runs Unity's OnDisable and OnEnable on this
			// object's components, so each fresh selection starts from a re-enabled object.
			gameObject.SetActive(true);

			// 2回目以降はグルーヴ再抽選が行われているかで処理を分ける
			bool isSelectedGroove = (1 == (int)SingletonMonoBehaviour<LocalData>.instance.livePlay.isMedleySelectedGroove);
			// Without a reroll, ChangeState starts the intro from Wait. After a reroll, the intro
			// is skipped and scene-in is reported finished at once.
			if (isSelectedGroove == false)
			{
				// シーンインアニメーション
				ChangeState();
			}
			else
			{
				// 飛ばす処理
				_animeStatus = eAnimeStatus.Finish;
				// Clearing the playing flag and setting Finish makes PushAble accept button
				// presses straight away.
				_isPlayingAnime = false;
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.FinishSceneInAnime();
			}
		}

		#region Init

		//! 初期化
		void Init()
		{
			// 演出関係の初期化
			_isSceneOutAnime = false;
			// Reset before the intro, so Update and StartJacketAnime begin at jacket slot 0.
			_isPlayingAnime = false;
			_nowJacketAnimeCount = 0;
			// 小節数の初期化
			_medleyNotesNumArray = new ObscuredInt[3];
			for( int i=0; i<_medleyNotesNumArray.Length; ++i )
			{
				// One slot per regular medley song. SetJacketData overwrites them, and
				// ReqMedleyStart sends the array.
				_medleyNotesNumArray[i] = 0;
			}

			// liveTemp supplies the medley type and selected difficulty used for the sprite names,
			// title text and encore text below.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// アイコンの差し替え
			NGUISurpport.ChangeSprite( _musicTypeIcon, string.Format( ICON_SPRITE_NAME, liveTemp._medleyType ), true );

			// リボン差し替え
			// ※nativeMedley→extraにする為の看板表示
			NGUISurpport.ChangeSprite( _difficultyRibbon, string.Format( DIFFICULTY_SPRITE_NAME, (int)liveTemp._selectDifficulty ), true );

			// ライブ題名
			_musicTitleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.EventMedley, LiveDefine.MEDLEY_MUSIC_NAME_INDEX[ (int)liveTemp._medleyType ] );

			// タイトルアニメーションの初期化
			GameObject titleAnimeObj = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( TITLE_ANIME_OBJ_NAME ) ) as GameObject;
			// The prefab is loaded by resource path, instantiated, and driven through its
			// MelvefenPlayer from "MOT_root".
			_titleAnime = titleAnimeObj.GetComponent<MelvefenPlayer>();
			// The prefab may lack a MelvefenPlayer; isOneShot is only set on a component added
			// here, so one that came with the prefab keeps its own setting.
			if( _titleAnime == null )
			{
				_titleAnime = titleAnimeObj.AddComponent<MelvefenPlayer>();
				_titleAnime.isOneShot = false;
			}
			// Kept hidden until StartTitleAnime activates it, so the title does not show before
			// the intro reaches the Title state.
			_titleAnime.Init( "MOT_root" );
			_titleAnime.sortOffset = ANIME_TITLE_OFFSET;
			_titleAnime.gameObject.SetActive( false );
			// Parented under the serialized title holder. PrepareEndView later moves it under the
			// in/out frame for the exit animation.
			GameObjectUtility.SetTransformParent( titleAnimeObj, _titleObject.transform );

			// ジャケットアニメーションの初期化
			for( int i=0; i<_jacketAnime.Length; ++i )
			{
				// _jacketList needs at least four entries; each index lines up with a _jacketAnime
				// slot.
				GameObject jacketAnimeObj = Instantiate( SingletonMonoBehaviour<ResourcesManager>.instance.LoadObject( JACKET_ANIME_OBJ_NAME ) ) as GameObject;
				_jacketAnime[ i ] = jacketAnimeObj.GetComponent<MelvefenPlayer>();
				if( _jacketAnime[ i ] == null )
				{
					_jacketAnime[ i ] = jacketAnimeObj.AddComponent<MelvefenPlayer>();
					_jacketAnime[ i ].isOneShot = false;
				}
				_jacketAnime[ i ].Init( "MOT_root" );
				_jacketAnime[ i ].sortOffset = ANIME_JACKET_OFFSET;
				// Each jacket stays hidden until StartJacketAnime or ForceFinishAnimation
				// activates its slot.
				_jacketAnime[ i ].gameObject.SetActive( false );
				GameObjectUtility.SetTransformParent( jacketAnimeObj, _jacketList[ i ].transform );
			}

			// Lunatic終了後のベスト部巻き数
			MasterMedleyVibrationRank.MedleyVibrationRank encoreMedleyVibrationRank = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyVibrationRank.GetEncoreMedleyVibrationRank( (int)_medleyData.eventId, (int)liveTemp._selectDifficulty );
			// アンコール説明文
			_encoreExplainText.text = string.Format( SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText( MasterString.eCategory.EventMedley, INDEX_STR_ENCORE_EXPLAIN ), encoreMedleyVibrationRank.vibrationMin );

			// ジャケットデータをセットする
			SetJacketData();

			// 背景変更
			ChangeBg();
		
			// 先頭の楽曲をプレビュー再生する
			MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			// Builds a work record from the first medley entry's live data id to get the music id
			// and the preview offset and length.
			MasterLiveDetail.LiveDetail liveDetailData = masterLiveDetail.dictionary[liveTemp._medleyLiveDetailIdList[0]];
			WorkLiveData.LiveData liveData = new WorkLiveData.LiveData();
			liveData.SetId( liveDetailData.liveDataId );
			SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet( (int)liveData.GetMusicId(), false );
			// Fades the preview in over SOUND_FADE_TIME, which is 1000.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview( (int)liveData.GetMusicSoundOffset(), (int)liveData.GetMusicSoundLength(), SOUND_FADE_TIME );

			// 決定ボタンテキスト
			_decideButtonText.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText( STATIC_TEXT_DECIDE );
			// Styles the decide label as a size-30 white pink-button text.
			NGUISurpport.SetTextFormat( _decideButtonText, TextDefine.eFontSize.Size_30, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button );

			_decideButton._seId = SoundDefine.eSeId.Live_Select_Enter;
			EventDelegate fnDecideButton = new EventDelegate(this, "PushDecideButton");
			// The handler is bound by method name, so PushDecideButton must keep that name.
			_decideButton.onClick.Add(fnDecideButton);

			//＝＝＝＝＝＝＝＝＝＝
			// グルーヴ再抽選
			//＝＝＝＝＝＝＝＝＝＝
			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

			// グルーヴ再抽選ボタンの作成
			if (liveTemp._medleyGrooveLotNum <= LIMIT_GROOVE_CHANGE && liveTemp._medleyGrooveChangeNeedMoney <= userData.money)
				_btnGrooveChange.onClick.Add(new EventDelegate(this, "PushGrooveChangeButton"));
			else
				_btnGrooveChange.isEnabled = false;
			// Caches the cost shown in the reroll popup. GrooveChange compares it with zero before
			// replacing it.
			_nGrooveChangeCost = liveTemp._medleyGrooveChangeNeedMoney;

			// グルーヴ再抽選ポップアップの作成
			GameObject popup = GameObject.Instantiate<GameObject>(_prefabGrooveChangePopup);
			// The popup is parented without keeping world position, so it takes this view's local
			// transform.
			if (popup)
			{
				popup.transform.SetParent(this.gameObject.transform, false);
				_grooveChangePopup = popup.GetComponent<MedleyGrooveChangePopup>();
			}

			// Set last, so a failure partway through Init leaves FinishLoad calling Init again
			// next time.
			_bInit = true;
		}
		#endregion  // Init

		//! 処理
		void Update()
		{
			// Update does nothing unless an intro is running, which also means a touch can only
			// skip while the intro plays.
			if( _isPlayingAnime == false || _animeStatus == eAnimeStatus.Wait || _animeStatus == eAnimeStatus.Finish )
			{
				return;
			}

			// The title finishes when its player reaches the end label for the current medley
			// type. A type outside 1–4 throws on the dictionary lookup.
			if( _animeStatus == eAnimeStatus.Title )
			{
				int type = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyType;
				if( _titleAnime.GetCurrentLabel() == _titleAnimeEndNameDictionary[ type ] )
				{
					ChangeState();
				}
				else
				{
					// SE再生
					if( _seTitleFlag == true )
					{
						// Labels starting with "se_" mark sound cues. The cue name drops the
						// label's last three characters, so "se_abc_012" plays "se_abc_".
						if( _titleAnime.GetCurrentLabel().StartsWith( SE_BASE_NAME ) )
						{
							_seTitleFlag = false;
							_titleSeName = _titleAnime.GetCurrentLabel();
							// The flag stays off while the player sits on the same label, so a cue
							// plays once and not on every frame.
							string seName = _titleAnime.GetCurrentLabel().Substring( 0, _titleSeName.Length - SE_DIGIT );
							SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( SE_ACB_NAME, seName );
						}
					}
					else
					{
						// A new label re-arms the flag, so the next "se_" label can play its cue.
						if( _titleAnime.GetCurrentLabel() != _titleSeName )
						{
							_seTitleFlag = true;
						}
					}
				}
			}
			else if( _animeStatus == eAnimeStatus.Jacket )
			{
				// 6曲まで振る予定のため、MAXの数使用
				MelvefenPlayer jacketAnime = _jacketAnime[ _nowJacketAnimeCount ];
				// Only the active slot is checked. FinishJacketAnime advances the index and keeps
				// it in range.
				if( jacketAnime.GetCurrentLabel() == ANIME_NAME_ENCORE_JACKET_END
						|| jacketAnime.GetCurrentLabel() == ANIME_NAME_JACKET_NEXT )
				{
					FinishJacketAnime();
				}
				else
				{
					// SE再生
					if( _seJacketFlag == true )
					{
						// Same cue handling as the title, using the jacket's own flag and saved
						// label.
						if( jacketAnime.GetCurrentLabel().StartsWith( SE_BASE_NAME ) )
						{
							_seJacketFlag = false;
							_jacketSeName = jacketAnime.GetCurrentLabel();
							string seName = jacketAnime.GetCurrentLabel().Substring( 0, _jacketSeName.Length - SE_DIGIT );
							SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( SE_ACB_NAME, seName );
						}
					}
					else
					{
						if( jacketAnime.GetCurrentLabel() != _jacketSeName )
						{
							_seJacketFlag = true;
						}
					}
				}
			}

			// アニメーション短縮
			if( SingletonMonoBehaviour<TouchManager>.instance.IsUp() == true )
			{
				// A touch release while the intro runs jumps every animation to its end state.
				ForceFinishAnimation();
			}
		}

		#region 演出
		/// <summary>
		/// タイトルアニメーションを開始
		/// </summary>
		void StartTitleAnime()
		{
			int type = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyType;
			_titleAnime.gameObject.SetActive( true );
			// The "in" label comes from the medley type. Type 3, for example, plays "passion_in".
			_titleAnime.Play( _titleAnimeInNameDictionary[ type ] );
		}

		/// <summary>
		/// ジャケットアニメーションを開始
		/// </summary>
		void StartJacketAnime()
		{
			// The last slot gets the encore entrance; slots 0 to 2 get the regular one.
			if( _nowJacketAnimeCount >= _jacketAnime.Length - 1 )
			{
				_jacketAnime[ _nowJacketAnimeCount ].gameObject.SetActive( true );
				_jacketAnime[ _nowJacketAnimeCount ].Play( ANIME_NAME_ENCORE_JACKET_IN );
			}
			else
			{
				_jacketAnime[ _nowJacketAnimeCount ].gameObject.SetActive( true );
				_jacketAnime[ _nowJacketAnimeCount ].Play( ANIME_NAME_JACKET_IN );
			}
		}

		/// <summary>
		/// ジャケットアニメーションが終了した時の処理
		/// </summary>
		void FinishJacketAnime()
		{
			// 次のアニメーションへ
			_nowJacketAnimeCount++;
			// Example: after slot 3 finishes the count becomes 4, which equals the length, so
			// ChangeState moves from Jacket to Frame.
			if( _nowJacketAnimeCount >= _jacketAnime.Length )
			{
				ChangeState();
			}
			else
			{
				StartJacketAnime();
			}
		}

		/// <summary>
		/// 枠アニメーション開始
		/// </summary>
		void StartFrameAnime()
		{
			// Plays the frame-in cue from the same bank as the label-driven cues.
			SingletonMonoBehaviour<AudioManager>.instance.PlaySeFromName( SE_ACB_NAME, SE_NAME_FRAME_IN );
			EventDelegate ed = new EventDelegate( this, "ChangeState" );
			_viewInOutAnime.SetInCallBack( ed );
			_viewInOutAnime.PlayInAnimation( true );
			// ChangeState is registered as the in-animation callback, so the frame animation
			// ending moves Frame to Finish.
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneInAnimation();
		}

		/// <summary>
		/// アニメーション強制終了
		/// </summary>
		void ForceFinishAnimation()
		{
			// Sets the same end state that ChangeState reaches from Frame, then puts every visual
			// into its final pose.
			_isPlayingAnime = false;

			_animeStatus = eAnimeStatus.Finish;
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.FinishSceneInAnime();
			SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderForceFinishSceneInAnimation();

			// タイトル表示
			int type = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._medleyType;
			// The title end label is replayed only if the player is not already on it.
			if( _titleAnime.GetCurrentLabel() != _titleAnimeEndNameDictionary[ type ] )
			{
				_titleAnime.Play( _titleAnimeEndNameDictionary[ type ] );
			}

			// ジャケット全て表示
			for( int i=0; i<_jacketAnime.Length; ++i )
			{
				// Activates all four jackets, including ones the intro had not reached yet.
				_jacketAnime[ i ].gameObject.SetActive( true );
				if( i < _jacketAnime.Length - 1 )
				{
					// Slots 0 to 2 jump to jacket_end and the last slot to the encore end, unless
					// already showing it.
					if( _jacketAnime[ i ].GetCurrentLabel() != ANIME_NAME_JACKET_END )
					{
						_jacketAnime[ i ].Play( ANIME_NAME_JACKET_END );
					}
				}
				else
				{
					if( _jacketAnime[ i ].GetCurrentLabel() != ANIME_NAME_ENCORE_JACKET_END )
					{
						_jacketAnime[ i ].Play( ANIME_NAME_ENCORE_JACKET_END );
					}
				}
			}

			// 枠アニメーションを終了
			_viewInOutAnime.ForceFinishInAnimation();
		}

		/// <summary>
		/// アニメーションの状態を更新する
		/// </summary>
		void ChangeState()
		{
			// Each call starts the next stage and updates _animeStatus before the stage starts.
			// Finish has no case, so extra calls do nothing.
			switch( _animeStatus )
			{
				case eAnimeStatus.Wait:
					// _isPlayingAnime is set only here and cleared on Finish or a forced skip;
					// Update polls only while it is set.
					_isPlayingAnime = true;
					_animeStatus = eAnimeStatus.Title;
					StartTitleAnime();
					break;

				case eAnimeStatus.Title:
					_animeStatus = eAnimeStatus.Jacket;
					StartJacketAnime();
					break;

				case eAnimeStatus.Jacket:
					_animeStatus = eAnimeStatus.Frame;
					StartFrameAnime();
					break;

				case eAnimeStatus.Frame:
					_animeStatus = eAnimeStatus.Finish;
					_isPlayingAnime = false;
					// Reports to the scene manager that scene-in is done.
					SingletonMonoBehaviour<LiveSelectSceneManager>.instance.FinishSceneInAnime();
					break;
			}
		}


		/// <summary>
		/// グルーヴ再抽選ボタンの更新
		/// </summary>
		/// <param name="bDisable">ユーザーから再抽選可能金額の情報が更新されていない場合はfalseから更新する</para>
		void UpdateGrooveChangeButton(bool bDisable = false)
		{
			// With bDisable false, the button is enabled when the reroll count is 2 or less and
			// money covers the cost. Count 3, or money below the cost, disables it.
			if (bDisable == false)
			{
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

				// グルーヴ再抽選ボタンの状態変更
				if (liveTemp._medleyGrooveLotNum <= LIMIT_GROOVE_CHANGE && liveTemp._medleyGrooveChangeNeedMoney <= userData.money)
					_btnGrooveChange.isEnabled = true;
				else
					_btnGrooveChange.isEnabled = false;

			}
			else
			{
				// A true argument disables the button regardless of count or money.
				_btnGrooveChange.isEnabled = false;
			}
		}

		/// <summary>
		/// 反応するか？
		/// </summary>
		bool PushAble()
		{
			// シーンアウトアニメーションへの強制
			if (_isSceneOutAnime)
				return false;

			// 動いてるなら帰る
			if (_animeStatus != eAnimeStatus.Finish || _isPlayingAnime)
				return false;

			// Buttons respond only after the intro reaches Finish and before any scene-out starts.
			return true;
		}

		/// <summary>
		/// [グルーヴ再抽選ボタン]ボタン押下時
		/// </summary>
		void PushGrooveChangeButton()
		{
			// Presses during the intro or scene-out are ignored.
			if (PushAble() == false)
			{
				return;
			}

			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			WorkUserData.UserData userData = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;

			// Checks the same count and money limits as Init, since money may have changed after
			// the button was wired.
			if (liveTemp._medleyGrooveLotNum <= LIMIT_GROOVE_CHANGE && liveTemp._medleyGrooveChangeNeedMoney <= userData.money)
			{
				UpdateGrooveChangeButton();

				// Example: with 500 money and a cost of 200, the popup shows 200 as content and
				// cost, 500 before, and "300" after.
				string want = string.Format("{0}", userData.money - _nGrooveChangeCost);
				_grooveChangePopup.SetText(MedleyGrooveChangePopup.eLabel.Content, _nGrooveChangeCost.ToString());
				_grooveChangePopup.SetText(MedleyGrooveChangePopup.eLabel.NeedMoney, _nGrooveChangeCost.ToString());
				_grooveChangePopup.SetText(MedleyGrooveChangePopup.eLabel.BeforMoney, userData.money.ToString());
				_grooveChangePopup.SetText(MedleyGrooveChangePopup.eLabel.AfterMoney, want);

				// Confirming the popup starts the reroll request by coroutine name, so
				// ReqMedleyLiveLot must keep that name.
				_grooveChangePopup.Show(true, () =>
				{
					// グルーヴ再抽選を行う
					StartCoroutine("ReqMedleyLiveLot");
				});
			}
		}

		/// <summary>
		/// [決定]ボタン押下時の処理
		/// </summary>
		void PushDecideButton()
		{
			// Ignored unless the intro has finished and scene-out has not begun.
			if (PushAble() == false)
			{
				return;
			}

			UpdateGrooveChangeButton();

			// Flag 0 sends the medley start request first; flag 1 goes straight to party
			// selection; any other value does nothing.
			switch ((int)SingletonMonoBehaviour<LocalData>.instance.livePlay.isMedleySelectedGroove)
			{
				// グルーヴの再抽選をしていない
				case 0:
					StartCoroutine("ReqMedleyStart");
					break;

				// グルーヴの再抽選を行った後
				case 1:
					ShowUnitSelectLayer();
					break;

				default:
					break;
			}
		}
		#endregion

		#region Data
		//! ジャケットデータセット
		void SetJacketData()
		{
			// For each medley song this fills a jacket slot, writes its level, and adds its note
			// count and S-rank condition to the medley totals.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			MasterLiveData masterLiveData = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveData;

			// Totals collected across the loop and written to liveTemp after it.
			int notaneCount = 0;
			int rankSMedleyCondition = 0;
			// Slot i of both _jacketAnime and _medleyNotesNumArray follows list position, so the
			// list may hold at most three songs.
			for (int i = 0; i < liveTemp._medleyLiveDetailIdList.Count; ++i)
			{
				MasterLiveDetail.LiveDetail liveDetailData = masterLiveDetail.dictionary[liveTemp._medleyLiveDetailIdList[i]];
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[liveDetailData.liveDataId];
				// ジャケット
				_jacketAnime[i].SetTexture(IMG_MUSIC_JACKET_NAME, SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Jacket_M, (int)liveData.jacketId), true);
				// デフォ難易度
				FlText flTextDefault = _jacketAnime[i].GetText(LABEL_NAME_MUSIC_LEVEL);
				// A prefab without a TXT_level text leaves the level blank.
				if (flTextDefault != null)
				{
					flTextDefault.SetText(liveDetailData.totalLevel.ToString());
				}

				// スコア獲得の為に難易度から譜面情報を取得し、notesCountからメドレー全小節数を設定する
				MusicScore musicScore = new MusicScore();
				// Loads each song's score for its difficulty to get notesCount for the medley note
				// totals.
				musicScore.LoadScore(liveData.id, liveDetailData.difficultyType);
				notaneCount += musicScore.notesCount;
				// Kept per song so ReqMedleyStart can send the array.
				_medleyNotesNumArray[i] = musicScore.notesCount;
				// huriwake
				rankSMedleyCondition += liveDetailData.rankSCondition;
			}

			WorkMedleyUserData.MedleyUserData medleyData = SingletonMonoBehaviour<WorkDataManager>.instance.medleyUserData.medleyUserData;
			// Looks up the same medley master row that AddLoadResource stored in _medleyData.
			MasterMedleyData.MedleyData eventData = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyData.Get((int)medleyData.eventId);

			// lunaticのジャケット
			if (masterLiveData.dictionary.ContainsKey((int)eventData.eventLiveId))
			{
				// キー存在チェック
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[(int)eventData.eventLiveId];
				// The encore level comes from the detail id that GetDifficulty returns for the
				// selected difficulty, not from the medley list.
				ObscuredInt optedDiff = liveData.GetDifficulty(liveTemp._selectDifficulty);
				MasterLiveDetail.LiveDetail liveDetailData = masterLiveDetail.dictionary[optedDiff];

				// Writes the encore level into the last jacket slot.
				FlText flText = _jacketAnime[_jacketAnime.Length - 1].GetText(LABEL_NAME_MUSIC_LEVEL);
				if (flText != null)
				{
					flText.SetText(liveDetailData.totalLevel.ToString());
				}
			}
			// The score rate row is keyed by event id; a missing event id makes the indexer throw.
			MasterMedleyScoreRate.MedleyScoreRate rate = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyScoreRate.dictionary[(int)medleyData.eventId];
			// Example: a condition sum of 12345 at scoreRate 1500 gives 18517.5, plus .5 is
			// 18518.0, truncated to 18518.
			rankSMedleyCondition = (int)(rankSMedleyCondition * ((float)rate.scoreRate / 1000) + .5f);

			liveTemp._medleyTotalNotes = notaneCount;
			liveTemp._medleySRankScore = rankSMedleyCondition;
			// Example: the 18518 above at vibrationMaxRate 300 gives 5555.4, plus .5 is 5555.9,
			// truncated to 5555.
			liveTemp._medleyMaxHakoyure = (int)(rankSMedleyCondition * ((float)rate.vibrationMaxRate / 1000) + .5f);

			// Lunatic譜面にジャケットをセット
			if (_medleyData != null && masterLiveData.dictionary.ContainsKey((int)_medleyData.eventLiveId))
			{
				// Guarded by ContainsKey, like the level lookup above, so a missing eventLiveId
				// leaves the jacket unset.
				MasterLiveData.LiveData liveData = masterLiveData.dictionary[(int)_medleyData.eventLiveId];
				// Uses the encore texture that AddLoadResource queued under the same check.
				_jacketAnime[_jacketAnime.Length - 1].SetTexture(IMG_MUSIC_JACKET_NAME, SingletonMonoBehaviour<LiveSelectDownloadManager>.instance.GetTextureById(LiveSelectDownloadManager.eTextureType.Jacket_M, (int)liveData.jacketId), true);
			}
		}

		//! 背景を変更する
		void ChangeBg()
		{
			// Reads the textures queued in AddLoadResource under the same ids.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			SceneManager sceneManager = SingletonMonoBehaviour<SceneManager>.instance;
			LiveSelectDownloadManager downloadManager = SingletonMonoBehaviour<LiveSelectDownloadManager>.instance;
			// The main background id is BASE_BG_ID plus the medley type; the sub-background uses
			// the type alone.
			sceneManager.SetBg( downloadManager.GetTextureById( LiveSelectDownloadManager.eTextureType.Live_Bg, BASE_BG_ID + (int)liveTemp._medleyType ) );
			sceneManager.SetSubBg( downloadManager.GetTextureById( LiveSelectDownloadManager.eTextureType.Live_Sub_Bg, (int)liveTemp._medleyType ) );
		}
		#endregion

		#region Out

		/// <summary>
		/// 画面を破棄する直前の処理
		/// </summary>
		public override void PrepareEndView()
		{
			// Setting this first makes PushAble refuse every button while the view is ending.
			_isSceneOutAnime = true;

			// 2回目以降はグルーヴ再抽選が行われているかで処理を分ける
			bool isSelectedGroove = (1 == (int)SingletonMonoBehaviour<LocalData>.instance.livePlay.isMedleySelectedGroove);
			// After a reroll there is no out animation, so EndView is requested at once.
			if (isSelectedGroove == true)
			{
				// シーンアウトアニメーションへの強制
				FinishSceneOutAnime();
			}
			else
			{
				 // FinishSceneOutAnime is bound by name as the out-animation callback.
				 EventDelegate fnFinishCallBack = new EventDelegate(this, "FinishSceneOutAnime");

				// オブジェクトの親を変更し、アニメーションさせる
				GameObjectUtility.SetTransformParent( _titleAnime.gameObject, _viewInOutAnime.gameObject.transform );
				// Moving the title and jackets under the frame object makes them move with its out
				// animation.
				for( int i=0; i<_jacketAnime.Length; ++i )
				{
					GameObjectUtility.SetTransformParent( _jacketAnime[ i ].gameObject, _viewInOutAnime.gameObject.transform );
				}

				_viewInOutAnime.SetOutCallBack(fnFinishCallBack);
				// The header plays its own out animation alongside the frame.
				_viewInOutAnime.PlayOutAnimation(true);

				// ビューのヘッダーフッターのアウトアニメーション
				SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
			}
		}

		/// <summary>
		/// The back key closes the reroll popup if it is open; otherwise the override does nothing.
		/// </summary>
		public override void OnPushOsBackKey()
		{
			// isClosed is read only after the null check, because popup creation in Init may have
			// failed.
			if (_grooveChangePopup != null && _grooveChangePopup.isClosed == false)
			{
				_grooveChangePopup.Show(false);
				return;
			}
		}
		#endregion

		//! シーンアウトアニメーションが終了した場合の処理
		void FinishSceneOutAnime()
		{
			// 終了処理に
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.EndView();
		}

		/// <summary>
		/// グルーヴ再抽選した後の処理
		/// </summary>
		/// <returns>void</returns>
		void GrooveChange()
		{
			// 演出関係の初期化
			_isSceneOutAnime = false;
			// Resets the same intro state as Init, but keeps the Melvefen players and button
			// handlers Init created.
			_isPlayingAnime = false;
			_nowJacketAnimeCount = 0;

			// Repeats Init's sprite, title and encore-text updates for the rerolled medley in
			// liveTemp.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;

			// アイコンの差し替え
			NGUISurpport.ChangeSprite(_musicTypeIcon, string.Format(ICON_SPRITE_NAME, liveTemp._medleyType), true);

			// リボン差し替え
			// ※nativeMedley→extraにする為の看板表示
			NGUISurpport.ChangeSprite(_difficultyRibbon, string.Format(DIFFICULTY_SPRITE_NAME, (int)liveTemp._selectDifficulty), true);

			// ライブ題名
			_musicTitleLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, LiveDefine.MEDLEY_MUSIC_NAME_INDEX[(int)liveTemp._medleyType]);

			// Lunatic終了後のベスト部巻き数
			MasterMedleyVibrationRank.MedleyVibrationRank encoreMedleyVibrationRank = SingletonMonoBehaviour<MasterDataManager>.instance.masterMedleyVibrationRank.GetEncoreMedleyVibrationRank((int)_medleyData.eventId, (int)liveTemp._selectDifficulty);
			// アンコール説明文
			_encoreExplainText.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.masterString.GetText(MasterString.eCategory.EventMedley, INDEX_STR_ENCORE_EXPLAIN), encoreMedleyVibrationRank.vibrationMin);

			// ジャケットデータをセットする
			SetJacketData();

			// 背景変更
			ChangeBg();

			// 先頭の楽曲をプレビュー再生する
			MasterLiveDetail masterLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			// Previews the first song of the new list, as Init does.
			MasterLiveDetail.LiveDetail liveDetailData = masterLiveDetail.dictionary[liveTemp._medleyLiveDetailIdList[0]];
			WorkLiveData.LiveData liveData = new WorkLiveData.LiveData();
			liveData.SetId(liveDetailData.liveDataId);
			SingletonMonoBehaviour<AudioManager>.instance.AddSongCueSheet((int)liveData.GetMusicId(), false);
			SingletonMonoBehaviour<AudioManager>.instance.PlaySongPreview((int)liveData.GetMusicSoundOffset(), (int)liveData.GetMusicSoundLength(), SOUND_FADE_TIME);

			// グルーヴ再抽選ポップアップの表示設定を行う
			if (_nGrooveChangeCost > 0)
			{
				// Refreshes the money display only when the previous cost was above zero, since
				// only then could the reroll have spent money.
				SingletonMonoBehaviour<SceneManager>.instance.UpdateDispMoney();
			}
			// Caches the new cost for the next reroll popup.
			_nGrooveChangeCost = liveTemp._medleyGrooveChangeNeedMoney;

			// Re-evaluates the button against the new reroll count and money.
			UpdateGrooveChangeButton();
		}

		//! ユニット選択レイアウトを表示
		void ShowUnitSelectLayer()
		{
			// Makes the first medley entry the current live before opening party selection;
			// ReqMedleyStart's success handler does the same.
			TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
			// 最初のlive_detail_idをセットしておく
			MasterLiveDetail.LiveDetail detail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[liveTemp._medleyLiveDetailIdList[0]];
			liveTemp._liveId = detail.liveDataId;
			liveTemp._liveDetailId = detail.id;
			liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.medley;
		
			// Leaves this view for party selection.
			SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView( LiveSelectSceneManager.eViewId.Live_Select_Party_Select );
		}


		//! 通信処理 グルーヴ再抽選
		IEnumerator ReqMedleyLiveLot()
		{
			// On success the view plays its out animation; the out callback calls AddLoadResource
			// again, and FinishLoad's _bInit branch then runs GrooveChange.
			System.Action<Cute.NetworkTask.ResultCode> fnEndConnect = (result) =>
			{
				_viewInOutAnime.SetOutCallBack(new EventDelegate(() => { AddLoadResource(); }));
				SingletonMonoBehaviour<SceneManager>.instance.PlayHeaderSceneOutAnimation();
				_viewInOutAnime.PlayOutAnimation(true);
                // Hides the title and jacket players while the new resources load; the next intro
                // reactivates them.
                _titleAnime.gameObject.SetActive(false);
				for (int i = 0; i < _jacketAnime.Length; ++i)
				{
					_jacketAnime[i].gameObject.SetActive(false);
				}

				// Closes the popup whichever way the out animation goes.
				_grooveChangePopup.Show(false);
			};

			// On a connection error the button is re-evaluated and the popup closes; the view is
			// left as it was.
			System.Action<Cute.NetworkTask.ResultCode> fnConnectError = (code) =>
			{
				// ボタンの状態を有効にする
				UpdateGrooveChangeButton();

				// ポップアップを閉じる
				_grooveChangePopup.Show(false);
			};

			// メンテ時のid指定なし8000エラー用のコールバック
			System.Action<int> fnCallbackConnectError = (code) =>
			{
				// Only code 2051 is handled; it opens an error popup whose button calls
				// Cute.ISoftwareReset.SoftwareReset.
				switch (code)
				{
					case 2051:
						// アセットデータベースが更新されていて、メンテ
						System.Action fnLongMainte = () =>
						{
							Cute.ISoftwareReset.SoftwareReset();
						};
						SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
							SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0008),
							SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0012),
							Popup.eButtonType.TITLE,
							null,
							fnLongMainte);
						break;
				}
			};

			MedleyLiveLotTask task = new MedleyLiveLotTask();
			// The request yields until NetworkManager.Connect's coroutine ends, and its callbacks
			// run from inside it.
			task.SetParameter(false, true);

			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndConnect, fnConnectError, fnCallbackConnectError));
		}

		//! 通信処理 メドレースタート
		IEnumerator ReqMedleyStart()
		{
			// On success liveTemp is set to the first medley entry in medley mode, then the view
			// changes to party selection.
			System.Action<Cute.NetworkTask.ResultCode> fnEndConnect = (result) =>
			{
				// 次の画面に進む用の値を設定しておく
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				// 最初のlive_detail_idをセットしておく
				MasterLiveDetail.LiveDetail detail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.dictionary[liveTemp._medleyLiveDetailIdList[0]];
				liveTemp._liveId = detail.liveDataId;
				liveTemp._liveDetailId = detail.id;
				liveTemp._playMode = TempData.LiveTempData.eLivePlayMode.medley;
		
				SingletonMonoBehaviour<LiveSelectSceneManager>.instance.ChangeView(LiveSelectSceneManager.eViewId.Live_Select_Party_Select);
			};

			// Connection errors are passed to an empty handler, so the view stays as it is.
			System.Action<Cute.NetworkTask.ResultCode> fnConnectError = (code) =>
			{
			};

			// メンテ時のid指定なし8000エラー用のコールバック
			System.Action<int> fnCallbackConnectError = (code) =>
			{
				// Codes 10001 and 13001 open a popup whose button clears the saved live-play data
				// and then resets to the title.
				if (code == 10001 || code == 13001)
				{
					//データ不整合エラー　だめかもだけど、タイトルへ飛ばす
					SingletonMonoBehaviour<SceneManager>.instance.OpenErrorPopup(
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.System0041),
						SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.ServerError11004),
						Popup.eButtonType.TITLE,
						null,
						() =>
						{
							// 思い出のライブデータ削除処理
							SingletonMonoBehaviour<LocalData>.instance.livePlay.Reset();
							// localLiveData is reset only when the LocalDataManager singleton
							// exists.
							if (!SingletonMonoBehaviour<LocalDataManager>.IsInstanceEmpty())
							{
								LocalLiveData ldata = SingletonMonoBehaviour<LocalDataManager>.instance.localLiveData;
								ldata.Reset();
							}
							// タイトルに戻らせる
							Cute.ISoftwareReset.SoftwareReset();
						}
					);
				}
			};

			// ライブデータにメドレー小節数の配列を設定してから通信処理に
			LocalData.LivePlayData liveLocalData = SingletonMonoBehaviour<LocalData>.instance.livePlay;
			// Stores the array reference before connecting, so the values SetJacketData filled are
			// what the request sees.
			liveLocalData.medleyNotesNumArray = _medleyNotesNumArray;

			MedleyStartTask task = new MedleyStartTask();
			task.SetParameter(false);

			// The coroutine ends when the Connect coroutine finishes.
			yield return StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, fnEndConnect, fnConnectError, fnCallbackConnectError));
		}

	}
}
