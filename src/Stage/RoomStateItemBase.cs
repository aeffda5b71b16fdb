namespace Stage
{
	/// <summary>
	/// 部屋のステートベース.
	/// </summary>
	public abstract class RoomStateItemBase : RoomStateBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateItemBase(RoomItemBase ins)
		{
			_itemIns = ins;
		}
		
		/// <summary>
		/// アイテムのインスタンスを取得.
		/// </summary>
		public RoomItemBase itemIns
		{
			get { return _itemIns; }
		}
		
		/// <summary>
		/// ステートを変更する.
		/// </summary>
		public override void ChangeState(RoomObjectBase.eState changeState)
		{
			// The item owns the state switch, so states only forward the request to it.
			_itemIns.ChangeState(changeState);
		}

		/// <summary>
		/// 部屋アイテムのインスタンス.
		/// </summary>
		RoomItemBase _itemIns;
	}
}
