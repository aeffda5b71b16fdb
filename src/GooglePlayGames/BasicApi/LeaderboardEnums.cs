/*
 * Three enums for leaderboard queries, all numbered from 1, so a zero-initialized value matches no
 * named member.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardCollection
    {
        Public = 1,
        Social = 2
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }

    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }
}
