namespace Stage
{
	/// <summary>
	/// 部屋のステートベース.
	/// </summary>
	public abstract class RoomStateBase
	{
		/// <summary>
		/// 初期化.
		/// </summary>
		public abstract void Init();

		/// <summary>
		/// 初期化.
		/// </summary>
		public virtual void Init(object obj)
		{
		}
		
		/// <summary>
		/// 後処理.
		/// </summary>
		public virtual void After()
		{
		}
		
		/// <summary>
		/// 更新.
		/// </summary>
		public abstract void Update();
		
		/// <summary>
		/// ステートを変更する.
		/// </summary>
		public abstract void ChangeState(RoomObjectBase.eState changeState);
	}
}
