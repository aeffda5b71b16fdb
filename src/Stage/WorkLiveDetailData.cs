/*
 * Builds and holds one play-record object for each live detail row in the master data, keyed by
 * live detail id. Construction registers every master row through AddLiveDetailData, and the
 * nested object's SetId pulls in its master row and the matching achievement reward rows. Getters
 * then read those rows, and the ones that check for a missing row fall back to 0. Play records
 * such as high score, combo and clear counts are plain settable fields that callers fill, and the
 * GetInput*Reward methods turn a raw score, combo or clear count into the number of consecutive
 * achievement tiers reached.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

//----------------------------------------------------------------------------------
/** 
 * Live詳細情報のワークデータ
 */
//----------------------------------------------------------------------------------
namespace Stage
{
	//----------------------------------------------------------------------------------
	/**
	 * Live詳細情報.
	 * _dictionary情報 key -> liveDetailId value-> liveDetailData
	 */
	//----------------------------------------------------------------------------------
	public class WorkLiveDetailData
	{
		//-----------------------------------------
		private Dictionary<int, LiveDetailData> _dictionary = new Dictionary<int, LiveDetailData>();

		//-----------------------------------------
		/**
		 * マスターの全Live詳細情報を登録する.
		 */
		//-----------------------------------------
		public WorkLiveDetailData()
		{
			// Reads the singleton master table, so MasterDataManager must be loaded before this
			// object is built; the id passed on comes from the row's own id field, not from the
			// dictionary key.
			MasterLiveDetail master = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
			foreach (KeyValuePair<int, MasterLiveDetail.LiveDetail> pair in master.dictionary) {
				AddLiveDetailData ((int)pair.Value.id);
			}
		}

		//-----------------------------------------
		// プロパティ.
		//-----------------------------------------
		public Dictionary<int, LiveDetailData> dicitionary {
			get { return _dictionary; }
		}

		//-----------------------------------------
		/**
	   	* LiveDetailData情報をストックする.
	   	*/
		//-----------------------------------------
		public LiveDetailData AddLiveDetailData(int liveDetailId)
		{
			// Always builds a fresh object and resolves its master row before storing it; for an
			// id already present, the stored entry is swapped for the new one, so any scores,
			// status or counts held by the old object are dropped and references to it no longer
			// reach the dictionary.
			LiveDetailData liveDetailData = new LiveDetailData ();
			liveDetailData.SetId (liveDetailId);

			// ディクショナリのキーが同じだったら、
			// 内容を置き換え.
			if (_dictionary.ContainsKey (liveDetailId)) {
				_dictionary [liveDetailId] = liveDetailData;
			
			} else {
				// ステータスを初期化
				liveDetailData.status = 0;

				_dictionary.Add (liveDetailId,liveDetailData);
			}

			return liveDetailData;
		}

		//-----------------------------------------
		/**
	   	* 渡されたLive情報に紐づくLive詳細から
		* プロデュースポイントが一番高いものを返す.
		*/
		//-----------------------------------------
		public int GetMaxPrp(int liveId)
		{
			// Starts at 0, so a live with no matching detail rows yields 0 and only prp values
			// above 0 can raise it; for rows with prp 120, 300 and 250 under the same live id the
			// result is 300.
			int prp = 0;
			foreach( var data in _dictionary){
				
				// Matches on the master row's live data id, so all detail rows of one live are
				// compared together.
				if( liveId == data.Value.GetLiveDataId ()){
					if (prp < data.Value.prp) {
						prp = (int)data.Value.prp;
					}
				}
			}

			return prp;
		}

		//-----------------------------------------
		/**
		 * Live詳細情報を管理するクラス.
		 */
		//-----------------------------------------
		public class LiveDetailData
		{
			//-----------------------------------------
			// プライベートメンバー変数.
			//-----------------------------------------
			private MasterLiveDetail.LiveDetail _liveDetailData;

			// アチーブメント報酬のマスター情報
			private List<MasterLiveAchievementReward.LiveAchievementReward> 
				_masterLiveAchievementReward = new List<MasterLiveAchievementReward.LiveAchievementReward>();

			private ObscuredInt _status;

			private ObscuredInt _notesNumber;//ノーツ数
			private ObscuredInt _highScore;//ハイスコア
			private ObscuredInt _highCombo;//ハイコンボ
			private ObscuredInt _clearNumber;//クリア特記
			private ObscuredInt _playNumber;//プレイ回数
			private long _resentPlayTime;//最近のプレイ時間

