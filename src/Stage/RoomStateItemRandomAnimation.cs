/*
 * Item state held while a random animation plays. AI events are handled first, and once the spine
 * object reports that its animation has stopped, the item returns to WaitAI.
 */
using UnityEngine;

namespace Stage
{
    public class RoomStateItemRandomAnimation : RoomStateItemBase
    {
        public RoomStateItemRandomAnimation(RoomItemBase ins)
            : base(ins)
        {
        }
        public override void Init()
        {
        }
        public override void After()
        {
        }

        public override void Update()
        {
            if (itemIns.RunAIEvent()) return;
            if (false == itemIns.bSpineObj.isPlayAnime)
            {
                ChangeState(RoomObjectBase.eState.WaitAI);
            }
        }
    }
}
