namespace Stage
{
	/// <summary>
	/// NPCモデルの待機ステート
	/// </summary>
	public class RoomStateCharaWaitAI : RoomStateCharaBase
	{
		// 初期化処理
		public RoomStateCharaWaitAI(RoomCharacter ins) : base(ins)
		{
		}

		// 初期化処理
		public override void Init()
		{
		}

		/// <summary>
		/// 終了
		/// </summary>
		public override void After()
		{
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// イベント実行
			charaIns.RunAIEvent();
		}
	}
}
