/*
 * Keeps a list of registered character balloons and hands out depth values for them. The depth
 * restarts at 7000 while at most one balloon is active, and it grows by 10 on each further call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Stage
{
	public class RoomBalloonManager : RoomSingleton<RoomBalloonManager>
	{
		public const int BALLOON_CHILD_OBJECT_COUNT = 10;

		private List<RoomCharacterBalloon> _balloonList = new List<RoomCharacterBalloon>();
		public List<RoomCharacterBalloon> balloonList
		{
			get { return _balloonList; }
		}
		private int _depth;

		public void Entry(RoomCharacterBalloon balloonIns)
		{
			_balloonList.Add(balloonIns);
		}

		public void Remove(RoomCharacterBalloon balloonIns)
		{
			for (int i = 0; i < _balloonList.Count; i++)
			{
				if (_balloonList[i] == balloonIns)
				{
					_balloonList.RemoveAt(i);
					break;
				}
			}
		}

		private int GetActiveBalloonNum()
		{
			int num = 0;
			for (int i = 0; i < _balloonList.Count; i++)
			{
				if (_balloonList[i].gameObject.activeSelf)
				{
					num++;
				}
			}
			return num;
		}

		public int GetDepth()
		{
			// With three active balloons and a stored depth of 7000, successive calls return 7010,
			// 7020, 7030, and the next call after the active count drops to one returns 7000.
			bool flag = this.GetActiveBalloonNum() <= 1;
			if (flag)
			{
				this._depth = 7000;
			}
			else
			{
				this._depth += 10;
			}
			return this._depth;
		}
	}
}
