namespace Stage
{
	/// <summary>
	/// NPCモデルのパニック移動終了ステート
	/// </summary>
	public class RoomStateCharaPanicMoveEnd : RoomStateCharaBase
	{
		// 初期化処理
		public RoomStateCharaPanicMoveEnd(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			// One-shot recovery animation; Update leaves once it stops.
			charaIns.spine.PlayAnime("anime_9006_000_00_3", false);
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
			if (!charaIns.spine.isPlayAnime)
			{
				// Switch state before starting the item animation, so the new state it sets is not
				// overwritten.
				ChangeState(RoomObjectBase.eState.WaitAI);	// ステート移行
				charaIns.RunCharaItemAnime(false);	// アニメをイベントと同じ処理で再生
			}
		}
	}
}