			private ObscuredInt _prp;//獲得プロデュースポイント

			private ObscuredInt _maxScoreReward = 0; // スコアアチーブメント報酬の最大値
			private ObscuredInt _maxComboReward = 0; // コンボアチーブメント報酬の最大値
			private ObscuredInt _maxClearNumberReward = 0; // パーフェクト・クールアチーブメント報酬の最大値

			//-----------------------------------------
			// プロパティ.
			//-----------------------------------------
			//-----------------------------------------
			// Live詳細解放 状態(達成)
			public ObscuredInt status {
				get { return _status; }
				set { _status = value; }
			}
			public ObscuredInt GetId()
			{
				// Each getter of this form returns 0 instead of reading the row when SetId has not
				// yet attached a master row.
				return _liveDetailData != null ? (int)_liveDetailData.id : 0;
			}

			public ObscuredInt GetLiveDataId()
			{
				return _liveDetailData != null ? (int)_liveDetailData.liveDataId : 0;
			}
	
			public ObscuredInt GetDifficultyType()
			{
				return _liveDetailData != null ? (int)_liveDetailData.difficultyType : 0;
			}

			public ObscuredInt GetOriginalStamina()
			{
				return _liveDetailData != null ? (int)_liveDetailData.stamina : 0;
			}

			public ObscuredInt GetStamina()
			{
				// Starts from the master stamina and halves it only while a LiveStaminaDown
				// campaign is active; the float product is truncated, so a stamina of 15 becomes
				// 7.
				int stamina = (int)GetOriginalStamina();
				MasterCampaign masterCampaign = SingletonMonoBehaviour<MasterDataManager>.instance.masterCampaign;
				if(masterCampaign != null){
					MasterCampaign.Campaign campaign = masterCampaign.GetActiveCampaignData(MasterCampaign.eCampaignType.LiveStaminaDown);
					if(campaign != null){
						stamina = (int)((float)stamina*0.5f);
					}
				}
				return stamina;
			}

			public ObscuredInt GetSpeed()
			{
				return _liveDetailData != null ? (int)_liveDetailData.speed : 0;
			}

			public ObscuredInt GetLevelVocal()
			{
				return _liveDetailData != null ? (int)_liveDetailData.levelVocal : 0;
			}

			public ObscuredInt GetLevelDance()
			{
				return _liveDetailData != null ? (int)_liveDetailData.levelDance : 0;
			}

			public ObscuredInt GetLevelVisual()
			{
				return _liveDetailData != null ? (int)_liveDetailData.levelVisual : 0;
			}

			public ObscuredInt GetRankSCondition()
			{
				return _liveDetailData != null ? (int)_liveDetailData.rankSCondition : 0;
			}

			public ObscuredInt GetGetMoney()
			{
				return _liveDetailData != null ? (int)_liveDetailData.getMoney : 0;
			}

			public ObscuredInt GetGetExp()
			{
				return _liveDetailData != null ? (int)_liveDetailData.getExp : 0;
			}

			public ObscuredInt GetNeedParam()
			{
				return _liveDetailData != null ? (int)_liveDetailData.needParam : 0;
			}

			public ObscuredInt GetGetLove()
			{
				return _liveDetailData != null ? (int)_liveDetailData.getLove : 0;
			}

			public ObscuredInt GetOpenCategory()
			{
				return _liveDetailData != null ? (int)_liveDetailData.openCategory : 0;
			}

			public ObscuredInt GetOpenValue()
			{
				return _liveDetailData != null ? (int)_liveDetailData.openValue : 0;
			}
		
			public MasterLiveDetail.NextDataInfo[] GetNextDataInfo()
			{
				// Unlike the getters that fall back to 0, this getter and the two condition
				// getters below read the master row directly, so SetId must have run first.
				return _liveDetailData.GetNextInfo ();
			}

			public ObscuredInt GetAchievementRewardType()
			{
				return _liveDetailData != null ? (int)_liveDetailData.achievementRewardType : 0;
			}


			public ObscuredInt[] GetComboCondition()
			{
				return _liveDetailData.GetComboCondition ();
			}

			public ObscuredInt[] GetClearNumberCondition()
			{
				return _liveDetailData.GetClearNumberCondition ();
			}


