namespace Stage
{
    public class MasterRewardGroup
    {
        /// <summary>
        /// Reward types of a reward row: none, and the tour's live reward, whose icon is the
        /// song's jacket (TourTop passes it for GameDefine.eRewardType.LiveData rewards).
        /// </summary>
        public enum eRewardParentType
        {
            NOT_REWARD = (int)GameDefine.eRewardType.None,
            TOUR = (int)GameDefine.eRewardType.LiveData,
        }
    }
}
