/*
 * Guest walk helper: aiType is reused as a random walk variant below randomMax, and Play always
 * loops the 9002 name with that variant, returning the base table's offset.
 */
using UnityEngine;

namespace Stage
{
    public class RoomCharacterMoveGuest : RoomCharacterMove
    {
        public RoomCharacterMoveGuest(SpineAnimation spine, RoomDefine.eAiType aiType, int spineSize, int randomMax) : base(spine, aiType, spineSize) 
        {
            this._randomMax = randomMax;
        }

        private int _randomMax;
        public override void ChangeAnimeTypeRandom()
        {
            aiType = (RoomDefine.eAiType)UnityEngine.Random.Range(0, _randomMax);
        }

        /// <summary>
        /// 指定方向へ向かわせる
        /// </summary>
        public override Vector2 Play(MoveType moveType)
        {
            this.moveType = moveType;
            WalkData walkData = walkTable[moveType];

            spine.PlayAnimeEx(GetAnimeName("anime_9002_{0:000}_00_{1}", aiType, moveType), true);

            return walkData._move;
        }
    }
}
