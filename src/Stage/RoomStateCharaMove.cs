namespace Stage
{
	/// <summary>
	/// NPCモデルの移動ステート
	/// </summary>
	public class RoomStateCharaMove : RoomStateCharaBase
	{
		// 初期化処理
		public RoomStateCharaMove(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			// Walking loop chosen by aiType, zero-padded to three digits (aiType 5 gives 005).
			charaIns.spine.PlayAnimeEx(string.Format("anime_9003_{0:000}_00_3", (int)charaIns.aiType), true);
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
