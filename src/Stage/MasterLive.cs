namespace Stage
{
    public class MasterLive
    {
        /// <summary>
        /// Difficulties, numbered as LiveDefine.eLiveDifficulty.
        /// </summary>
        public enum DifficultyType
        {
            MASTER_PLUS = (int)LiveDefine.eLiveDifficulty.MasterPlus,
        }
    }
}
