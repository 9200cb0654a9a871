// The rules, branches and error paths the jobs rest on, through the scene and the game's own classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class Rules : Game
    {
        static TimeAttackModeHandler TimeAttack { get { return ModeManager.Instance.GetHandler<TimeAttackModeHandler>(); } }

        void OpenTimeAttack() { Do("click MainMenu/rightModeButton", "click MainMenu/rightModeButton", "click MainMenu/playButton"); }

        // SecurePrefs: values read back as saved (floats exactly), changed ones as the failed value, missing ones as the default.
        [Fact]
        public void SecurePrefsDetectsChangedValues()
        {
            SecurePrefs.SaveInt("i", 42);
            SecurePrefs.SaveFloat("f", 1f / 3);
            SecurePrefs.SaveString("s", "Extreme");
            SecurePrefs.SaveBool("b", false);
            Assert.Equal(42, SecurePrefs.ReadInt("i", -1, -2));
            Assert.Equal(1f / 3, SecurePrefs.ReadFloat("f", -1, -2));
            Assert.Equal("Extreme", SecurePrefs.ReadString("s", "default", "failed"));
            Assert.False(SecurePrefs.ReadBool("b", true, true));
            Assert.Equal(-1, SecurePrefs.ReadInt("missing", -1, -2));
            PlayerPrefs.SetInt("i", 43);
            PlayerPrefs.SetFloat("f", 0.5f);
            PlayerPrefs.SetString("s", "Infinite");
            PlayerPrefs.SetString("b", "True");
            Assert.Equal(-2, SecurePrefs.ReadInt("i", -1, -2));
            Assert.Equal(-2f, SecurePrefs.ReadFloat("f", -1, -2));
            Assert.Equal("failed", SecurePrefs.ReadString("s", "default", "failed"));
            Assert.False(SecurePrefs.ReadBool("b", true, false));
            PlayerPrefs.SetInt("j", 42);
            PlayerPrefs.SetString("j_hash", PlayerPrefs.GetString("i_hash"));
            Assert.Equal(-2, SecurePrefs.ReadInt("j", -1, -2));
            SecurePrefs.Delete("i");
            Assert.False(PlayerPrefs.HasKey("i") || PlayerPrefs.HasKey("i_hash"));
        }

        // ClampedValue: Set clamps to the bounds and returns the change; a refused clamp changes nothing; the event fires on changes only, signed.
        [Fact]
        public void ClampedValueClampsAndReports()
        {
            var v = new ClampedValue(5, 0, 10);
            var changes = new List<float>();
            v.ValueChangedEvent += (c, d) => changes.Add(d);
            Assert.Equal(5f, v.Set(12));
            Assert.True(v.IsMax());
            Assert.Equal(0f, v.Set(10));
            Assert.Equal(0f, v.Add(-20, false));
            Assert.Equal(10f, v.Get());
            Assert.Equal(-10f, v.Remove(30));
            Assert.True(v.IsMin());
            Assert.Equal(new[] { 5f, -10f }, changes);
        }

        // ClampedValue bounds: new bounds re-clamp the value or keep its ratio, the clamp event fires only on a real change; equal bounds give ratio 0.
        [Fact]
        public void ClampedValueBounds()
        {
            var v = new ClampedValue(5, 0, 10);
            int clampChanges = 0;
            v.ClampChangedEvent += c => clampChanges++;
            v.SetClamps(0, 20, true);
            Assert.Equal(10f, v.Get());
            v.SetClamps(0, 20);
            Assert.Equal(1, clampChanges);
            v.SetMax(4);
            Assert.Equal(4f, v.Get());
            Assert.Equal(2, clampChanges);
            v.SetRatio(0.25f);
            Assert.Equal(1f, v.Get());
            v.Setup(3, 3, 3);
            Assert.Equal(0f, v.GetRatio());
        }

        // Time attack: each level's ideal time (build-up, then full boost up to top speed, line 0.4 a second) and its star limits from it.
        [Fact]
        public void TimeAttackIdealTimeAndStarLimits()
        {
            OpenTimeAttack();
            var bonus = TimeAttack.modifiers.closeTrackingBonus;
            foreach (var level in TimeAttack.levels)
            {
                float v0 = level.speed.Get() * 0.4f, v1 = level.speed.GetMax() * 0.4f, accel = (v1 - v0) / bonus.accelerationTime;
                float left = level.distance - v0 * bonus.buildUpTime, toTop = (v1 * v1 - v0 * v0) / (2 * accel);
                float ideal = bonus.buildUpTime + (left <= toTop ? (Mathf.Sqrt(v0 * v0 + 2 * accel * left) - v0) / accel : (v1 - v0) / accel + (left - toTop) / v1);
                Assert.Equal(ideal, TimeAttack.GetMinimumTime(level), 1f / 60);
                Assert.Equal(TimeAttack.performanceLimits.Select(p => Math.Round(p * TimeAttack.GetMinimumTime(level) + 2f / 60, 4)),
                    TimeAttack.GetRealPerformanceLimits(level).Select(x => Math.Round(x, 4)));
            }
        }

        // Time attack stars: 3 up to the tightest limit, fewer past it with the way to the next star as the remainder, none past the last or without a time.
        [Fact]
        public void TimeAttackStarsOfATime()
        {
            OpenTimeAttack();
            var level = TimeAttack.levels[0];
            float[] limits = TimeAttack.GetRealPerformanceLimits(level);
            var best = TimeAttack.GetPerformance(level, limits[0]);
            Assert.Equal((3, 0f), (best.index, best.remainder));
            var between = TimeAttack.GetPerformance(level, (limits[0] + limits[1]) / 2);
            Assert.Equal(2, between.index);
            Assert.Equal(0.5f, between.remainder, 3);
            Assert.Equal(0, TimeAttack.GetPerformance(level, limits[2] + 0.01f).index);
            Assert.Equal(0, TimeAttack.GetPerformance(level, 0f).index);
        }

        // Time attack: a perfect run (fingers close all the way) finishes within the ideal time and earns all three stars.
        [Fact]
        public void TimeAttackPerfectRunEarnsThreeStars()
        {
            OpenTimeAttack();
            Do("click LevelButton#1");
            StartPlay();
            HoldToEnd();
            Assert.True(GameManager.Instance.time <= TimeAttack.GetRealPerformanceLimits(TimeAttack.level)[0]);
            Wait(2);
            Assert.Equal("[stars 1.00 1.00 1.00]", At("GameOver/stars/starDisplay"));
        }

        // Time attack: Next stays disabled after the last level, however good the time.
        [Fact]
        public void TimeAttackNextNeedsANextLevel()
        {
            OpenTimeAttack();
            TimeAttack.SetLevel(TimeAttack.levels.Last());
            GameManager.Instance.StartGame();
            StartPlay();
            HoldToEnd();
            Assert.EndsWith("[button, no input]", At("GameOver/nextButton"));
        }

        // Level unlocking: a level opens once the one before it has a best time worth a star.
        [Theory]
        [InlineData(0.01f, false)]
        [InlineData(-0.01f, true)]
        public void LevelUnlocking(float overSlowest, bool open)
        {
            OpenTimeAttack();
            var previous = TimeAttack.levels[0];
            SecurePrefs.SaveFloat(TimeAttack.GetSettingsKey(previous) + "_Score", TimeAttack.GetRealPerformanceLimits(previous)[2] + overSlowest);
            Do("click TimeAttackMenu/backButton", "click MainMenu/playButton");
            var buttons = All("levels/LevelButton");
            Assert.Equal(open ? "[button]" : "[button, no input]", buttons[1]);
            Assert.Equal("[button, no input]", buttons[2]);
        }

        // Score keys: each mode keeps its best under its own key, each time-attack level under its index; Time attack keeps the lower time.
        [Fact]
        public void ScoreKeysPerModeAndLevel()
        {
            Do("click MainMenu/rightModeButton", "click MainMenu/playButton");
            StartPlay();
            Hold(1);
            Do("lift", "wait 1", "key Back", "click MainMenu/rightModeButton", "click MainMenu/playButton", "click LevelButton#1");
            Assert.True(SecurePrefs.ReadFloat("Extreme_Score") > 0.9f);
            Assert.Equal(0f, SecurePrefs.ReadFloat("Infinite_Score"));
            StartPlay();
            HoldToEnd();
            float first = GameManager.Instance.time;
            Do("wait 1", "click GameOver/nextButton");
            StartPlay();
            WaitToEnd();
            float slow = GameManager.Instance.time;
            Do("click GameOver/retryButton");
            StartPlay();
            HoldToEnd();
            float fast = GameManager.Instance.time;
            Do("click GameOver/retryButton");
            StartPlay();
            WaitToEnd();
            Assert.Equal(first, SecurePrefs.ReadFloat("TimeAttack_0_Score"));
            Assert.True(fast < slow);
            Assert.Equal(fast, SecurePrefs.ReadFloat("TimeAttack_1_Score"));
        }

        // Infinite charge: drains a quarter a second while apart and refills a tenth a second while connected.
        [Fact]
        public void InfiniteChargeDrainsAndRefills()
        {
            Do("click MainMenu/playButton");
            StartPlay();
            Hold(1);
            Do("lift", "wait 2");
            Assert.InRange(Bar("InfiniteHUD/chargeBar"), 0.45f, 0.52f);
            Hold(2);
            Assert.InRange(Bar("InfiniteHUD/chargeBar"), 0.65f, 0.72f);
        }

        // Extreme: play opening without fingers and a pause lose nothing; a connection lost in play ends the run at once.
        [Fact]
        public void ExtremeEndsOnALostConnection()
        {
            Do("click MainMenu/rightModeButton", "click MainMenu/playButton");
            StartPlay();
            Wait(1);
            Hold(1);
            Do("key Back", "wait 0.5", "click Pause/resumeButton");
            Hold(1);
            Assert.Equal(GameState.Play, State);
            Do("lift", "wait 0.1");
            Assert.Equal(GameState.GameOver, State);
        }

        // Leaderboard cache: while signed out a score is kept only if higher, achievement steps add up; sign-in sends them once.
        [Fact]
        public void LeaderboardCacheAndFlush()
        {
            var board = LeaderboardManager.Instance;
            board.SubmitScore("board", 5000);
            board.SubmitScore("board", 4000);
            board.SubmitAchievement("steps", 2, 10);
            board.SubmitAchievement("steps", 3, 10);
            string log = Do("click socialButtons/leaderboardsButton");
            Assert.Contains("  board: 5000\n", log);
            Assert.Contains("  steps: 5 steps", During(Social.ShowAchievementsUI));
            Assert.Contains("Submitted score of 3000 to leaderboard board.", During(() => board.SubmitScore("board", 3000)));
            Launch();
            log = During(() => LeaderboardManager.Instance.Login());
            Assert.Contains("Found 0 cached values to submit for CachedLeaderboardIDs", log);
            Assert.Contains("Found 0 cached values to submit for CachedAchievementIDs", log);
        }

        // Leaderboard cache in Time attack: a faster time cached while signed out replaces a slower one (lower times are better).
        [Fact]
        public void CachedTimeAttackScoreKeepsTheFasterTime()
        {
            OpenTimeAttack();
            Do("click LevelButton#1");
            StartPlay();
            WaitToEnd();
            Do("click GameOver/retryButton");
            StartPlay();
            HoldToEnd();
            int fast = (int)(GameManager.Instance.time * 1000);
            Assert.Contains("  leaderboard_level_1: " + fast + "\n", Do("click socialButtons/leaderboardsButton"));
        }

        // Tutorial flags: a tutorial shows once, stays seen after a restart; the reset button and a settings reset bring them back.
        [Fact]
        public void TutorialsShowOnce()
        {
            Launch(tutorials: true);
            Do("click MainMenu/playButton");
            Assert.NotNull(At("GameStartTutorial/hint"));
            var tutorials = ModeManager.Instance.current.tutorialHandler;
            Assert.NotNull(tutorials.ShowTutorialIfNew("Movement"));
            Assert.Null(tutorials.ShowTutorialIfNew("Movement"));
            Assert.Null(tutorials.ShowTutorialIfNew("Nothing"));
            Launch();
            Do("click MainMenu/playButton");
            Assert.Null(At("GameStartTutorial/hint"));
            Assert.True(ModeManager.Instance.current.tutorialHandler.IsTutorialSeen("Movement"));
            Do("click GameStart/tutorialButton", "key Back", "click Pause/endGameButton", "click MainMenu/playButton");
            Assert.NotNull(At("GameStartTutorial/hint"));
            Do("key Back", "click Pause/endGameButton", "click MainMenu/playButton");
            Assert.Null(At("GameStartTutorial/hint"));
            Do("key Back", "click Pause/endGameButton", "click MainMenu/settingsButton", "click Settings/resetButton", "click ConfirmDialogue/confirmButton",
                "click Settings/closeButton", "click MainMenu/playButton");
            Assert.NotNull(At("GameStartTutorial/hint"));
        }

        // Pool: a finished hit effect is reused for the next hit; a closed dialog is reused, an open one is not; copies carry the prefab's name.
        [Fact]
        public void PoolReusesCopies()
        {
            Assert.True(PoolManager.Instance.PoolExists("HitEffect"));
            Do("click MainMenu/playButton");
            StartPlay();
            Hold(1);
            HitLine();
            Do("lift", "wait 1");
            Hold(1);
            HitLine();
            Assert.Single(PoolManager.Instance.GetComponentsInChildren<PoolParticle>(true));
            UIManager.Instance.Message("one");
            Do("click MessageDialogue/closeButton");
            UIManager.Instance.Message("two");
            UIManager.Instance.Message("three");
            var dialogs = PoolManager.Instance.GetComponentsInChildren<MessageDialogue>(true).Where(d => d.GetComponent<ConfirmDialogue>() == null && d.name.StartsWith("MessageDialogue")).ToArray();
            Assert.Equal(2, dialogs.Length);
            Assert.All(dialogs, d => Assert.Equal("MessageDialogue", d.GetComponent<PoolObject>().PrefabName));
        }

        // CSVReader: rows by header, trimmed cells, ";;" lists, comment and blank lines skipped, defaults for missing keys, a missing file logged.
        [Fact]
        public void CsvReaderReadsRows()
        {
            var csv = Csv("name,count,points\r\n# a comment\r\nfirst, 3 ,0:0;;1:2\r\n\r\nsecond,5,x\r\n");
            Assert.Equal(2, csv.GetDataCount());
            Assert.Equal("first", csv.GetParameter(0, "name", ""));
            Assert.Equal(3, csv.GetParameter(0, "count", 0));
            Assert.Equal(new[] { "0:0", "1:2" }, csv.GetParameter<string[]>(0, "points", null));
            Assert.Equal(5, csv.GetParameter(1, "count", 0));
            Assert.Equal(7, csv.GetParameter(1, "missing", 7));
            Assert.Equal(0, new CSVReader("no-such-file").GetDataCount());
            Assert.Contains("Failed to load resource file: no-such-file", Log.ToString());
        }

        CSVReader Csv(string text)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources"), name = "test-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name + ".csv"), text);
            try { return new CSVReader(name); }
            finally { File.Delete(Path.Combine(dir, name + ".csv")); }
        }

        // Sharing with recording off: the share tip shows once after a good score, and Share shares the brag text with the store link.
        [Fact]
        public void ShareWithoutRecording()
        {
            RecordingManager.Instance.recordingEnabled = false;
            Do("click MainMenu/playButton");
            StartPlay();
            Hold(8);
            Do("lift", "wait 5");
            Assert.Equal("\"Nice run! Share it with your friends.\"", At("ShareTip/message"));
            string log = Do("click GameOver/shareButton");
            Assert.Contains("share: I kept the connection for 00:1", log);
            Assert.Contains("in Infinite mode! Can you do better? #LineGame https://play.example.com/store/apps/details?id=com.example.line", log);
            Do("click GameOver/retryButton");
            StartPlay();
            Hold(11);
            Do("lift", "wait 5");
            Assert.Null(At("ShareTip/message"));
        }

        // Infinite level banner: a level reached while the last banner still shows keeps its own banner for its full time.
        [Fact]
        public void LevelBannerStaysForItsTime()
        {
            var levels = ModeManager.Instance.GetHandler<InfiniteModeHandler>().levels;
            levels[1].startTime = 1;
            Do("click MainMenu/playButton");
            StartPlay();
            Do("wait 2.5");
            Assert.Equal("\"" + levels[1].caption + "\"  [tween In]", At("InfiniteHUD/levelComplete/caption"));
            Do("wait 1");
            Assert.EndsWith("[tween Out]", At("InfiniteHUD/levelComplete/caption"));
        }

        // Track distances from above 0: fingers closer than every band connect nothing, and the let-go still ends the drag.
        [Fact]
        public void FingersCloserThanEveryBand()
        {
            var bands = new[] { TrackType.Full, TrackType.None }.Select((type, i) => new TrackDistance { trackType = type, appliesFromDistance = 100 + 900 * i }).ToArray();
            Scene.Set(Loop.Instance, "trackDistances", bands);
            Do("click MainMenu/playButton");
            StartPlay();
            string log = Do("touch 20 960 70 960", "wait 0.2", "lift", "wait 0.2");
            Assert.DoesNotContain("Exception", log);
            Assert.Contains("connection None", Status());
            Assert.Equal("\"Hold on! Keep both fingers down\"  [tween In]", At("warnings/text"));
        }

        // HUD bar: a reversed bar on moving anchors fills from the max anchor; below the lowest colour threshold it keeps its own colour.
        [Fact]
        public void ReversedBarOnMovingAnchors()
        {
            var g = new GameObject("bar");
            g.SetActive(false);
            var fill = new GameObject("fill").AddComponent<tk2dSprite>();
            Transform min = new GameObject("min").transform, max = new GameObject("max").transform;
            foreach (var t in new[] { fill.transform, min, max }) t.parent = g.transform;
            min.localPosition = new Vector3(10, 0, 0);
            max.localPosition = new Vector3(200, 0, 0);
            var bar = g.AddComponent<HUDStatBar>();
            Scene.Set(bar, "barSprite", fill, "minAnchor", min, "maxAnchor", max, "barMovementRange", new FloatRange(0, 0), "anchorsStatic", false,
                "reverse", true, "valueColours", new[] { new ValueColour { value = 0.5f, colour = Color.red } });
            bar.trackValue = new ClampedValue(0.25f, 0, 1);
            g.SetActive(true);
            string log = During(() => Host.Frames(2));
            Assert.Equal(152.5f, fill.transform.localPosition.x, 3);
            Assert.Equal(Color.white, fill.color);
            Assert.DoesNotContain("Exception", log);
        }

        // Particles on real time: an effect enabled again while paused steps from then on, not over the time it was off.
        [Fact]
        public void PausedParticlesStepFromTheirEnable()
        {
            var effect = new GameObject("effect").AddComponent<ParticleIgnoreTimescale>();
            effect.GetComponent<ParticleSystem>().duration = 1;
            effect.gameObject.SetActive(false);
            Wait(2);
            Time.timeScale = 0;
            effect.gameObject.SetActive(true);
            Wait(0.5f);
            Assert.True(effect.gameObject.activeSelf);
            Wait(0.6f);
            Assert.False(effect.gameObject.activeSelf);
        }

        // Line segments: "x:y" points read the same under a locale with a decimal comma.
        [Fact]
        public void LineSegmentsReadDotDecimals()
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources"), name = "segments-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, name + ".csv"), "pointData\n0.5:0.25;;1:0.75\n");
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                var segments = new GameObject("segments").AddComponent<LineSegments>();
                segments.segmentDataFile = name;
                Host.Frames(1);
                Assert.Equal(new[] { new Vector2(global::Line.Instance.magnitude.GetValue(0.5f), 0.25f), new Vector2(global::Line.Instance.magnitude.max, 0.75f) },
                    segments.GetRandomSegment());
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
                File.Delete(Path.Combine(dir, name + ".csv"));
            }
        }
    }
}
