/*
 * Makes a selected room object flash. Init restarts the flashing timer with a color type, and each
 * Update applies the color that RoomFlashingColor.Update returns.
 */
using UnityEngine;

namespace Stage
{
public class RoomUpdateSelect : RoomUpdateBase
{
	private RoomFlashingColor _flashingColor = new RoomFlashingColor();
	public RoomFlashingColor flashingColor { get { return _flashingColor; } }

	public RoomUpdateSelect( RoomObjectBase objIns )
		: base( objIns )
	{
	}

	public void Init( RoomDefine.eColor colorType )
	{
		_flashingColor.InitTime();
		_flashingColor.colorType = colorType;
	}

	public override void Update()
	{
		objIns.SetColor(_flashingColor.Update());
	}
}
}
