/*
 * Builds one event's per-area tour progress from master tour-area rows, keyed by area id, and
 * works out each area's unlock status from attendance thresholds on other areas.
 * CreateTourAreaDataList fills the table once. Each entry takes its live details from the shared
 * WorkTourLiveDetailData in WorkDataManager, so both tables hold the same detail objects.
 * UpdateStatus must run before UpdateDatailDataStatus and GetNextTourArea, which read the status
 * it writes. GetOpenAreaDataList calls UpdateStatus itself, then previews which areas a new
 * attendance figure would unlock.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	public class WorkTourAreaData 
	{
		#region Enum
		/// <summary>
		/// Inavailable has the same value as Close, so any status check treats the two as one
		/// state.
		/// </summary>
		public enum eStatus
		{
			Close,
			Visible,
			Open,
			Inavailable = Close,
		}
		#endregion

		#region データクラス
		/// <summary>
		/// One area's master row plus its progress: attendance count, last reached area index and
		/// the live detail objects for area indexes 1 to 5.
		/// </summary>
		public class TourAreaData
		{
			#region メンバ変数
			MasterTourArea.TourArea						_tourArea			= null;
			eStatus										_status				= eStatus.Close;
			/// <summary>
			/// Keys 1 to 7 are read as area ids in UpdateStatus; each value is the attendance that
			/// area must reach, e.g. {2: 300} means area 2 needs at least 300.
			/// </summary>
			Dictionary<int, int>						_needAreaDictionary	= new Dictionary<int, int>();
			Dictionary<int, int>						_openAreaDicitonary	= new Dictionary<int, int>();
			/// <summary>
			/// Keyed by each detail's own area index; the values are the same objects held in
			/// WorkTourLiveDetailData's table, so status changes made through either table are seen
			/// by both.
			/// </summary>
			Dictionary<int, WorkTourLiveDetailData.TourLiveDetailData> _tourLiveDetailDictionary
				= new Dictionary<int, WorkTourLiveDetailData.TourLiveDetailData>();
			ObscuredInt									_attendanceNum		= 0;
			ObscuredInt									_lastAreaIndex		= 0;
			#endregion

			#region Getter
			/// <summary>
			/// These getters return 0 or an empty string until SetInitialData has found a master
			/// row.
			/// </summary>
			public ObscuredInt						GetId()							{ return _tourArea != null ? (int)_tourArea.id : 0; }
			public ObscuredString					GetAreaName()					{ return _tourArea != null ? (string)_tourArea.name : string.Empty; }
			public ObscuredInt 						GetBaseId()						{ return _tourArea != null ? (int)_tourArea.baseId : 0; }
			public ObscuredInt						GetMaxAudience()				{ return _tourArea != null ? (int)_tourArea.maxAudience : 0; }
			public Dictionary<int, int>				needAreaDictionary				{ get { return _needAreaDictionary; } }
			public Dictionary<int, int>				openAreaDicitonary				{ get { return _openAreaDicitonary; } }
			public Dictionary<int, WorkTourLiveDetailData.TourLiveDetailData> tourLiveDetailDictionary { get { return _tourLiveDetailDictionary; } }
			
			public ObscuredInt						GetAttendanceNum()				{ return _attendanceNum; }
			public ObscuredInt						GetLastAreaIndex()				{ return _lastAreaIndex; }
			public eStatus							status							{ get { return _status; } set { _status = value; } }
			#endregion

			#region Set
			/// <summary>
			/// The need and open tables are filled only while empty, so a second call keeps the
			/// first row's thresholds while still replacing the master row and progress. The detail
			/// loop reads data.id, so id must exist in the master table.
			/// </summary>
			public void SetInitialData(int id, int attendanceNum, int lastAreaIndex, int eventId)
			{
				//AreaData初期化
				MasterTourArea.TourArea data = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourArea.Get(id);
				if( data != null )
				{
					_tourArea			= data;
					_attendanceNum		= attendanceNum;
					_lastAreaIndex		= lastAreaIndex;

					if( needAreaDictionary.Count == 0 )
					{
						needAreaDictionary.Add(1, data.needAreaValue1);
						needAreaDictionary.Add(2, data.needAreaValue2);
						needAreaDictionary.Add(3, data.needAreaValue3);
						needAreaDictionary.Add(4, data.needAreaValue4);
						needAreaDictionary.Add(5, data.needAreaValue5);
						needAreaDictionary.Add(6, data.needAreaValue6);
						needAreaDictionary.Add(7, data.needAreaValue7);
					}

					if( openAreaDicitonary.Count == 0 )
					{
						openAreaDicitonary.Add(1, data.isOpenAreaId1);
						openAreaDicitonary.Add(2, data.isOpenAreaId2);
						openAreaDicitonary.Add(3, data.isOpenAreaId3);
						openAreaDicitonary.Add(4, data.isOpenAreaId4);
						openAreaDicitonary.Add(5, data.isOpenAreaId5);
						openAreaDicitonary.Add(6, data.isOpenAreaId6);
						openAreaDicitonary.Add(7, data.isOpenAreaId7);
					}
				}

				WorkTourLiveDetailData workTourLiveDetail = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData;

				int areaIndex = 0;
				// Asks for area indexes 1 to 5; indexes with no master detail come back null and
				// are skipped.
				for( int index = 0; index < 5; index++ )
				{
					areaIndex = index + 1;

					WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = workTourLiveDetail.SetWorkTourLiveDetailByAreaId(eventId, data.id, areaIndex);

					// The shared table returns an existing object for a known detail id, so no
					// copy is made; a second detail with the same area index is ignored.
					if( tourLiveDetailData == null || _tourLiveDetailDictionary.ContainsKey(tourLiveDetailData.GetAreaIndex()) ) continue;

					_tourLiveDetailDictionary.Add(tourLiveDetailData.GetAreaIndex(), tourLiveDetailData);
				}
			}

			/// <summary>
			/// Changes progress only; status stays as it is until UpdateStatus runs again.
			/// </summary>
			public void SetData(int attendanceNum, int lastAreaIndex)
			{
				_attendanceNum = attendanceNum;
				_lastAreaIndex = lastAreaIndex;
			}
			#endregion
		}
		#endregion

		#region メンバ変数
		Dictionary<int, TourAreaData> _dictionary = new Dictionary<int, TourAreaData>();
		#endregion

		#region 初期化
		public WorkTourAreaData()
		{
		}
		#endregion

		#region プロパティ
		public Dictionary<int, TourAreaData> dictionary
		{
			get { return _dictionary; }
		}
		#endregion

		#region 処理
		/// <summary>
		/// Runs once: while the table is non-empty, later calls do nothing, even for another
		/// eventId. Every area starts with attendance 0 and last index 0.
		/// </summary>
		public void CreateTourAreaDataList(int eventId)
		{
			if( _dictionary.Count == 0 )
			{
				List<MasterTourArea.TourArea> list = SingletonMonoBehaviour<MasterDataManager>.instance.masterTourArea.GetListWithEventIdOrderByIdAsc(eventId);

				for( int index = 0; index < list.Count; index++ )
				{
					TourAreaData data = new TourAreaData();
					data.SetInitialData(list[index].id, 0, 0, eventId);

					_dictionary.Add(list[index].id, data);
				}
			}
		}

		/// <summary>
		/// First pass resets every area to Close and sets Open when each listed need area has
		/// reached its threshold. Second pass sets Visible on non-Open areas whose
		/// positive-threshold need areas are all Open. The second pass depends on the Open results
		/// of the first. Example: area 1 has no needs and becomes Open; area 3 needs 500 on area 1,
		/// which has 200, so area 3 stays Close after pass one and becomes Visible in pass two.
		/// </summary>
		public void UpdateStatus()
		{
			foreach( KeyValuePair<int, TourAreaData> pair in _dictionary )
			{
				TourAreaData tourAreaData = _dictionary[pair.Key];
				tourAreaData.status = eStatus.Close;

				bool isOpenFlg = true;
				foreach( KeyValuePair<int,int> needPair in tourAreaData.needAreaDictionary )
				{
					// A need key that is not an area id in this table is skipped, as in the Visible
					// pass below.
					if( !_dictionary.ContainsKey(needPair.Key) ) continue;

					TourAreaData needTourAreaData = _dictionary[needPair.Key];
					// A zero threshold is met by the starting attendance of 0.
					if( needTourAreaData.GetAttendanceNum() < needPair.Value )
					{
						isOpenFlg = false;
						break;
					}
				}

				if( isOpenFlg )
				{
					tourAreaData.status = eStatus.Open;
				}
			}

			foreach( KeyValuePair<int, TourAreaData> pair in _dictionary )
			{
				TourAreaData tourAreaData = _dictionary[pair.Key];

				if( tourAreaData.status == eStatus.Open ) continue;

				bool isVisibleFlg = true;
				foreach( KeyValuePair<int,int> needPair in tourAreaData.needAreaDictionary )
				{
					// Thresholds of 0 or below are not requirements for visibility.
					if( needPair.Value <= 0 ) continue;

					if( _dictionary.ContainsKey(needPair.Key) )
					{
						if( _dictionary[needPair.Key].status != eStatus.Open )
						{
							isVisibleFlg = false;
							break;
						}
					}
				}

				if( isVisibleFlg )
				{
					tourAreaData.status = eStatus.Visible;
				}
			}
		}

		/// <summary>
		/// Re-runs the Open test on every area that is not yet Open, using areaAudienceNum in place
		/// of area areaId's attendance, and returns the ids that would open. Statuses are not
		/// changed. Example: area 4 needs 1000 on area 2, which has 800; calling with (2, 1000)
		/// returns [4].
		/// </summary>
		public List<int> GetOpenAreaDataList(int areaId, int areaAudienceNum)
		{
			UpdateStatus();

			List<int> returnList = new List<int>();

			foreach( KeyValuePair<int, TourAreaData> pair in _dictionary )
			{
				TourAreaData tourAreaData = pair.Value;

				if( tourAreaData.status == eStatus.Open ) continue;

				bool isOpenFlg = true;
				foreach( KeyValuePair<int,int> needPair in tourAreaData.needAreaDictionary )
				{
					if( !_dictionary.ContainsKey(needPair.Key) ) continue;

					TourAreaData needTourAreaData = _dictionary[needPair.Key];
					int areaAudience = needTourAreaData.GetAttendanceNum();

					if( needTourAreaData.GetId() == areaId ) areaAudience = areaAudienceNum;

					if( areaAudience < needPair.Value )
					{
						isOpenFlg = false;
						break;
					}
				}

				if( isOpenFlg )
				{
					returnList.Add(pair.Value.GetId());
				}
			}

			return returnList;
		}

		/// <summary>
		/// First pass marks details Clear up to each Open area's last index. Second pass opens
		/// details whose requirements are met and returns the ids opened through the need-live
		/// path.
		/// </summary>
		public List<int> UpdateDatailDataStatus()
		{
			List<int> returnList = new List<int>();

			WorkTourLiveDetailData workLiveDetailData = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData;

			foreach( KeyValuePair<int, TourAreaData> areaDataPair in _dictionary )
			{
				TourAreaData tourAreaData = _dictionary[areaDataPair.Key];
				if( tourAreaData.status != eStatus.Open ) continue;

				// Together with the next line, this skips areas whose last index is 0 or has no
				// detail.
				if( tourAreaData.GetLastAreaIndex() > 0 && !tourAreaData.tourLiveDetailDictionary.ContainsKey(tourAreaData.GetLastAreaIndex()) ) continue;
				if( tourAreaData.GetLastAreaIndex() == 0 ) continue;

				// Stops at the first detail above the last index, so it relies on details being
				// enumerated in ascending index, as SetInitialData adds them. Example: last index
				// 3 clears indexes 1, 2 and 3.
				foreach( KeyValuePair<int, WorkTourLiveDetailData.TourLiveDetailData> detailPair in tourAreaData.tourLiveDetailDictionary )
				{
					if( detailPair.Value.GetAreaIndex() <= tourAreaData.GetLastAreaIndex() )
					{
						WorkTourLiveDetailData.TourLiveDetailData tourLiveDetailData = tourAreaData.tourLiveDetailDictionary[detailPair.Key];
						tourLiveDetailData.SetStatus(WorkTourLiveDetailData.eStatus.Clear);
					}
					else
					{
						break;
					}
				}
			}


			foreach( KeyValuePair<int, TourAreaData> areaDataPair in _dictionary )
			{
				TourAreaData tourAreaData = _dictionary[areaDataPair.Key];
				if( tourAreaData.status != eStatus.Open ) continue;

				foreach( KeyValuePair<int, WorkTourLiveDetailData.TourLiveDetailData> detailPair in tourAreaData.tourLiveDetailDictionary )
				{
					WorkTourLiveDetailData.TourLiveDetailData detail = detailPair.Value;

					if( detail.status == WorkTourLiveDetailData.eStatus.Clear ) continue;
					if( detail.status == WorkTourLiveDetailData.eStatus.Open ) continue;

					// A detail with no required live opens directly and is not added to the
					// returned list.
					if( detail.GetNeedLiveId() == 0 )
					{
						detail.SetStatus(WorkTourLiveDetailData.eStatus.Open);
						continue;
					}

					//必要ライブを確認
					if( !workLiveDetailData.dictionary.ContainsKey(detail.GetNeedLiveId()) ) continue;

					WorkTourLiveDetailData.TourLiveDetailData needDetail = workLiveDetailData.dictionary[detail.GetNeedLiveId()];

					//必須ライブをクリアしているか
					if( needDetail.status == WorkTourLiveDetailData.eStatus.Clear )
					{
						// Index 1 has no previous index 0 in the table, so it can only open
						// through the no-need-live branch above.
						int order = detail.GetAreaIndex();
						int prevOrder = order - 1;
						if( !tourAreaData.tourLiveDetailDictionary.ContainsKey(order)
						   || !tourAreaData.tourLiveDetailDictionary.ContainsKey(prevOrder) ) continue;

						//前のオーダーをクリアしているか
						WorkTourLiveDetailData.TourLiveDetailData prevDetail = tourAreaData.tourLiveDetailDictionary[prevOrder];

						if( prevDetail.status == WorkTourLiveDetailData.eStatus.Clear )
						{
							detail.SetStatus(WorkTourLiveDetailData.eStatus.Open);
							returnList.Add(detail.GetId());
							// At most one detail per area is opened through this path on each
							// call.
							break;
						}
					}
				}
			}

			return returnList;
		}

		/// <summary>
		/// Among Visible areas that need baseAreaId with a positive threshold, returns the one with
		/// the lowest threshold; on a tie the first enumerated is kept, and null is returned when
		/// none match. Example: area 5 needs 1000 and area 6 needs 600 on the base, so area 6 is
		/// returned.
		/// </summary>
		public TourAreaData GetNextTourArea(int baseAreaId)
		{
			TourAreaData returnData = null;

			foreach( KeyValuePair<int, TourAreaData> pair in _dictionary )
			{
				if( pair.Value.status != eStatus.Visible ) continue;

				if( pair.Value.needAreaDictionary.ContainsKey(baseAreaId) && pair.Value.needAreaDictionary[baseAreaId] > 0 )
				{
					int needAreadiff = pair.Value.needAreaDictionary[baseAreaId];

					if( returnData == null || needAreadiff < returnData.needAreaDictionary[baseAreaId] )
					{
						returnData = pair.Value;
					}
				}
			}

			return returnData;
		}
		#endregion
	}
}
