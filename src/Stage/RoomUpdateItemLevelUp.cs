/*
 * Shows a level-up gauge on an item. The gauge is created hidden in the constructor, given the
 * item index by Init, and refreshed on every Update from the item's remaining level-up time.
 */
using UnityEngine;

namespace Stage
{
public class RoomUpdateItemLevelUp : RoomUpdateBase
{
	private RoomLevelUpGauge _levelUpGauge;
	public RoomLevelUpGauge levelUpGauge { get { return _levelUpGauge; } }

	public RoomUpdateItemLevelUp( RoomObjectBase objIns )
		: base( objIns )
	{
		_levelUpGauge = RoomUtil.AddChildGetComponent<RoomLevelUpGauge>( (objIns as RoomItemBase).itemRootObj, "Prefabs/Room/Parts/RoomLevelUpGauge" );
		SetActiveLevelUpGauge( false );
	}
	public void SetActiveLevelUpGauge( bool active )
	{
		if ( _levelUpGauge == null ) {
			return;
		}
		_levelUpGauge.gameObject.SetActive( active );
	}
	
	public void Init( int itemIndex )
	{
		_levelUpGauge.Init( itemIndex );
	}

	public override void Update()
	{
		RoomItemBase itemIns = objIns as RoomItemBase;
		// The second value is the elapsed time: a levelUpTime of 600 with 200 remaining gives 400.
		_levelUpGauge.SetParam(itemIns.GetLevelUpRemainTimeParsent(), (int)((int)itemIns.workItemData._masterDetail.levelUpTime - itemIns.GetLevelUpRemainTime()));
	}
}
}
