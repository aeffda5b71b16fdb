/*
 * Item state that calls PlayMoveLvupAnime on the item object every frame while active. Init and
 * After do nothing, and it never changes state itself.
 */
using UnityEngine;

namespace Stage
{
    public class RoomStateItemLevelUp : RoomStateItemBase
    {
        public RoomStateItemLevelUp(RoomItemBase ins)
            : base(ins)
        {
			
        }
        public override void Init()
        {
			
		}
        public override void After() { }

        public override void Update()
		{
			
			itemIns.itemObject.PlayMoveLvupAnime();
		}
    }
}
