namespace Stage
{
	/// <summary>
	/// ルームのジョイント管理（シーンの開始時に生成し、終了時に破棄する）
	/// </summary>
	public class RoomJointManager : RoomSingleton<RoomJointManager>
	{
	}
}
