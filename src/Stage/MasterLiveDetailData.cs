namespace Stage
{
    public class MasterLiveDetailData
    {
        /// <summary>
        /// Difficulties, numbered as LiveDefine.eLiveDifficulty.
        /// </summary>
        public enum DifficultyType
        {
            MasterPlus = (int)LiveDefine.eLiveDifficulty.MasterPlus,
        }
    }
}
