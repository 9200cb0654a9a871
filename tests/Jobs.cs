// One test a job of the game, each through the host's scene and commands, asserting on what the player would see.
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class Jobs : Game
    {
        // The app opens on the main menu with the first available mode, then with the last-played one.
        [Fact]
        public void Start()
        {
            Assert.Equal(GameState.Menu, State);
            Assert.Equal("\"Infinite\"", At("MainMenu/modeText"));
            Do("click MainMenu/rightModeButton");
            Launch();
            Assert.Equal("\"Extreme\"", At("MainMenu/modeText"));
            Assert.EndsWith("[button]", At("MainMenu/playButton"));
        }

        // ◀ ▶ cycle the modes with wrapping, show and save the mode; an unavailable mode greys and disables Play.
        [Fact]
        public void ChooseMode()
        {
            var names = Enumerable.Range(0, 3).Select(i => { Do("click MainMenu/rightModeButton"); return At("MainMenu/modeText"); }).ToArray();
            Assert.Equal(new[] { "\"Extreme\"", "\"Time attack\"", "\"Infinite\"" }, names);
            Do("click MainMenu/leftModeButton");
            Assert.Equal("\"Time attack\"", At("MainMenu/modeText"));
            Assert.Equal("TimeAttack", SecurePrefs.ReadString("CurrentMode"));
            ModeManager.Instance.GetHandler<ExtremeModeHandler>().isAvailable = false;
            Do("click MainMenu/leftModeButton");
            Assert.Equal("\"Extreme\" (0.50,0.50,0.50)", At("MainMenu/modeText"));
            Assert.EndsWith("[button, no input]", At("MainMenu/playButton"));
        }

        // Play opens the game-start screen with the best time; play waits for both pads, then the HUD clock runs.
        [Fact]
        public void StartRun()
        {
            SecurePrefs.SaveFloat("Infinite_Score", 12.5f);
            Launch();
            Do("click MainMenu/playButton");
            Assert.Equal("00:12.50", Clock("GameStart/best/time"));
            Do("press startPad1");
            Wait(1);
            Assert.Equal(GameState.Start, State);
            Do("press startPad2");
            Assert.Equal(GameState.Play, State);
            Wait(1.5f);
            Assert.StartsWith("00:01.", Clock("InfiniteHUD/time"));
        }

        // Still fingers across the line connect; the distance bands and their colours; the boost; letting go disconnects.
        [Fact]
        public void HoldConnection()
        {
            Do("click MainMenu/playButton");
            StartPlay();
            Do("touch 180 960 900 960", "wait 0.5");
            Assert.Matches(@"connection Full beam \(0.30,1.00,0.40\), line \w+ \(1.00,1.00,1.00\)", Status());
            Assert.EndsWith("light on", Status());
            Do("wait 3");
            Assert.Contains("connection Full beam (0.30,0.70,1.00)", Status());
            Assert.Equal("[bar 1.00]", At("InfiniteHUD/boostBar"));
            Assert.True(GameManager.Instance.speed.Get() > 1.05f);
            Do("touch 100 960 950 960", "wait 0.5");
            Assert.Contains("connection Warning beam (1.00,0.60,0.00)", Status());
            Do("touch 20 960 1060 960", "wait 0.5");
            Assert.Matches(@"connection None, line \w+ \(0.50,0.50,0.50\)", Status());
            Assert.EndsWith("light off", Status());
            Assert.Equal(1f, GameManager.Instance.speed.Get());
            Do("touch 180 960 900 960", "wait 0.5", "lift", "wait 0.2");
            Assert.Contains("connection None", Status());
            Assert.Contains("(0.50,0.50,0.50)", Status());
        }

        // The line touching a finger: hit sound, vibration when allowed, red line, a pooled hit effect that moves with the
        // line at its pace, no connection until a lift.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void LineHit(bool vibration)
        {
            GameManager.Instance.allowVibration = vibration;
            Do("click MainMenu/playButton");
            StartPlay();
            Hold(1);
            int mark = Log.GetStringBuilder().Length;
            HitLine();
            string log = Log.ToString().Substring(mark);
            Assert.Contains("play LineHit", log);
            Assert.Equal(vibration, log.Contains("vibrate"));
            Assert.Contains("line Hit (1.00,0.20,0.20)", Status());
            Assert.Equal("[pooled]", At("PoolManager/HitEffect"));
            var effect = PoolManager.Instance.GetComponentInChildren<PoolParticle>().transform;
            float[] y = Enumerable.Range(0, 3).Select(i => { if (i > 0) Wait(1 / 6f); return effect.position.y; }).ToArray();
            Assert.InRange((y[1] - y[2]) / (y[0] - y[1]), 0.9f, 1.1f);
            Hold(1);
            Assert.Contains("connection None", Status());
            Do("lift", "wait 0.2");
            Hold(0.5f);
            Assert.Contains("connection Full", Status());
        }

        // Infinite drains the charge while apart until game over; time, new best or old best; best saved, score cached;
        // the sign-in popup after a run that unlocked an achievement while signed out; Retry, Back.
        [Fact]
        public void GameOver()
        {
            Do("click MainMenu/playButton");
            StartPlay();
            Hold(2);
            Do("lift", "wait 3");
            Assert.Equal(GameState.Play, State);
            Assert.Equal("[bar 0.25]", At("InfiniteHUD/chargeBar"));
            string log = Do("wait 1.5");
            Assert.Equal(GameState.GameOver, State);
            float best = GameManager.Instance.time;
            Assert.InRange(best, 5.9f, 6.2f);
            Assert.Equal("\"New best!\"", At("GameOver/results/newBest"));
            Assert.StartsWith("00:06.", Clock("GameOver/results/time"));
            Assert.Equal(best, SecurePrefs.ReadFloat("Infinite_Score"));
            Assert.Equal("\"Sign in to keep the achievements you earned.\"", At("LoginPopup/message"));
            Assert.Contains("Cache score for leaderboard leaderboard_infinite: " + (int)(best * 1000), log);
            Do("click GameOver/retryButton");
            Assert.Equal(GameState.Start, State);
            StartPlay();
            Do("wait 5");
            Assert.Equal(GameState.GameOver, State);
            Assert.Null(At("GameOver/results/newBest"));
            Assert.Null(At("LoginPopup/message"));
            Assert.StartsWith("00:06.", Clock("GameOver/results/best"));
            Do("key Back");
            Assert.Equal(GameState.Menu, State);
            Assert.Equal("\"Infinite\"", At("MainMenu/modeText"));
        }

        // Infinite levels: the time to the next level after game over; a warning colour before it, its caption when reached,
        // the progress bar; "game complete" after the last.
        [Fact]
        public void InfiniteLevels()
        {
            var levels = ModeManager.Instance.GetHandler<InfiniteModeHandler>().levels;
            Do("click MainMenu/playButton");
            StartPlay();
            WaitToEnd();
            Wait(1);
            Assert.Equal(levels[1].startTime - GameManager.Instance.time, ToSeconds(Clock("GameOver/levelProgress/toNextLevel")), 1);
            Assert.Equal(GameManager.Instance.time / levels[1].startTime, Bar("GameOver/levelProgress"), 1);
            Do("click GameOver/retryButton");
            StartPlay();
            Assert.Equal("\"" + levels[0].caption + "\"  [tween In]", At("InfiniteHUD/levelComplete/caption"));
            Hold(levels[1].startTime - 0.5f);
            Assert.EndsWith("(1.00,0.60,0.00)", At("InfiniteHUD/time/seconds"));
            Hold(1);
            Assert.Equal("\"" + levels[1].caption + "\"  [tween In]", At("InfiniteHUD/levelComplete/caption"));
            Assert.DoesNotContain("(", At("InfiniteHUD/time/seconds"));
            Assert.InRange(Bar("InfiniteHUD/progressBar"), 0.001f, 0.1f);
            Hold(levels.Last().startTime - GameManager.Instance.time + 0.5f);
            Assert.Equal("\"" + levels.Last().caption + "\"  [tween In]", At("InfiniteHUD/levelComplete/caption"));
            Assert.Equal("[bar 1.00]", At("InfiniteHUD/progressBar"));
            WaitToEnd();
            Assert.Equal("\"Game complete!\"", At("GameOver/levelProgress/gameComplete"));
        }

        static float ToSeconds(string clock)
        {
            return (float)System.TimeSpan.ParseExact(clock, @"mm\:ss\.ff", System.Globalization.CultureInfo.InvariantCulture).TotalSeconds;
        }

        // The level menu (categories, stars, locks), a run to the level's distance with the HUD's stars, the result's stars and Next.
        [Fact]
        public void TimeAttack()
        {
            Do("click MainMenu/rightModeButton", "click MainMenu/rightModeButton", "click MainMenu/playButton");
            Assert.Equal("\"Easy\"", At("TimeAttackMenu/category"));
            Assert.Equal(new[] { "\"1-1\"", "\"1-2\"", "\"1-3\"" }, All("LevelButton/title"));
            Assert.Equal(new[] { "[button]", "[button, no input]", "[button, no input]" }, All("levels/LevelButton"));
            Do("click TimeAttackMenu/rightButton");
            Assert.Equal(new[] { "\"2-1\"", "\"2-2\"" }, All("LevelButton/title"));
            Assert.Equal(new[] { "[button, no input]", "[button, no input]" }, All("levels/LevelButton"));
            Do("click TimeAttackMenu/leftButton", "click LevelButton#1");
            Assert.Equal("\"Level 1-1\"  [tween In]", At("GameStart/level/name"));
            StartPlay();
            var handler = ModeManager.Instance.GetHandler<TimeAttackModeHandler>();
            Hold(handler.GetMinimumTime(handler.level) / 2);
            float size = 1 - GameManager.Instance.time / handler.GetRealPerformanceLimits(handler.level)[0];
            Assert.Equal("[star sizes " + size.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " 1.00 1.00]", At("TimeAttackHUD"));
            HoldToEnd();
            Assert.Equal("\"Finished\"", At("GameOver/title"));
            Wait(2);
            Assert.StartsWith("[stars 1.00 1.00", At("GameOver/stars/starDisplay"));
            Assert.NotNull(At("LoginPopup/message"));
            Assert.EndsWith("[button]", At("GameOver/nextButton"));
            Do("click GameOver/nextButton");
            Assert.Equal("\"Level 1-2\"  [tween In]", At("GameStart/level/name"));
            Do("key Back", "click Pause/endGameButton", "wait 1");
            Assert.Equal(new[] { "[button]", "[button]", "[button, no input]" }, All("levels/LevelButton"));
            Assert.StartsWith("[stars 1.00 1.00", At("LevelButton/starDisplay"));
        }

        // The pause button or Back pauses (time stops, pause menu); Resume goes on, Replay starts afresh, End returns to the menu.
        [Fact]
        public void Pause()
        {
            Do("click MainMenu/playButton");
            StartPlay();
            Do("wait 1", "click InfiniteHUD/pauseButton");
            float time = GameManager.Instance.time;
            Wait(1);
            Assert.Equal(GameState.Pause, State);
            Assert.Equal(time, GameManager.Instance.time);
            Assert.Contains("timeScale 0.00", Status());
            Assert.Equal("\"Paused\"", At("Pause/title"));
            Do("click Pause/resumeButton", "wait 0.5");
            Assert.Equal(GameState.Play, State);
            Assert.True(GameManager.Instance.time > time);
            Assert.Null(At("Pause/title"));
            Do("key Back", "click Pause/replayButton");
            Assert.Equal(GameState.Start, State);
            Assert.Equal(0f, GameManager.Instance.time);
            StartPlay();
            Do("key Back", "click Pause/endGameButton");
            Assert.Equal(GameState.Menu, State);
            Assert.Equal("\"Infinite\"", At("MainMenu/modeText"));
        }

        // Volumes apply at once; toggles saved on close and back on the next start; Reset (its defaults shown and
        // saved) and Logout after a confirm; Restore.
        [Fact]
        public void Settings()
        {
            Do("click MainMenu/settingsButton", "scroll Settings/musicVolume 0.3", "scroll Settings/sfxVolume 0.6");
            Assert.Equal(0.3f, AudioController.GetCategoryVolume("Music"));
            Assert.Equal(0.6f, AudioController.GetCategoryVolume("SFX"));
            Do("toggle Settings/vibrate", "toggle Settings/warnings", "click Settings/closeButton");
            Launch();
            Do("click MainMenu/settingsButton");
            Assert.Equal("[toggle off]", At("Settings/vibrate"));
            Assert.Equal("[toggle off]", At("Settings/warnings"));
            Assert.False(GameManager.Instance.allowVibration);
            SecurePrefs.SaveFloat("Infinite_Score", 9f);
            Do("click Settings/resetButton");
            Assert.StartsWith("\"This will reset all game settings", At("ConfirmDialogue/message"));
            Do("click ConfirmDialogue/confirmButton");
            Assert.Equal(0f, ScoreManager.Instance.GetBestScore("Infinite"));
            Do("click Settings/closeButton");
            Launch();
            Do("click MainMenu/settingsButton");
            Assert.Equal("[toggle on]", At("Settings/vibrate"));
            Assert.Equal("[toggle on]", At("Settings/warnings"));
            Do("click Settings/closeButton", "click socialButtons/leaderboardsButton", "click MainMenu/settingsButton");
            Assert.True(LeaderboardManager.Instance.IsLoggedIn());
            Do("click Settings/logoutButton", "click ConfirmDialogue/confirmButton");
            Assert.False(LeaderboardManager.Instance.IsLoggedIn());
            Assert.Contains("store: restore found nothing", Do("click Settings/restoreButton"));
        }

        // Credits close with Close or Back; Privacy opens the policy address.
        [Fact]
        public void Credits()
        {
            Do("click MainMenu/creditsButton");
            Assert.Equal("\"Made by a small team.\"", At("Credits/text"));
            Assert.Contains("open URL https://example.com/privacy", Do("click Credits/privacyButton"));
            Do("key Back");
            Assert.Null(At("Credits/text"));
            Assert.NotNull(At("MainMenu/playButton"));
            Do("click MainMenu/creditsButton", "click Credits/closeButton");
            Assert.Null(At("Credits/text"));
            Assert.NotNull(At("MainMenu/playButton"));
        }

        // First-run tutorials in order (GameStart, Movement with its banner and a Play button armed by a let-go, also after
        // the tutorial is enabled again, LineHit, StayTogether), and the help button.
        [Fact]
        public void Tutorials()
        {
            Launch(tutorials: true);
            Do("click MainMenu/playButton");
            Assert.Equal(GameState.Tutorial, State);
            Assert.StartsWith("\"Put a finger on each pad", At("GameStartTutorial/hint"));
            Do("click helpButton");
            Assert.StartsWith("\"Hold the beam across the line.", At("InfiniteHelp/message"));
            Do("click InfiniteHelp/closeButton", "touch 180 960 900 960");
            StartPlay();
            Hold(0.5f);
            Assert.Equal("\"Connected\"  [tween BottomIn]", At("MovementTutorial/banner/text"));
            Hold(0.5f, 20, 1060);
            Assert.Equal("\"Too far apart\"  [tween BottomIn]", At("MovementTutorial/banner/text"));
            Do("lift", "wait 0.2");
            Assert.Equal("\"Quick, Reconnect\"  [tween BottomIn]", At("MovementTutorial/banner/text"));
            var movement = Object.FindObjectOfType<MovementTutorial>().gameObject;
            movement.SetActive(false);
            movement.SetActive(true);
            Do("click MovementTutorial/playButton");
            Assert.Equal(GameState.Tutorial, State);
            Do("touch 180 960 900 960", "wait 0.2", "lift", "wait 0.2", "click MovementTutorial/playButton");
            Assert.Equal(GameState.Start, State);
            StartPlay();
            Hold(1);
            HitLine();
            Hold(1);
            Assert.Equal(GameState.Pause, State);
            Assert.Equal("\"Line hit! Let go of the screen\"  [tween FirstIn]", At("LineHitTutorial/first"));
            Do("lift", "wait 0.5");
            Assert.EndsWith("[tween SecondIn]", At("LineHitTutorial/second"));
            Hold(3);
            Assert.Equal(GameState.Play, State);
            Assert.Null(At("LineHitTutorial/first"));
            Hold(0.5f, 20, 1060);
            Assert.StartsWith("\"Keep your fingers close", At("StayTogetherTutorial/first"));
        }

        // With warnings on, a let-go or a hit in play shows the banner, cleared when the connection returns; off, nothing shows.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WarningsBanner(bool warnings)
        {
            GameManager.Instance.showGameWarnings = warnings;
            Do("click MainMenu/playButton");
            StartPlay();
            Hold(1);
            Do("lift", "wait 0.1");
            Assert.Equal(warnings ? "\"Hold on! Keep both fingers down\"  [tween In]" : "\"\"", At("warnings/text"));
            Wait(0.5f);
            Hold(0.1f);
            Assert.Equal(warnings ? "\"Hold on! Keep both fingers down\"  [tween Out]" : "\"\"", At("warnings/text"));
            Hold(0.5f);
            HitLine();
            Wait(0.1f);
            Assert.Equal(warnings ? "\"Line hit! Let go and try again\"  [tween In]" : "\"\"", At("warnings/text"));
        }

        // Game overs, distance and hits are counted and saved; Doppled fires, FarAway is queued; cached while signed out, sent on sign-in.
        [Fact]
        public void Achievements()
        {
            Do("click MainMenu/playButton");
            StartPlay();
            Hold(3);
            HitLine();
            string log = Do("lift", "wait 5");
            Assert.Equal(GameState.GameOver, State);
            Assert.Contains("Queuing stepped achievement \"FarAway\"", log);
            Assert.Contains("Unlocking achievement \"Doppled\"", log);
            Assert.Contains("Cache steps for achievements achievement_game_over: 0", log);
            Assert.Equal(1, SecurePrefs.ReadInt("TotalGameOvers"));
            Assert.Equal(1, SecurePrefs.ReadInt("TotalLineHits"));
            Assert.True(SecurePrefs.ReadFloat("TotalDistanceTravelled") > 1f);
            Assert.Equal("Doppled", SecurePrefs.ReadString("Achieved"));
            log = Do("click socialButtons/achievementsButton");
            Assert.Contains("Successfully submitted cached value to key achievement_game_over", log);
            Assert.Contains("Successfully submitted cached value to key achievement_far_away", log);
            Assert.Contains("  achievement_game_over: 100%", log);
            Assert.Contains("  achievement_far_away: " + (Log.ToString().Split("Queuing stepped achievement \"FarAway\"").Length - 1) + " steps", log);
        }

        // Silent sign-in at start fails; a score cached while signed out goes out when the leaderboards button signs in.
        [Fact]
        public void Leaderboards()
        {
            Assert.Contains("Failed to login leaderboards", Log.ToString());
            Do("click MainMenu/playButton");
            StartPlay();
            Do("wait 5");
            int score = (int)(GameManager.Instance.time * 1000);
            string log = Do("click socialButtons/leaderboardsButton");
            Assert.Contains("Successfully logged in leaderboards", log);
            Assert.Contains("Successfully submitted cached value to key leaderboard_infinite: " + score, log);
            Assert.Contains("  leaderboard_infinite: " + score, log);
        }

        // With recording on, game over tips the recording and Share offers the video; Tweet edits, refuses blank text and posts; Follow.
        [Fact]
        public void Sharing()
        {
            Do("click MainMenu/playButton");
            StartPlay();
            Do("wait 5");
            Assert.Equal("\"Your run was recorded: share the video!\"", At("RecordTip/message"));
            Do("click GameOver/shareButton");
            Assert.Equal("\"Kamcord is not supported on your device\"", At("MessageDialogue/message"));
            Do("click MessageDialogue/closeButton", "click GameOver/tweetButton");
            Assert.StartsWith("[text field \"I kept the connection for 00:0", At("ShareDialogue"));
            Assert.EndsWith(" in Infinite mode! Can you do better? #LineGame https://play.example.com/store/apps/details?id=com.example.line pic.example/line\"]", At("ShareDialogue"));
            Assert.Equal("\"Sign in\"", At("ShareDialogue/userButton/name"));
            Do("click ShareDialogue/userButton", "type ShareDialogue   ", "click ShareDialogue/tweetButton");
            Assert.Equal("\"player\"", At("ShareDialogue/userButton/name"));
            Assert.Contains("tweet: Nice run", Do("type ShareDialogue Nice run", "click ShareDialogue/tweetButton"));
            Assert.Null(At("ShareDialogue/userButton/name"));
            Do("key Back", "click MainMenu/creditsButton");
            Assert.Contains("open URL twitter://user?screen_name=linegame", Do("click Credits/followButton"));
        }

        // Buy asks the store (unpaid: nothing changes; paid: the toggled objects hide); the button animates out and in with the game.
        [Fact]
        public void Store()
        {
            Assert.Contains("store: purchase FullVersion not paid", Do("click store/buyButton"));
            Assert.NotNull(At("store/buyButton"));
            Do("click MainMenu/playButton", "frames 2");
            Assert.EndsWith("[tween Out]", At("store/buyButton"));
            StartPlay();
            Until(() => State == GameState.GameOver);
            Host.Frames(2);
            Assert.EndsWith("[tween In]", At("store/buyButton"));
            BillingClient.MarkOwned("FullVersion");
            Do("click store/buyButton");
            Assert.Null(At("store/buyButton"));
        }

        // Message and confirm dialogs show their text and run their callbacks; Back on the main menu asks to quit; Cancel, Quit.
        [Fact]
        public void DialogsAndQuit()
        {
            bool closed = false;
            UIManager.Instance.Message("Hello there", () => closed = true);
            Assert.Equal("\"Hello there\"", At("MessageDialogue/message"));
            Do("click MessageDialogue/closeButton");
            Assert.True(closed);
            Assert.Null(At("MessageDialogue/message"));
            Do("key Back");
            Assert.StartsWith("\"Are you sure you want to quit", At("ConfirmDialogue/message"));
            Assert.Equal("\"Quit\"  [button]", At("ConfirmDialogue/confirmButton"));
            Do("click ConfirmDialogue/cancelButton");
            Assert.Null(At("ConfirmDialogue/message"));
            Assert.False(Host.Done);
            Do("key Back", "click ConfirmDialogue/confirmButton");
            Assert.True(Host.Done);
        }

        // Analytics reports: Game Opened, screens enabled, the rate button, play start and game over.
        [Fact]
        public void Analytics()
        {
            const string report = "WWW http://www.google-analytics.com/collect?v=1&ul=en-us&t=appview&sr=1080x1920&an=Line&a=448166238&tid=UA-0000000-1&aid=com.example.line&cid=";
            Assert.Contains(report, Log.ToString());
            Assert.Contains("&cd=Game+Opened&", Log.ToString());
            Assert.Matches(@"&cd=Main\+Menu\+?Enabled&", Log.ToString());
            Assert.Matches(@"&cd=Settings\+?Enabled&", Do("click MainMenu/settingsButton", "click Settings/closeButton"));
            Assert.Contains("&cd=Rate+Button+Pressed&", Do("click MainMenu/rateButton"));
            Assert.Contains("&cd=Play+Start%3A+Infinite&", Do("click MainMenu/playButton", "press startPad1", "press startPad2"));
            string log = Do("wait 5");
            Assert.Matches(@"&cd=Game\+Over%3A\+Infinite%3A\+time%3A\+\d+\.\d\d&", log);
            Assert.Matches(@"&cd=Game\+Over\+?Enabled&", log);
        }

        // A run is recorded from game start to two seconds after game over into a dated folder; the share dialog reports no video.
        [Fact]
        public void Video()
        {
            Assert.Single(Directory.GetDirectories(Dir, "recording_*"), d => System.Text.RegularExpressions.Regex.IsMatch(d, @"recording_\d{4}(_\d\d){5}$"));
            Do("click MainMenu/playButton");
            StartPlay();
            Do("wait 5.5");
            Assert.Equal(GameState.GameOver, State);
            Assert.DoesNotContain("Stopped Recording...", Log.ToString());
            Assert.Contains("Stopped Recording...", Do("wait 2"));
            Assert.Contains("Recording to: " + Dir + "/recording_", Do("click GameOver/retryButton"));
            RecordingManager.Instance.ShowSharingDialog();
            Assert.Equal("\"Kamcord is not supported on your device\"", At("MessageDialogue/message"));
        }

        // The screenshot key writes numbered screenshots, numbered on after a new start; the debug overlay shows the frame
        // rate (a property) or a field of its behaviour, and cycles the lights.
        [Fact]
        public void DebugTools()
        {
            Do("key S", "key S", "wait 1");
            Assert.True(File.Exists(Path.Combine(Dir, "screenshot1.png")) && File.Exists(Path.Combine(Dir, "screenshot2.png")));
            Assert.Equal("\"FPS 60\"", At("debug/frameRate"));
            var interval = new GameObject("interval").AddComponent<tk2dTextMesh>();
            interval.text = "every {0} s";
            Scene.Set(interval.gameObject.AddComponent<DebugField>(), "targetBehaviour", Object.FindObjectOfType<DebugUI>(), "fieldName", "updateInterval");
            Host.Frames(1);
            Assert.Equal("every 0.5 s", interval.text);
            Assert.EndsWith("light on", Status());
            Do("click debug/lightsButton", "click debug/lightsButton");
            Assert.DoesNotContain("light on", Status());
            Do("click debug/lightsButton");
            Assert.EndsWith("light on", Status());
            Launch();
            Assert.Contains("ScreenShot: screenshot3.png", Do("key S", "frames 1"));
        }

        // Saved values changed outside the game read back as failed: the saved mode and best time are ignored.
        [Fact]
        public void SavedDataGuarded()
        {
            Do("click MainMenu/playButton");
            StartPlay();
            Do("wait 5", "key Back", "click MainMenu/rightModeButton");
            Tamper("CurrentMode", "TimeAttack");
            Tamper("Infinite_Score", "99");
            Launch();
            Assert.Equal("\"Infinite\"", At("MainMenu/modeText"));
            Do("click MainMenu/playButton");
            Assert.Null(At("GameStart/best/time/seconds"));
        }
    }
}
