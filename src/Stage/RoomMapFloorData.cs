/*
 * Holds one floor cell's state: the index of the item placed on it (-1 for none) and the Walk and
 * Wait flags. Placing an item clears Walk, and removing it restores Walk.
 */
using UnityEngine;
using System.Collections;

namespace Stage
{
	public class RoomMapFloorData
	{
		public enum FlagType
		{
			Walk,
			Wait,
			Max,
		}

		private int _itemIndex;
		private BitArray _flag = new BitArray( (int)FlagType.Max );
		//==============================
		// <getter / setter>
		//==============================
		public int itemIndex { get { return _itemIndex; } }
		// </getter / setter>

		public void Init()
		{
			_itemIndex = -1;
			// After Init the cell is empty and both Walk and Wait are true.
			_flag.SetAll( true );
		}

		public void SetFlag( FlagType flagType, bool flag )
		{
			_flag.Set( (int)flagType, flag );
		}

		public bool IsFlag( FlagType flagType )
		{
			return _flag.Get( (int)flagType );
		}

		public bool IsWalk() { return _flag.Get( (int)FlagType.Walk ); }
		public bool IsWait() { return _flag.Get( (int)FlagType.Wait ); }


		public void SetItemFlagOn( int setItemIndex )
		{
			_itemIndex = setItemIndex;
			// Wait is left as it is.
			_flag.Set( (int)FlagType.Walk, false );
		}
		public void SetItemFlagOff()
		{
			_itemIndex = -1;
			_flag.Set( (int)FlagType.Walk, true );
		}
	}
}
