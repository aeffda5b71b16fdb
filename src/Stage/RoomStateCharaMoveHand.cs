/*
 * Waits for the character's hand animation to finish, then returns to WaitAI. An AI event that
 * runs first ends the wait early, and this state makes no ChangeState call in that case.
 */
using UnityEngine;
using Stage.Room;

namespace Stage
{
	// NPCの手を動かすアニメーションが終わるまで待つ
	public class RoomStateCharaMoveHand : RoomStateCharaBase
	{
		// 初期化処理
		public RoomStateCharaMoveHand(RoomCharacter ins) : base(ins)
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

		// 更新
		public override void Update()
		{
			// イベント実行
			if (charaIns.RunAIEvent())
			{
				return;
			}

			// The character stays in this state while the clip is still playing.
			if (!charaIns.spine.isPlayAnime)
			{
				ChangeState(RoomObjectBase.eState.WaitAI);			// ステート移行
			}
			
		}
	}
}
