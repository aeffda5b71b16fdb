namespace Stage
{
    public class MasterReward
    {
        /// <summary>
        /// Reward item types, numbered as GameDefine.eRewardType.
        /// </summary>
        public enum ItemType
        {
            Card = (int)GameDefine.eRewardType.Card,
        }
    }
}
