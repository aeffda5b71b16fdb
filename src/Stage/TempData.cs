/*
 * Keeps temporary game state that lives across screens, in one MonoBehaviour reached through the
 * SingletonMonoBehaviour instance: server and client times, tutorial and day-change flags, the
 * tap-effect switch, and one container object per feature (live, login bonus, gacha, friends,
 * profile, ranking and more). Each container is created once in a field initializer and reached
 * through a property, so screens share and change the same object rather than copies of it. Login
 * bonus entries are filled from JSON by SetData and checked by IsExistLoginBonus. The event login
 * bonus is read by Convert, which at once credits the reward to WorkDataManager data through the
 * master event-login table. SetTargetFrameRate switches Unity's frame-rate cap between the
 * music-video option and 60. Awake removes any extra TempData component that is not the singleton
 * instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public partial class TempData : SingletonMonoBehaviour<TempData>
	{
		//--------------------------------------------------
		// パブリック変数(Inspector用)
		//--------------------------------------------------

		// tmp
		//--------------------------------
		public ObscuredBool tutorialGameInitialized
		{
			// Auto-property with no backing field shown, so it starts as the default ObscuredBool,
			// which is false, until something sets it.
			get;
			set;
		}

		/// <summary>
		/// Plain pass-through to _serverTime, which starts at 0. Nothing here converts or checks
		/// the value; callers store and read raw longs.
		/// </summary>
		public ObscuredLong serverTime
		{
			get
			{
				return _serverTime;
			}
			set
			{
				_serverTime = value;
			}
		}

		public ObscuredLong clientTime
		{
			get
			{
				return _clientTime;
			}
			set
			{
				_clientTime = value;
			}
		}

		public ObscuredBool isDayChange
		{
			get
			{
				return _isDayChange;
			}
			set
			{
				_isDayChange = value;
			}
		}

		/// <summary>
		/// Both times start at 0, so a reader must not treat 0 as a real timestamp before the first
		/// assignment.
		/// </summary>
		private ObscuredLong _serverTime = 0;
		private ObscuredLong _clientTime = 0;

		/// <summary>
		/// Backs isDayChange. It starts false and is only changed through the property.
		/// </summary>
		private ObscuredBool _isDayChange = false;

		/// <summary>
		/// タップエフェクトのオン
		/// </summary>
		public bool isTapEffect = true;
		//--------------------------------
		public void SetTargetFrameRate()
		{
			//==========================
			// ライブ中かどうか
			//==========================
			if( liveTemp.isMV )
			{
				// Reads the user's movie frame-rate choice from LocalData. The enum value mv_fps
				// is used as an index into FPS_COUNTS, so each enum value must stay within that
				// array's bounds.
				LocalData ld = LocalData.instance;
				// For example, if mv_fps casts to 1, the cap becomes FPS_COUNTS[1].
				int fpsCounts = LocalData.OptionData.FPS_COUNTS[(int)ld.option.mv_fps];

				// Unity's targetFrameRate is written only when it differs, so calling this every
				// frame or on every screen change costs nothing when the value already matches.
				if(
					Application.targetFrameRate != fpsCounts
				)
				{
					Application.targetFrameRate = fpsCounts;
				}
			}
			else
			{
				// Outside music-video mode the cap is fixed at 60, whatever the user's movie
				// setting is.
				if(
					Application.targetFrameRate != 60
				)
				{
					Application.targetFrameRate = 60;
				}
			}
		}
		/************************************
		 * ログインボーナス
		 ************************************/
		private LoginBonusData _loginBonusData = new LoginBonusData();
		/// <summary>
		/// Get-only, so the LoginBonusData object is fixed for the life of TempData. Callers reset
		/// it with Clear, not by replacing it.
		/// </summary>
		public LoginBonusData loginBonusData { get { return _loginBonusData; } }
		/// <summary>
		/// Collects the login bonus entries for one login as a mixed list of typed objects, and
		/// counts how many entries arrived in total and how many came from the normal section.
		/// </summary>
		public class LoginBonusData
		{
			//--------------------------------------------------
			// 定数
			//--------------------------------------------------
			private const int NORMAL_CAMPAIGN_ID = 3;	// 通常キャンペーンID
			/// <summary>
			/// A count equal to this (zero) means the login bonus is not shown. Both counters must
			/// be above it for IsExistLoginBonus to return true.
			/// </summary>
			private const int INVALID_LOGIN_COUNT = 0;	// 非表示の時のログインボーナス回数
			//--------------------------------------------------
			// パブリック変数
			//--------------------------------------------------
			//--------------------------
			// ログインボーナスリスト
			//--------------------------
			private List<object> _listLoginBonus = new List<object>();
			/// <summary>
			/// The list holds objects of several types (total, first, normal, campaign, lottery),
			/// so readers must check or cast each entry's type. Entries are grouped in the order
			/// the JSON keys were iterated.
			/// </summary>
			public List<object> listLoginBonus
			{
				get
				{
					return _listLoginBonus;
				}
			}
			//--------------------------------------------------
			// プライベート変数
			//--------------------------------------------------
			//--------------------------
			// キャンペーンID
			//--------------------------
			public ObscuredInt _campaignId = 0;
			//--------------------------
			// ログイン回数
			//--------------------------
			public ObscuredInt _currentCount = 0;
			//--------------------------
			// 通常ログイン回数
			//--------------------------
			public ObscuredInt _normalLoginCount = 0;
			//--------------------------------------------------
			// パブリック関数
			//--------------------------------------------------
			public LoginBonusData()
			{
				//--------------------------
				// 初期化
				//--------------------------
				_campaignId = NORMAL_CAMPAIGN_ID;
				// _campaignId is set to NORMAL_CAMPAIGN_ID only here. Clear leaves it as it is,
				// and nothing shown changes it afterward.
				_currentCount = 0;
				_normalLoginCount = 0;
			}
			//--------------------------------------------------
			// パブリック関数
			//--------------------------------------------------
			public void Clear()
			{
				//--------------------------
				// リセット
				//--------------------------
				_currentCount = 0;
				_normalLoginCount = 0;
				// Resets both counters and empties the list, but does not reset _campaignId.
				_listLoginBonus.Clear();
			}
			/// <summary>
			/// ログイン情報をセット
			/// </summary>
			/// <param name="_loginBonusData">Json情報</param>
			public void SetData(LitJson.JsonData _loginBonusData)
			{
				//============================
				// 初期化
				//============================
				ICollection<string> keys = _loginBonusData.Keys;

				// SetData never clears anything, so entries and counts add onto whatever is
				// already there. Calling Clear first gives a fresh set for each response.
				foreach(string key in keys)
				{
					//============================
					// トータル
					//============================
					if( key.Contains("total") )
					{
						// Matching uses Contains on the key name, and the else-if chain means each
						// key feeds at most one branch. The branch then reads the array under the
						// exact name.
						LitJson.JsonData total = _loginBonusData["total"];	// トータル

						for( int i = 0; i < total.Count; ++i )
						{
							// Each array element is turned back into JSON text and mapped onto the
							// typed class, so field names in the JSON must match that class for
							// LitJson to fill them.
							LoginBonusObjTotal _loginBonusObjTotal = LitJson.JsonMapper.ToObject<LoginBonusObjTotal>(LitJson.JsonMapper.ToJson(total[i]));
							// Every entry in every section adds to _currentCount. For example, 2
							// total entries plus 1 normal entry give _currentCount 3.
							_currentCount++;
							_listLoginBonus.Add(_loginBonusObjTotal);
							
						}
					}
					//============================
					// 初回ログインボーナス
					//============================
					else if( key.Contains("first") )
					{
						LitJson.JsonData first = _loginBonusData["first"];

						for( int i = 0; i < first.Count; ++i )
						{
							LoginBonusObjFirst _loginBonusObjFirst = LitJson.JsonMapper.ToObject<LoginBonusObjFirst>(LitJson.JsonMapper.ToJson(first[i]));
							_currentCount++;
							_listLoginBonus.Add(_loginBonusObjFirst);
						}
					}
					//============================
					// 通常ログインボーナス
					//============================
					else if( key.Contains("normal") )
					{
						LitJson.JsonData normal = _loginBonusData["normal"];

						for( int i = 0; i < normal.Count; ++i )
						{
							LoginBonusObjNormal _loginBonusObjNormal =
								LitJson.JsonMapper.ToObject<LoginBonusObjNormal>(LitJson.JsonMapper.ToJson(normal[i]));
							_currentCount++;
							// Only normal entries add to _normalLoginCount. This counter decides
							// whether the bonus is shown at all.
							_normalLoginCount++;
							_listLoginBonus.Add(_loginBonusObjNormal);
						}
					}
					//============================
					// キャンペーンボーナス
					//============================
					else if( key.Contains("campaign") )
					{
						LitJson.JsonData campaign = _loginBonusData["campaign"];

						for( int i = 0; i < campaign.Count; ++i )
						{
							LoginBonusObjCampaign _loginBonusObjCampaign =
								LitJson.JsonMapper.ToObject<LoginBonusObjCampaign>(LitJson.JsonMapper.ToJson(campaign[i]));
							_currentCount++;
							_listLoginBonus.Add(_loginBonusObjCampaign);
						}
					}
					//============================
					// 抽選ボーナス
					//============================
					else if( key.Contains("lottery") )
					{
						// Lottery entries are stored as LoginBonusObjSpecialReward, not as a
						// lottery-named type.
						LitJson.JsonData lottery = _loginBonusData["lottery"];

						for( int i = 0; i < lottery.Count; ++i )
						{
							LoginBonusObjSpecialReward _data =
								LitJson.JsonMapper.ToObject<LoginBonusObjSpecialReward>(LitJson.JsonMapper.ToJson(lottery[i]));
							_currentCount++;
							_listLoginBonus.Add(_data);
						}
					}
				}
			}
			/// <summary>
			/// ログインボーナスが表示できるかどうか
			/// </summary>
			/// <returns></returns>
			public bool IsExistLoginBonus()
			{
				//============================
				// 表示判定
				//============================
				if( _currentCount > INVALID_LOGIN_COUNT
					&& _normalLoginCount > INVALID_LOGIN_COUNT )
				{
					// Both counters must be above zero. For example, a response with 3 first-login
					// entries and no normal ones gives _currentCount 3 and _normalLoginCount 0, so
					// the bonus is not shown.
					return true;
				}

				return false;
			}
		}
		/************************************
		 * サポート報酬
		 ************************************/
		private SupportRewardData _supportRewardData = new SupportRewardData();
		/// <summary>
		/// Like the other containers, the object is fixed and only its fields change.
		/// </summary>
		public SupportRewardData supportRewardData { get { return _supportRewardData; } }
		/// <summary>
		/// Three public counters that start at zero. Nothing in this class computes them, so
		/// callers assign all three directly.
		/// </summary>
		public class SupportRewardData
		{
			public ObscuredInt _supportCountFriend = 0;		// フレンドからのポイント
			public ObscuredInt _supportCountOther = 0;		// それ以外からのポイント
			public ObscuredInt _totalReward = 0;			// 合計ポイント
			public SupportRewardData()
			{
				//--------------------------
				// 初期化
				//--------------------------
				_supportCountFriend = 0;
				_supportCountOther = 0;
				_totalReward = 0;
			}
		}
		/************************************
		 * イベントログインボーナス
		 ************************************/
		private EventLoginBonusData _eventLoginBonusData = new EventLoginBonusData();
		/// <summary>
		/// Fixed instance. Convert and Clear change its fields in place.
		/// </summary>
		public EventLoginBonusData eventLoginBonusData { get { return _eventLoginBonusData; } }
		/// <summary>
		/// Holds one event login reward (detail id, amount, expiry) read from JSON, and credits
		/// that reward to the player's work data as soon as it is read.
		/// </summary>
		public class EventLoginBonusData
		{
			/// <summary>
			/// Master-table id of the reward detail. 0 means there is no bonus, for both
			/// ApplyWorkData and isExistBonus.
			/// </summary>
			private ObscuredInt _detailId;
			public ObscuredInt detailId { get { return _detailId; } }
			
			private ObscuredInt _getNum;
			public ObscuredInt getNum { get { return _getNum; } }

			/// <summary>
			/// Expiry passed to the item store when a new item stack is created. It is not used
			/// when adding to an existing stack.
			/// </summary>
			private ObscuredLong _useLimitDate;
			public ObscuredLong useLimitDate { get { return _useLimitDate; } }

			public EventLoginBonusData()
			{
				// Shares the reset logic with Clear, so a new object and a cleared object start in
				// the same zero state.
				Clear();
			}
			public void Clear()
			{
				//--------------------------
				// 初期化
				//--------------------------
				_detailId = 0;
				_getNum = 0;
				_useLimitDate = 0;
			}
			
			/// <summary>
			/// Json情報からデータをセットする
			/// </summary>
			/// <param name="jsonData"></param>
			public void Convert(LitJson.JsonData jsonData)
			{
				//--------------------------
				// nullチェック
				//--------------------------
				if( jsonData == null || jsonData.Count == 0 )
				{
					// A null or empty JSON object changes nothing and credits nothing. Fields keep
					// their earlier values.
					return;
				}
				//--------------------------
				// JSON情報を作業領域にコピー
				//--------------------------
				if( jsonData.Keys.Contains("id") )
				{
					// Each key is optional. A missing key leaves that field at its earlier value,
					// which may come from a previous Convert unless Clear ran in between.
					_detailId = jsonData["id"].ToInt();
				}
				if( jsonData.Keys.Contains("number") )
				{
					_getNum = jsonData["number"].ToInt();
				}
				if( jsonData.Keys.Contains("use_limit") )
				{
					_useLimitDate = jsonData["use_limit"].ToLong();
				}
				
				// Crediting happens on every Convert whose id and amount end up nonzero, so each
				// call adds the reward to the work data once more.
				ApplyWorkData();
			}
			
			/// <summary>
			/// 貰う報酬の情報を適用する
			/// </summary>
			private void ApplyWorkData()
			{
				// A zero id or zero amount skips crediting entirely, which matches the
				// isExistBonus rule.
				if( _detailId == 0 || _getNum == 0 )
				{
					return;
				}
				// Looks up the reward's type and target id in the master event-login detail table,
				// using the detail id from the JSON.
				MasterEventLoginDetail masterEventLoginDetail = MasterDataManager.instance.masterEventLoginDetail;
				MasterEventLoginDetail.EventLoginDetail eventLoginDetail = masterEventLoginDetail.Get( _detailId );

				WorkDataManager workData = WorkDataManager.instance;
				// Currency rewards add _getNum straight to the matching user field. For example, a
				// GP reward with number 500 raises money by 500.
				switch( eventLoginDetail.rewardType )
				{
				// GP
				case WorkDefine.Reward.TYPE_GP:
					workData.userData.userData.money += _getNum;
					break;
				// 真美ポイント
				case WorkDefine.Reward.TYPE_REPUTATION:
					workData.userData.userData.friendPoint += _getNum;
					break;
				// FREEジュエル
				case WorkDefine.Reward.TYPE_JEWEL_FREE:
					workData.userData.userData.jewelFree += _getNum;
					break;
				// ジュエル(課金のみ)
				case WorkDefine.Reward.TYPE_JEWEL:
					workData.userData.userData.jewelPurchase += _getNum;
					break;
				// アイテム
				case WorkDefine.Reward.TYPE_ITEM:
					// Items need a check for expiry because an expired stack is replaced rather
					// than added to.
					var itemData = workData.itemData;
					WorkItemData.ItemData item = null;
					if( itemData.dictionary.ContainsKey((int)eventLoginDetail.rewardId))
					{
						item = itemData.dictionary[eventLoginDetail.rewardId];
					}
					// No stack, or a stack past its use limit: Set starts a fresh stack with this
					// amount and the JSON expiry. Otherwise Add tops up the live stack with the
					// amount and a 0 expiry argument.
					if( item == null || item.IsOverUseLimitDate() )
					{
						itemData.Set( (int)eventLoginDetail.rewardId, _getNum, _useLimitDate );
					}
					else
					{
						// For example, an unexpired stack receiving number 5 goes through Add(id,
						// 5, 0), so the stack's existing expiry handling is left to WorkItemData.
						itemData.Add( (int)eventLoginDetail.rewardId, _getNum, 0 );
					}
					break;
				// エンブレム
				case WorkDefine.Reward.TYPE_EMBLEM:
					// 処理しない
					break;
				// 衣装
				case WorkDefine.Reward.TYPE_DRESS:
					// 処理しない
					break;
				// 専用エンブレム
				case WorkDefine.Reward.TYPE_DEDICATE_EMBLEM:
					// A dedicated emblem is recorded only as ownership. A key that is already
					// present is left untouched, so receiving it twice never adds a duplicate or
					// changes the stored value.
					Dictionary<ObscuredInt, ObscuredInt> haveEmblemDic = WorkDataManager.instance.userData.userData.haveEmblemDic;
					if( !haveEmblemDic.ContainsKey(eventLoginDetail.rewardId))
					{
						// New emblems are stored with value 0.
						haveEmblemDic.Add( eventLoginDetail.rewardId,0);
					}
					break;
				}
			}

			/// <summary>
			/// ボーナス情報があるかどうか
			/// </summary>
			/// <returns></returns>
			public bool isExistBonus()
			{
				// Uses the same zero test as ApplyWorkData, so it is true exactly when Convert
				// would have credited something.
				if( _detailId == 0 || _getNum == 0 )
				{
					return false;
				}
				
				return true;
			}
		}
		/************************************
		 * ライブ画面情報
		 ************************************/
		private LiveTempData _liveTemp = new LiveTempData();
		/// <summary>
		/// Fixed instance shared by the live, medley, tour and supporter screens. All of its state
		/// is public fields, written and read directly by those screens.
		/// </summary>
		public LiveTempData liveTemp { get { return _liveTemp; } }		
		public partial class LiveTempData
		{
			public ObscuredInt _liveSelectEditUnit;
			public ObscuredInt _liveSelectEditMember; // ライブ編成のメンバーインデックス(0 ~ 4)
			public ObscuredBool _isDuplicatePopup;
			//--------------------------------------------------
			// ライブ情報
			//--------------------------------------------------
			/// <summary>
			/// ライブID
			/// </summary>
			public ObscuredInt _liveId;
			/// <summary>
			/// ライブ詳細ID
			/// </summary>
			public ObscuredInt _liveDetailId;
			/// <summary>
			/// ライブ属性　1：かわいい 2：かっこいい 3：ぴゅあ 4：すべて
			/// </summary>
			public ObscuredInt _liveAttributeType;
			//--------------------------------------------------
			// ライブ設定系
			//--------------------------------------------------
			/// <summary>
			/// メニュー前に保存していたプレイモード
			/// </summary>
			public eLivePlayMode _preSelectPlayMode;
			/// <summary>
			/// プレイモードの変更前情報
			/// </summary>
			public eLivePlayMode _oldPlayMode;
			/// <summary>
			/// クオリティーの変更前情報
			/// </summary>
			public LocalData.OptionData.eQualityType _oldQuality;

			/// <summary>
			/// 選択したライブの難易度
			/// </summary>
			public LiveDefine.eLiveDifficulty _selectDifficulty;
			/// <summary>
			/// Difficulty chosen for party play, kept apart from _selectDifficulty.
			/// </summary>
			public LiveDefine.eLiveDifficulty _selectPartyDifficulty;
			/// <summary>
			/// Earlier live and detail ids, kept next to the current _liveId and _liveDetailId.
			/// </summary>
			public ObscuredInt _oldLiveId;
			public ObscuredInt _oldLiveDetailId;
			/// <summary>
			/// ライブ再生モード
			/// </summary>
			public eLivePlayMode _playMode;
			/// <summary>
			/// ムービーのクオリティー設定
			/// </summary>
			public LocalData.OptionData.eQualityType _commuQuality;
			/// <summary>
			/// ライブ中にタッチの効果音を鳴らすかどうか
			/// </summary>
			public ObscuredBool _isTouchSound;
			//--------------------------------------------------------
			// ライブ再開で使用する
			//--------------------------------------------------------
			/// <summary>
			/// ライブ中に通信エラーが発生した際のライブ状態情報
			/// </summary>
			public LiveDefine.eLiveErrorApiState _liveErrorApiState;
			/// <summary>
			/// ライフ
			/// </summary>
			public ObscuredInt _life;
			/// <summary>
			/// Maximum life, kept with _life so a resumed live can restore both values.
			/// </summary>
			public ObscuredInt _lifeMax;
			/// <summary>
			/// ノーツ情報
			/// </summary>
			public ObscuredInt _miss;
			public ObscuredInt _bad;
			public ObscuredInt _nice;
			public ObscuredInt _great;
			public ObscuredInt _perfect;
			/// <summary>
			/// コンボ数
			/// </summary>
			public ObscuredInt _combo;
			/// <summary>
			/// スコア
			/// </summary>
			public ObscuredInt _score;
			/// <summary>
			/// ハコレ情報
			/// </summary>
			public ObscuredInt _hakoyure;
			/// <summary>
			/// Kept next to _hakoyure as its paired value for resuming.
			/// </summary>
			public ObscuredInt _hakoyureValue;
			/// <summary>
			/// テンションゲージ情報
			/// </summary>
			public ObscuredInt _tention;
			/// <summary>
			/// ライブ続き
			/// </summary>
			public ObscuredString _continueHash;
			//--------------------------------------------------------
			// 個別曲選択系で使用する
			//--------------------------------------------------------
			/// <summary>
			/// 個別曲選択画面でのソート種類
			/// </summary>
			public LiveDefine.eLiveSelectSortType _songSortType;
			/// <summary>
			/// フェス曲一覧におけるソート種類
			/// </summary>
			public LiveDefine.eLiveSelectSortType _songTourSortType;
			//--------------------------------------------------------
			// メドレー系で使用する
			//--------------------------------------------------------
			/// <summary>
			/// プレイした楽曲のdetailIdを格納する
			/// </summary>
			public List<ObscuredInt> _medleyLiveDetailIdList;	//プレイした楽曲のdetailId
			/// <summary>
			/// 逃げているかどうか
			/// </summary>
			public ObscuredBool _medleyRetireFlag;
			/// <summary>
			/// リカバリに必要なジュエル数
			/// </summary>
			public ObscuredInt _recoveryNeedJewel;
			/// <summary>
			/// メドレーランクSを取得するスコア
			/// </summary>
			public ObscuredInt _medleySRankScore;
			/// <summary>
			/// メドレー最大ハコレ数
			/// </summary>
			public ObscuredInt _medleyMaxHakoyure;
			/// <summary>
			/// メドレー最大コンボ数
			/// </summary>
			public ObscuredInt _medleyMaxCombo;
			/// <summary>
			/// メドレー合計ノーツ数
			/// </summary>
			public ObscuredInt _medleyTotalNotes;
			/// <summary>
			/// メドレー現在ステップ数
			/// </summary>
			public ObscuredInt _medleyStep;
			/// <summary>
			/// メドレー難易度
			/// </summary>
			public ObscuredInt _medleyType;
			/// <summary>
			/// メドレーのボーナス値
			/// </summary>
			public ObscuredInt _medleyVocalBonusPercent;

			/// <summary>
			/// メドレーのボーナス値
			/// </summary>
			public ObscuredInt _medleyDanceBonusPercent;
			/// <summary>
			/// メドレーのボーナス値
			/// </summary>
			public ObscuredInt _medleyVisualBonusPercent;
			/// <summary>
			/// グルーブ変更抽選回数
			/// </summary>
			public ObscuredInt _medleyGrooveLotNum;

			/// <summary>
			/// グルーブ変更に必要なジュエル数
			/// </summary>
			public ObscuredInt _medleyGrooveChangeNeedMoney;
			//--------------------------------------------------------
			// フェス系で使用する
			//--------------------------------------------------------
			/// <summary>
			/// フェスの正体であるツアーの現在のdetailId
			/// </summary>
			public ObscuredInt _tourDetailId;
			/// <summary>
			/// ツアーの中に格納されているライブ数
			/// </summary>
			public ObscuredInt _tourLiveNum;
			/// <summary>
			/// ツアー内にあるライブの情報
			/// </summary>
			public ObscuredInt _tourSelectedIndex;
			/// <summary>
			/// ツアー直接選択か
			/// </summary>
			public ObscuredBool _tourDirectFlag;
			/// <summary>
			/// ツアーの現在のステップ
			/// </summary>
			public ObscuredInt _tourStep;

			/// <summary>
			/// ツアー内ユニット楽屋挨拶用ID
			/// </summary>
			public ObscuredInt _tourUnitDisplayId;

			/// <summary>
			/// Live entries inside the current tour. Together with _tourLiveNum and
			/// _tourSelectedIndex it describes the tour position.
			/// </summary>
			public List<TourLiveInfo> _tourLiveList;
			
			/// <summary>
			/// 現在のStepで既に演奏したライブIDのリスト
			/// </summary>
			public List<int> _tourExcludeLiveIdList;

			/// <summary>
			/// ライブスキップ時の未更新だった情報
			/// </summary>
			private List<WorkLiveData.LiveData> _tourWorkLiveDataList;
			//--------------------------------------------------------
			// ライブ観戦
			//--------------------------------------------------------
			/// <summary>
			/// ライブ観戦が終了した際に、ライブ終了情報
			/// </summary>
			public eNonUpdateState _nonLiveEndUpdateState;
			//--------------------------------------------------------
			// サポーター
			//--------------------------------------------------------
			/// <summary>
			/// 使用候補サポーターリスト
			/// </summary>
			public List<SupporterInfo> _supporterList;
			/// <summary>
			/// サポーター編成画面にいった際の前のデータ避難場所
			/// </summary>
			public List<SupporterInfo> _surpporterListCache;
			/// <summary>
			/// 結果画面キャッシュ用
			/// </summary>
			public List<SupporterInfo> _lastDisplaySurpporterList;
			/// <summary>
			/// ランキング
			/// </summary>
			public List<RankingInfo> _rankingList;
			//--------------------------------------------------------
			/// <summary>
			/// ライブで発生した通信エラー情報
			/// </summary>
			public LiveDefine.eLiveNodeErrorApiState _liveNodeErrorApiState;
			/// <summary>
			/// ライブで選択したサポーター情報
			/// </summary>
			public TempData.LiveTempData.SupporterInfo _selectSupporterInfo;
			/// <summary>
			/// 押したHOMEボタンから遷移するview情報
			/// </summary>
			public StageSceneDefine.eViewId _returnView;
		}
		/************************************
		 * ライブ結果情報
		 ************************************/
		private LiveResultTempData _liveResultTemp = new LiveResultTempData();
		/// <summary>
		/// The result, story and member containers below follow the same pattern: one object built
		/// with TempData and exposed read-only.
		/// </summary>
		public LiveResultTempData liveResultTemp { get { return _liveResultTemp; } }

		/****************************************
		 * ストーリー
		 ****************************************/
		private StoryTempData _storyTemp = new StoryTempData();
		public StoryTempData storyTemp { get { return _storyTemp; } }

		//-------------------------------
		/************************************
		 * メンバー
		 ************************************/
		private MemberTempData _memberTemp = new MemberTempData();
		public MemberTempData memberTemp { get { return _memberTemp; } }

		//--------------------------------------------------
		/************************************
		 * 進化チュートリアル
		 ************************************/
		private EvolutionTutorialTempData _evolutionTutorialTemp = new EvolutionTutorialTempData();
		public EvolutionTutorialTempData evolutionTutorialTemp { get { return _evolutionTutorialTemp; } }

		/************************************
		 * 進化
		 ************************************/
		private EvolutionTempData _evolutionTemp = new EvolutionTempData();
		public EvolutionTempData evolutionTemp { get { return _evolutionTemp; } }

		/************************************
		 * 限界突破
		 ************************************/

		private LimitTempData _limitTemp = new LimitTempData();
		public LimitTempData limitTemp { get { return _limitTemp; } }
		
		//--------------------------------------------------
		/************************************
		 * トレーニング情報
		 ************************************/
		private TrainingTempData _trainingTemp = new TrainingTempData();
		public TrainingTempData trainingTemp { get { return _trainingTemp; } }
	
		/************************************
		 * 潜在
		 ************************************/
		private PotentialTempData _potentialTemp = new PotentialTempData();
		public PotentialTempData potentialTemp { get { return _potentialTemp; } }

		/************************************
		 * フレンド情報
		 ************************************/
		private FriendTempData _selectFriendTemp = new FriendTempData();
		/// <summary>
		/// Unlike most containers this one has a setter, so a screen can swap in a different friend
		/// object and every later reader sees the new one.
		/// </summary>
		public FriendTempData selectFriendTemp
		{
			set
			{
				_selectFriendTemp = value;
			}
			get
			{
				return _selectFriendTemp;
			}
		}

		/// <summary>
		/// The list is exposed directly and has no setter, so callers add, remove and clear entries
		/// in place and share one list.
		/// </summary>
		private List<FriendTempData> _friendTempList = new List<FriendTempData>();
		public List<FriendTempData> friendTempList
		{
			get
			{
				return _friendTempList;
			}
		}

		//--------------------------------------------------
		/************************************
		 * フレンドメッセージ情報
		 ************************************/
		private List<FriendMessageTempData> _friendMessageTempList = new List<FriendMessageTempData>();
		public List<FriendMessageTempData> friendMessageTempList
		{
			get
			{
				return _friendMessageTempList;
			}
		}

		//--------------------------------------------------
		/************************************
		 * フレンドトップ情報
		 ************************************/
		private FriendTopTempData _friendTopTemp = new FriendTopTempData();
		public FriendTopTempData friendTopTemp { get { return _friendTopTemp; } }

		//--------------------------------------------------
		/************************************
		 * フレンド検索情報
		 ************************************/
		private FriendSearchTempData _friendSearchTempData = new FriendSearchTempData();
		public FriendSearchTempData friendSearchTempData { get { return _friendSearchTempData; } }

		/************************************
		 * プロフィール情報
		 ************************************/
		private ProfileTempData _profileTemp = new ProfileTempData();
		public ProfileTempData profileTemp { get { return _profileTemp; } }

		/************************************
		 * プロフィール設定情報
		 ************************************/
		private ProfileGuestSettingTempData _profileGuestSettingTemp = new ProfileGuestSettingTempData();
		public ProfileGuestSettingTempData profileGuestSettingTemp { get { return _profileGuestSettingTemp; } }

		/************************************
		 * プロフィール詳細
		 ************************************/
		private ProfileDetailTempData _profileDetailTemp = new ProfileDetailTempData();
		public ProfileDetailTempData profileDetailTemp { get { return _profileDetailTemp; } }

		/************************************
		 * アルバム詳細
		 ************************************/
		private AlbumDetailTempData _albumDetailTemp = new AlbumDetailTempData();
		public AlbumDetailTempData albumDetailTemp { get { return _albumDetailTemp; } }

		/************************************
		 * 個別組合せ選択情報
		 ************************************/
		private RoomTempData _roomTemp = new RoomTempData();
		public RoomTempData roomTemp { get { return _roomTemp; } }
	
		/************************************
		 * ガチャ
		 ************************************/
		private GachaTempData _gachaTemp = new GachaTempData();
		public GachaTempData gachaTemp { get { return _gachaTemp; } }

		/************************************
		 * ガチャ引くカード選択画面
		 ************************************/
		private GachaSelectTempData _gachaSelectTemp = new GachaSelectTempData();
		public GachaSelectTempData gachaSelectTemp { get { return _gachaSelectTemp; } }

		/************************************
		 * ランキング
		 ************************************/
		private AtaponRankingTempData _ataponRankingTemp = new AtaponRankingTempData();
		public AtaponRankingTempData ataponRankingTemp { get { return _ataponRankingTemp; } }

		private MedleyRankingTempData _medleyRankingTemp = new MedleyRankingTempData();
		public MedleyRankingTempData medleyRankingTemp { get { return _medleyRankingTemp; } }

		private TourRankingTempData _tourRankingTemp = new TourRankingTempData();
		public TourRankingTempData tourRankingTemp { get { return _tourRankingTemp; } }

		/************************************
		 * プロデューサーランキング
		 ************************************/
		private ProducerFanRankingTempData _producerFanRankingTemp = new ProducerFanRankingTempData();
		public ProducerFanRankingTempData producerFanRankingTemp
		{
			get { return _producerFanRankingTemp; }
		}

		/************************************
		 * イベント交換
		 ************************************/
		private EventExchangeData _eventExchangeData = new EventExchangeData();
		public EventExchangeData eventExchangeData { get { return _eventExchangeData; } }

		/************************************
		 * イベントデッキ
		 ************************************/
		private EventDeckData _eventDeckData = new EventDeckData();
		public EventDeckData eventDeckData { get { return _eventDeckData; } }

		/************************************
		 * ミッション情報
		 ************************************/
		private MissionTempData _missionTempData = new MissionTempData();
		public MissionTempData missionTempData { get { return _missionTempData; } }
		
		/************************************
		 * ジュエルショップ
		 ************************************/
		private JewelShopTempData _jewelShopTempData = new JewelShopTempData();
		public JewelShopTempData jewelShopTempData { get { return _jewelShopTempData; } }
		
		/************************************
		 * メンテナンス中
		 ************************************/
		private MaintenanceData _maintenanceData = new MaintenanceData();
		public MaintenanceData maintenanceData { get { return _maintenanceData; } }
		
		/************************************
		 * エンブレム
		 ************************************/
		private EmblemTempData _emblemTempData = new EmblemTempData();
		public EmblemTempData emblemTempData { get { return _emblemTempData; } }
		
		/************************************
		 * ギャラリー
		 ************************************/
		private GalleryTempData _galleryTempData = new GalleryTempData();
		public GalleryTempData galleryTempData { get { return _galleryTempData; } }
		
		/************************************
		 * ログインボーナススペシャル
		 ************************************/
		private LoginBonusSpTempData _loginBonusSpTempData = new LoginBonusSpTempData();
		public LoginBonusSpTempData loginBonusSpTempData { get { return _loginBonusSpTempData; } }

		/************************************
		 * nameCard設定情報
		 ************************************/
		private NameCardTempData _nameCardTempData = new NameCardTempData();
		public NameCardTempData nameCardTempData { get { return _nameCardTempData; } }

		//--------------------------------------------------
		/************************************
		 * 限界警告情報
		 ************************************/
		private LimitWarningTempData _limitWarningTempData = new LimitWarningTempData();
		public LimitWarningTempData limitWarnningTempData { get { return _limitWarningTempData; } }

		/************************************
		 * nameCardリスト情報
		 ************************************/
		private List<NameCardListTempData> _nameCardListTempList = new List<NameCardListTempData>();
		/// <summary>
		/// Same shared-list pattern as friendTempList. The nameCardAllApply and nameCardTempState
		/// objects below are fixed single instances.
		/// </summary>
		public List<NameCardListTempData> nameCardListTempList { get { return _nameCardListTempList; } }

		/************************************
		 * nameCardリスト情報
		 ************************************/
		private NameCardAllApply _nameCardAllApply = new NameCardAllApply();
		public NameCardAllApply nameCardAllApply { get{ return _nameCardAllApply; } }

		/************************************
		 * nameCardリスト情報
		 ************************************/
		private NameCardTempState _nameCardTempState = new NameCardTempState();
		public NameCardTempState nameCardTempState { get { return _nameCardTempState; } }

		/************************************
		 * 交換一時データ
		 ************************************/
		private ExchangeTempData _exchangeTempData = new ExchangeTempData();
		public ExchangeTempData exchangeTempData { get { return _exchangeTempData; } }

		/************************************
		 * HOME"シーン一時データ
		 ************************************/
		//--------------------------------------------------
		private HomeTempData _homeTempData = new HomeTempData();
		public HomeTempData homeTempData { get { return _homeTempData; } }

		/************************************
		 * お知らせ
		 ************************************/
		private AnnounceTempData _announceTempData = new AnnounceTempData();
		public AnnounceTempData announceTempData { get { return _announceTempData; } }

		/************************************
		 * 抽選
		 ************************************/
		private LotteryTempData _lotteryTempData = new LotteryTempData();
		public LotteryTempData lotteryTempData { get { return _lotteryTempData; } }
		
		/************************************
		 * カード保管庫
		 ************************************/
		private CardStorageTempData _cardStorageTempData = new CardStorageTempData();
		public CardStorageTempData cardStorageTempData { get { return _cardStorageTempData; } }
		
		/************************************
		 * 衣装選択
		 ************************************/
		private DressTempData _dressTempData = new DressTempData();
		public DressTempData dressTempData { get { return _dressTempData; } }

		/************************************
		 * アイドル選択
		 ************************************/
		private UnitTempData _unitTempData = new UnitTempData();
		public UnitTempData unitTempData { get { return _unitTempData; } }
		
		/************************************
		 * 解析用データ
		 ************************************/
		private AnalyzeData _analyzeData = new AnalyzeData();
        /// <summary>
        /// The last container. Every container here is built when TempData is constructed, so none
        /// of them is null before first use.
        /// </summary>
        public AnalyzeData analyzeData { get { return _analyzeData; } }
        //--------------------------------------------------
        //--------------------------------------------------
        // アプリケーションメソッド(ゲッター・セッター)
        //--------------------------------------------------
        //--------------------------------------------------
        // プライベートメソッド
        //--------------------------------------------------
		void Awake()
		{
			//----------------------------
			// 二重生成時の削除
			//----------------------------
			if( this != instance )
			{
				// Destroy(this) removes only this component and leaves its GameObject alive. The
				// return stops any further Awake work on the duplicate.
				Destroy( this );
				return;
			}
		}
        //--------------------------------------------------
        // コルーチン
        //--------------------------------------------------
        //--------------------------------------------------
        // コールバック関数
        //--------------------------------------------------
        //--------------------------------------------------
        // パブリックメソッド
        //--------------------------------------------------

		/// <summary>
		/// キャラ属性 (StoryDefine.CHARA_TYPE)
		/// </summary>
		public enum CharacterType
		{
			/// <summary>
			/// Values start at 1, so 0 is not a valid character type. OTHER is 4.
			/// </summary>
			CUTE = 1,
			COOL = 2,
			PASSION = 3,
			OTHER = 4,
		}

		/// <summary>
		/// パラメーターの添字
		/// </summary>
		public class Due
		{
			/// <summary>
			/// ポテンシャルの配列の添字 (GameDefine.ePotentialType)
			/// </summary>
			public enum eParamType
			{
				/// <summary>
				/// Used as array indices starting at 0, so any array indexed by these needs at
				/// least four slots.
				/// </summary>
				VOCAL = 0,
				DANCE = 1,
				VISUAL = 2,
				LIFE = 3,
			}
		}

		/// <summary>
		/// リザルト種別
		/// </summary>
		public enum ERESULT_TYPE
		{
			/// <summary>
			/// Only MEDLEY is defined, with the value 3.
			/// </summary>
			MEDLEY = 3,	// LiveResultTempData.eResultType.Medley
		}

		/// <summary>
		/// メドレーの進行
		/// </summary>
		public static class eLiveMedleyStep
		{
			/// <summary>
			/// Kept as int constants in a static class rather than an enum, so they can be used as
			/// plain numbers.
			/// </summary>
			public const int MusicVideo = 5;	// values not shown by the code
			public const int Adlib = 6;
		}
	}
}
