namespace Stage
{
	/// <summary>
	/// キャラクターパラメータロード開始.
	/// </summary>
	public class RoomStateCharaCommonLoadStart : RoomStateCharaBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaCommonLoadStart(RoomCharacter ins) : base(ins)
		{
		}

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
			// Starts the load and moves to WaitAI in the same update, without waiting for the
			// load.
			charaIns.LoadAnimation(9100);
			ChangeState(RoomObjectBase.eState.WaitAI);
		}
	}
}
