using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// イベント交換所ワーク関連データ
	/// One record per exchange group, keyed by the group id.
	/// </summary>
	public class WorkEventExchangeData
	{
		private Dictionary<int, ExchangeUserData> _dictionary = new Dictionary<int, ExchangeUserData>();

		public Dictionary<int, ExchangeUserData> dictionary
		{
			get { return _dictionary; }
		}

		/// <summary>
		/// Returns the group's record, creating it (count 0) when the group is not known yet.
		/// </summary>
		public ExchangeUserData AddExchangeData( int groupId )
		{
			ExchangeUserData data;
			if( !_dictionary.TryGetValue( groupId, out data ) )
			{
				data = new ExchangeUserData();
				_dictionary.Add( groupId, data );
			}
			return data;
		}

		public class ExchangeUserData
		{
			private ObscuredInt _eventId;		//イベントID
			private ObscuredInt _changeCount;	//交換済み回数

			public ExchangeUserData()
			{
				_eventId = 0;
				_changeCount = 0;
			}

			//イベントID
			public ObscuredInt eventId
			{
				get { return _eventId; }
				set { _eventId = value; }
			}
			//交換済み回数
			public ObscuredInt changeCount
			{
				get { return _changeCount; }
				set { _changeCount = value; }
			}
		}
	}
}
