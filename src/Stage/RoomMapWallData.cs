/*
 * Records which item index occupies a wall cell, with -1 meaning none.
 */
using UnityEngine;

namespace Stage
{
	public class RoomMapWallData
	{
		private int _itemIndex;
		//==============================
		// <getter / setter>
		//==============================
		public int itemIndex { get { return _itemIndex; } }
		// </getter / setter>

		public void Init()
		{
			_itemIndex = -1;
		}

		public void SetItemFlagOn( int setItemIndex )
		{
			_itemIndex = setItemIndex;
		}

		public void SetItemFlagOff()
		{
			_itemIndex = -1;
		}

		public bool IsItem()
		{
			// Returns true when no item is recorded, as after Init or SetItemFlagOff.
			return ( _itemIndex == -1 )? true : false;
		}
	}
}
