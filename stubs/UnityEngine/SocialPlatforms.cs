// Stand-in for Unity's social API (UnityEngine.Social, UnityEngine.SocialPlatforms): sign-in is a service, not rebuilt; a local player signs in at once.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    /// <summary>The player of this device; signing in always succeeds.</summary>
    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; internal set; }
        public string userName { get; internal set; } = "Player";

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }
    }

    /// <summary>The platform used before another one is activated.</summary>
    public class Local : ISocialPlatform
    {
        private readonly LocalUser user = new LocalUser();

        public ILocalUser localUser { get { return user; } }

        protected void SignOutUser() { user.authenticated = false; }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // This stub only logs and answers true for any ID, and it stores nothing, unlike
            // Unity's local platform, which keeps the reported progress.
            Debug.Log("Social: progress " + progress + " on " + achievementID);
            if (callback != null) callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // The score is only logged, not kept on any leaderboard, unlike Unity's local
            // platform.
            Debug.Log("Social: score " + score + " on " + board);
            if (callback != null) callback(true);
        }

        public void ShowAchievementsUI() { Debug.Log("Social: achievements UI"); }

        public void ShowLeaderboardUI() { Debug.Log("Social: leaderboard UI"); }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get { return active ?? (active = new Local()); }
            set { active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
