using UnityEngine;

namespace Stage.Cyalume
{
	/// <summary>
	/// Follows a glow stick choreography in time; the 2D and 3D glow stick controllers ask it for
	/// the entry to show now.
	/// </summary>
	public class CyalumeControllerCommon
	{
		/// <summary>
		/// The entry in effect and its place in the choreography; no data before the first entry.
		/// </summary>
		public struct ChoreographyInfo
		{
			public ChoreographyCyalume.ChoreographyCyalumeData choreographyData;
			public int index;
		}

		private ChoreographyCyalume _choreographyCyalume = null;
		public ChoreographyCyalume choreographyCyalume
		{
			get { return _choreographyCyalume; }
			set { _choreographyCyalume = value; }
		}

		private float _choreographyTime = 0f;
		/// <summary>
		/// Seconds into the choreography. It runs on by itself; in a live it is set from the
		/// music every frame.
		/// </summary>
		public float choreographyTime
		{
			get { return _choreographyTime; }
			set { _choreographyTime = value; }
		}

		public void Start()
		{
			_choreographyTime = 0f;
		}

		public void Update()
		{
			_choreographyTime += Time.deltaTime;
		}

		/// <summary>
		/// The last entry whose start time has come.
		/// </summary>
		public ChoreographyInfo getNowChoreographyCyalumeData()
		{
			ChoreographyInfo info = new ChoreographyInfo();
			info.index = -1;
			if (_choreographyCyalume == null)
			{
				return info;
			}
			for (int i = 0; i < _choreographyCyalume._choreographyDataList.Count; i++)
			{
				if (_choreographyCyalume._choreographyDataList[i]._startTime > _choreographyTime)
				{
					break;
				}
				info.choreographyData = _choreographyCyalume._choreographyDataList[i];
				info.index = i;
			}
			return info;
		}
	}
}
