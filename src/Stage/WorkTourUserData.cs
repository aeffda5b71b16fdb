using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// ツアーワーク関連データ
	/// </summary>
	public class WorkTourUserData
	{
		private TourUserData _tourUserData;

		/// <summary>
		/// Zeroed start with an empty tour name, no live item chosen and the web MV flag off.
		/// </summary>
		public WorkTourUserData()
		{
			_tourUserData = new TourUserData();
			_tourUserData.eventPeriodType = 0;
			_tourUserData.eventId = 0;
			_tourUserData.userEventPoint = 0;
			_tourUserData.userEventScore = 0;
			_tourUserData.pointRank = 0;
			_tourUserData.scoreRank = 0;
			_tourUserData.eventItemId = 0;
			_tourUserData.eventUseItemId = 0;
			_tourUserData.eventTourTitle = string.Empty;
			_tourUserData.mvEnable = false;
			_tourUserData.eventInitialRewardItemFlag = false;
			_tourUserData.eventInitialRewardItemNum = 0;
		}

		//ツアーユーザーデータ
		public TourUserData tourUserData {
			get { return _tourUserData; }
		}

		/// <summary>
		/// 観客の総数: the audience mobilised in every area of the tour area data (0 without it).
		/// </summary>
		public int GetTotalAttendance()
		{
			int total = 0;
			WorkTourAreaData tourAreaData = SingletonMonoBehaviour<WorkDataManager>.instance.tourAreaData;
			if( tourAreaData != null )
			{
				foreach( WorkTourAreaData.TourAreaData areaData in tourAreaData.dictionary.Values )
				{
					total += (int)areaData.GetAttendanceNum();
				}
			}
			return total;
		}

		public class TourUserData
		{
			/// <summary>
			/// eventUseItemId when no live item is chosen.
			/// </summary>
			public enum eSelectEventDefine
			{
				None = 0,
			}

			private ObscuredInt _eventPeriodType;	//イベント開催種別
			private ObscuredInt _eventId;	//イベントID
			private ObscuredInt _userEventPoint;	//イベントポイント
			private ObscuredInt _userEventScore;	//イベントスコア
			private ObscuredInt _pointRank;	//ユーザーが現在ポイントランキングで何位にいるか
			private ObscuredInt _scoreRank;	//ユーザーが現在スコアランキングで何位にいるか
			private ObscuredInt _eventItemId;	//獲得アイテムのID
			private ObscuredInt _eventUseItemId;	//ライブで使うアイテムのID(0:使わない)
			private ObscuredString _eventTourTitle;	//ツアー名
			private ObscuredBool _mvEnable;	//WebからMVを再生してよいかどうかのフラグ
			private ObscuredBool _eventInitialRewardItemFlag;	//初登場報酬アイテムをすでに受け取り済みかどうか
			private ObscuredInt _eventInitialRewardItemNum;	//受け取った初登場報酬アイテムの個数

			//イベント開催種別
			public ObscuredInt eventPeriodType
			{
				get { return _eventPeriodType; }
				set { _eventPeriodType = value; }
			}
			//イベントID
			public ObscuredInt eventId
			{
				get { return _eventId; }
				set { _eventId = value; }
			}
			//イベントポイント
			public ObscuredInt userEventPoint
			{
				get { return _userEventPoint; }
				set { _userEventPoint = value; }
			}
			//イベントスコア
			public ObscuredInt userEventScore
			{
				get { return _userEventScore; }
				set { _userEventScore = value; }
			}
			//ユーザーが現在ポイントランキングで何位にいるか
			public ObscuredInt pointRank
			{
				get { return _pointRank; }
				set { _pointRank = value; }
			}
			//ユーザーが現在スコアランキングで何位にいるか
			public ObscuredInt scoreRank
			{
				get { return _scoreRank; }
				set { _scoreRank = value; }
			}
			//獲得アイテムのID
			public ObscuredInt eventItemId
			{
				get { return _eventItemId; }
				set { _eventItemId = value; }
			}
			//ライブで使うアイテムのID(0:使わない)
			public ObscuredInt eventUseItemId
			{
				get { return _eventUseItemId; }
				set { _eventUseItemId = value; }
			}
			//ツアー名
			public ObscuredString eventTourTitle
			{
				get { return _eventTourTitle; }
				set { _eventTourTitle = value; }
			}
			//WebからMVを再生してよいかどうかのフラグ
			public ObscuredBool mvEnable
			{
				get { return _mvEnable; }
				set { _mvEnable = value; }
			}
			//初登場報酬アイテムをすでに受け取り済みかどうか
			public ObscuredBool eventInitialRewardItemFlag
			{
				get { return _eventInitialRewardItemFlag; }
				set { _eventInitialRewardItemFlag = value; }
			}
			//受け取った初登場報酬アイテムの個数
			public ObscuredInt eventInitialRewardItemNum
			{
				get { return _eventInitialRewardItemNum; }
				set { _eventInitialRewardItemNum = value; }
			}
		}
	}
}
