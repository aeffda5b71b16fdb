/*
 * Item state that never changes state by itself; each Update only calls RunAIEvent on the item.
 */
using UnityEngine;

namespace Stage
{
    public class RoomStateItemForeverWait : RoomStateItemBase
    {
        public RoomStateItemForeverWait(RoomItemBase ins)
            : base(ins)
        {
        }
        public override void Init() { }
        public override void After() { }
        public override void Update()
        {
            itemIns.RunAIEvent();
        }
    }
}
