/*
 * Keeps start and end timestamps of schedules in one list per eScheduleType, with each entry
 * tagged by an integer type. AddSchedule widens an existing entry of the same type when the new
 * window overlaps one of its edges, and otherwise appends. GetActiveSchedule returns the first
 * entry whose window contains the server's current time. GetNextSchedule returns the entry with
 * the earliest start still in the future.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// スケジュールを保持する
	/// </summary>
	public class WorkScheduleData
	{
		/// <summary>
		/// Sizes the list array and equals eScheduleType.Max; a scheduleType at or beyond it would
		/// index past the array.
		/// </summary>
		private const int SCHEDULE_TYPE_NUM = 1;

		public const int GUERRILLA_MAX_NUM = 50; //ゲリラ上限（講義用だが、万が一にこの値を超えないように上限を設定しておく）

		/// <summary>
		/// スケジュールタイプ
		/// </summary>
		public enum eScheduleType : int
		{
			Guerrilla = 0,//ゲリラ

			Max,//数
		}

		/// <summary>
		/// スケジュールデータ
		/// </summary>
		public class ScheduleData
		{
			private ObscuredInt _type;
			public ObscuredInt type{ get{ return _type; }}

			private ObscuredLong _startStamp;
			public ObscuredLong startStamp{ get{ return _startStamp; } set{ _startStamp = value; } }

			private ObscuredLong _endStamp;
			public ObscuredLong endStamp{ get{ return _endStamp; } set{ _endStamp = value; } }
			
			public ScheduleData (int type, long start, long end)
			{
				_type = type;
				_startStamp = start;
				_endStamp = end;
			}
		}

		//リスト
		List<ScheduleData>[] _scheduleList = new List<ScheduleData>[SCHEDULE_TYPE_NUM];

		//コンストラクタ
		public WorkScheduleData()
		{
			for(int i = 0 ; i < SCHEDULE_TYPE_NUM ; i++) 
			{
				_scheduleList[i] = new List<ScheduleData>();
			}
		}
		
		/// <summary>
		/// スケジュールを登録する
		/// </summary>
		/// <param name="scheduleType"></param>
		/// <param name="type"></param>
		/// <param name="start"></param>
		/// <param name="end"></param>
		public void AddSchedule(eScheduleType scheduleType, int type, long start, long end)
		{
			List<ScheduleData> list = _scheduleList[(int)scheduleType];
			bool add_flag = true;
			for(int i = 0 ; i < list.Count ; i++) 
			{
				if(type != list[i].type)
					continue;	//種別が違う場合は次へ
				//期間が重なる場合は既存のスケジュールを広げる
				if(start < list[i].startStamp && list[i].startStamp <= end) 
				{
					// Traced with an existing entry of 100–200: adding 50–150 moves the start to
					// 50, adding 150–300 moves the end to 300, and adding 50–300 moves both. A
					// window inside the existing one, such as 120–180, or an identical window
					// meets neither test and is appended as a separate entry.
					list[i].startStamp = start;
					add_flag = false;
				}
				if(start <= list[i].endStamp && list[i].endStamp < end) 
				{
					list[i].endStamp = end;
					add_flag = false;
				}
				// Stops at the first entry widened, so a new window bridging two existing entries
				// extends only the first and leaves them separate.
				if(add_flag == false)
					break;
			}
			if(add_flag == true) 
			{
				ScheduleData work = new ScheduleData(type, start, end);
				list.Add(work);
			}
		}
		
		/// <summary>
		/// 現在有効なスケジュールを取得する
		/// </summary>
		/// <param name="scheduleType">スケジュールタイプ</param>
		/// <param name="type">タイプ(特に指定のない場合は、どのタイプでも)</param>
		/// <returns>スケジュールデータ、なければnull</returns>
		public ScheduleData GetActiveSchedule(eScheduleType scheduleType, int type = -1)
		{
			ScheduleData ret = null;

			List<ScheduleData> list = _scheduleList[(int)scheduleType];
			long now = TimeUtil.GetServerTimeStamp();
			for(int i = 0 ; i < list.Count ; i++) 
			{
				// The default type of -1 accepts every type.
				if(type != -1 && type != list[i].type)
				{
					continue;
				}
				// Both ends are inclusive; with several matches, the first in insertion order
				// wins, not the earliest.
				if(list[i].startStamp <= now && now <= list[i].endStamp) 
				{
					//現在有効なスケジュールが見つかった
					ret = list[i];
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// 次に始まるスケジュールを取得する
		/// </summary>
		/// <param name="scheduleType">スケジュールタイプ</param>
		/// <param name="type">取得するスケジュールの種別、-1:なし</param>
		/// <returns>スケジュールデータ</returns>
		public ScheduleData GetNextSchedule(eScheduleType scheduleType, int type = -1)
		{
			ScheduleData ret = null;

			List<ScheduleData> list = _scheduleList[(int)scheduleType];
			long now = TimeUtil.GetServerTimeStamp();
			for(int i = 0 ; i < list.Count ; i++) 
			{
				if(type != -1 && type != list[i].type)
				{
					continue;
				}

				//まだ始まっていないスケジュールで、現在登録しているものより近いものがあったら登録する。
				if(now < list[i].startStamp) 
				{
					if(ret != null) 
					{
						// Only strictly future entries reach this point, so one starting at
						// exactly now is never returned; the strict comparison keeps the
						// earlier-listed entry when start times are equal.
						if(list[i].startStamp < ret.startStamp)
						{
							ret = list[i];
						}
					}
					else
					{
						ret = list[i];
					}
				}
			}
			return ret;
		}

	}
}
