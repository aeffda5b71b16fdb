namespace Stage
{
	/// <summary>
	/// モード５のプレゼントを渡すための前のステート.
	/// </summary>
	public class RoomStateCharaGivePresentStartWait : RoomStateCharaBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaGivePresentStartWait(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init()
		{
			// Idle loop held until another caller changes the state. Update does nothing here.
			charaIns.spine.PlayAnimeEx("anime_9000_000_00_3", true);
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
		}
	}
}
