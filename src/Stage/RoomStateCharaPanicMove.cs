namespace Stage
{
	/// <summary>
	/// NPCモデルのパニック移動ステート
	/// </summary>
	public class RoomStateCharaPanicMove : RoomStateCharaBase
	{
		// 初期化処理
		public RoomStateCharaPanicMove(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			// Looping animation; the end of the panic move is handled by another state.
			charaIns.spine.PlayAnimeEx("anime_9005_000_00_3", true);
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
		}
	}
}
