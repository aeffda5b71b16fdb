using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// 開催中イベントワーク関連データ
	/// LoadTask adds one entry per row of open_event_period_list; the screens read it back.
	/// </summary>
	public class WorkEventData
	{
		/// <summary>
		/// イベント種別 (event_type of the reply and type of the event master)
		/// </summary>
		public enum EventType
		{
			None = 0,
			Atapon = 1,
			Caravan = 2,
			Medley = 3,
			Party = 4,
			Tour = 5,
		}

		/// <summary>
		/// The same event types as int constants, for code that compares them with eventType.
		/// </summary>
		public static class eEventType
		{
			public const int ATAPON = (int)EventType.Atapon;
			public const int CARAVAN = (int)EventType.Caravan;
			public const int MEDLEY = (int)EventType.Medley;
			public const int medley = (int)EventType.Medley;
			public const int PARTY = (int)EventType.Party;
			public const int TOUR = (int)EventType.Tour;
		}

		/// <summary>
		/// イベント期間 (period of the reply; the values of EventDefine.eEventPeriodState)
		/// </summary>
		public enum EventPeriod
		{
			None = 0,
			Notice = 10,	// 告知
			First = 20,		// 前半
			Second = 30,	// 後半
			Tally = 40,		// 集計
			Result = 50,	// 結果
			Finish = 100,	// 期間外
		}

		/// <summary>
		/// 開催中イベント情報
		/// </summary>
		public class OpenEventInfo
		{
			private ObscuredInt _eventId;
			private ObscuredInt _eventType;
			private EventPeriod _period;
			private ObscuredInt _betaFlag;
			private MasterEventData.EventData _masterData;
			private MasterEventBetaData.EventBetaData _betaData;

			public OpenEventInfo( int eventId, EventPeriod period, int betaFlag )
			{
				_eventId = eventId;
				_period = period;
				_betaFlag = betaFlag;
				_eventType = (int)EventType.None;

				MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
				_masterData = masterDataManager.masterEventData.Get( eventId );
				if( betaFlag > 0 )
				{
					_betaData = masterDataManager.masterEventBetaData.Get( eventId );
				}

				// ベータ公開中はベータのマスターを優先
				if( _betaData != null )
				{
					_eventType = (int)_betaData.type;
				}
				else if( _masterData != null )
				{
					_eventType = (int)_masterData.type;
				}
			}

			//イベントID
			public ObscuredInt eventId
			{
				get { return _eventId; }
			}
			//イベント種別
			public int eventType
			{
				get { return _eventType; }
			}
			//期間
			public EventPeriod period
			{
				get { return _period; }
			}
			//ベータ公開フラグ
			public ObscuredInt betaFlag
			{
				get { return _betaFlag; }
			}
			//ベータ公開のマスター(ベータ公開でなければnull)
			public MasterEventBetaData.EventBetaData betaData
			{
				get { return _betaData; }
			}

			/// <summary>
			/// Event lives can be played in the first and second half only.
			/// </summary>
			public bool GetIsPlayable()
			{
				return _period == EventPeriod.First || _period == EventPeriod.Second;
			}

			/// <summary>
			/// The period that follows the given one; Finish has none and stays Finish.
			/// </summary>
			public EventPeriod GetNextPeriod( EventPeriod period )
			{
				switch( period )
				{
					case EventPeriod.None:
						return EventPeriod.Notice;
					case EventPeriod.Notice:
						return EventPeriod.First;
					case EventPeriod.First:
						return EventPeriod.Second;
					case EventPeriod.Second:
						return EventPeriod.Tally;
					case EventPeriod.Tally:
						return EventPeriod.Result;
					default:
						return EventPeriod.Finish;
				}
			}

			/// <summary>
			/// The master time at which the period starts ("yyyy-MM-dd HH:mm:ss"), from the beta
			/// master while the event is beta-open. Tally starts at the event's end and Finish at
			/// the end of the result. Null when there is no master row or the period has no time.
			/// </summary>
			public string GetPeriodTime( EventPeriod period )
			{
				if( _betaData != null )
				{
					switch( period )
					{
						case EventPeriod.Notice:
							return _betaData.noticeStart;
						case EventPeriod.First:
							return _betaData.eventStart;
						case EventPeriod.Second:
							return _betaData.secondHalfStart;
						case EventPeriod.Tally:
							return _betaData.eventEnd;
						case EventPeriod.Result:
							return _betaData.resultStart;
						case EventPeriod.Finish:
							return _betaData.resultEnd;
					}
					return null;
				}
				if( _masterData != null )
				{
					switch( period )
					{
						case EventPeriod.Notice:
							return _masterData.noticeStart;
						case EventPeriod.First:
							return _masterData.eventStart;
						case EventPeriod.Second:
							return _masterData.secondHalfStart;
						case EventPeriod.Tally:
							return _masterData.eventEnd;
						case EventPeriod.Result:
							return _masterData.resultStart;
						case EventPeriod.Finish:
							return _masterData.resultEnd;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// In the order of the reply.
		/// </summary>
		private List<OpenEventInfo> _openEventList = new List<OpenEventInfo>();

		public void AddOpenEvent( int eventId, int period, int betaFlag )
		{
			_openEventList.Add( new OpenEventInfo( eventId, (EventPeriod)period, betaFlag ) );
		}

		public List<OpenEventInfo> GetOpenEventList()
		{
			return _openEventList;
		}

		public int GetOpenEventCount()
		{
			return _openEventList.Count;
		}

		/// <summary>
		/// The first open event with the id, or null.
		/// </summary>
		public OpenEventInfo GetEventInfo( int eventId )
		{
			for( int i = 0; i < _openEventList.Count; i++ )
			{
				if( (int)_openEventList[i].eventId == eventId )
				{
					return _openEventList[i];
				}
			}
			return null;
		}

		/// <summary>
		/// The ids of the open events of one type, in list order; empty when there are none.
		/// </summary>
		public List<int> GetOpenEventIdTypeList( EventDefine.eEventType eventType )
		{
			List<int> idList = new List<int>();
			for( int i = 0; i < _openEventList.Count; i++ )
			{
				if( _openEventList[i].eventType == (int)eventType )
				{
					idList.Add( (int)_openEventList[i].eventId );
				}
			}
			return idList;
		}
	}
}
