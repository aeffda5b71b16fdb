namespace Stage
{
	/// <summary>
	/// NPCモデルの待機ステート
	/// </summary>
	public class RoomStateCharaWait : RoomStateCharaBase
	{
		// 初期化処理
		public RoomStateCharaWait(RoomCharacter ins) : base(ins)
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
			if (charaIns.RunAIEvent())
			{
				return;
			}
			// The timer only runs when no event has fired this frame.
			charaIns._aiParam.waitTime -= UnityEngine.Time.deltaTime;
			if (charaIns._aiParam.waitTime <= 0.0f)
			{
				ChangeState(RoomObjectBase.eState.WaitAI);			// ステート移行
			}
		}
	}
}
