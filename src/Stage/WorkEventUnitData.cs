using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// イベント用ユニットワーク関連データ
	/// The units of one event deck, keyed 1 to the unit count, five slots each.
	/// </summary>
	public class WorkEventUnitData
	{
		public class EventUnitData
		{
			ObscuredInt[] _unitSerial = { 0, 0, 0, 0, 0 };
			ObscuredInt[] _costumeId = { 0, 0, 0, 0, 0 };
			ObscuredInt _unitId = 0;

			/// <summary>ユニットID（1～）.</summary>
			public ObscuredInt unitId
			{
				get { return _unitId; }
				set { _unitId = value; }
			}

			/// <summary>ユニット情報を取得.</summary>
			public ObscuredInt GetUnitSerial( int index )
			{
				return _unitSerial[index];
			}

			/// <summary>ユニット情報をセット.</summary>
			public void SetUnitSerial( int index, int serial )
			{
				_unitSerial[index] = serial;
			}

			/// <summary>コスチュームID.</summary>
			public ObscuredInt GetCostumeId( int index )
			{
				return _costumeId[index];
			}
			public void SetCostumeId( int index, int costume )
			{
				_costumeId[index] = costume;
			}
		}

		Dictionary<int, EventUnitData> _dictionary = new Dictionary<int, EventUnitData>();
		ObscuredInt _eventId = 0;
		/// <summary>
		/// Zero selects every unit in IsUnit; unit ids start at 1.
		/// </summary>
		public int ALL_UNIT_ID = 0;

		/// <summary>
		/// Creates unitNum empty units with ids 1 to unitNum for the event.
		/// </summary>
		public WorkEventUnitData( int eventId, int unitNum )
		{
			_eventId = eventId;
			for( int i = 1; i <= unitNum; i++ )
			{
				EventUnitData unitData = new EventUnitData();
				unitData.unitId = i;
				_dictionary.Add( i, unitData );
			}
		}

		public Dictionary<int, EventUnitData> dictionary
		{
			get { return _dictionary; }
		}

		/// <summary>
		/// The number of units of the event's deck; 0 for another event.
		/// </summary>
		public ObscuredInt GetEventUnitCount( int eventId )
		{
			if( (int)_eventId != eventId )
			{
				return 0;
			}
			return _dictionary.Count;
		}

		/// <summary>カードがデッキ登録されているか.</summary>
		public ObscuredBool IsUnit( int cardSerialId, int selectUnitId = 0 )
		{
			int count = _dictionary.Count;
			for( int i = 1; i <= count; i++ )
			{
				if( (selectUnitId == i) || (selectUnitId == ALL_UNIT_ID) )
				{
					EventUnitData unitData = _dictionary[i];
					for( int j = 0; j < MemberDefine.UNIT_MEMBER_NUM; j++ )
					{
						if( cardSerialId == (int)unitData.GetUnitSerial( j ) )
						{
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>既にデッキに登録されているかを判定.</summary>
		public ObscuredBool IsDuplicateUnit( int cardSerialId, int evolutionId )
		{
			int count = _dictionary.Count;
			for( int i = 1; i <= count; i++ )
			{
				bool isSame = false;
				bool isEvolution = false;

				EventUnitData unitData = _dictionary[i];
				for( int j = 0; j < MemberDefine.UNIT_MEMBER_NUM; j++ )
				{
					if( unitData.GetUnitSerial( j ) > 0 )
					{
						WorkCardData.CardData cardData = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial( unitData.GetUnitSerial( j ) );
						if( cardSerialId == (int)unitData.GetUnitSerial( j ) )
						{
							isSame = true;
						}

						if( cardData.GetCardId() == evolutionId )
						{
							isEvolution = true;
						}

						if( isSame && isEvolution )
						{
							return true;
						}
					}
				}
			}

			return false;
		}
	}
}
