/*
 * Keeps one event's tour live details, keyed by master detail id, each with a status and per-song
 * picks of live detail id and unit id. SetWorkTourLiveDetailInitial creates entries on demand and
 * returns the existing object for a known id, so WorkTourAreaData shares these objects. Once a
 * status is Clear, it no longer changes. Song slots are keyed by order from 0 and pre-filled with
 * zeros on creation; ResetMusicUnitData and isSameLiveId walk the keys 0 to Count-1.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class WorkTourLiveDetailData 
	{
		#region Enum
		public enum eStatus
		{
			Close,
			Open,
			Clear
		}

		/// <summary>
		/// Chooses which fields of each song slot ResetMusicUnitData clears.
		/// </summary>
		public enum eRecommendResetStatus
		{
			All,
			Music,
			Unit
		}
		#endregion

		#region データクラス
		public class TourLiveDetailData
		{
			#region class
			/// <summary>
			/// One song slot; a live detail id or unit id of 0 counts as not chosen in
			/// isSetMusicUnitData.
			/// </summary>
			public class LiveMusicUnitData
			{
				private ObscuredInt _liveNum		= 0;
				private ObscuredInt _liveDetailId	= 0;
				private ObscuredInt _unitId			= 0;

				public ObscuredInt liveNum
				{
					get { return _liveNum; }
				}

				public ObscuredInt liveDetailId
				{
					get { return _liveDetailId; }
				}

				public ObscuredInt unitId
				{
					get { return _unitId; }
				}

				public void SetLiveMusicUnitData( int liveNum, int liveDetailId, int unitId )
				{
					_liveNum		= liveNum;
					_liveDetailId	= liveDetailId;
					_unitId			= unitId;
				}

				public void SetLiveDetailData( int liveDetailId )
				{
					_liveDetailId	= liveDetailId;
				}

				public void SetUnitData( int unitId )
				{
					_unitId			= unitId;
				}
			}
			#endregion


			#region メンバ変数
			MasterTourLiveDetail.TourLiveDetail _tourLiveDetail;
			eStatus _status		= eStatus.Close;

			/// <summary>
			/// Both arrays stay null until SetData finds a master row; until then the condition
			/// getters return 0.
			/// </summary>
			int[]	_conditionTypeArray;
			int[]	_conditionValueArray;

			Dictionary<int, LiveMusicUnitData>	_liveDictionary		= new Dictionary<int, LiveMusicUnitData>();
			/// <summary>
			/// Number of entries among the first three condition types that are greater than 0.
			/// </summary>
			ObscuredInt				_conditionNum		= 0;
			#endregion

			#region Getter
			public ObscuredInt						GetId()					{ return _tourLiveDetail != null ? (int)_tourLiveDetail.id : 0; }
			public ObscuredString					GetLiveName()			{ return _tourLiveDetail != null ? (string)_tourLiveDetail.name : string.Empty; }
			public ObscuredInt 						GetAreaId()				{ return _tourLiveDetail != null ? (int)_tourLiveDetail.areaId : 0; }
			public ObscuredInt 						GetAreaIndex()			{ return _tourLiveDetail != null ? (int)_tourLiveDetail.areaIndex : 0; }
			public ObscuredInt 						GetAreaPlaceIndex()		{ return _tourLiveDetail != null ? (int)_tourLiveDetail.areaPlaceIndex : 0; }
			public ObscuredInt 						GetCost()				{ return _tourLiveDetail != null ? (int)_tourLiveDetail.cost : 0; }
			public ObscuredInt 						GetLiveNum()			{ return _tourLiveDetail != null ? (int)_tourLiveDetail.liveNum : 0; }
			public ObscuredInt						GetNeedLiveId()			{ return _tourLiveDetail != null ? (int)_tourLiveDetail.needLiveId : 0; }

			/// <summary>
			/// The index is checked only for a null array, so it must lie within the master array's
			/// length.
			/// </summary>
			public int GetConditionType(int index)	{ int result = 0; if( _conditionTypeArray != null ) result = _conditionTypeArray[index]; return result; }
			public int GetConditionValue(int index)	{ int result = 0; if( _conditionValueArray != null ) result = _conditionValueArray[index]; return result; }

			public eStatus status					{ get { return _status; } }
			#endregion

			/// <summary>
			/// Any change is ignored once the status is Clear, including a change back to Close.
			/// </summary>
			public void SetStatus(eStatus afterStatus)
			{
				if( _status != eStatus.Clear )
					_status = afterStatus;
			}

			public Dictionary<int, LiveMusicUnitData>	liveDictionary	{ get { return _liveDictionary; } }
			public ObscuredInt							conditionNum	{ get { return _conditionNum; } }


			/// <summary>
			/// Resets status to Close even when the id is not found. With a master row, counts
			/// conditions among the first three entries, so both master arrays need at least three
			/// items.
			/// </summary>
			public void SetData(int tourLiveDetailId = 0)
			{
				_status	= eStatus.Close;

				MasterTourLiveDetail.TourLiveDetail data = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail.Get(tourLiveDetailId);
				if( data != null )
				{
					_conditionNum		= 0;
					_conditionTypeArray = data.GetConditionTypeArray();
					_conditionValueArray = data.GetConditionValueArray();
					for( int index = 0 ; index < 3 ; ++index )
					{
						if( _conditionTypeArray[index] > 0 )
						{
							_conditionNum++;
						}
					}
					_tourLiveDetail		= data;
				}
			}

			/// <summary>
			/// Updates an existing slot, or adds one when musicOrder is at most liveNum, which
			/// needs a master row. Example with liveNum 3: slots 0 to 2 are pre-created, order 3
			/// adds a new slot and order 4 is ignored.
			/// </summary>
			public void SetMusicUnitData(int musicOrder, int liveDetailId, int unitId)
			{
				if( _liveDictionary.ContainsKey(musicOrder) )
				{
					LiveMusicUnitData liveMusicUnitData = _liveDictionary[musicOrder];
					liveMusicUnitData.SetLiveMusicUnitData(musicOrder, liveDetailId, unitId);
				}
				else
				{
					if( musicOrder <= _tourLiveDetail.liveNum )
					{
						LiveMusicUnitData musicUnitData = new LiveMusicUnitData();
						musicUnitData.SetLiveMusicUnitData(musicOrder, liveDetailId, unitId);

						_liveDictionary.Add(musicOrder, musicUnitData);
					}
				}
			}

			/// <summary>
			/// Same add-or-update rule as SetMusicUnitData; a new slot gets unit id 0.
			/// </summary>
			public void SetLiveDetailData(int musicOrder, int liveDetailId)
			{
				if( _liveDictionary.ContainsKey(musicOrder) )
				{
					LiveMusicUnitData liveMusicUnitData = _liveDictionary[musicOrder];
					liveMusicUnitData.SetLiveDetailData(liveDetailId);
				}
				else
				{
					if( musicOrder <= _tourLiveDetail.liveNum )
					{
						LiveMusicUnitData musicUnitData = new LiveMusicUnitData();
						musicUnitData.SetLiveMusicUnitData(musicOrder, liveDetailId, 0);

						_liveDictionary.Add(musicOrder, musicUnitData);
					}
				}
			}

			/// <summary>
			/// Same add-or-update rule; a new slot gets live detail id 0.
			/// </summary>
			public void SetUnitData(int musicOrder, int unitId)
			{
				if( _liveDictionary.ContainsKey(musicOrder) )
				{
					LiveMusicUnitData liveMusicUnitData = _liveDictionary[musicOrder];
					liveMusicUnitData.SetUnitData(unitId);
				}
				else
				{
					if( musicOrder <= _tourLiveDetail.liveNum )
					{
						LiveMusicUnitData musicUnitData = new LiveMusicUnitData();
						musicUnitData.SetLiveMusicUnitData(musicOrder, 0, unitId);

						_liveDictionary.Add(musicOrder, musicUnitData);
					}
				}
			}

			//同じ楽曲があるかを返す
			public bool isSameLiveId(int liveId)
			{
				bool result = false;

				// Checks only keys 0 to Count-1. Each slot's live detail id is mapped through the
				// master LiveDetail table to its live data id; slots with no master entry are
				// skipped.
				for( int count = 0; count < _liveDictionary.Count; count++ )
				{
					if( _liveDictionary.ContainsKey(count) )
					{
						LiveMusicUnitData data = _liveDictionary[count];

						MasterLiveDetail.LiveDetail detail = SingletonMonoBehaviour<MasterDataManager>.instance.masterLiveDetail.Get(data.liveDetailId);
						if( detail != null )
						{
							if( detail.liveDataId == liveId )
							{
								result = true;
								break;
							}
						}
					}
				} 

				return result;
			}

			//対象の値がはいっているか
			public bool isSetMusicUnitData(int musicOrder)
			{
				bool result = false;

				if( _liveDictionary.ContainsKey(musicOrder) )
				{
					LiveMusicUnitData data = _liveDictionary[musicOrder];

					if( data.liveDetailId > 0 && data.unitId > 0 )
					{
						result = true;
					}
				}

				return result;
			}
		}
		#endregion

		#region メンバ変数
		/// <summary>
		/// Keyed by master tour live detail id.
		/// </summary>
		Dictionary<int, TourLiveDetailData> _dictionary = new Dictionary<int, TourLiveDetailData>();
		#endregion

		#region 初期化
		public WorkTourLiveDetailData()
		{
		}
		#endregion

		#region プロパティ
		public Dictionary<int, TourLiveDetailData> dictionary
		{
			get { return _dictionary; }
		}
		#endregion

		#region 処理
		/// <summary>
		/// Does nothing while the table holds any entry, including entries already created through
		/// SetWorkTourLiveDetailByAreaId.
		/// </summary>
		public void SetWorkTourLiveDetailDataList(int eventId)
		{
			if(_dictionary.Count == 0)
			{
				List<MasterTourLiveDetail.TourLiveDetail> list = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail.GetListWithEventIdOrderByIdAsc(eventId);

				for(int index = 0; index < list.Count; index++)
				{
					SetWorkTourLiveDetailInitial(list[index].id);
				}
			}
		}

		/// <summary>
		/// Returns null when the master table has no detail for this event, area and index;
		/// otherwise returns the shared object.
		/// </summary>
		public TourLiveDetailData SetWorkTourLiveDetailByAreaId(int eventId, int areaId, int areaIndex)
		{
			MasterTourLiveDetail.TourLiveDetail tourLiveDetail = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail.GetWithEventIdAndAreaIdAndAreaIndex(eventId, areaId, areaIndex);
			if( tourLiveDetail == null ) return null;

			return SetWorkTourLiveDetailInitial(tourLiveDetail.id);
		}

		/// <summary>
		/// A known id returns the stored object unchanged, so earlier song picks and status are
		/// kept.
		/// </summary>
		public TourLiveDetailData SetWorkTourLiveDetailInitial(int tourDetailId)
		{
			if( _dictionary.ContainsKey(tourDetailId) ) return _dictionary[tourDetailId];

			TourLiveDetailData tourData = new TourLiveDetailData();
			tourData.SetData(tourDetailId);

			MasterTourLiveDetail.TourLiveDetail data = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourLiveDetail.Get(tourDetailId);
			if( data != null )
			{
				// Pre-creates slots 0 to liveNum-1 with zeros, which is the key range that the
				// other loops expect.
				for( int index = 0 ; index < data.liveNum ; ++index )
					tourData.SetMusicUnitData(index, 0, 0);
			}

			_dictionary.Add(tourDetailId, tourData);

			return tourData;
		}

		public TourLiveDetailData GetTourLiveDetailData(int tourLiveDetailId)
		{
			TourLiveDetailData result = null;

			if( _dictionary.ContainsKey(tourLiveDetailId) )
			{
				result = _dictionary[tourLiveDetailId];
			}

			return result;
		}

		/// <summary>
		/// Every key from 0 to Count-1 must exist in the slot table. All zeros every field; Music
		/// keeps the order and unit; Unit keeps the order and live detail. Example: slot {2, 150,
		/// 7} with Music becomes {2, 0, 7}.
		/// </summary>
		public void ResetMusicUnitData(int tourLiveDetailId, eRecommendResetStatus type = eRecommendResetStatus.All)
		{
			if( _dictionary.ContainsKey(tourLiveDetailId) )
			{
				TourLiveDetailData tourLiveDetailData = _dictionary[tourLiveDetailId];

				for( int count = 0; count < tourLiveDetailData.liveDictionary.Count; count++ )
				{
					TourLiveDetailData.LiveMusicUnitData data = tourLiveDetailData.liveDictionary[count];

					switch( type )
					{
						case eRecommendResetStatus.All:
						{
							data.SetLiveMusicUnitData(0, 0 , 0);
						}break;
						case eRecommendResetStatus.Music:
						{
							data.SetLiveMusicUnitData(data.liveNum, 0, data.unitId);
						}break;
						case eRecommendResetStatus.Unit:
						{
							data.SetLiveMusicUnitData(data.liveNum, data.liveDetailId, 0);
						}break;
					}
				} 
			}
		}
		#endregion

		/// <summary>
		/// ツアーの曲順
		/// </summary>
		public enum eMusicNumber
		{
			/// <summary>
			/// Slot keys start at 0, so this value addresses the slot that
			/// SetWorkTourLiveDetailInitial creates first.
			/// </summary>
			ONE = 0,	// the first song
		}
	}
}
