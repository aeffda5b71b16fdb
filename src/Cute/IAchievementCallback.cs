namespace Cute
{
    /// <summary>
    /// AchievementManager からの結果通知
    /// </summary>
    public interface IAchievementCallback
    {
        void OnSignIn(bool success);

        void OnSignOut();

        void OnReleaseAchievement(bool success);
    }
}
