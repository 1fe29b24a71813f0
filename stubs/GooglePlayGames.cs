// Stand-in for the Google Play Games plug-in and the engine's Social API it serves: sign-in is
// not rebuilt. Sign-in answers success unless a test sets it to fail; reports are logged and
// answer success.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            return new PlayGamesPlatform();
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
    }
}

namespace UnityEngine
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public static class Social
    {
        /// <summary>What sign-in answers; a test may set it false.</summary>
        public static bool signInSucceeds = true;

        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Sign-in asked");
                callback(signInSucceeds);
            }
        }

        public static ILocalUser localUser
        {
            get { return new LocalUser(); }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Achievement reported: " + achievementID + " " + progress);
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Score reported: " + score + " to " + board);
            callback(true);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("Achievements shown");
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboard shown");
        }
    }
}
