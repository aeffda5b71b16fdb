// Stand-in for the Google Play Games plug-in's local user: no one signs in here, so it stays signed out and holds no stats.
namespace GooglePlayGames
{
    public class PlayGamesLocalUser
    {
        public class PlayerStats
        {
        }
    }
}
