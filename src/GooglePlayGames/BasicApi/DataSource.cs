namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Data source options for features which read from Google Play's data store. This
    /// includes reading data for Achievements, Leaderboards, Events, and Quests.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Read from local cache or from network
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Read from network only
        /// </summary>
        ReadNetworkOnly = 1
    }
}
