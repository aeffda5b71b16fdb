/*
 * Defines the work data for several event types: a per-event store of timed stamina multipliers,
 * plus one holder class each for atapon, caravan, medley and party user state.
 * WorkAtaponMultiStaminaData groups MultiStaminaData entries by eventId and filters them by server
 * time, either to count the entries in effect now or to list them. Each of the four holder classes
 * builds its inner data object in the constructor, sets every field to a starting value, and
 * exposes that object through a getter with no setter. Values live in the CodeStage AntiCheat
 * obscured types, which keep them masked in memory.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	//ワーク関連データ

	/// <summary>
	/// アタポンコラボワーク関連データ
	/// </summary>
	public class WorkAtaponMultiStaminaData
	{
		/// <summary>
		/// Scratch value for GetStaminaOptionNum; it is reset to 0 at the start of every call, so
		/// it holds only the most recent count.
		/// </summary>
		private int _optionNum;
		/// <summary>
		/// Entries grouped by eventId, each list kept in the order the entries were added.
		/// </summary>
		private Dictionary<int, List<MultiStaminaData>> _multiStaminaDataDic = new Dictionary<int, List<MultiStaminaData>>();

		public void AddDataToDic( MultiStaminaData data )
		{
			// Duplicates are kept, so an entry added twice is counted twice by the lookups below.
			if( _multiStaminaDataDic.ContainsKey( data.eventId ) )
			{
				_multiStaminaDataDic[data.eventId].Add( data );
			}
			else
			{
				_multiStaminaDataDic.Add( data.eventId, new List<MultiStaminaData>() );
				_multiStaminaDataDic[data.eventId].Add( data );
			}
		}

		/// <summary>
		/// Removes every event's entries while the dictionary object itself is kept for reuse.
		/// </summary>
		public void ClearDic()
		{
			_multiStaminaDataDic.Clear();
		}

		public int GetStaminaOptionNum( int ataponEventId )
		{
			_optionNum = 0;

			long serverTime = TimeUtil.GetServerTimeStamp();
			// An unknown event id leaves the count at 0.
			if( _multiStaminaDataDic.ContainsKey( ataponEventId ) )
			{
				//開催期間内の配列にデータがいくつあるかチェック
				for( int i = 0; i < _multiStaminaDataDic[ataponEventId].Count; i++ )
				{
					//開催期間内の配列にデータがあればオプションの個数を増やす
					if( serverTime > _multiStaminaDataDic[ataponEventId][i].startDate && serverTime < _multiStaminaDataDic[ataponEventId][i].endDate )
					{
						_optionNum++;
					}
				}
			}

			return _optionNum;
		}

		/// <summary>
		/// Uses the same exclusive time window as GetStaminaOptionNum, so its Count matches that
		/// method's result at the same server time. Returns a new list on each call, empty for an
		/// unknown id, holding the stored entries themselves.
		/// </summary>
		public List<MultiStaminaData> GetAvailableMultiStaminaList( int ataponEventId )
		{
			List<MultiStaminaData> resultList = new List<MultiStaminaData>();
			// The dates are ObscuredInt values, which convert to int and widen to long for
			// comparison with this long timestamp.
			long serverTime = TimeUtil.GetServerTimeStamp();
			if( _multiStaminaDataDic.ContainsKey( ataponEventId ) )
			{
				//開催期間内の配列にデータがいくつあるかチェック
				for( int i = 0; i < _multiStaminaDataDic[ataponEventId].Count; i++ )
				{
					//開催期間内の配列にデータがあれば結果リストに追加
					if( serverTime > _multiStaminaDataDic[ataponEventId][i].startDate && serverTime < _multiStaminaDataDic[ataponEventId][i].endDate )
					{
						resultList.Add( _multiStaminaDataDic[ataponEventId][i] );
					}
				}
			}

			return resultList;
		}

		/// <summary>
		/// One multiplier window for an event. The constructor sets multiple to 1 and the rest to
		/// 0, so an unfilled entry has the window 0 to 0, which never passes the strict time test.
		/// </summary>
		public class MultiStaminaData
		{
			public MultiStaminaData()
			{
				_eventId = 0;
				_startDate = 0;
				_endDate = 0;
				_multiple = 1;
			}

			private ObscuredInt _eventId;
			private ObscuredInt _startDate;
			private ObscuredInt _endDate;
			private ObscuredInt _multiple;

			public ObscuredInt eventId
			{
				get { return _eventId; }
				set { _eventId = value; }
			}

			public ObscuredInt startDate
			{
				get { return _startDate; }
				set { _startDate = value; }
			}

			public ObscuredInt endDate
			{
				get { return _endDate; }
				set { _endDate = value; }
			}

			public ObscuredInt multiple
			{
				get { return _multiple; }
				set { _multiple = value; }
			}
		}
	}

	/// <summary>
	/// アタポン関連ワーク関連データ
	/// </summary>
	public class WorkAtaponUserData
	{
		/// <summary>
		/// Assigned only in the constructor; the property below has no setter, so the object is
		/// never replaced.
		/// </summary>
		private AtaponUserData _ataponUserData;

		/// <summary>
		/// Sets every field explicitly: counts, ranks and ids start at 0 and the reward flag starts
		/// false.
		/// </summary>
		public WorkAtaponUserData()
		{
			_ataponUserData = new AtaponUserData();

			_ataponUserData.eventPeriodType = 0;
			_ataponUserData.eventId = 0;
			_ataponUserData.movieLoadStatus = 0;
			_ataponUserData.userEventPoint = 0;
			_ataponUserData.userEventScore = 0;
			_ataponUserData.pointRank = 0;
			_ataponUserData.scoreRank = 0;
			_ataponUserData.eventItemId = 0;
			_ataponUserData.eventItemNum = 0;

			_ataponUserData.eventInitialRewardItemNum = 0;
			_ataponUserData.eventInitialRewardItemFlag = false;
		}

		//アタポンユーザーデータ
		public AtaponUserData ataponUserData {
			// Returns the same object on each call, so callers change event state by setting its
			// properties.
			get { return _ataponUserData; }
		}

		/// <summary>
		/// Plain container whose properties read and write the obscured fields with no checks, so
		/// any value, negatives included, is accepted.
		/// </summary>
		public class AtaponUserData
		{
			private ObscuredInt _eventPeriodType;   //イベント開催種別
			private ObscuredInt _eventId;   //イベントID
			private ObscuredInt _movieLoadStatus;  //動画事前読込を行うかのフラグ
			private ObscuredInt _userEventPoint;  //イベントポイント
			private ObscuredInt _userEventScore;  //イベントスコア
			private ObscuredInt _pointRank;  //ユーザーが現在ポイントランキングで何位にいるか
			private ObscuredInt _scoreRank;  //ユーザーが現在スコアランキングで何位にいるか
			private ObscuredInt _eventItemId;  //獲得アイテムのID
			private ObscuredInt _eventItemNum;  //獲得アイテムの個数
			private ObscuredBool _eventInitialRewardItemFlag; //初登場報酬アイテムをすでに受け取り済みかどうか
			private ObscuredInt _eventInitialRewardItemNum; //受け取った初登場報酬アイテムの個数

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
			//動画事前読込を行うかのフラグ
			public ObscuredInt movieLoadStatus
			{
				get { return _movieLoadStatus; }
				set { _movieLoadStatus = value; }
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
			//獲得アイテムの個数
			public ObscuredInt eventItemNum
			{
				get { return _eventItemNum; }
				set { _eventItemNum = value; }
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

	/// <summary>
	/// キャラバンワーク関連データ
	/// </summary>
	public class WorkCaravanUserData
	{
		private CaravanUserData _caravanUserData;

		public WorkCaravanUserData()
		{
			// Unlike the other holders, this one starts the day counter at 1 and the date string
			// as empty rather than null.
			_caravanUserData = new CaravanUserData();

			_caravanUserData.eventPeriodType = 0;
			_caravanUserData.eventId = 0;
			_caravanUserData.dateInt = 1;
			_caravanUserData.dateString = string.Empty;
			_caravanUserData.bonusMusicType = 0;
			_caravanUserData.lastDataFlag = false;
			_caravanUserData.firstAccessFlag = false;
		}

		//キャラバンユーザーデータ
		public CaravanUserData caravanUserData {
			// Same single object each time; callers update caravan state through its setters.
			get { return _caravanUserData; }
		}

		/// <summary>
		/// Holds the only text field among these holders, stored as an ObscuredString.
		/// </summary>
		public class CaravanUserData
		{
			private ObscuredInt _eventPeriodType;   //開催種別
			private ObscuredInt _eventId;   //イベントID
			private ObscuredInt _dateInt;   //日数
			private ObscuredString _dateString;   //日付
			private ObscuredInt _bonusMusicType;  //ボーナスで獲得した楽曲のタイプ
			private ObscuredBool _lastDataFlag;  //キャラバンイベントの最終日にイベントに参加したかどうかのフラグ
			private ObscuredBool _firstAccessFlag;  //キャラバンイベントの初アクセスかどうかのフラグ

			//開催種別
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
			//日数
			public ObscuredInt dateInt
			{
				get { return _dateInt; }
				set { _dateInt = value; }
			}
			//日付
			public ObscuredString dateString
			{
				get { return _dateString; }
				set { _dateString = value; }
			}
			//ボーナスで獲得した楽曲のタイプ
			public ObscuredInt bonusMusicType
			{
				get { return _bonusMusicType; }
				set { _bonusMusicType = value; }
			}
			//キャラバンイベントの最終日にイベントに参加したかどうかのフラグ
			public ObscuredBool lastDataFlag
			{
				get { return _lastDataFlag; }
				set { _lastDataFlag = value; }
			}
			//キャラバンイベントの初アクセスかどうかのフラグ
			public ObscuredBool firstAccessFlag
			{
				get { return _firstAccessFlag; }
				set { _firstAccessFlag = value; }
			}
		}
	}

	/// <summary>
	/// メドレーワーク関連データ
	/// </summary>
	public class WorkMedleyUserData
	{
		private MedleyUserData _medleyUserData;

		public WorkMedleyUserData()
		{
			// Same starting values as the atapon holder, except that the MV flag takes the place
			// of the first-reward fields and starts false.
			_medleyUserData = new MedleyUserData();

			_medleyUserData.eventPeriodType = 0;
			_medleyUserData.eventId = 0;
			_medleyUserData.movieLoadStatus = 0;
			_medleyUserData.userEventPoint = 0;
			_medleyUserData.userEventScore = 0;
			_medleyUserData.pointRank = 0;
			_medleyUserData.scoreRank = 0;
			_medleyUserData.eventItemId = 0;
			_medleyUserData.eventItemNum = 0;

			_medleyUserData.mvEnable = false;
		}

		//メドレーユーザーデータ
		public MedleyUserData medleyUserData {
			get { return _medleyUserData; }
		}

		/// <summary>
		/// Shares its first nine fields with AtaponUserData and PartyUserData; only the last field
		/// differs.
		/// </summary>
		public class MedleyUserData
		{
			private ObscuredInt _eventPeriodType;   //イベント開催種別
			private ObscuredInt _eventId;   //イベントID
			private ObscuredInt _movieLoadStatus;  //動画事前読込を行うかのフラグ
			private ObscuredInt _userEventPoint;  //イベントポイント
			private ObscuredInt _userEventScore;  //イベントスコア
			private ObscuredInt _pointRank;  //ユーザーが現在ポイントランキングで何位にいるか
			private ObscuredInt _scoreRank;  //ユーザーが現在スコアランキングで何位にいるか
			private ObscuredInt _eventItemId;  //獲得アイテムのID
			private ObscuredInt _eventItemNum;  //獲得アイテムの個数
			private ObscuredBool _mvEnable;  //WebからMVを再生してよいかどうかのフラグ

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
			//動画事前読込を行うかのフラグ
			public ObscuredInt movieLoadStatus
			{
				get { return _movieLoadStatus; }
				set { _movieLoadStatus = value; }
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
			//獲得アイテムの個数
			public ObscuredInt eventItemNum
			{
				get { return _eventItemNum; }
				set { _eventItemNum = value; }
			}
			//WebからMVを再生してよいかどうかのフラグ
			public ObscuredBool mvEnable
			{
				get { return _mvEnable; }
				set { _mvEnable = value; }
			}
		}
	}

	/// <summary>
	/// パーティワーク関連データ
	/// </summary>
	public class WorkPartyUserData
	{
		private PartyUserData _partyUserData;

		public WorkPartyUserData()
		{
			// Uses field for field the same starting values as WorkAtaponUserData.
			_partyUserData = new PartyUserData();

			_partyUserData.eventPeriodType = 0;
			_partyUserData.eventId = 0;
			_partyUserData.movieLoadStatus = 0;
			_partyUserData.userEventPoint = 0;
			_partyUserData.userEventScore = 0;
			_partyUserData.pointRank = 0;
			_partyUserData.scoreRank = 0;
			_partyUserData.eventItemId = 0;
			_partyUserData.eventItemNum = 0;

			_partyUserData.eventInitialRewardItemNum = 0;
			_partyUserData.eventInitialRewardItemFlag = false;
		}

		//パーティユーザーデータ
		public PartyUserData partyUserData {
			// Returns the one instance built in the constructor.
			get { return _partyUserData; }
		}

		/// <summary>
		/// Same fields as AtaponUserData, but it is a separate type, so one cannot be passed where
		/// the other is expected.
		/// </summary>
		public class PartyUserData
		{
			private ObscuredInt _eventPeriodType;   //イベント開催種別
			private ObscuredInt _eventId;   //イベントID
			private ObscuredInt _movieLoadStatus;  //動画事前読込を行うかのフラグ
			private ObscuredInt _userEventPoint;  //イベントポイント
			private ObscuredInt _userEventScore;  //イベントスコア
			private ObscuredInt _pointRank;  //ユーザーが現在ポイントランキングで何位にいるか
			private ObscuredInt _scoreRank;  //ユーザーが現在スコアランキングで何位にいるか
			private ObscuredInt _eventItemId;  //獲得アイテムのID
			private ObscuredInt _eventItemNum;  //獲得アイテムの個数
			private ObscuredBool _eventInitialRewardItemFlag; //初登場報酬アイテムをすでに受け取り済みかどうか
			private ObscuredInt _eventInitialRewardItemNum; //受け取った初登場報酬アイテムの個数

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
			//動画事前読込を行うかのフラグ
			public ObscuredInt movieLoadStatus
			{
				get { return _movieLoadStatus; }
				set { _movieLoadStatus = value; }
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
			//獲得アイテムの個数
			public ObscuredInt eventItemNum
			{
				get { return _eventItemNum; }
				set { _eventItemNum = value; }
			}
			//初登場報酬アイテムをすでに受け取り済みかどうか
			public ObscuredBool eventInitialRewardItemFlag
			{
				// Starts false, alongside the reward count at 0, as set by the WorkPartyUserData
				// constructor.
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