			//-----------------------------------------
			// ノーツ数取得.
			public ObscuredInt notesNumber {
				get { return _notesNumber; }
				set { _notesNumber = value; }
			}
			//-----------------------------------------
			// ハイスコア取得.
			public ObscuredInt highScore {
				get { return _highScore; }
				set { _highScore = value; }
			}
			//-----------------------------------------
			// ハイコンボ取得.
			public ObscuredInt highCombo {
				get { return _highCombo; }
				set { _highCombo = value; }
			}
			//-----------------------------------------
			// クリア特記取得(CoolFullCombo数).
			public ObscuredInt clearNumber {
				get { return _clearNumber; }
				set { _clearNumber = value; }
			}
			//-----------------------------------------
			// プレイ回数取得.
			public ObscuredInt playNumber {
				get { return _playNumber; }
				set { _playNumber = value; }
			}
			//-----------------------------------------
			// 最近のプレイ時間取得.
			public long resentPlayTime {
				get { return _resentPlayTime; }
				set { _resentPlayTime = value; }
			}

			public ObscuredInt prp {
				get { return _prp; }
				set { _prp = value; }
			}

			public ObscuredInt maxScoreReward {
				get { return _maxScoreReward; }
				set { _maxScoreReward = value; }
			}

			//-----------------------------------------
			/**
			 * スコアアチーブメント報酬の最大値を取得.
			 * @brief AC报酬的最大值取得.
			 * @return reward 達成した報酬段階数
			 */
			//-----------------------------------------
			public ObscuredInt GetInputScoreReward(int score)
			{
				ObscuredInt reward = 0;

				// Each tier's threshold is the rank S condition scaled by that tier's border
				// factor and floored; tiers are checked in order and counting stops at the first
				// one the score misses, so a later tier is never counted unless all earlier ones
				// are.
				int conditionScore = _liveDetailData.rankSCondition;

				// Always checks exactly four tiers, so LIVE_SCORE_BORDER must hold at least four
				// entries, and the result ranges from 0 to 4.
				for (int i = 0; i < 4; i++) {

					// 各段階の報酬解放条件
					if (Mathf.FloorToInt (conditionScore * LiveDefine.LIVE_SCORE_BORDER [i]) <= score) {
						reward += 1;
					} else {					
						break;
					}
				}

				return reward;
			}

			//-----------------------------------------
			// コンボアチーブメント報酬の最大値を取得
			public ObscuredInt maxComboReward {
				get { return _maxComboReward; }
				set { _maxComboReward = value; }
			}

			//-----------------------------------------
			/**
			 * コンボアチーブメント報酬の最大値を取得
			 * @brief AC报酬的最大值取得.
			 * @return reward 達成した報酬段階数
			 */
			//-----------------------------------------
			public ObscuredInt GetInputComboReward(int combo)
			{
				int reward = 0;

				ObscuredInt[] condition = _liveDetailData.GetComboCondition();

				for (int i = 0; i < condition.Length; i++) {

					// マスターで指定されている条件が最後で
					// 100かつ、ノーツ数が指定のコンボ以下ならば
					if (i == condition.Length-1 && condition [i] == 100) {

						if (_notesNumber <= combo) {
							reward += 1;
						} else {
							break;
						}
						
					} else {
						// Other conditions are per-mille of the note count: with condition 500 and
						// 801 notes, 0.5 × 801 = 400.5 truncates to 400, which is then multiplied
						// by 10, giving 4000 as the combo needed.
						float conditionValue = (float)condition [i] / 1000.0f;// 千分率

						// 条件値から小数点を切り捨てた数値を用意
						int conditionNum = (int)((float)conditionValue * _notesNumber);
						conditionNum *= 10;

						// As with score tiers, counting stops at the first unmet tier, giving a
						// value from 0 to the number of conditions.
						if (conditionNum <= combo) {
							reward += 1;
						} else {					
							break;
						}
					}
				}

				return reward;
			}

			//-----------------------------------------
			// パーフェクト・クールアチーブメント報酬の最大値を取得
			public ObscuredInt maxClearNumberReward {
				get { return _maxClearNumberReward; }
				set { _maxClearNumberReward = value; }
			}

			//-----------------------------------------
			/**
			 * パーフェクト・クールアチーブメント報酬の最大値を取得.
			 * @brief AC报酬的最大值取得.
			 * @return reward 達成した報酬段階数
			 */
			//-----------------------------------------
			public ObscuredInt GetInputClearNumberReward(int clearNumber)
			{
				int reward = 0;

				ObscuredInt[] condition = _liveDetailData.GetClearNumberCondition();

				for (int i = 0; i < condition.Length; i++) {
					// Conditions are compared as absolute counts in order; with conditions 10, 50,
					// 100 and a clear number of 60, the first two pass, the third fails, and 2 is
					// returned.
					if (condition [i] <= clearNumber) {
						reward += 1;
					} else {					
						break;
					}				
				}

				return reward;
			}

