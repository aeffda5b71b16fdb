/*
 * Keeps item indices grouped by sort order and keyed by an X sort value, and reassigns drawing
 * depths for one sort order at a time. Sort orders a group's entries by X and splits them into
 * runs using each item's direction from SortItemDir. It then passes each run to SortExec, which
 * sets depths offset from the sort order in steps of 10. _selectList is scratch state shared by
 * Sort and SortExec, and Init clears both collections.
 */
using System;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// アイテム描画順管理
	/// </summary>
	public class RoomSortOrderManager :RoomSingleton<RoomSortOrderManager>
	{
		public enum eSortDir
		{
			Center,
			Right,
			Left,
		}
		
		private Dictionary<int, Dictionary<int, int>> _data = new Dictionary<int, Dictionary<int, int>>();
		private List<int> _selectList = new List<int>();

		public Dictionary<int, Dictionary<int, int>> data 	{ get { return _data; } }
		public List<int> selectList 						{ get { return _selectList; } }

		public void Init()
		{
            _data.Clear();
            _selectList.Clear();
		}

		
		/// <summary>
		/// 追加 idx:参照キー
		/// </summary>
		public void Add(int idx, int sortOrder, int sortX)
		{
			if(!_data.ContainsKey(sortOrder))
			{
				_data[sortOrder] = new Dictionary<int, int>();
			}
			
			// Each (sortOrder, sortX) pair holds one index, so adding a second item with the same
			// sortX replaces the earlier one.
			_data[sortOrder][sortX] = idx;
		}
		
		/// <summary>
		/// 削除
		/// </summary>
		public void Remove(int idx, int sortOrder)
		{
			if(!_data.ContainsKey(sortOrder))
			{
				return;
			}
			
			// Only the first entry holding idx is removed. The break is required because changing
			// the dictionary while enumerating it would throw on the next step.
			foreach(int key in _data[sortOrder].Keys)
			{
				if(_data[sortOrder][key] == idx)
				{
					_data[sortOrder].Remove(key);
					break;
				}
			}
		}

		/// <summary>
		/// ソート
		/// </summary>
		public void Sort(int sortOrder)
		{
			// 対象データを抽出
			List<KeyValuePair<int, int>> sortList = new List<KeyValuePair<int, int>>(_data[sortOrder]);
			
			// ソート
			sortList.Sort
			(
                (x, y) =>
                {
                    return x.Key - y.Key;
                }
			);
			
			// 描画順を調整
			_selectList.Clear();
			RoomItemManager imcBox = RoomSingleton<RoomItemManager>.instance;
			RoomItemBase ri = null;
			eSortDir sortDir = eSortDir.Center;
			
			for(int i = 0; i < sortList.Count; i++)
			{
				ri = imcBox.GetRoomItem(sortList[i].Value);

				if(_selectList.Count > 0)
				{
                    // A new run starts when the item has a definite direction opposite to the
                    // previous item's, or when both are Center. For example, L, C, R stays one
                    // run, while L, R and C, C each split.
                    if((sortDir != eSortDir.Center && SortItemDir(ri) != eSortDir.Center && SortItemDir(ri) != sortDir)
                        || (sortDir == eSortDir.Center && SortItemDir(ri) == eSortDir.Center))
					{
						SortExec(sortOrder);
						sortDir = SortItemDir(ri);
						_selectList.Clear();
						_selectList.Add(sortList[i].Value);					
						continue;
					}
				}
				
                sortDir = SortItemDir(ri);
				_selectList.Add(sortList[i].Value);
			}
			
			// 残りの描画順を調整
			SortExec(sortOrder);
		}
		
		/// <summary>
		/// 描画順を調整
		/// </summary>
		private void SortExec(int sortOrder)
		{
			RoomItemManager imcBox = RoomSingleton<RoomItemManager>.instance;
			RoomItemBase ri = null;
			int depth = 0;
			// The first loop sums ±10 per directed item after the first, with Center items
			// following the last direction. The second loop then steps back from that total.
			// Example: a run of three Left items ends the first loop at -20, then gets
			// sortOrder-10, sortOrder and sortOrder+10. Three Right items get the mirror image:
			// +10, 0, -10.
			eSortDir basicDir = SortItemDir(imcBox.GetRoomItem(_selectList[0]));
			
			for(int i = 1; i < _selectList.Count; i++)
			{
				ri = imcBox.GetRoomItem(_selectList[i]);

				switch(SortItemDir(ri))
				{
				case eSortDir.Left:
					depth -= 10;
					basicDir = SortItemDir(ri);
					break;

				case eSortDir.Right:
					depth += 10;
					basicDir = SortItemDir(ri);
					break;

				case eSortDir.Center:
                    if(basicDir == eSortDir.Left)
                    {
                        depth -= 10;
                    }
                    else if(basicDir == eSortDir.Right)
                    {
                        depth += 10;
                    }
					break;
				}
			}
			
			for(int i = 0; i < _selectList.Count; i++)
			{
				ri = imcBox.GetRoomItem(_selectList[i]);

				switch(SortItemDir(ri))
				{
				case eSortDir.Left:	basicDir = eSortDir.Left; break;
				case eSortDir.Right:basicDir = eSortDir.Right;break;
				}
				
				switch(basicDir)
				{
				case eSortDir.Left:	depth += 10; 	break;
				case eSortDir.Right:depth -= 10;	break;
				}
				
				ri = imcBox.GetRoomItem(_selectList[i]);
				ri.SetSortDepth(sortOrder + depth);
			}
		}
		

		/// <summary>
		/// 描画方向を取得
		/// </summary>
		public eSortDir SortItemDir(RoomItemBase roomItem)
		{
			
			// 幅か高さ同じ長さなら、どっちでもいい
			if(roomItem.width == roomItem.height)
			{
				return eSortDir.Center;
			}

			if(roomItem.dirType == RoomDefine.eItemDir.Item_S)		// 南側
			{
				return (roomItem.width > roomItem.height) ? eSortDir.Left : eSortDir.Right;
			}
			else
			{
				return (roomItem.height > roomItem.width) ? eSortDir.Left : eSortDir.Right;
			}
		}
		
	}
}
