using System;

namespace Cute
{
    /// <summary>
    /// 実績(アチーブメント)サービスの窓口. No game service is reachable from this build, so a
    /// sign-in is refused and reported as failed, and nothing is released while signed out.
    /// </summary>
    public static class AchievementManager
    {
        private static IAchievementCallback _callback;

        public static bool isSignIn { get; private set; }

        public static void Initialize(IAchievementCallback callback)
        {
            _callback = callback;
        }

        public static void SignIn(Action<bool> callback)
        {
            isSignIn = false;
            if (_callback != null)
            {
                _callback.OnSignIn(false);
            }
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void SignOut(Action callback)
        {
            isSignIn = false;
            if (_callback != null)
            {
                _callback.OnSignOut();
            }
            if (callback != null)
            {
                callback();
            }
        }

        public static void ReleaseAchievement(string achievementId)
        {
            if (_callback != null)
            {
                _callback.OnReleaseAchievement(isSignIn);
            }
        }

        /// <summary>
        /// The achievements screen belongs to the game service and opens only when signed in.
        /// </summary>
        public static void ShowAchievementsUI()
        {
        }
    }
}
