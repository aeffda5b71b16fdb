using UnityEngine;

namespace Stage
{
    /// <summary>
    /// ルームキット配達箱のプレゼント用アイコン.
    /// </summary>
    public class RoomGiftIcon : RoomDeliveryBoxIcon
    {
    }
}
