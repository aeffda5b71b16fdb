namespace Stage
{
	/// <summary>
	/// ルームコントローラの共通シングルトン（自室・他人の部屋・チュートリアルのどれか１つが入る）
	/// </summary>
	public abstract class RoomControllerBaseSingleton : RoomControllerBase<RoomControllerBaseSingleton>
	{
	}
}
