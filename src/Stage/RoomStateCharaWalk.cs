/*
 * Moves a character floor by floor along the route in roomRoot, reading the array from its last
 * index down to index 0. Init starts the first leg. Update advances a 0-to-1 timer in
 * _aiParam.waitTime, and when a leg ends it sets floorNo, lets AI events take over, then starts
 * the next leg or leaves for WaitAI. Every exit from the walk calls WaitOff for the floor the
 * character stands on.
 */
using UnityEngine;

namespace Stage
{
    /// <summary>
    /// 徒歩時のみ
    /// </summary>
    public class RoomStateCharaWalk : RoomStateCharaBase
    {
        /// <summary>移動ベクトル</summary>
        Vector2 _moveVec;
        public Vector2 moveVec
        {
            get { return _moveVec; }
            set { _moveVec = value; }
        }

        /// <summary>アニメーション開始位置</summary>
        Vector2 _animationStartPos;
        public Vector2 animationStartPos
        {
            get { return _animationStartPos; }
            set { _animationStartPos = value; }
        }

        /// <summary>移動カウント</summary>
        int _moveCount;
        public int moveCount
        {
            get { return _moveCount; }
            set { _moveCount = value; }
        }

        /// <summary>コンストラクタ</summary>
        public RoomStateCharaWalk(RoomCharacter ins)
            : base(ins)
        {
        }

        /// <summary>初期化</summary>
        public override void Init()
        {
            // The route is read from the end, so with roomRootMax 3 the legs go to roomRoot[2],
            // [1], then [0]. An empty route gives -1, and ForceWaitAI is called instead of
            // walking.
            _moveCount = charaIns.roomRoot.roomRootMax - 1;
            if (0 > _moveCount)
            {
                charaIns.ForceWaitAI();
                return;
            }

			_moveVec = charaIns.move.Play(charaIns.roomRoot.GetMoveType(charaIns.floorNo, _moveCount));

            // 移動開始位置
            _animationStartPos = RoomUtil.FloorNoToPos(charaIns.floorNo);

            // 移動処理
            charaIns._aiParam.waitTime = 0.0f;
        }

        /// <summary>終了</summary>
        public override void After()
        {
        }

        /// <summary>更新</summary> 		
        public override void Update()
        {
            UpdateMovePos();
            if (charaIns._aiParam.waitTime >= 1.0f)
            {
                // The leg is finished, so floorNo must hold the reached floor before the AI events
                // or WaitOff read it.
                charaIns.floorNo = charaIns.roomRoot.roomRoot[_moveCount];

                // If an AI event takes over on the new floor, the walk stops here and only the
                // wait on that floor is released.
                if (charaIns.RunAIEvent())
                {
                    RoomSingleton<RoomMapDataManager>.instance.WaitOff(charaIns.floorNo);
                    return;
                }

				// ここで移動が終了	AIStateを継続					
				_moveCount--;
				if (_moveCount < 0)
				{
					ChangeState(RoomObjectBase.eState.WaitAI);
					RoomSingleton<RoomMapDataManager>.instance.WaitOff(charaIns.floorNo);
				}
				else
				{
					// 次の移動先を決める
					int floorNo = charaIns.roomRoot.roomRoot[_moveCount];
					RoomMapFloorData floorData = RoomSingleton<RoomMapDataManager>.instance.GetFloorData(floorNo);
					if (!floorData.IsWalk())
					{
						// 次の場所には進めない
						charaIns._aiParam.state = RoomObjectBase.eState.WaitAI;
						RoomSingleton<RoomMapDataManager>.instance.WaitOff(charaIns.floorNo);
						return;
					}

					// 移動開始位置
					_animationStartPos = RoomUtil.FloorNoToPos(charaIns.floorNo);

					// 移動処理
					charaIns._aiParam.waitTime = 0.0f;
					// The next move vector comes from the floor just reached and the new index.
					// The start position and timer were reset just above, so UpdateMovePos
					// interpolates this leg from 0.
					_moveVec = charaIns.move.Play(charaIns.roomRoot.GetMoveType(charaIns.floorNo, _moveCount));
				}
            }
        }

        protected void UpdateMovePos()
        {
            charaIns._aiParam.waitTime += Time.deltaTime;
            float wt = charaIns._aiParam.waitTime;
            // The clamp makes the last frame land exactly on start + curve(1) * moveVec, even when
            // the timer passes 1 second.
            if (wt > 1.0f)
            {
                wt = 1.0f;
            }

            Vector2 p2;
            {
                float t =
			Constants.Linear(ref RoomDefine.ANIMECURVE_CHARA_MOVE, wt);

                p2.x = t * _moveVec.x;
                p2.y = t * _moveVec.y;
            }
            charaIns.gameObject.transform.localPosition = _animationStartPos + p2;
            charaIns.UpdateDepth();
        }
    }
}