			//-----------------------------------------
			/**
			 * ランクアップで報酬が渡されるため、該当の報酬をマスターから一覧で取得する.
			 */
			//-----------------------------------------
			public List<MasterLiveAchievementReward.RewardInfo[]> GetMasterRewardList(int type)
			{
				// Filters the reward rows loaded in SetId by achievement type, so the result is
				// empty until SetId has run or when no row has that type.
				List<MasterLiveAchievementReward.LiveAchievementReward> list = 
					new List<MasterLiveAchievementReward.LiveAchievementReward>();
			
				for (int i = 0; i < _masterLiveAchievementReward.Count; i++) {
					if ((int)_masterLiveAchievementReward[i].achievementType == type) {
					
						list.Add (_masterLiveAchievementReward [i]);
					}
				}
			
				// 昇順にする
				list.Sort((x, y) => {
				
					if ((int)x.achievementRank < (int)y.achievementRank) {
						return -1;
					} else {
						return 1;
					}
				});

				List<MasterLiveAchievementReward.RewardInfo[]> result = 
					new List<MasterLiveAchievementReward.RewardInfo[]>(); 

				for (int i = 0; i < list.Count; i++) {
					result.Add (list[i].GetRewardInfo ());
				}

				return result;
			}

			//-----------------------------------------
			/**
			 * ランクアップで報酬が渡されるため、該当の報酬をマスターから取得する.
			 */
			//-----------------------------------------
			public MasterLiveAchievementReward.RewardInfo[] GetMasterReward(int type,int rank)
			{
				// When no row matches both type and rank, the caller gets this three-slot array
				// with every entry null; on a match, the first matching row's reward array
				// replaces it, whatever its length.
				MasterLiveAchievementReward.RewardInfo[] reward = 
					new MasterLiveAchievementReward.RewardInfo[3];
			
				for (int i = 0; i < _masterLiveAchievementReward.Count; i++) {
					if ((int)_masterLiveAchievementReward[i].achievementType == type
						&& (int)_masterLiveAchievementReward[i].achievementRank == rank) {
					
						reward = _masterLiveAchievementReward [i].GetRewardInfo();

						break;
					}
				}

				return reward;
			}

			//-----------------------------------------
			/**
			 * 楽曲レベル取得.
			 */
			//-----------------------------------------
			public ObscuredInt GetMusicLevel(){

				// Adds the three master levels, so vocal 5, dance 6 and visual 7 give 18; it reads
				// the row directly and needs SetId first.
				return _liveDetailData.levelVocal + _liveDetailData.levelDance + _liveDetailData.levelVisual;

			}

			//-----------------------------------------
			/**
			 * LiveDetailIdを受け取って自分にセットする.
			 */
			//-----------------------------------------
			public void SetId(int liveDetailId)
			{
				// 元データ取得
				MasterLiveDetail master = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail;
				// The master row must exist for this id; the achievement reward rows are then
				// chosen by the row's achievementRewardType, replacing the empty list the field
				// started with.
				_liveDetailData = master.dictionary [liveDetailId];

				// プレイ報酬報酬取得
				MasterLiveAchievementReward aMaster = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveAchievementReward;
				_masterLiveAchievementReward = aMaster.GetLiveAchievementRewardFromType(_liveDetailData.achievementRewardType);
			}

			/// <summary>
			/// Live詳細のstatus
			/// </summary>
			public static class eStatus
			{
				/// <summary>
				/// Values compared against status; only the first has a stated meaning here.
				/// </summary>
				public const int Permit = 1;	// 解放済み
				public const int Live_Play = 2;	// values not shown by the code
				public const int Download = 3;
			}
		}

		/// <summary>
		/// 難易度
		/// </summary>
		public static class DifficultyType
		{
			/// <summary>
			/// Exposes the MasterPlus difficulty as an int so it can be compared with
			/// GetDifficultyType.
			/// </summary>
			public const int MasterPlus = (int)LiveDefine.eLiveDifficulty.MasterPlus;
		}

		/// <summary>
		/// Live詳細のstatus (LoadTask: 0 locked, 1 open, 2 cleared)
		/// </summary>
		public static class OpenStatus
		{
			public const int None = 0;
			public const int Release = 1;
			public const int Clear = 2;
		}

		/// <summary>
		/// Live詳細のstatus
		/// </summary>
		public enum StatusType
		{
			NOT_OPEN = 0,
		}
	}
}
