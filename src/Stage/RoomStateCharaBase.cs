namespace Stage
{
	/// <summary>
	/// 部屋のステートベース.
	/// </summary>
	public abstract class RoomStateCharaBase : RoomStateBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaBase(RoomCharacter ins)
		{
			_charaIns = ins;
		}
		
		/// <summary>
		/// キャラクターのインスタンスを取得.
		/// </summary>
		public RoomCharacter charaIns
		{
			get { return _charaIns; }
		}
		
		/// <summary>
		/// ステートを変更する.
		/// </summary>
		public override void ChangeState(RoomObjectBase.eState changeState)
		{
			// The character owns the state switch, so states only forward the request to it.
			_charaIns.ChangeState(changeState);
		}

		/// <summary>
		/// 部屋キャラクターのインスタンス.
		/// </summary>
		RoomCharacter _charaIns;
	}
}
