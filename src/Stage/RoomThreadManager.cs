/*
 * Lazily created singleton that runs actions as ParallelJob instances and tracks each one by an ID
 * from StageSpineUniqueIdCreater, sized by LeanThreadPool's thread maximum. Callers StartJob, poll
 * isDone, then call EndJob to release the ID. StopJob and DeleteInstance block until every tracked
 * job has finished.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Cute;
using UnityEngine;

namespace Stage
{
	public class RoomThreadManager
	{
		private Dictionary<uint, ParallelJob> _jobDic;	// 簡易スレッド
		private StageSpineUniqueIdCreater _uniqueIdCreater;	// ジョブのユニークID生成
		
		private RoomThreadManager()
		{
			_jobDic = new Dictionary<uint, ParallelJob>();
			_uniqueIdCreater = new StageSpineUniqueIdCreater(LeanThreadPool.Instance.threadMax);
		}

		private static RoomThreadManager _instance = null;
		public static void CreateInstance()
		{
			if(_instance == null)
			{
				_instance = new RoomThreadManager();
			}
		}
		
		public static void DeleteInstance()
		{
			if(_instance != null)
			{
				_instance.StopJob();
			}
			_instance = null;
		}

		public static RoomThreadManager instance
		{
			get { return _instance; }
		}
		
		public void StopJob()
		{
			if(_jobDic.Count > 0)
			{
				bool isDone = false;
				
				while(!isDone)
				{
					// Polls every 17 ms with no timeout, blocking the calling thread until all
					// jobs report done.
					Thread.Sleep(17);
					isDone = true;
					
					foreach(ParallelJob job in _jobDic.Values)
					{
						if(!job.isDone)
						{
							isDone = false;
							break;
						}
					}
				}
				
				_jobDic.Clear();
				_uniqueIdCreater.Clear();
			}
		}

		public uint StartJob(Action action)
		{
			var job = ParallelJob.Dispatch(action);
			uint uniqueId = _uniqueIdCreater.GetCreateUniqueId();
			_jobDic.Add(uniqueId, job);
			
			return uniqueId;
		}

		public bool isDone(uint uniqueId)
		{
			// An ID that was never issued or has already been ended throws KeyNotFoundException.
			return _jobDic[uniqueId].isDone;
		}

		public void EndJob(uint uniqueId)
		{
			var job = _jobDic[uniqueId];
			// Ending an unfinished job does nothing, so the caller must call again after isDone
			// returns true.
			if (!job.isDone)
			{
				return;
			}
			
			_jobDic.Remove(uniqueId);
			_uniqueIdCreater.RemoveUniqueId(uniqueId);
		}
	}
}
