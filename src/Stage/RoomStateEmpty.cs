namespace Stage
{
	/// <summary>
	/// 何もしないアイテム用ステート.
	/// </summary>
	public class RoomStateEmpty : RoomStateBase
	{
		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init()
		{
		}
		
		/// <summary>
		/// 後処理.
		/// </summary>
		public override void After()
		{
		}
		
		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
		}
		
		/// <summary>
		/// ステートを変更する.
		/// </summary>
		public override void ChangeState(RoomObjectBase.eState changeState)
		{
		}
	}
}
