// Stand-in for the Google Play Games plugin: a local sign-in service (sign-in answers per SignInSucceeds) whose UIs print a line and count calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
        }

        static PlayGamesPlatform sInstance;
        readonly LocalUser mUser = new LocalUser();

        // Whether the next Authenticate succeeds (tests may set it); the user starts signed out.
        public static bool SignInSucceeds = true;
        public static int LeaderboardUICalls, AchievementsUICalls;
        // What was reported while signed in: achievement id -> progress, leaderboard id -> last score.
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        public static PlayGamesPlatform Instance { get { return sInstance ?? (sInstance = new PlayGamesPlatform()); } }

        // Makes this platform the one Social.Active answers with.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return mUser; } }

        public void Authenticate(Action<bool> callback)
        {
            mUser.authenticated = SignInSucceeds;
            Console.Out.WriteLine("[GooglePlayGames] sign-in " + (SignInSucceeds ? "succeeded (local user)" : "failed"));
            if (callback != null) callback(mUser.authenticated);
        }

        public void SignOut() { mUser.authenticated = false; }

        // Reports succeed only while the local user is signed in, as the service refuses them otherwise.
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (mUser.authenticated) Achievements[achievementID] = progress;
            if (callback != null) callback(mUser.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (mUser.authenticated) Scores[board] = score;
            if (callback != null) callback(mUser.authenticated);
        }

        public void ShowLeaderboardUI()
        {
            LeaderboardUICalls++;
            Console.Out.WriteLine("[GooglePlayGames] the leaderboard UI would open here");
        }

        public void ShowAchievementsUI()
        {
            AchievementsUICalls++;
            Console.Out.WriteLine("[GooglePlayGames] the achievements UI would open here");
        }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer { internal static class NamespaceMarker { } }
