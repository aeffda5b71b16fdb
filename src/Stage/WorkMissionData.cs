/*
 * Collects the player's missions into four dictionaries by mission type, plus a reward list, a
 * limit value per type and a display counter. Each dictionary is created on first insert and keyed
 * by insertion order from 1. Callers add entries through AddMissionInfoList and AddRewardInfoList
 * and empty them with the matching clear methods, so the dictionary and reward list properties
 * stay null until the first add. IsNewNormalMission and IsNewLimitedMission decide whether a NEW
 * mark is due by comparing locally saved mission data with master tables; the limited check first
 * refreshes the list of currently open limited missions.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class WorkMissionData
	{
		public class MissionInfoData
		{
			public enum MissionType : int
			{
				Daily = 0,
				Weekly = 1,
				Normal = 2,
				Limited = 3
			}

			private MissionType _type;// ミッションタイプ(0～Daily, 1～Weekly, 2～Normal, 3～Limited)
			/// <summary>
			/// Copied into _limitTimeDic by AddMissionInfoList, but only for the first mission
			/// added of each type.
			/// </summary>
			private ObscuredLong _limit;// repeat制限数値
			private ObscuredInt _id;// ID
			private ObscuredInt _detailId;// リスト中のID
			private ObscuredInt _clearNum;// クリア回数
			private ObscuredInt _conditionValue;// クリア条件数値
			private ObscuredInt _isReward;// 報酬受取フラグ
			private ObscuredInt _isClear;// 達成フラグ
			private ObscuredInt _dispOrder;// 表示順序
			private ObscuredBool _isNew; //NEW表示

			public MissionType type 
			{
				get{ return _type; }
				set{ _type = value; }
			}

			public ObscuredLong limit 
			{
				get{ return _limit; }
				set{ _limit = value; }
			}

			public ObscuredInt id
			{
				get{ return _id; }
				set{ _id = value; }
			}

			public ObscuredInt detailId
			{
				get{ return _detailId; }
				set{ _detailId = value; }
			}

			public ObscuredInt clearNum
			{
				get{ return _clearNum; }
				set{ _clearNum = value; }
			}

			public ObscuredInt conditionValue
			{
				get{ return _conditionValue; }
				set{ _conditionValue = value; }
			}

			public ObscuredInt isReward
			{
				get{ return _isReward; }
				set{ _isReward = value; }
			}

			public ObscuredInt isClear
			{
				get{ return _isClear; }
				set{ _isClear = value; }
			}

			public ObscuredInt dispOrder
			{
				get{ return _dispOrder; }
				set{ _dispOrder = value; }
			}

			public ObscuredBool isNew
			{
				get{ return _isNew; }
				set { _isNew = value; }
			}
		}

		//-----------------------------------------
		// プライベートメンバー変数.
		//-----------------------------------------
		private Dictionary<int, MissionInfoData> _missionDailyInfoDic;
		private Dictionary<int, MissionInfoData> _missionWeeklyInfoDic;
		private Dictionary<int, MissionInfoData> _missionNormalInfoDic;
		private Dictionary<int, MissionInfoData> _missionLimitedInfonDic;
		private List<WorkMissionReward> _rewardList;
		private ObscuredInt _allRewardCount;
		private ObscuredInt _naviId;
		private Dictionary<int, long> _limitTimeDic = new Dictionary<int, long>();
		private List<int> _openLimitedMissionIdList = new List<int>();

		//-----------------------------------------
		public WorkMissionData()
		{
		}

		//-----------------------------------------
		// プロパティ.
		//-----------------------------------------
		// デイリーミッション情報
		public Dictionary<int, MissionInfoData> missionDailyInfoDic
		{
			get { return _missionDailyInfoDic;}
		}

		//-----------------------------------------
		// ウィークリーミッション情報
		public Dictionary<int, MissionInfoData> missionWeeklyInfoDic
		{
			get { return _missionWeeklyInfoDic;}
		}

		//-----------------------------------------
		// ノーマルミッション情報
		public Dictionary<int, MissionInfoData> missionNormalInfoDic
		{
			get { return _missionNormalInfoDic;}
		}

		//-----------------------------------------
		// 期限付きミッション情報
		public Dictionary<int, MissionInfoData> missionLimitedInfoDic
		{
			get { return _missionLimitedInfonDic;}
		}
			
		//-----------------------------------------
		// 開放対象の期間内コラボミッション一覧
		public List<int> openLimitedMissionIdList
		{
			get { return _openLimitedMissionIdList; }
		}

		//-----------------------------------------
		// ミッション情報追加
		public void AddMissionInfoList(MissionInfoData infoData)
		{
			// Each case adds the entry under key Count + 1, so the third daily mission added gets
			// key 3, and keys restart at 1 after a clear. Only the first mission of a type stores
			// its limit; later limits are ignored until MissionLimitTimeDicClear runs. A type
			// outside the four cases is dropped without error.
			switch((int)infoData.type)
			{
			case (int)MissionInfoData.MissionType.Daily:
				if(_missionDailyInfoDic == null){
					_missionDailyInfoDic = new Dictionary<int, MissionInfoData>();
				}
				if(!_limitTimeDic.ContainsKey((int)infoData.type)){
					_limitTimeDic.Add((int)infoData.type, infoData.limit);
				}
				_missionDailyInfoDic.Add(_missionDailyInfoDic.Count + 1, infoData);
				break;

			case (int)MissionInfoData.MissionType.Weekly:
				if(_missionWeeklyInfoDic == null){
					_missionWeeklyInfoDic = new Dictionary<int, MissionInfoData>();
				}
				if(!_limitTimeDic.ContainsKey((int)infoData.type)){
					_limitTimeDic.Add((int)infoData.type, infoData.limit);
				}
				_missionWeeklyInfoDic.Add(_missionWeeklyInfoDic.Count + 1, infoData);
				break;

			case (int)MissionInfoData.MissionType.Normal:
				if(_missionNormalInfoDic == null){
					_missionNormalInfoDic = new Dictionary<int, MissionInfoData>();
				}
				if(!_limitTimeDic.ContainsKey((int)infoData.type)){
					_limitTimeDic.Add((int)infoData.type, infoData.limit);
				}
				_missionNormalInfoDic.Add(_missionNormalInfoDic.Count + 1, infoData);
				break;

			case (int)MissionInfoData.MissionType.Limited:
				if(_missionLimitedInfonDic == null){
					_missionLimitedInfonDic = new Dictionary<int, MissionInfoData>();
				}
				if(!_limitTimeDic.ContainsKey((int)infoData.type)){
					_limitTimeDic.Add((int)infoData.type, infoData.limit);
				}
				_missionLimitedInfonDic.Add(_missionLimitedInfonDic.Count + 1, infoData);
				break;

			default:
				break;
			}
		}

		//-----------------------------------------
		// ミッション情報クリア
		public void MissionDailyInfoListClear()
		{
			// Clearing keeps the same dictionary object, so callers holding it see it empty rather
			// than replaced; before any add the field is null and nothing happens.
			if(_missionDailyInfoDic == null){
				return;
			}	
			_missionDailyInfoDic.Clear();
		}

		//-----------------------------------------
		// ミッション情報クリア
		public void MissionWeeklyInfoListClear()
		{
			if(_missionWeeklyInfoDic == null){
				return;
			}	
			_missionWeeklyInfoDic.Clear();
		}

		//-----------------------------------------
		// ミッション情報クリア
		public void MissionNormalInfoDicClear()
		{
			if(_missionNormalInfoDic == null){
				return;
			}
			_missionNormalInfoDic.Clear();
		}

		//-----------------------------------------
		// 期限付きミッション情報クリア
		public void MissionLimitedInfoDicClear()
		{
			if(_missionLimitedInfonDic == null){
				return;
			}
			_missionLimitedInfonDic.Clear();
		}

		//-----------------------------------------
		// 期限情報クリア
		public void MissionLimitTimeDicClear()
		{
			if(_limitTimeDic == null){
				return;
			}
			_limitTimeDic.Clear();
		}

		//-----------------------------------------
		/**
				 * ノーマルミッションにNEWがあるかをチェック
				 * @brief　ノーマルミッション確認
				 */
		//-----------------------------------------
		public bool IsNewNormalMission()
		{
			// Stack・PlateのどちらかにNEWフラグが立っていれば
			if ((int)LocalData.instance.missionLocalUserData.normalStackNewFlag == 1 
				|| (int)LocalData.instance.missionLocalUserData.normalPlateNewFlag == 1) {
			
				// 新規ミッションあり
				return true;
			}

			// クライアント側のミッション一覧の数
			int dataCount = (int)LocalData.instance.missionLocalUserData.normalDicCount;

			// マスター側のミッション一覧の数
			int masterCount = MasterDataManager.instance.masterNormalMission.dictionary.Count;

			// A saved count of -1 turns off the count comparison, so the result is false once
			// neither NEW flag is set; otherwise NEW is shown when the master holds more normal
			// missions than were saved, so 10 saved against 12 in the master gives true.
			if (dataCount == -1) {
				return false;
			}
				
			// 新規ミッションが増えている
			return dataCount < masterCount;
		}

		//-----------------------------------------
		/**
		 * 限定ミッションにNEWがあるかをチェック
		 * @brief　限定ミッション確認
		 */
		//-----------------------------------------
		public bool IsNewLimitedMission()
		{
			// Read before the refresh below; the refresh only appends ids to
			// _openLimitedMissionIdList and nothing here removes them, so ids opened on earlier
			// calls keep counting.
			List<ObscuredInt> limitedIdList = LocalData.instance.missionLocalUserData.limitedMissionIdList;

			// 新規で有効なものがないか
			CheckOpenLimitedList ();

			// 各期限付きミッション解放条件は現在1つなので
			// 一覧のリストの数をチェックするだけでよい
			if (_openLimitedMissionIdList.Count == 0) {
				return false;
			}

			// 開放対象のLimitedIDで、ローカルにないものがあれば
			// 新規で開放されたものがある
			for (int i = 0; i < _openLimitedMissionIdList.Count; i++) {

				// クライアントでLimitedIDが１つもなければ
				// New判定とする
				if (limitedIdList.Count == 0) {
					// An empty saved list with at least one open id always counts as new.
					return true;
				}

				// 現在対象(開放済み)になっているIDが
				// ローカルに格納されているIDの中になければ
				// 新規で開放されたミッションが来ている
				if(!limitedIdList.Contains(_openLimitedMissionIdList [i])) {

					// Otherwise the first open id missing from the saved ids makes the result
					// true; false means every open id is already saved.
					return true;
				}
			}

			return false;
		}

		//-----------------------------------------
		/**
		 * 期限付きミッションで、ステップ１の期限が来ている場合は
		 * それを開放対象と見なすもの
		 */
		//-----------------------------------------
		void CheckOpenLimitedList()
		{
			// A master row qualifies when both dates are non-empty, TimeUtil.IsTermTime accepts
			// the term with offset 0, and its stepOrder is 1; each qualifying limitedMissionId is
			// added once, even if several rows share it.
			MasterDataManager manager = SingletonMonoBehaviour<MasterDataManager>.instance;

			// 期限付き情報
			foreach (KeyValuePair<int, MasterLimitedMission.LimitedMission> pair in manager.masterLimitedMission.dictionary) {

				// 期限条件を満たしていて、開放対象でないステップＩのものをを格納
				if (!string.IsNullOrEmpty(pair.Value.startDate)
					&& !string.IsNullOrEmpty(pair.Value.endDate)
					&& TimeUtil.IsTermTime(pair.Value.startDate, pair.Value.endDate, 0L)) {
					
					if (!_openLimitedMissionIdList.Contains (pair.Value.limitedMissionId)
						&& pair.Value.stepOrder == 1) {
						
						_openLimitedMissionIdList.Add (pair.Value.limitedMissionId);
					}
				}
			}
		}

		//-----------------------------------------
		// プロパティ.
		//-----------------------------------------
		public List<WorkMissionReward> rewardList
		{
			get { return _rewardList; }
		}

		//-----------------------------------------
		// 報酬情報追加
		public void AddRewardInfoList(WorkMissionReward rewardInfo)
		{
			// The list is created on first add, so rewardList returns null until then and
			// ClearRewardList does nothing.
			if(_rewardList == null){
				_rewardList = new List<WorkMissionReward>();
			}

			_rewardList.Add(rewardInfo);
		}

		//-----------------------------------------
		// 報酬情報クリア
		public void ClearRewardList()
		{
			if(_rewardList == null){
				return;
			}	

			_rewardList.Clear();
		}

		//-----------------------------------------
		// プロパティ.
		//-----------------------------------------
		// 全ての報酬入手回数(画面表示用)
		public ObscuredInt allRewardCount {
			get { return _allRewardCount; }
			set { _allRewardCount = value; }
		}

		//-----------------------------------------
		// 制限時間の取得
		public ObscuredLong limitTime(int type) {
			// Keyed by the int value of MissionType; a type with no mission added yet, or any type
			// after MissionLimitTimeDicClear, yields 0.
			if (_limitTimeDic.ContainsKey (type)) {
				return _limitTimeDic [type];
			}
			return 0L;
		}

		//-----------------------------------------
		// ミッションナビ情報
		public ObscuredInt naviId {
			get {return _naviId; }
			set {_naviId = value;}
		}
	}
}
