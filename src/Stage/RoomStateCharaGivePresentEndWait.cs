namespace Stage
{
	/// <summary>
	/// モード５のプレゼントを渡すステートの終了待ち.
	/// </summary>
	public class RoomStateCharaGivePresentEndWait : RoomStateCharaBase
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaGivePresentEndWait(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Init()
		{
			// Loops until another caller changes the state. Update does nothing here.
			charaIns.spine.PlayAnimeEx("anime_9008_000_00_3", true);
		}
		
		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
		}
	}
}
