/*
 * Walks the character back along roomRoot's floor list, moving moveCount down toward 0. Each step
 * ends when waitTime reaches 1.0. After the last step it clears the map wait flag on the final
 * floor and returns to WaitAI.
 */
namespace Stage
{
	/// <summary>
	/// 逃げる用のステート.
	/// </summary>
	public class RoomStateCharaEscapeWalk : RoomStateCharaWalk
	{
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public RoomStateCharaEscapeWalk(RoomCharacter ins) : base(ins)
		{
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update()
		{
			UpdateMovePos();
			
			if (charaIns._aiParam.waitTime >= 1.0f) {
				// The floor just reached is recorded before the index moves on.
				charaIns.floorNo = charaIns.roomRoot.roomRoot[moveCount];
				--moveCount;
				if (moveCount < 0) {
					charaIns._aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
					RoomSingleton<RoomMapDataManager>.instance.WaitOff(charaIns.floorNo);
					ChangeState(RoomObjectBase.eState.WaitAI);
				} else {
					// The next step starts from the floor just reached, with a reset timer and the
					// move type for that pair.
					animationStartPos = RoomUtil.FloorNoToPos(charaIns.floorNo);
					charaIns._aiParam.waitTime = 0.0f;
					moveVec = charaIns.move.Play(
						charaIns.roomRoot.GetMoveType(charaIns.floorNo, moveCount)
					);
				}
			}
		}
	}
}
