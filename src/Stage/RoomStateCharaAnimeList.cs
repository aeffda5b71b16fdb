/*
 * Plays a character's queued animations one at a time, taking each from the front of animeList
 * when the previous one finishes. When the queue is empty it loops the idle animation, marks the
 * AI event as waiting and returns to WaitAI.
 */
namespace Stage
{
	/// <summary>
	/// モード５の動物ステート.
	/// </summary>
	public class RoomStateCharaAnimeList : RoomStateCharaBase
	{
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaAnimeList(RoomCharacter ins) : base(ins)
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
			if (!charaIns.spine.isPlayAnime) {
				if (charaIns.animeList.Count == 0) {
					charaIns.spine.PlayAnimeEx("anime_9000_000_00_3", true);
					charaIns._aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
					ChangeState(RoomObjectBase.eState.WaitAI);
					return;
				} else {
					// Played without looping, so isPlayAnime drops at the end and the next entry
					// starts.
					charaIns.spine.PlayAnime(charaIns.animeList[0], false);
					charaIns.animeList.RemoveAt(0);
				}
			}
		}
	}
}
