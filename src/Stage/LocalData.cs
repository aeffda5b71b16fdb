/*
 * Holds the client's locally stored state in a single Unity singleton component. Each field owns
 * one save-data object, created when the component is constructed. Awake removes duplicate
 * components. Load reads a fixed group of eleven objects from storage, and the separate Load*
 * methods read other feature data only when called. The nested classes map their fields to integer
 * keys in SavedataManager: booleans are written as 1 or 0, and any stored value other than 1 is
 * read back as false. Values are kept in the anti-cheat obscured types rather than plain ints,
 * bools, floats and strings.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using static Cute.Toolbox;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public partial class LocalData : SingletonMonoBehaviour<LocalData> 
	{
		/// <summary>
		/// Every data object is created here with its defaults, so a getter returns null only if a
		/// setter was handed null. Load fills these same instances in place; it does not replace
		/// them.
		/// </summary>
		private AccountData				_accountData 				= new AccountData();				// アカウントデータ
		private TutorialData			_tutorialData				= new TutorialData();				// チュートリアルデータ
		private RoomSaveData			_roomSaveData				= new RoomSaveData();				// ルームローカルデータ
		/// <summary>
		/// Load and the Load* methods below do not touch _gossipSaveData or _friendListSaveData, so
		/// this class never reads them from storage itself.
		/// </summary>
		private GossipSaveData			_gossipSaveData				= new GossipSaveData();				// ゴシップローカルデータ
		private OptionData				_option						= new OptionData();					// オプションデータ
		private LivePlayData			_livePlay					= new LivePlayData();				// LIVEプレイデータ
		private UserSnsData				_userSnsData				= new UserSnsData();				// ユーザーSNSローカルデータ
		private FriendListSaveData		_friendListSaveData			= new FriendListSaveData();			// フレンドリストセーブデータ
		private CustomTitleCallSaveData	_customTitleCallSaveData	= new CustomTitleCallSaveData();	// カスタムコールタイトルホーム表示キャラセーブデータ
		private TitleCallCharacterSaveData _titleCallCharacterSavedata 	= new TitleCallCharacterSaveData();	// タイトルコールキャラクターセーブデータ
		/// <summary>
		/// Load skips atapon, caravan, medley, party, party stamp and tour data; each of these has
		/// its own Load* method below. Mission, story sort, one-time story, producer rank, jewel
		/// shop and name card data get no load call in this class at all.
		/// </summary>
		private AtaponLocalUserData		_ataponLocalUserData		= new AtaponLocalUserData();		// アタポンローカルデータ
		private CaravanLocalUserData	_caravanLocalUserData		= new CaravanLocalUserData();		// キャラバンローカルデータ
		private MedleyLocalUserData		_medleyLocalUserData		= new MedleyLocalUserData();		// メドレーローカルデータ
		private MissionData				_missionLocalUserData		= new MissionData();				// ミッションローカルデータ
		private PartyLocalUserData		_partyLocalUserData			= new PartyLocalUserData();			// パーティローカルデータ
		private PartyLocalStampData		_partyLocalStampData		= new PartyLocalStampData();		// パーティスタンプローカルデータ
		private TourLocalUserData		_tourLocalUserData			= new TourLocalUserData();			// ツアーローカルデータ
		private MemberSortOrderData		_memberSortOrderLocalUserData = new MemberSortOrderData();		// アイドルソートローカルデータ
		private StorySelectIdolSortOrderData _storySelectIdolSortOrderData = new StorySelectIdolSortOrderData();	// ストーリー指定選択アイドルソートローカルデータ
		private OneTimeStoryLocalUserData _onetimeStoryLocalUserData = new OneTimeStoryLocalUserData();	// プロデュースライブオリジナルストーリーローカルデータ
		private ProducerRankLocalData	_producerRankLocalData		= new ProducerRankLocalData();		// プロデューサーランクローカルデータ
		private JewelShopData			_jewelShopData				= new JewelShopData();				// ジュエルショップデータ
		private PresentFilterData		_presentFilterData			= new PresentFilterData();			// プレゼント箱画面で使用するフィルターデータ
		private NameCardSaveData		_nameCardSaveData			= new NameCardSaveData();			// 名刺機能保存データ
		private AnnounceData			_announceData				= new AnnounceData();				// お知らせローカルデータ

		/// <summary>
		/// アカウントデータを取得
		/// </summary>
		public AccountData accountData
		{
			get	{	return	_accountData;	}
			// The setter swaps the whole AccountData object. Any caller still holding the old
			// reference keeps seeing the old instance and its values.
			set	{	_accountData = value;	}
		}

		/// <summary>
		/// チュートリアルデータを取得
		/// </summary>
		public TutorialData tutorialData
		{
			get	{	return	_tutorialData;	}
			set	{	_tutorialData = value;	}
		}

		/// <summary>
		/// ルームローカルデータを取得
		/// </summary>
		public RoomSaveData roomSaveData
		{
			// Room, gossip, option, live, SNS and friend-list data have getters only. Callers can
			// change their contents but cannot swap the instances.
			get	{	return	_roomSaveData;	}
		}

		/// <summary>
		/// ゴシップローカルデータを取得
		/// </summary>
		public GossipSaveData gossipSaveData
		{
			get	{	return	_gossipSaveData;	}
		}

		/// <summary>
		/// オプション情報の取得.
		/// </summary>
		public OptionData option
		{
			get	{	return	_option;	}
		}

		/// <summary>
		/// Live情報の取得.
		/// </summary>
		public LivePlayData livePlay
		{
			get	{	return	_livePlay;	}
		}

		/// <summary>
		/// ユーザーSNSローカルデータを取得
		/// </summary>
		public UserSnsData userSnsData
		{
			get	{	return	_userSnsData;	}
		}

		/// <summary>
		/// フレンドリストセーブデータ
		/// </summary>
		public FriendListSaveData friendListSaveData
		{
			get	{	return	_friendListSaveData;	}
		}

		/// <summary>
		/// 楽曲再生スピードをロード.
		/// </summary>
		public void LoadSongSpeed()
		{
			// Reads only the song speed setting through OptionData. This is separate from the full
			// _option.Load that Load performs.
			_option.LoadSongSpeed();
		}

		/// <summary>
		/// アタポンデータをロード.
		/// </summary>
		public void LoadAtaponData()
		{
			// None of these Load* methods is called from Load. Each forwards to one object's own
			// Load, so feature data stays at its constructed defaults until some caller invokes
			// the matching method.
			_ataponLocalUserData.Load();
		}

		/// <summary>
		/// キャラバンデータをロード.
		/// </summary>
		public void LoadCaravanData()
		{
			_caravanLocalUserData.Load();
		}

		/// <summary>
		/// メドレーデータをロード.
		/// </summary>
		public void LoadMedleyData()
		{
			_medleyLocalUserData.Load();
		}

		/// <summary>
		/// パーティデータをロード.
		/// </summary>
		public void LoadPartyData()
		{
			_partyLocalUserData.Load();
		}

		/// <summary>
		/// パーティスタンプデータをロード
		/// </summary>
		public void LoadPartyStampData()
		{
			_partyLocalStampData.Load();
		}

		/// <summary>
		/// ツアーデータをロード.
		/// </summary>
		public void LoadTourData()
		{
			_tourLocalUserData.Load();
		}

		/// <summary>
		/// カスタムコールタイトルホーム表示キャラセーブデータ
		/// </summary>
		public CustomTitleCallSaveData customTitleCallSaveData
		{
			get { return _customTitleCallSaveData; }
		}

		/// <summary>
		/// タイトルコールセーブデータ
		/// </summary>
		public TitleCallCharacterSaveData titleCallCharacterSaveData
		{
			get	{	return _titleCallCharacterSavedata;	}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			// Unity runs Awake on every copy of the component, and instance comes from
			// SingletonMonoBehaviour. Any copy that is not that instance removes itself.
			// Destroy(this) removes only this component and leaves its GameObject in place.
			if( this != instance )
			{
				Destroy( this );
				return;
			}
		}

		/// <summary>
		/// ローカルデータのロード.
		/// </summary>
		public void Load()
		{
			// Each call overwrites that object's in-memory values with what is stored. Edits made
			// before Load and not yet saved are therefore lost, as AccountData.Load and
			// TutorialData.Load below show by assigning every field. Calling Load twice simply
			// repeats the same reads.
			_accountData.Load();
			_tutorialData.Load();
			_option.Load();
			_livePlay.Load();
			_userSnsData.Load();
			_roomSaveData.Load();
			_titleCallCharacterSavedata.Load();
			_memberSortOrderLocalUserData.Load();
			_presentFilterData.Load();
			_customTitleCallSaveData.Load();
			_announceData.Load();
		}

		void Start()
		{
			// _isRedy is set in Start, not in Awake or Load. It therefore records that Start has
			// run, not that Load has completed.
			_isRedy = true;
			// Applies the screen direction through OptionData once per component start. Start does
			// not call Load, so this is independent of whether Load has run.
			_option.SetScreenDirectionWithLoad();
		}

		/// <summary>
		/// アタポンローカルデータを取得
		/// </summary>
		public AtaponLocalUserData ataponLocalUserData
		{
			get { return _ataponLocalUserData; }
			// Like the other setters below, this replaces the whole object rather than copying
			// values into the existing one. A later LoadAtaponData then loads into the new
			// instance.
			set { _ataponLocalUserData = value; }
		}

		/// <summary>
		/// キャラバンローカルデータを取得
		/// </summary>
		public CaravanLocalUserData caravanLocalUserData
		{
			get { return _caravanLocalUserData; }
			set { _caravanLocalUserData = value; }
		}

		/// <summary>
		/// メドレーローカルデータを取得
		/// </summary>
		public MedleyLocalUserData medleyLocalUserData
		{
			get { return _medleyLocalUserData; }
			set { _medleyLocalUserData = value; }
		}

		/// <summary>
		/// ミッションローカルデータを取得
		/// </summary>
		public MissionData missionLocalUserData
		{
			get { return _missionLocalUserData; }
			set { _missionLocalUserData = value; }
		}

		/// <summary>
		/// パーティローカルデータを取得
		/// </summary>
		public PartyLocalUserData partyLocalUserData
		{
			get { return _partyLocalUserData; }
			set { _partyLocalUserData = value; }
		}

		/// <summary>
		/// パーティスタンプローカルデータを取得
		/// </summary>
		public PartyLocalStampData partyLocalStampData
		{
			get{	return _partyLocalStampData;	}
			set{	_partyLocalStampData = value;	}
		}

		/// <summary>
		/// ツアーローカルデータを取得
		/// </summary>
		public TourLocalUserData tourLocalUserData
		{
			get { return _tourLocalUserData; }
			set { _tourLocalUserData = value; }
		}

		/// <summary>
		/// アイドルソートローカルデータを取得
		/// </summary>
		public MemberSortOrderData memberSortOrderLocalUserData
		{
			get { return _memberSortOrderLocalUserData; }
			set { _memberSortOrderLocalUserData = value; }
		}

		/// <summary>
		/// ストーリー指定選択アイドルソートローカルデータを取得
		/// </summary>
		public StorySelectIdolSortOrderData storySelectIdolSortOrderData
		{
			get { return _storySelectIdolSortOrderData; }
			set { _storySelectIdolSortOrderData = value; }
		}

		/// <summary>
		/// プロデュースライブオリジナルストーリーローカルデータを取得
		/// </summary>
		public OneTimeStoryLocalUserData onetimeStoryLocalUserData
		{
			get { return _onetimeStoryLocalUserData; }
			set { _onetimeStoryLocalUserData = value; }
		}

		/// <summary>
		/// プロデューサーランクローカルデータ
		/// </summary>
		public ProducerRankLocalData producerRankLocalData
		{
			// Producer rank, present filter, name card and announce data expose no setter. The
			// instances created at construction stay for the component's lifetime.
			get { return _producerRankLocalData; }
		}

		/// <summary>
		/// ジュエルショップデータ
		/// </summary>
		public JewelShopData jewelShopData
		{
			get { return _jewelShopData; }
			set { _jewelShopData = value; }
		}

		/// <summary>
		/// プレゼント箱画面で使用するフィルターデータ
		/// </summary>
		public PresentFilterData presentFilterData
		{
			get { return _presentFilterData; }
		}

		/// <summary>
		/// 名刺機能保存データ
		/// </summary>
		public NameCardSaveData nameCardSaveData
		{
			get { return _nameCardSaveData; }
		}

		/// <summary>
		/// お知らせローカルデータを取得
		/// </summary>
		public AnnounceData announceData
		{
			get { return _announceData; }
		}

		/// <summary>
		/// アカウントデータ クラス
		/// </summary>
		public class AccountData
		{
			/// <summary>
			/// _isBan starts true, so the account reads as banned until Load runs. A fresh install
			/// without the IS_ACCOUNT_BAN key then loads the default 0, which turns the flag false.
			/// </summary>
			private ObscuredBool		_isBan		= true;
			private ObscuredInt			_groupId	= 0;

			/// <summary>
			/// BAN確認用API用フラグ
			/// </summary>
			public ObscuredBool isBan
			{
				get	{	return	_isBan;		}
				set	{	_isBan = value;		}
			}

			/// <summary>
			/// ユーザのグループID
			/// </summary>
			public ObscuredInt groupId
			{
				get	{	return	_groupId;	}
				set	{	_groupId = value;	}
			}

			/// <summary>
			/// セーブ.
			/// </summary>
			public void Save()
			{
				// Stores 1 for true and 0 for false, matching Load, which treats only 1 as true.
				if(_isBan == true)
				{
					SavedataManager.SetInt("IS_ACCOUNT_BAN", 1);
				}
				else
				{
					SavedataManager.SetInt("IS_ACCOUNT_BAN", 0);
				}

				// The ObscuredInt is converted implicitly to a plain int for storage. Save writes
				// both keys on every call.
				SavedataManager.SetInt("USER_GROUP_ID", _groupId);
			}

			/// <summary>
			/// データロード.
			/// </summary>
			public void Load()
			{
				// Any stored value other than exactly 1, for example 2 or -1, loads as not banned.
				if(SavedataManager.GetInt("IS_ACCOUNT_BAN", 0) == 1)
				{
					_isBan = true;
				}
				else
				{
					_isBan = false;
				}

				// A missing USER_GROUP_ID key yields group 0.
				_groupId 	= SavedataManager.GetInt("USER_GROUP_ID", 0);
			}

		}

		/// <summary>
		/// チュートリアルデータ クラス
		/// </summary>
		public class TutorialData
		{
			/// <summary>
			/// Key names for the two integer flags persisted at the end of Save and restored at the
			/// end of Load.
			/// </summary>
			private const string LOADED_FROM_SERVER_FLAG = "TUTORIAL_LOADED_FROM_SERVER_FLAG";
			private const string IS_DIRTY_LOCAL_DATA_KEY = "TUTORIAL_IS_DIRTY_LOCAL_DATA";

			private ObscuredBool		_isFirstVersion = false;
			private TutorialDefine.eTutorialStep _step;
			private ObscuredInt _type = 0;
			/// <summary>
			/// This is a public field rather than a property, so other code assigns it directly. It
			/// is stored as-is under LOADED_FROM_SERVER_FLAG, with no 0/1 normalisation.
			/// </summary>
			public  ObscuredInt _LoadedFromServerFlag = 0;
			/// <summary>
			/// SetTutorialFinish sets this to 1. Save writes it but never clears it, and Load
			/// restores it, so it stays 1 across restarts until a caller assigns 0 through
			/// isDirtyLocalData.
			/// </summary>
			private ObscuredInt _isDirtyLocalData = 0;
			/// <summary>
			/// One flag per help id, indexed by the integer value of eTutorialHelp, so valid ids
			/// run from 0 to 54. Save and Load loop over the same literal 55, so resizing this
			/// array requires all three to change together.
			/// </summary>
			private ObscuredBool[] _isTutorialFinish = new ObscuredBool[55];

			public ObscuredBool isFirstVersion{ get { return _isFirstVersion; } set{ _isFirstVersion = value; } }
			public TutorialDefine.eTutorialStep step{ get { return _step; } set{ _step = value; } }
			public ObscuredInt type{ get { return _type; } set{ _type = value; } }
			public ObscuredInt isDirtyLocalData {get {return _isDirtyLocalData;} set {_isDirtyLocalData = value;}}

			/// <summary>
			/// チュートリアル終了判定
			/// </summary>
			public ObscuredBool IsTutorialFinish(TutorialDefine.eTutorialHelp id)
			{
				// An id whose integer value falls outside 0–54 throws IndexOutOfRangeException,
				// here and in SetTutorialFinish alike.
				return _isTutorialFinish[(int)id];
			}

			/// <summary>
			/// チュートリアル終了セット
			/// </summary>
			public void SetTutorialFinish(TutorialDefine.eTutorialHelp id, bool isFinish)
			{
				// Marks the data dirty even if isFinish equals the current value. Nothing reaches
				// storage until Save is called.
				_isTutorialFinish[(int)id] = isFinish;
				_isDirtyLocalData = 1;
			}

			/// <summary>
			/// セーブ
			/// </summary>
			public void Save()
			{
				// Stored as 1 or 0; Load reads only 1 as true.
				if(_isFirstVersion == true)
				{
					SavedataManager.SetInt("IS_FIRST_VERSION", 1);
				}
				else
				{
					SavedataManager.SetInt("IS_FIRST_VERSION", 0);
				}

				// Both the step enum and the type are written as their plain integer values.
				SavedataManager.SetInt("TUTORIAL_STEP", (int)_step);
				SavedataManager.SetInt("TUTORIAL_TYPE", (int)_type);

				// Each flag gets its own key, with i formatted as two digits. For example, i=7
				// gives "TUTORIAL_HELP_07" and i=42 gives "TUTORIAL_HELP_42". All 55 keys are
				// rewritten on every Save, and a finished flag is stored as 1.
				for(int i = 0; i < 55; i++)
				{
					int idx = 0;

					if(_isTutorialFinish[i] == true)
					{
						idx = 1;
					}

					SavedataManager.SetInt( "TUTORIAL_HELP_" + i.ToString("D2") , idx );
				}

				// Both flags are saved last; neither is reset by saving.
				SavedataManager.SetInt(LOADED_FROM_SERVER_FLAG, _LoadedFromServerFlag);
				SavedataManager.SetInt(IS_DIRTY_LOCAL_DATA_KEY, _isDirtyLocalData);
			}

			/// <summary>
			/// ロード
			/// </summary>
			public void Load()
			{
				if(SavedataManager.GetInt("IS_FIRST_VERSION", 0) == 1)
				{
					_isFirstVersion = true;
				}
				else
				{
					_isFirstVersion = false;
				}

				// A missing key gives step 0. Stored integers are cast to eTutorialStep without
				// any range check.
				_step	= (TutorialDefine.eTutorialStep) SavedataManager.GetInt("TUTORIAL_STEP", 0);
				_type	= SavedataManager.GetInt("TUTORIAL_TYPE", 0);

				// Every one of the 55 flags is reassigned, so a stored 0, a missing key or any
				// value other than 1 all load as not finished.
				for(int i = 0; i < 55; i++)
				{
					if(SavedataManager.GetInt( "TUTORIAL_HELP_" + i.ToString("D2"), 0) == 1)
					{
						_isTutorialFinish[i] = true;
					}
					else
					{
						_isTutorialFinish[i] = false;
					}
				}

				// Missing keys restore both flags to 0.
				_LoadedFromServerFlag = SavedataManager.GetInt(LOADED_FROM_SERVER_FLAG, 0);
				_isDirtyLocalData = SavedataManager.GetInt(IS_DIRTY_LOCAL_DATA_KEY, 0);
			}
		}

		public partial class LivePlayData
		{
			/// <summary>
			/// Holds the values of one live play: the chosen live and detail ids, the selected unit
			/// and support guest, judgement counts, timing, combo, score, and the medley, tour and
			/// party settings. These are plain fields behind get/set properties with no validation.
			/// </summary>
			private ObscuredInt		_liveStartToken;			// Liveプレイトークン
			private eStep			_step;						// プレイステップ
			private ObscuredInt		_livePlayMode;				// Liveプレイモード
			private ObscuredInt		_liveId;					// ライブID
			private ObscuredInt		_liveDetailId;				// ライブ詳細ID
			private ObscuredInt		_eventId;					// イベントID
			private ObscuredInt		_eventType;					// イベントタイプ
			private ObscuredInt		_selectEventItemRatio;		// イベントチャージブースト
			private ObscuredInt		_selectStaminaRatio;		// スタミナブースト
			private ObscuredInt		_selectUnitId;				// 選択したユニットのID
			private ObscuredInt		_selectGuestId;				// 選択したサポートのID
			private ObscuredString	_selectGuestName;			// 選択したサポートの名前
			private ObscuredInt		_selectGuestRank;			// 選択したサポートのランク
			private ObscuredInt		_selectGuestLevel;			// 選択したサポートのレベル
			private ObscuredInt		_selectGuestFriendFlag;		// 選択したサポートがフレンドかどうか
			private ObscuredInt		_selectGuestSerialId;		// 選択したサポートのシリアルID
			private ObscuredInt		_selectGuestEmblemId;		// 選択したサポートの称号
			private ObscuredInt		_selectGuestCardId;			// 選択したサポートのカードID
			private ObscuredInt		_selectGuestCardExp;		// 選択したサポートの経験値
			private ObscuredInt		_selectGuestCardStep;		// 選択したサポートの昇格
			private ObscuredInt		_selectGuestCardLove;		// 選択したサポートの好感度
			private ObscuredInt		_selectGuestCardSkilLevel;	// 選択したサポートのスキルレベル
			private ObscuredInt		_selectGuestCardPotentialVocal;	// 選択したサポートのVocal潜在値
			private ObscuredInt		_selectGuestCardPotentialDance;	// 選択したサポートのDance潜在値
			private ObscuredInt		_selectGuestCardPotentialVisual;	// 選択したサポートのVisual潜在値
			private ObscuredInt		_selectGuestCardPotentialLife;	// 選択したサポートのLife潜在値

			private ObscuredInt		_miss;						// 成績
			private ObscuredInt		_bad;						// 成績
			private ObscuredInt		_nice;						// 成績
			private ObscuredInt		_great;						// 成績
			private ObscuredInt		_perfect;					// 成績

			private ObscuredFloat	_playMusicTime;				// 時間
			private ObscuredFloat	_invincibleMusicTime;		// 時間

			private ObscuredInt		_combo;						// 合計コンボ
			private ObscuredInt		_nowCombo;					// 一度も途切れなかった合計コンボ

			private ObscuredString	_continueHash;				// Continue制限時間切れの際に送られてきたToken

			private ObscuredBool	_isSuccessContinue;			// Continueでゲーム再開したか？

			private ObscuredInt		_score;						// スコア

			private ObscuredInt		_hakoyure;					// はこれるフラグ
			private ObscuredInt		_hakoyureValue;				// はこれたフラグ

			/// <summary>
			/// Fixes the tap note id array at 10 entries. The array is created once, and
			/// tapNoteIdArray returns this same reference, so callers fill it in place and cannot
			/// resize it.
			/// </summary>
			private const int	SAVE_TAP_ID_NUM = 10;			// おぼておく件数の最大値
			private ObscuredInt[]	_tapNoteIdArray = new ObscuredInt[SAVE_TAP_ID_NUM];// おぼておく配列

			private ObscuredInt _medleyMaxCombo;				// 最大コンボ数
			private ObscuredInt _medleyLotNum;					// 連続で稼いだ最大ロット
			private ObscuredInt _life;							// ライフ
			private ObscuredInt _lifeMax;						// ライフ（最大値）

			private ObscuredInt _notesNumber;					// ノーツ数

			private ObscuredInt _medleyRetireFlag;				// リタイアフラグ

			private ObscuredInt _tention;						// テンション

			private ObscuredInt _medleyStep;					// メドレーステップ

			private ObscuredInt _isMedleySelectedGroove;		// メドレーでグルーヴを選択したか

			private ObscuredInt _selectDifficulty;				// 難易度

			private ObscuredInt _medleyTotalNotes;				// メドレーのノーツ総数
			private ObscuredInt _medleySRankScore;				// SRankのスコア
			private ObscuredInt _medleyMaxHakoyure;				// はこれるフラグ　最大数
			private ObscuredInt _medleyType;					// ライブステージか、レッスンステージか
			private ObscuredInt _medleyLiveDetailId1;			// １曲目の楽曲ID
			private ObscuredInt _medleyLiveDetailId2;			// 2曲目の楽曲ID
			private ObscuredInt _medleyLiveDetailId3;			// 3曲目の楽曲ID
			private ObscuredInt _medleyVocalBonusPercent;
			private ObscuredInt _medleyDanceBonusPercent;
			private ObscuredInt _medleyVisualBonusPercent;

			private ObscuredInt _tourStep;						// ツアー楽曲の現在のステップ
			private ObscuredInt _tourStepMax;					// ツアー楽曲の最大ステップ数
			private ObscuredInt _tourLiveDetailId;				// ツアー楽曲の LiveDetailId

			/// <summary>
			/// eNodeStep and eStep stay plain enums; they are not wrapped in obscured types like
			/// the other fields.
			/// </summary>
			private eNodeStep		_nodeStep;						// リザルトーノード→ツアー遷移時のステップ
			private ObscuredBool	_isPartySinglePlayed;			// 単体曲でプレイしたかどうか

			private ObscuredInt _selectedMedleyUnitId = 0;			// クイックプレイ時のユニットID
			/// <summary>
			/// Three entries, one for each of the three medley live detail id fields above, all
			/// starting at 0.
			/// </summary>
			private ObscuredInt[] _medleyNotesNumArray = {0, 0, 0};				// 各曲ノーツ数
			/// <summary>
			/// These four lists are created empty with the object and are never replaced by any
			/// property here.
			/// </summary>
			private List<ObscuredInt> _medleyUnitMemberSerialIdList = new List<ObscuredInt>();	// ユニットの各メンバーのシリアルID
			private List<ObscuredInt> _medleyUnitMemberCardIdList = new List<ObscuredInt>();	// ユニットの各メンバーのカードID
			private List<ObscuredInt> _supporterMemberSerialIdList = new List<ObscuredInt>();	// サポートメンバーのシリアルID
			private List<ObscuredInt>_partyMemberLiveUnitIdList = new List<ObscuredInt>();		// PartyMemberLivunitIdList

			private ObscuredInt _pinyaRandomFilterType;			// ピンギャリクエストでランダムに演出を出す画像の種類
			private ObscuredInt _pinyaRequestCurrentSelectedLiveId;	// 現在ピンギャリクエストで選択中の楽曲ID
			private ObscuredBool _isPinyaRequestFirstConfirmPopupOpen;// ピンギャリクエスト送信前の確認ポップアップを開いたか

			private ObscuredBool _isRehearsalPlay;					// リハーサルプレイかどうか

			/// <summary>
			/// Starts false on every new LivePlayData.
			/// </summary>
			private ObscuredBool _isSaveError = false;				// 正常データ出なかったら停止

			/// <summary>
			/// Starts at 0 on every new LivePlayData.
			/// </summary>
			private ObscuredInt _liveTutorialId = 0;				// ライブチュートリアルID

			/// <summary>
			/// Maps true to 1 and false to 0, the same integer encoding the Save methods above use
			/// for flags.
			/// </summary>
			private Func<bool, int> fnBToI = (bool bValue) => { return bValue ? 1 : 0; };	// bool→int変換

			/// <summary>
			/// The unit id for quick play starts at 0 until assigned.
			/// </summary>
			public ObscuredInt selectedMedleyUnitId{ get { return _selectedMedleyUnitId; } set { _selectedMedleyUnitId = value; } }

			/// <summary>
			/// ステップ
			/// </summary>
			public eStep step
			{
				// Holds the play's current step as an eStep value, with no check on the order of
				// transitions.
				get{	return _step;	}
				set{	_step = value;	}
			}

			/// <summary>
			/// liveStartToken
			/// </summary>
			public ObscuredInt liveStartToken
			{
				// The token is kept as an ObscuredInt and passed through unchanged.
				get{	return _liveStartToken;	}
				set{	_liveStartToken = value;	}
			}

			/// <summary>
			/// livePlayMode
			/// </summary>
			public ObscuredInt livePlayMode
			{
				get{	return _livePlayMode;	}
				set{	_livePlayMode = value;	}
			}

			/// <summary>
			/// LiveId
			/// </summary>
			public ObscuredInt liveId
			{
				get{	return _liveId;	}
				set{	_liveId = value;	}
			}

			/// <summary>
			/// LiveDetailId
			/// </summary>
			public ObscuredInt liveDetailId
			{
				get{	return _liveDetailId;	}
				set{	_liveDetailId = value;	}
			}

			/// <summary>
			/// EventId
			/// </summary>
			public ObscuredInt eventId
			{
				get{	return _eventId;	}
				set{	_eventId = value;	}
			}

			/// <summary>
			/// EventType
			/// </summary>
			public ObscuredInt eventType
			{
				get{	return _eventType;	}
				set{	_eventType = value;	}
			}

			/// <summary>
			/// SelectEventItemRatio	イベントチャージブースト
			/// </summary>
			public ObscuredInt selectEventItemRatio
			{
				get{	return _selectEventItemRatio;	}
				set{	_selectEventItemRatio = value;	}
			}

			/// <summary>
			/// SelectStaminaRatio		スタミナブースト
			/// </summary>
			public ObscuredInt selectStaminaRatio
			{
				get{	return _selectStaminaRatio;	}
				set{	_selectStaminaRatio = value;	}
			}

			/// <summary>
			/// SelectUnitId
			/// </summary>
			public ObscuredInt selectUnitId
			{
				get{	return _selectUnitId;	}
				set{	_selectUnitId = value;	}
			}

			/// <summary>
			/// SelectGuestId
			/// </summary>
			public ObscuredInt selectGuestId
			{
				get{	return _selectGuestId;	}
				set{	_selectGuestId = value;	}
			}

			/// <summary>
			/// SelectGuestName
			/// </summary>
			public ObscuredString selectGuestName
			{
				// ObscuredString is a reference type, so this returns null until a name is
				// assigned.
				get{	return _selectGuestName;	}
				set{	_selectGuestName = value;	}
			}

			/// <summary>
			/// SelectGuestRank
			/// </summary>
			public ObscuredInt selectGuestRank
			{
				get{	return _selectGuestRank;	}
				set{	_selectGuestRank = value;	}
			}

			/// <summary>
			/// SelectGuestLevel
			/// </summary>
			public ObscuredInt selectGuestLevel
			{
				get{	return _selectGuestLevel;	}
				set{	_selectGuestLevel = value;	}
			}

			/// <summary>
			/// SelectGuestFriendFlag
			/// </summary>
			public ObscuredInt selectGuestFriendFlag
			{
				// The friend flag is stored as an int, not a bool; the setter accepts any value.
				get{	return _selectGuestFriendFlag;	}
				set{	_selectGuestFriendFlag = value;	}
			}

			/// <summary>
			/// SelectGuestSerialId
			/// </summary>
			public ObscuredInt selectGuestSerialId
			{
				get{	return _selectGuestSerialId;	}
				set{	_selectGuestSerialId = value;	}
			}

			/// <summary>
			/// SelectGuestEmblemId
			/// </summary>
			public ObscuredInt selectGuestEmblemId
			{
				get{	return _selectGuestEmblemId;	}
				set{	_selectGuestEmblemId = value;	}
			}

			/// <summary>
			/// SelectGuestCardId
			/// </summary>
			public ObscuredInt selectGuestCardId
			{
				get{	return _selectGuestCardId;	}
				set{	_selectGuestCardId = value;	}
			}

			/// <summary>
			/// SelectGuestCardExp
			/// </summary>
			public ObscuredInt selectGuestCardExp
			{
				get{	return _selectGuestCardExp;	}
				set{	_selectGuestCardExp = value;	}
			}

			/// <summary>
			/// SelectGuestCardStep
			/// </summary>
			public ObscuredInt selectGuestCardStep
			{
				get{	return _selectGuestCardStep;	}
				set{	_selectGuestCardStep = value;	}
			}

			/// <summary>
			/// SelectGuestCardLove
			/// </summary>
			public ObscuredInt selectGuestCardLove
			{
				get{	return _selectGuestCardLove;	}
				set{	_selectGuestCardLove = value;	}
			}

			/// <summary>
			/// SelectGuestCardSkilLevel
			/// </summary>
			public ObscuredInt selectGuestCardSkilLevel
			{
				get{	return _selectGuestCardSkilLevel;	}
				set{	_selectGuestCardSkilLevel = value;	}
			}

			/// <summary>
			/// SelectGuestCardPotentialVocal
			/// </summary>
			public ObscuredInt selectGuestCardPotentialVocal
			{
				get{	return _selectGuestCardPotentialVocal;	}
				set{	_selectGuestCardPotentialVocal = value;	}
			}

			/// <summary>
			/// SelectGuestCardPotentialDance
			/// </summary>
			public ObscuredInt selectGuestCardPotentialDance
			{
				get{	return _selectGuestCardPotentialDance;	}
				set{	_selectGuestCardPotentialDance = value;	}
			}

			/// <summary>
			/// SelectGuestCardPotentialVisual
			/// </summary>
			public ObscuredInt selectGuestCardPotentialVisual
			{
				get{	return _selectGuestCardPotentialVisual;	}
				set{	_selectGuestCardPotentialVisual = value;	}
			}

			/// <summary>
			/// SelectGuestCardPotentialLife
			/// </summary>
			public ObscuredInt selectGuestCardPotentialLife
			{
				get{	return _selectGuestCardPotentialLife;	}
				set{	_selectGuestCardPotentialLife = value;	}
			}

			/// <summary>
			/// 成績
			/// </summary>
			public ObscuredInt miss
			{
				// The five judgement counters, miss through perfect, are independent. Nothing here
				// derives one from another or checks them against a note total.
				get{	return _miss;	}
				set{	_miss = value;	}
			}

			/// <summary>
			/// 成績
			/// </summary>
			public ObscuredInt bad
			{
				get{	return _bad;	}
				set{	_bad = value;	}
			}

			/// <summary>
			/// 成績
			/// </summary>
			public ObscuredInt nice
			{
				get{	return _nice;	}
				set{	_nice = value;	}
			}

			/// <summary>
			/// 成績
			/// </summary>
			public ObscuredInt great
			{
				get{	return _great;	}
				set{	_great = value;	}
			}

			/// <summary>
			/// 成績
			/// </summary>
			public ObscuredInt perfect
			{
				get{	return _perfect;	}
				set{	_perfect = value;	}
			}

			/// <summary>
			/// Music再生時間
			/// </summary>
			public ObscuredFloat playMusicTime
			{
				// Play times are ObscuredFloat; no unit conversion or clamping happens in these
				// accessors.
				get{	return _playMusicTime;	}
				set{	_playMusicTime = value;	}
			}

			/// <summary>
			/// 無敵Music再生時間
			/// </summary>
			public ObscuredFloat invincibleMusicTime
			{
				get{	return _invincibleMusicTime;	}
				set{	_invincibleMusicTime = value;	}
			}

			/// <summary>
			/// コンボ
			/// </summary>
			public ObscuredInt combo
			{
				// combo and nowCombo are set separately, and neither setter updates the other.
				get{	return _combo;	}
				set{	_combo = value;	}
			}

			/// <summary>
			/// NowCombo
			/// </summary>
			public ObscuredInt nowCombo
			{
				get{	return _nowCombo;	}
				set{	_nowCombo = value;	}
			}

			/// <summary>
			/// ContinueHash
			/// </summary>
			public ObscuredString continueHash
			{
				// Null until assigned, like selectGuestName.
				get{	return _continueHash;	}
				set{	_continueHash = value;	}
			}

			/// <summary>
			/// IsSuccessContinue
			/// </summary>
			public ObscuredBool isSuccessContinue
			{
				// Reads false until a caller sets it.
				get{	return _isSuccessContinue;	}
				set{	_isSuccessContinue = value;	}
			}

			/// <summary>
			/// Score
			/// </summary>
			public ObscuredInt score
			{
				// Stored exactly as set; no maximum or sign check.
				get{	return _score;	}
				set{	_score = value;	}
			}

			/// <summary>
			/// タップノーツID配列
			/// </summary>
			public ObscuredInt[] tapNoteIdArray
			{
				// Returns the live array, not a copy, so writes through it change this object's
				// state directly.
				get{	return _tapNoteIdArray;	}
			}

			/// <summary>
			/// ハコ
			/// </summary>
			public ObscuredInt hakoyure
			{
				// hakoyure and hakoyureValue are separate ints; setting one leaves the other
				// unchanged.
				get{	return _hakoyure;	}
				set{	_hakoyure = value;	}
			}

			/// <summary>
			/// ハコ揺れ値
			/// </summary>
			public ObscuredInt hakoyureValue
			{
				get{	return _hakoyureValue;	}
				set{	_hakoyureValue = value;	}
			}
		}
	}
}
