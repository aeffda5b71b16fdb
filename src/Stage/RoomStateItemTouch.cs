/*
 * Item state after a touch. It counts _aiParam.waitTime down in seconds, and once it reaches 0 it
 * resets the pending AI event to WaitAIEvent, hides the character balloon and returns to WaitAI.
 */
using UnityEngine;

namespace Stage
{
    public class RoomStateItemTouch : RoomStateItemBase
    {
        public RoomStateItemTouch(RoomItemBase ins)
            : base(ins)
        {
        }
        public override void Init()
        {
        }
        public override void After() { }

        public override void Update()
        {
			itemIns._aiParam.waitTime -= Time.deltaTime;
			if(itemIns._aiParam.waitTime <= 0.0f){
				itemIns._aiEventParam.eventType = RoomObjectBase.eAIEvent.WaitAIEvent;
				itemIns.SetActiveCharaBalloon(false);
				ChangeState( RoomObjectBase.eState.WaitAI);
			}
        }
    }
}
