/*
 * Walking helper a character owns: ChangeAnimeTypeRandom decides whether the next walk uses the
 * normal or the AI animation family, and Play maps a direction to its offset, loops the matching
 * walk animation and returns that offset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
    public class RoomCharacterMove
    {
        /// <summary>
        /// The numeric values fill the last field of a walk animation name, so Left plays a name
        /// ending in _00_2.
        /// </summary>
        public enum MoveType
        {
            Up = 1,
            Left = 2,
            Right = 3,
            Down = 4,
        }

        public enum eAnimeType
        {
            Normal,
            AI,
        }

        protected struct WalkData
        {
            public Vector2 _move;
            public WalkData(Vector2 move)
            {
                _move = move;
            }
        }

        /// <summary>
        /// Per-direction offset returned by Play; each is ±32 horizontally and ±16 vertically.
        /// </summary>
        protected static readonly Dictionary<MoveType, WalkData> walkTable = new Dictionary<MoveType, WalkData>()
        {
            { MoveType.Up, new WalkData(new Vector2(-32.0f, 16.0f)) },
            { MoveType.Left, new WalkData(new Vector2(32.0f, 16.0f)) },
            { MoveType.Right, new WalkData(new Vector2(-32.0f, -16.0f)) },
            { MoveType.Down, new WalkData(new Vector2(32.0f, -16.0f)) },
        };

        private MoveType _moveType = MoveType.Up;
        private eAnimeType _animeType;
        private SpineAnimation _spine;
        private RoomDefine.eAiType _aiType;
        private int _spineSize;

        public RoomCharacterMove(SpineAnimation spine, RoomDefine.eAiType aiType, int spineSize)
        {
            this._spine = spine;
            this._aiType = aiType;
            this._spineSize = spineSize;
        }

        public MoveType moveType
        {
            get
            {
                return _moveType;
            }

            protected set
            {
                _moveType = value;
            }
        }

        public RoomDefine.eAiType aiType
        {
            get
            {
                return _aiType;
            }

            protected set
            {
                _aiType = value;
            }
        }

        public SpineAnimation spine
        {
            get
            {
                return _spine;
            }

            protected set
            {
                _spine = value;
            }
        }

        /// <summary>
        /// maxAnimeType is 1 without AI walk animations, and Range(0, 1) then always returns 0,
        /// keeping Normal; with them the roll picks Normal or AI evenly.
        /// </summary>
        public virtual void ChangeAnimeTypeRandom()
        {
            int maxAnimeType = 1;

            // AI アニメーションがある場合 
            if(IsAIEnable())
            {
                maxAnimeType++;
            }

            // 待機以外のアニメーションを取る
            _animeType = (eAnimeType)UnityEngine.Random.Range(0, maxAnimeType);
        }

        /// <summary>
        /// Normal always uses eAiType.Normal in the 9002 name, AI uses this character's aiType in
        /// the 9102 name; an unknown family returns zero without playing anything.
        /// </summary>
        public virtual Vector2 Play(MoveType moveType)
        {
            _moveType = moveType;
            WalkData walkData = walkTable[this._moveType];
            string animeName = null;

            switch (_animeType)
            {
                case eAnimeType.Normal:
                    animeName = GetAnimeName("anime_9002_{0:000}_00_{1}", RoomDefine.eAiType.Normal, moveType);
                    break;
                case eAnimeType.AI:
                    animeName = GetAnimeName("anime_9102_{0:000}_00_{1}", _aiType, moveType);
                    break;
                default:
                    return Vector2.zero;
            }

            _spine.PlayAnimeEx(animeName, true);

            return walkData._move;
        }

        private bool IsAIEnable()
        {
            // AI walking is offered only when the spine reports animation id 9100 for this
            // spineSize.
            return _spine.IsEnableAnimationId(9100 , _spineSize);
        }

        /// <summary>
        /// Fills {0} with the aiType number and {1} with the MoveType number.
        /// </summary>
        protected string GetAnimeName(string animeName, RoomDefine.eAiType aiType, MoveType moveType)
        {
            return string.Format(animeName, (int)aiType, (int)moveType);
        }
    }
}
