namespace GooglePlayGames
{
    /// <summary>
    /// Generated resource IDs.
    /// </summary>
    public static class GPGSIds
    {
        /// <summary> live_10 </summary>
        public const string achievement_live_10 = "ACHIEVEMENT_ID_LIVE_10";
        /// <summary> live_50 </summary>
        public const string achievement_live_50 = "ACHIEVEMENT_ID_LIVE_50";
        /// <summary> l </summary>
        public const string achievement_ = "ACHIEVEMENT_ID_L";
        /// <summary> p </summary>
        public const string achievement_p = "ACHIEVEMENT_ID_P";
        /// <summary> live_master </summary>
        public const string achievement_live_master = "ACHIEVEMENT_ID_LIVE_MASTER";
        /// <summary> live </summary>
        public const string achievement_live = "ACHIEVEMENT_ID_LIVE";
        /// <summary> live_100 </summary>
        public const string achievement_live_100 = "ACHIEVEMENT_ID_LIVE_100";
    }
}
