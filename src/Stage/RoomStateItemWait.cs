/*
 * Idle item state that runs AI events first. Otherwise it counts waitTime down by 1 per Update, so
 * the wait is measured in frames, and once the value drops below 0 the item returns to WaitAI.
 */
using UnityEngine;

namespace Stage
{
    public class RoomStateItemWait : RoomStateItemBase
    {
        public RoomStateItemWait(RoomItemBase ins)
            : base(ins)
        {
        }
        public override void Init(){}
        public override void After() { }
        public override void Update()
        {
            if (itemIns.RunAIEvent()) return;
            //待つだけ
            itemIns._aiParam.waitTime--;
            if (itemIns.aiParam.waitTime < 0)
            {
                ChangeState(RoomObjectBase.eState.WaitAI);
            }
        }
    }
}
