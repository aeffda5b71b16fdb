/*
 * Base for per-frame helpers attached to a room object. It keeps the object passed to the
 * constructor and offers a check for whether the player currently has a given item selected.
 */
using UnityEngine;

namespace Stage
{
public abstract class RoomUpdateBase
{
	#region プロパティ
	private RoomObjectBase _objIns;
	protected RoomObjectBase objIns{get{return _objIns;}}
	#endregion
	

	#region 公開メソッド
	public RoomUpdateBase(RoomObjectBase objIns)
	{
		_objIns = objIns;
	}

	/// <summary>指定のシリアルIDをプレイヤーが選択中か</summary>
	protected bool IsChoosingItem(int serialID)
	{
		int itemIndex = RoomController.instance.selectItemIndex;

		// -1 means no item is selected.
		if (itemIndex != -1)
		{
			RoomItemBase item = RoomSingleton<RoomItemManager>.instance.GetRoomItem(itemIndex);
			if (item.workItemData._serialID == serialID)
			{

				/// アイテム選択中
				return true;
			}
		}
		return false;
	}

	public abstract void Update();
	#endregion
}
}
