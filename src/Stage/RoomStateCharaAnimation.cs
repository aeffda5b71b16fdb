namespace Stage
{
	/// <summary>
	/// ふれあい補等用ステート.
	/// </summary>
	public class RoomStateCharaAnimation : RoomStateCharaBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaAnimation(RoomCharacter ins) : base(ins)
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
			// A running AI event takes precedence. The state returns to WaitAI only once the
			// current animation has finished.
			if (charaIns.RunAIEvent()) {
				return;
			}
			if (!charaIns.spine.isPlayAnime) {
				ChangeState(RoomObjectBase.eState.WaitAI);
			}
		}
	}
}
