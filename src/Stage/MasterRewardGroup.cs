namespace Stage
{
    public class MasterRewardGroup
    {
        public enum eRewardParentType
        {
            NOT_REWARD,
            TOUR,
        }
    }
}
