namespace Stage
{
	/// <summary>
	/// NPCモデルの移動終了ステート
	/// </summary>
	public class RoomStateCharaMoveEnd : RoomStateCharaBase
	{
		// 初期化処理
		public RoomStateCharaMoveEnd(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			// One-shot animation; Update waits for it to end before moving on.
			charaIns.spine.PlayAnime("anime_9004_000_00_3", false);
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
				// The state change comes first, so RunCharaItemAnime may switch again from WaitAI.
				ChangeState(RoomObjectBase.eState.WaitAI);	// ステート移行
				charaIns.RunCharaItemAnime(false);	// アニメをイベントと同じ処理で再生
			}
		}
	}
}
