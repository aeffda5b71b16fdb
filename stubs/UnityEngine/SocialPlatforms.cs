// Stand-in for the engine's social platform interfaces that the game's achievement callbacks take.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement { }

    public interface IAchievementDescription { }
}
