// Stand-in for the Google Play Games sign-in and leaderboards service: a local player, scores and achievements kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName { get { return authenticated ? "Local Player" : ""; } }
        }

        static PlayGamesPlatform instance;
        // An engine reset drops the platform, so the next Instance is fresh.
        static PlayGamesPlatform() { Engine.ResetEvent += delegate { instance = null; }; }

        public static bool DebugLogEnabled { get; set; }

        readonly LocalPlayer player = new LocalPlayer();
        readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        public static PlayGamesPlatform Instance
        {
            get { if (instance == null) InitializeInstance(null); return instance; }
        }

        // A fresh platform: nobody signed in, nothing reported.
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored here, while the real plugin sets its client up from it.
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return player; } }

        // A silent sign-in succeeds only if already signed in; an interactive one signs the local player in.
        public void Authenticate(Action<bool> callback, bool silent)
        {
            // Unlike the real service, which shows a sign-in screen that can fail or be cancelled,
            // an interactive sign-in here always succeeds.
            if (!silent) player.authenticated = true;
            Log(player.authenticated ? "signed in as " + player.userName : "silent sign-in failed: no account has signed in on this machine");
            if (callback != null) callback(player.authenticated);
        }

        public void SignOut()
        {
            player.authenticated = false;
            Log("signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (player.authenticated)
            {
                // Every reported score is kept, where a real leaderboard keeps only each player's
                // best.
                if (!scores.ContainsKey(board)) scores[board] = new List<long>();
                scores[board].Add(score);
            }
            Answer(callback, "score " + score + " to " + board);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (player.authenticated)
            {
                double old;
                this.progress.TryGetValue(achievementID, out old);
                this.progress[achievementID] = Math.Max(old, progress);
            }
            Answer(callback, "progress " + progress + " on " + achievementID);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (player.authenticated)
            {
                int old;
                this.steps.TryGetValue(achievementID, out old);
                // Steps add up without limit, while the real service stops at the achievement's
                // total.
                this.steps[achievementID] = old + steps;
            }
            Answer(callback, steps + " steps on " + achievementID);
        }

        public void ShowLeaderboardUI()
        {
            // Scores go to the log, not to the native leaderboard screen that the real call opens.
            if (!player.authenticated) { Debug.Log("Play Games leaderboards: nobody is signed in"); return; }
            Debug.Log("Play Games leaderboards (" + player.userName + "):" + (scores.Count == 0 ? " none" : ""));
            foreach (var board in scores) Debug.Log("  " + board.Key + ": " + string.Join(", ", board.Value));
        }

        public void ShowAchievementsUI()
        {
            if (!player.authenticated) { Debug.Log("Play Games achievements: nobody is signed in"); return; }
            Debug.Log("Play Games achievements (" + player.userName + "):" + (progress.Count + steps.Count == 0 ? " none" : ""));
            foreach (var a in progress) Debug.Log("  " + a.Key + ": " + a.Value + "%");
            foreach (var a in steps) Debug.Log("  " + a.Key + ": " + a.Value + " steps");
        }

        void Answer(Action<bool> callback, string what)
        {
            if (!player.authenticated) Log(what + " failed: not signed in");
            if (callback != null) callback(player.authenticated);
        }

        static void Log(string message)
        {
            if (DebugLogEnabled) Debug.Log("Play Games: " + message);
        }
    }
}
