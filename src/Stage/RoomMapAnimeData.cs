/*
 * Keeps a list of animation entries for room items, at most one per item index, plus a use flag.
 * IsSet reports whether entries are waiting while the data is not in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Stage
{
	public class RoomMapAnimeData
	{
		public enum FlagType
		{
			Use,
			Max,
		}

		public struct AnimeData
		{
			public int  _itemIndex;
			public int  _itemAnimePosNo;
			public bool _itemAnimeReverse;
			public bool _isAnimeMulti;

			public AnimeData( int itemIndex, int itemAnimePosNo, bool itemAnimeReverse, bool isAnimeMulti )
			{
				_itemIndex        = itemIndex;
				_itemAnimePosNo   = itemAnimePosNo;
				_itemAnimeReverse = itemAnimeReverse;
				_isAnimeMulti     = isAnimeMulti;
			}
		}

		private BitArray            _flag          = new BitArray( (int)FlagType.Max );
		private List<AnimeData>     _animeDataList = new List<AnimeData>();

		//==============================
		// <getter / setter>
		//==============================
		public List<AnimeData> animeDataList { get { return _animeDataList; } }
		// </getter / setter>

		//==============================
		// <PUBLIC>
		//==============================
		public void Init()
		{
			_animeDataList.Clear();
		}

		public void Add( int itemIndex, int itemAnimePosNo, bool itemAnimeReverse, bool isAnimeMulti )
		{
			// A duplicate item index is ignored, so adding the same item twice keeps the first
			// entry's settings.
			for( int index = 0, max = _animeDataList.Count; index < max; index++ )
			{
				if( _animeDataList[index]._itemIndex == itemIndex ) return;
			}
			_animeDataList.Add( new AnimeData( itemIndex, itemAnimePosNo, itemAnimeReverse, isAnimeMulti ) );
		}

		public void Remove( int itemIndex )
		{
			// Only the first match is removed. The break also stops the loop from reading past the
			// shortened list, since max is not updated.
			for( int index = 0, max = _animeDataList.Count; index < max; index++ )
			{
				if( _animeDataList[index]._itemIndex == itemIndex )
				{
					_animeDataList.RemoveAt( index );
					break;
				}
			}
		}

		public void              UseOn()           { _flag.Set( (int)FlagType.Use, true  ); }
		public void              UseOff()          { _flag.Set( (int)FlagType.Use, false ); }
		public bool              IsUse()           { return _flag.Get( (int)FlagType.Use ); }

		/// <summary>
		/// True only when Use is off and at least one entry exists. For example, two entries with
		/// Use off gives true, and the same entries with Use on gives false.
		/// </summary>
		public bool              IsSet()           { if( IsUse() ) return false; return ( _animeDataList.Count == 0 )? false: true; }
		// </PUBLIC>
	}
}
