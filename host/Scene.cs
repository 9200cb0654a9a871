// Builds the scene in code from the game's own classes, as the Unity scene and its prefabs would hold them.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds every scene object under Root and every prefab under the engine's prefab root, wiring
    /// serialised fields by name through Set; Build must run after the engine is reset, because it
    /// adds to that prefab root.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Replaced on each Build; prefabs are not under it.
        /// </summary>
        public static GameObject Root { get; private set; }

        /// <summary>
        /// Shared colours reused by the line, the track bands, warnings and the disabled menu
        /// states.
        /// </summary>
        static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f, 1f), Red = new Color(1f, 0.2f, 0.2f, 1f),
            Orange = new Color(1f, 0.6f, 0f, 1f), Green = new Color(0.3f, 1f, 0.4f, 1f), Blue = new Color(0.3f, 0.7f, 1f, 1f);

        // Builds the scene inactive, sets every field, then activates it so Awake sees set fields.
        public static void Build()
        {
            // Clears the prefab cache so a second Build makes new prefabs instead of returning
            // those from the previous one.
            made.Clear();
            Root = new GameObject("Scene");
            Root.SetActive(false);
            GameObject s = Root;

            // Cameras: world units are screen pixels, (0,0) the bottom-left of the screen.
            var main = Obj(s, "Main Camera", 540, 960, -10);
            // The tag lets Unity's Camera.main find this camera.
            main.tag = "MainCamera";
            var camera = Add<Camera>(main);
            camera.orthographic = true;
            // Half-height 960 centred at y 960 shows y from 0 to 1920; with x at 540 the left edge
            // sits at 0, matching the pixel coordinates the commands use.
            camera.orthographicSize = 960;
            Add<CameraInfo>(main);
            var lineCamera = Add<Camera>(Obj(s, "Line Camera", 0, 0, -10));
            lineCamera.orthographic = true;

            Add<GameManager>(Obj(s, "GameManager"));
            Add<InputManager>(Obj(s, "InputManager"));
            // Kept for BuildDebug, whose debug UI refers to this component.
            var lighting = BuildLighting(s);
            BuildLoop(s);
            BuildLine(s, lineCamera);
            BuildUI(s);
            BuildModes(s);
            var pools = Add<PoolManager>(Obj(s, "PoolManager"));
            var hitPool = new PrefabPool();
            // HitEffect returns the prefab BuildLoop already made, so the pool and the Loop's
            // hitEffect field hold the same object.
            hitPool.Prefab = HitEffect().GetComponent<PoolObject>();
            pools.PrefabPoolCollection.Add(hitPool);
            // After UIManager: the results screen compares with the best score before ScoreManager saves it.
            Add<ScoreManager>(Obj(s, "ScoreManager"));
            Add<LeaderboardManager>(Obj(s, "LeaderboardManager"));
            // Both achievements go through Achievement; the array is already typed, so Set assigns
            // it without copying.
            Set(Add<AchievementsManager>(Obj(s, "AchievementsManager")),
                "targetTotalDistance", 100f, "distanceStepSize", 1f, "targetGameOvers", 100f,
                "achievements", new[] {
                    Achievement("Doppled", "Game over", "Reach a game over", 0, "achievement_game_over", "easy"),
                    Achievement("FarAway", "Far away", "Travel a long way", 100, "achievement_far_away", "medium") });
            Set(Add<SocialManager>(Obj(s, "SocialManager")), "twitterHashTag", "#LineGame", "followUser", "linegame",
                "gifLink", "pic.example/line");
            // Only the Android entry is set here; this object is reached by Fill through the
            // manager's field, provided PlatformString is a plain [Serializable] class.
            var links = new PlatformString();
            Set(links, "android", "https://play.example.com/store/apps/details?id=com.example.line");
            Set(Add<AppStoreManager>(Obj(s, "AppStoreManager")), "storeLinks", links);
            BuildButtons(s);
            Add<StoreManager>(Obj(s, "StoreManager"));
            Set(Add<GoogleAnalytics>(Obj(s, "GoogleAnalytics")), "propertyID", "UA-0000000-1", "bundleID", "com.example.line",
                "appName", "Line", "appVersion", "1.0");
            Add<RecordingManager>(Obj(s, "RecordingManager"));
            Add<VideoRecorder>(Obj(s, "VideoRecorder"));
            BuildWarnings(s);
            BuildDebug(s, lighting);
            Add<ScreenShotter>(Obj(s, "ScreenShotter"));

            // Both trees are filled before activation so Awake never meets a null serialised
            // string, array or list; prefabs need their own pass because they are not under Root.
            Fill(Root);
            Fill(Engine.PrefabRoot);
            // Activating the root is what runs Awake and OnEnable on everything built above.
            Root.SetActive(true);
        }

        // ---- the play field ----

        static Lighting BuildLighting(GameObject s)
        {
            var g = Obj(s, "Lighting");
            var l = Add<Lighting>(g);
            // The light and flare fields take GameObjects, so the sprites' objects are passed.
            Set(l, "lightObject", Sprite(g, "light").gameObject, "flare", Sprite(g, "flare").gameObject);
            return l;
        }

        static void BuildLoop(GameObject s)
        {
            var g = Obj(s, "Loop");
            var loop = Add<Loop>(g);
            var join = Add<ParticleSystem>(Obj(g, "joinParticle"));
            join.duration = 1e6f;
            // Set adapts each value to its field: sprites become their objects or components as
            // the field needs, and the HitEffect object becomes its component if the field is a
            // component type. The bands start at distances 0, 800 and 1000. GetMask returns an
            // int, which is cast because reflection will not convert it to a LayerMask.
            Set(loop, "joiningLineSettings", Settings("Beam", 0.01f, 0.03f, 1),
                "joinParticle", join,
                "trackDistances", new[] { Band(TrackType.Full, 0, Green), Band(TrackType.Warning, 800, Orange), Band(TrackType.None, 1000, Red) },
                "bonusJoinColour", Blue,
                "trackPoint1", TrackPoint(g, "trackPoint1"), "trackPoint2", TrackPoint(g, "trackPoint2"),
                "interactionLayers", (LayerMask)LayerMask.GetMask("Line"),
                "hitEffect", HitEffect(),
                "boostLight1", Sprite(g, "boostLight1"), "boostLight2", Sprite(g, "boostLight2"),
                "boostLightSizeRange", new FloatRange(0.5f, 1.5f));
        }

        static Transform TrackPoint(GameObject loop, string name)
        {
            var g = Obj(loop, name);
            var circle = Add<CircleCollider2D>(g);
            circle.isTrigger = true;
            // In world units, which are screen pixels here, so the pad reacts within 60 pixels of
            // its centre.
            circle.radius = 60;
            Add<TrackPoint>(g);
            Add<tk2dSprite>(g);
            // The feeler sits on the same object as the collider and the track point.
            Set(Add<TrackPointFeeler>(g), "warningColour", Red);
            return g.transform;
        }

        static GameObject HitEffect()
        {
            // Cached, so the Loop and the pool share one prefab however many times this is called.
            if (Made("HitEffect") != null) return Made("HitEffect");
            var p = Prefab("HitEffect");
            Add<PoolParticle>(p);
            Add<ParticleSystem>(Obj(p, "sparks")).duration = 0.5f;
            return p;
        }

        static void BuildLine(GameObject s, Camera lineCamera)
        {
            var g = Obj(s, "Line");
            g.tag = "Line";
            // Tag and layer both named "Line", so the Loop's interaction mask, built from the same
            // layer name, covers this object.
            g.layer = LayerMask.NameToLayer("Line");
            // Both spread curves are keyed at 0 and 0.4, and the straight chance runs from 0.2 to
            // 0.8 over 0 to 1; the colours are the normal, hit and disconnected states of the
            // line.
            Set(Add<Line>(g), "lineCamera", lineCamera, "mainLineSettings", Settings("Line", 0.02f, 0.05f, 100),
                "minSpreadValues", new AnimationCurve(new Keyframe(0f, 0.15f), new Keyframe(0.4f, 0.25f)),
                "maxSpreadValues", new AnimationCurve(new Keyframe(0f, 0.25f), new Keyframe(0.4f, 0.4f)),
                "straightChance", new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(1f, 0.8f)),
                "normalColour", Color.white, "hitColour", Red, "disconnectedColour", Grey);
        }

        static LineSettings Settings(string name, float minWidth, float maxWidth, int segments)
        {
            // Width is a range from minWidth to maxWidth; each line gets its own material named
            // after it.
            var l = new LineSettings();
            l.name = name;
            l.width = new FloatRange(minWidth, maxWidth);
            l.numSegments = segments;
            l.material = new Material { name = name };
            return l;
        }

        static TrackDistance Band(TrackType type, float from, Color colour)
        {
            var t = new TrackDistance();
            t.trackType = type;
            t.appliesFromDistance = from;
            t.colour = colour;
            return t;
        }

        // ---- screens ----

        static void BuildUI(GameObject s)
        {
            var g = Obj(s, "UIManager");
            // The background fade is a child of UIManager itself, not part of any screen prefab.
            Fade(g, "background");
            // Screens are wrapped in UIInfo as prefabs, while dialogues are passed as their
            // MessageDialogue components. "GameOver" is the same cached prefab the Infinite mode
            // later uses.
            Set(Add<UIManager>(g),
                "mainMenu", UI(MainMenu()), "settingsUI", UI(Settings()), "creditsUI", UI(Credits()),
                "gameStartUI", UI(GameStart("GameStart", "Hold both pads to start", true)),
                "pauseMenu", UI(Pause()), "gameOverMenu", UI(GameOver("GameOver", true)),
                "confirmDialogue", Dialogue("ConfirmDialogue", "", true, true),
                "messageDialogue", Dialogue("MessageDialogue", "", false, true),
                "magnifierWarningDialogue", Dialogue("MagnifierWarning", "Screen magnification is on: turn it off to play.", false, true),
                "buyDialogue", Dialogue("BuyDialogue", "Buy the full game to unlock every mode.", false, true));
        }

        static GameObject MainMenu()
        {
            var p = Prefab("MainMenu");
            var m = Add<MainMenu>(p);
            var play = Button(p, "playButton", "Play");
            // The play button's sprite is added on the button's own object, so play carries both
            // an item and a sprite.
            Set(m, "playButton", play, "playButtonSprite", Add<tk2dSprite>(play.gameObject),
                "settingsButton", Button(p, "settingsButton", "Settings"), "creditsButton", Button(p, "creditsButton", "Credits"),
                "leftModeButton", Button(p, "leftModeButton", "<"), "rightModeButton", Button(p, "rightModeButton", ">"),
                "modeText", Text(p, "modeText", ""), "disabledColour", Grey, "enabledColour", Color.white);
            // The rate button is not referenced by MainMenu; it only needs to exist in the prefab.
            Add<RateButton>(Button(p, "rateButton", "Rate").gameObject);
            Analytics(p, "Main Menu");
            return p;
        }

        static GameObject Settings()
        {
            var p = Prefab("Settings");
            // Volume options are scrollbars, each with a thumb item, so `scroll
            // Settings/musicVolume 0.5` reaches them by path.
            Set(Add<SettingsMenu>(p), "musicVolumeOption", Slider(p, "musicVolume"), "sfxVolumeOption", Slider(p, "sfxVolume"),
                "resetButton", Button(p, "resetButton", "Reset"), "vibrateOption", Toggle(p, "vibrate"),
                "showWarningOption", Toggle(p, "warnings"), "closeButton", Button(p, "closeButton", "Close"),
                "logoutButton", Button(p, "logoutButton", "Logout"), "restoreButton", Button(p, "restoreButton", "Restore purchases"));
            Analytics(p, "Settings");
            return p;
        }

        static GameObject Credits()
        {
            var p = Prefab("Credits");
            Text(p, "text", "Made by a small team.");
            Set(Add<CreditsMenu>(p), "closeButton", Button(p, "closeButton", "Close"), "privacyButton", Button(p, "privacyButton", "Privacy"));
            // The follow button carries its own behaviour and is not wired into CreditsMenu.
            Add<TwitterFollowButton>(Button(p, "followButton", "Follow us").gameObject);
            Analytics(p, "Credits");
            return p;
        }

        // The pre-play screen; the GameStart tutorial is the same screen with its own text and no score or level.
        static GameObject GameStart(string name, string hint, bool info)
        {
            var p = Prefab(name);
            var ui = Add<GameStartUI>(p);
            Text(p, "hint", hint);
            var best = Obj(p, "best");
            Text(best, "label", "Best");
            var level = Obj(p, "level");
            // The two start pads are plain buttons; the array passes through Set's element-type
            // copy if the field's element type differs.
            Set(ui, "startColliders", new[] { Button(p, "startPad1", "Hold"), Button(p, "startPad2", "Hold") },
                "scoreObject", best, "timeText", Clock(best, "time"), "levelObject", level, "levelTextMesh", Text(level, "name", "Level {0}"));
            best.SetActive(false); // shown by the screen when it opens with no tutorial up
            // Hidden like the best score; the screen's own code decides when to show it.
            level.SetActive(false);
            // The tutorial variant passes false, so its tutorialButton field is left unset and
            // Fill does not touch component fields.
            if (info)
            {
                var tutorial = Button(p, "tutorialButton", "Tutorial");
                Add<ResetTutorialButton>(tutorial.gameObject);
                Set(ui, "tutorialButton", tutorial);
            }
            // The In and Out tweens sit on the screen root, so Show tags every child with
            // whichever of them played last.
            Tween(p, "In");
            Tween(p, "Out");
            return p;
        }

        static GameObject Pause()
        {
            var p = Prefab("Pause");
            Text(p, "title", "Paused");
            Set(Add<PauseMenu>(p), "resumeButton", Button(p, "resumeButton", "Resume"),
                "replayButton", Button(p, "replayButton", "Replay"), "endGameButton", Button(p, "endGameButton", "End"));
            return p;
        }

        static MessageDialogue Dialogue(string name, string message, bool confirm, bool pooled)
        {
            var p = Prefab(name);
            // Pooled dialogues carry a PoolObject, which Show marks with [pooled]; the mode help
            // popups are built unpooled.
            if (pooled) Add<PoolObject>(p);
            MessageDialogue dialogue;
            if (confirm)
            {
                Set(Add<ConfirmDialogue>(p), "confirmButton", Button(p, "confirmButton", "Confirm"));
                // No other component on p can be a MessageDialogue, so this lookup yields the
                // ConfirmDialogue added just above.
                dialogue = p.GetComponent<MessageDialogue>();
            }
            else dialogue = Add<MessageDialogue>(p);
            // Confirm dialogues name their close button cancelButton, so paths differ between the
            // two kinds.
            Set(dialogue, "messageTextMesh", Text(p, "message", message), "closeButton", Button(p, confirm ? "cancelButton" : "closeButton", "Close"));
            return dialogue;
        }

        static GameObject GameOver(string name, bool progress)
        {
            // Cached by key: "GameOver" is built once and shared by UIManager and the Infinite
            // mode.
            if (Made(name) != null) return Made(name);
            // The object is always named GameOver, so "GameOverExtreme" and the time attack screen
            // share that name in paths and may need "#N" in Find.
            var p = Prefab(name, "GameOver");
            Text(p, "title", "Game over");
            Set(Add<GameOverUI>(p), "closeButton", Button(p, "closeButton", "Close"), "retryButton", Button(p, "retryButton", "Retry"));
            GameOverCommon(p);
            if (progress)
            {
                var g = Obj(p, "levelProgress");
                var bar = Bar(g);
                var complete = Text(g, "gameComplete", "Game complete!").gameObject;
                // Hidden until the widget shows it.
                complete.SetActive(false);
                Set(Add<LevelProgressWidget>(g), "gameCompleteObject", complete, "toNextLevelTime", Clock(g, "toNextLevel"),
                    "progressBarFillRate", 20f);
            }
            return p;
        }

        static GameObject GameOverTimeAttack()
        {
            var p = Prefab("GameOverTimeAttack", "GameOver");
            Text(p, "title", "Finished");
            var next = Button(p, "nextButton", "Next");
            Add<tk2dSprite>(next.gameObject);
            Set(Add<GameOverTimeAttackUI>(p), "closeButton", Button(p, "closeButton", "Close"),
                "retryButton", Button(p, "retryButton", "Retry"), "nextButton", next);
            GameOverCommon(p);
            var stars = Obj(p, "stars");
            Set(Add<StarsWidget>(stars), "delay", 0.2f);
            // The animation speed 3 here differs from the level buttons' 4.
            Stars(stars, 3f);
            return p;
        }

        // What both game-over screens hold: the input guard, achievement popups, results and the sharing buttons.
        static void GameOverCommon(GameObject p)
        {
            // Finds the screen component added just before this call, so callers must add
            // GameOverUI or GameOverTimeAttackUI before calling it.
            var screen = p.GetComponent<MonoBehaviour>();
            // Set resolves the field names on the screen's actual type, so both screen classes
            // need these four fields.
            Set(screen, "achievementParent", Obj(p, "achievements").transform, "inputGuard", Obj(p, "inputGuard"),
                "achievementPopupPrefab", AchievementPopup(), "loginAchievementPopupPrefab", LoginPopup());
            var results = Obj(p, "results");
            Set(Add<ResultsWidget>(results), "timeText", Clock(results, "time"), "bestScoreTimeText", Clock(results, "best"),
                "newBestScoreTextMesh", Text(results, "newBest", "New best!"));
            // The share and record tips are pooled dialogues built afresh for each screen, unlike
            // the cached popups.
            Set(Add<ShareButton>(Button(p, "shareButton", "Share").gameObject),
                "shareTutorial", Dialogue("ShareTip", "Nice run! Share it with your friends.", false, true),
                "recordTutorial", Dialogue("RecordTip", "Your run was recorded: share the video!", false, true),
                "tutorialPosition", new Vector3(540, 400, 0));
            // The share dialogue is cached, so both game-over screens open the same prefab.
            Set(Add<TweetButton>(Button(p, "tweetButton", "Tweet").gameObject), "shareDialogue", UI(ShareDialogue()));
            Analytics(p, "Game Over");
        }

        static GameObject ShareDialogue()
        {
            if (Made("ShareDialogue") != null) return Made("ShareDialogue");
            var p = Prefab("ShareDialogue");
            // The text input sits on the dialogue's root, so `type ShareDialogue text` finds it by
            // the root's name.
            Add<tk2dUITextInput>(p);
            // No label, so the button has no text mesh of its own; its name text is the child
            // below.
            var user = Button(p, "userButton", null);
            var name = Text(user.gameObject, "name", "Sign in");
            Add<Renderer>(name.gameObject);
            var scaler = Add<TextMeshScaler>(name.gameObject);
            // The scaler keeps the name text within 400 units.
            Set(scaler, "textMesh", name, "maxWidth", 400f);
            Set(Add<ShareDialogue>(p), "userButton", user, "closeButton", Button(p, "closeButton", "Close"),
                "tweetButton", Button(p, "tweetButton", "Tweet"));
            return p;
        }

        static GameObject AchievementPopup()
        {
            // One popup prefab is shared by every game-over screen.
            if (Made("AchievementPopup") != null) return Made("AchievementPopup");
            var p = Prefab("AchievementPopup");
            var ui = Obj(p, "ui");
            var sprite = Sprite(ui, "icon");
            // The tween is on the icon, so Show tags the icon and its children with "Popped" once
            // played.
            Tween(sprite.gameObject, "Popped");
            // The ui object passes as a GameObject, and the three sprite names cover the easy,
            // medium and hard popups.
            Set(Add<AchievementInfoWidget>(p), "uiParent", ui, "titleMesh", Text(ui, "title", ""),
                "descriptionMesh", Text(ui, "description", ""), "percentageMesh", Text(ui, "percentage", ""),
                "achievementSprite", sprite, "coverSprite", Add<tk2dClippedSprite>(Obj(ui, "cover")), "bgSprite", Sprite(ui, "bg"),
                "bgDeactivatedColour", Grey, "bgActivatedColour", Color.white,
                "easySpriteName", "achievement_easy", "mediumSpriteName", "achievement_medium", "hardSpriteName", "achievement_hard");
            return p;
        }

        static GameObject LoginPopup()
        {
            if (Made("LoginPopup") != null) return Made("LoginPopup");
            var p = Prefab("LoginPopup");
            Text(p, "message", "Sign in to keep the achievements you earned.");
            Set(Add<LeaderboardsButton>(Button(p, "signInButton", "Sign in").gameObject), "uiType", LeaderboardsButton.UIType.Achievements);
            return p;
        }

        // ---- modes ----

        static void BuildModes(GameObject s)
        {
            var g = Obj(s, "ModeManager");
            // Handler order fixes the index of each mode: 0 Infinite, 1 Extreme, 2 TimeAttack.
            var modes = new ModeHandler[3];
            var infinite = Obj(g, "Infinite");
            var inf = Add<InfiniteModeHandler>(infinite);
            // Infinite and Extreme pass no menu, so their UIInfo holds a null prefab.
            Mode(inf, "Infinite", "Infinite", 1f, 2f, 10f, null, InfiniteHUD(), GameOver("GameOver", true), "Hold the beam across the line.\nThe charge drains while you are apart.", "leaderboard_infinite");
            // Level start times rise in steps of 20, from 0 to 60.
            Set(inf, "levels", new[] { Level("Level 1", 0, 1f, 0f), Level("Level 2", 20, 1.1f, 5f), Level("Level 3", 40, 1.2f, 5f),
                Level("Level 4", 60, 1.3f, 10f) }, "levelWarningTime", 3f);
            modes[0] = inf;
            var ext = Add<ExtremeModeHandler>(Obj(g, "Extreme"));
            Mode(ext, "Extreme", "Extreme", 1.5f, 2.5f, 10f, null, ExtremeHUD(), GameOver("GameOverExtreme", false), "One slip ends the run:\nlose the connection or touch the line and it is over.", "leaderboard_extreme");
            modes[1] = ext;
            var time = Add<TimeAttackModeHandler>(Obj(g, "TimeAttack"));
            // Six leaderboard ids, the same count as the six time attack levels below.
            Mode(time, "TimeAttack", "Time attack", 1f, 2f, 4f, TimeAttackMenu(), TimeAttackHUD(), GameOverTimeAttack(), "Cover the level's distance as fast as you can.", "leaderboard_level_1", "leaderboard_level_2", "leaderboard_level_3", "leaderboard_level_4", "leaderboard_level_5",
                "leaderboard_level_6");
            time.levels = new[] {
                TimeLevel("1-1", LevelCategory.Easy, 1f, 2f, 3f), TimeLevel("1-2", LevelCategory.Easy, 1f, 3f, 6f),
                TimeLevel("1-3", LevelCategory.Easy, 1.2f, 3f, 6f), TimeLevel("2-1", LevelCategory.Medium, 1.5f, 3f, 8f),
                TimeLevel("2-2", LevelCategory.Medium, 1.5f, 3.5f, 10f), TimeLevel("3-1", LevelCategory.Hard, 2f, 4f, 12f) };
            Set(time, "musicTrack", "TimeAttackMusic");
            modes[2] = time;
            Set(Add<ModeManager>(g), "modeHandlers", modes);
        }

        static void Mode(ModeHandler mode, string name, string niceName, float speed, float maxSpeed, float accelerationTime, GameObject menu, GameObject hud,
            GameObject gameOver, string helpText, params string[] boards)
        {
            // The id type is found by name in the game's assembly, and the array is built from it,
            // so its element type matches the leaderboardIDs field exactly.
            var ids = Array.CreateInstance(typeof(ModeHandler).Assembly.GetType("LeaderboardID"), boards.Length);
            for (int i = 0; i < boards.Length; i++)
            {
                object id = Activator.CreateInstance(ids.GetType().GetElementType());
                // The production and development ids are the same string.
                Set(id, "production", boards[i], "development", boards[i]);
                ids.SetValue(id, i);
            }
            // Each mode gets its own TutorialManager, but the tutorial prefabs are shared through
            // the cache.
            var tutorials = Add<TutorialManager>(mode.gameObject);
            tutorials.tutorialList = new[] {
                Tutorial("GameStart", GameStartTutorial()), Tutorial("Movement", MovementTutorial()),
                Tutorial("LineHit", LineHitTutorial("LineHitTutorial", "Line hit! Let go of the screen")),
                Tutorial("StayTogether", LineHitTutorial("StayTogetherTutorial", "Keep your fingers close enough to stay together")) };
            // Named after the mode ("InfiniteHelp"), and unpooled.
            var help = Dialogue(name + "Help", helpText, false, false).gameObject;
            Set(mode, "modeName", name, "niceName", niceName, "isAvailable", true, "modeMenu", UI(menu), "HUD", UI(hud),
                "gameOverMenu", UI(gameOver), "helpPopup", UI(help), "tutorialHandler", tutorials,
                "leaderboardIDs", ids, "speed", new ClampedValue(speed, speed, maxSpeed));
            // The modifiers object must already exist when this runs, since Fill only runs at the
            // end of Build.
            var bonus = Get(Get(mode, "modifiers"), "closeTrackingBonus");
            Set(bonus, "buildUpTime", 2f, "accelerationTime", accelerationTime);
        }

        static GameObject GameStartTutorial()
        {
            // Returns the cached prefab if there is one, otherwise builds the GameStart screen
            // without a tutorial button.
            return Made("GameStartTutorial") ?? GameStart("GameStartTutorial", "Put a finger on each pad, either side of the line", false);
        }

        static GameObject MovementTutorial()
        {
            if (Made("MovementTutorial") != null) return Made("MovementTutorial");
            var p = Prefab("MovementTutorial");
            var banner = Sprite(p, "banner");
            Set(Add<MovementTutorial>(p), "playButton", Button(p, "playButton", "Play"), "topBGSprite", banner,
                "topTextMesh", Text(banner.gameObject, "text", ""), "trackingColour", Green, "warningColour", Red);
            // Four tweens on the root; Show reports whichever of them played last.
            foreach (var name in new[] { "In", "Out", "BottomIn", "BottomOut" }) Tween(p, name);
            return p;
        }

        static GameObject LineHitTutorial(string name, string text)
        {
            if (Made(name) != null) return Made(name);
            var p = Prefab(name);
            Add<LineHitTutorial>(p);
            // Each text has its own tween, so Show reports the text's own event rather than the
            // root's Out.
            Tween(Text(p, "first", text).gameObject, "FirstIn");
            Tween(Text(p, "second", "Touch again to carry on").gameObject, "SecondIn");
            Tween(p, "Out");
            return p;
        }

        static GameObject InfiniteHUD()
        {
            var p = Prefab("InfiniteHUD");
            var level = Obj(p, "levelComplete");
            // The caption is shown for 2 seconds; the In and Out tweens are on the same object.
            Set(Add<LevelCompleteUI>(level), "titleMesh", Text(level, "caption", ""), "displayTime", 2f);
            Tween(level, "In");
            Tween(level, "Out");
            Set(Add<InfiniteHUD>(p), "timeText", Clock(p, "time"), "pauseButton", PauseButton(p),
                "chargeBar", Bar(Obj(p, "chargeBar")), "boostBar", Bar(Obj(p, "boostBar")), "progressBar", Bar(Obj(p, "progressBar")),
                "levelCountdownColour", Orange, "levelCompleteFade", Fade(p, "levelFlash"));
            return p;
        }

        static GameObject ExtremeHUD()
        {
            var p = Prefab("ExtremeHUD");
            Set(Add<ExtremeHUD>(p), "timeText", Clock(p, "time"), "pauseButton", PauseButton(p));
            return p;
        }

        static GameObject TimeAttackHUD()
        {
            var p = Prefab("TimeAttackHUD");
            // Three stars and three outlines; Show reads the stars array back by reflection to
            // print their scales.
            var stars = new tk2dSprite[3];
            var outlines = new tk2dSprite[3];
            for (int i = 0; i < 3; i++)
            {
                stars[i] = Sprite(p, "star" + (i + 1));
                outlines[i] = Sprite(p, "starOutline" + (i + 1));
            }
            Set(Add<TimeAttackModeHUD>(p), "timeText", Clock(p, "time"), "pauseButton", PauseButton(p),
                "distanceBar", Bar(Obj(p, "distanceBar")), "stars", stars, "starsOutlines", outlines);
            return p;
        }

        static GameObject TimeAttackMenu()
        {
            var p = Prefab("TimeAttackMenu");
            // The level button is its own prefab, passed to the menu as its TimeAttackLevelButton
            // component.
            var button = Prefab("LevelButton");
            Add<tk2dUIItem>(button);
            var background = Sprite(button, "background");
            background.color = Grey; // locked until Setup finds the level open
            Set(Add<TimeAttackLevelButton>(button), "titleMesh", Text(button, "title", ""), "bgSprite", background,
                "stars", Stars(button, 4f), "activeColour", Color.white);
            // The levels parent is passed as a transform; buttonOffset spaces the instances 150
            // units apart.
            Set(Add<TimeAttackMenu>(p), "buttonOffset", 150f, "levelSelectionParent", Obj(p, "levels").transform,
                "levelSelectPrefab", button.GetComponent<TimeAttackLevelButton>(),
                "leftCategoryButton", Button(p, "leftButton", "<"), "rightCategoryButton", Button(p, "rightButton", ">"),
                "backButton", Button(p, "backButton", "Back"), "modeText", Text(p, "category", ""));
            return p;
        }

        static StarDisplay Stars(GameObject parent, float speed)
        {
            var g = Obj(parent, "starDisplay");
            var stars = new Star[3];
            for (int i = 0; i < 3; i++)
            {
                var star = Obj(g, "star" + (i + 1));
                stars[i] = new Star();
                stars[i].fullStar = Sprite(star, "full");
                stars[i].border = Sprite(star, "border");
                stars[i].border.color = Grey;
                // The partial star is a clipped sprite whose clip Show prints.
                stars[i].partialStar = Add<tk2dClippedSprite>(Obj(star, "partial"));
                stars[i].partialStar.clipTopRight = new Vector2(1f, 0f); // empty until shown
                // Only the full star pops, in 0.2 seconds.
                Tween(stars[i].fullStar.gameObject, "Pop", 0.2f);
            }
            var display = Add<StarDisplay>(g);
            display.stars = stars;
            // Set by name, after the stars array is assigned directly.
            Set(display, "animationSpeed", speed);
            return display;
        }

        static LevelInfo Level(string caption, float startTime, float swing, float straightChanceTime)
        {
            var l = new LevelInfo();
            l.caption = caption;
            l.startTime = startTime;
            l.magnitudeModifier = swing;
            l.straightChanceTime = straightChanceTime;
            return l;
        }

        static TimeAttackSettings TimeLevel(string name, LevelCategory category, float speed, float maxSpeed, float distance)
        {
            var l = new TimeAttackSettings();
            l.name = name;
            l.category = category;
            l.speed = new ClampedValue(speed, speed, maxSpeed);
            l.distance = distance;
            // Every level gets a seed of -1.
            l.seed = -1;
            return l;
        }

        static TutorialInfo Tutorial(string name, GameObject prefab)
        {
            var t = new TutorialInfo();
            t.name = name;
            t.prefab = prefab;
            return t;
        }

        static AchievementInfo Achievement(string name, string niceName, string description, int steps, string id, string tags)
        {
            var a = new AchievementInfo();
            a.name = name;
            a.niceName = niceName;
            a.description = description;
            a.steps = steps;
            a.achievementID = id;
            a.tags = tags;
            return a;
        }

        // ---- buttons and overlays that live in the scene ----

        static void BuildButtons(GameObject s)
        {
            var help = Button(s, "helpButton", "Help");
            // The HelpButton's gameStartButton is the button on its own object.
            Set(Add<HelpButton>(help.gameObject), "gameStartButton", help);
            Tween(help.gameObject, "In");
            Tween(help.gameObject, "Out");

            var tutorial = Button(s, "tutorialButton", "Replay tutorials");
            Add<ResetTutorialButton>(tutorial.gameObject);
            // Reset and hide-in-play behaviours sit on the same object as the button.
            Add<NonPlayButton>(tutorial.gameObject);
            Tween(tutorial.gameObject, "In");
            Tween(tutorial.gameObject, "Out");

            var social = Obj(s, "socialButtons");
            // Put on the container, so it covers both social buttons together.
            Add<NonGameButton>(social);
            Tween(social, "In");
            Tween(social, "Out");
            Set(Add<LeaderboardsButton>(Button(social, "leaderboardsButton", "Leaderboards").gameObject), "uiType", LeaderboardsButton.UIType.Leaderboards);
            Set(Add<LeaderboardsButton>(Button(social, "achievementsButton", "Achievements").gameObject), "uiType", LeaderboardsButton.UIType.Achievements);

            var store = Obj(s, "store");
            var product = StoreManager.Product.FullVersion;
            // Action and Mode are nested enum types looked up by name, and their values are set by
            // number.
            Set(Add<ToggleOnPurchase>(store), "product", product, "action", Enum.ToObject(NestedEnum(typeof(ToggleOnPurchase), "Action"), 1),
                "mode", Enum.ToObject(NestedEnum(typeof(ToggleOnPurchase), "Mode"), 0));
            var buy = Button(store, "buyButton", "Buy");
            Set(Add<BuyButton>(buy.gameObject), "product", product);
            // The flasher is a fade on a child of the buy button.
            Set(Add<PurchaseButtonAnimation>(buy.gameObject), "flasher", Fade(buy.gameObject, "flash"));
            Tween(buy.gameObject, "In");
            Tween(buy.gameObject, "Out");
        }

        static void BuildWarnings(GameObject s)
        {
            var g = Obj(s, "warnings");
            // The two notifications differ in label and background colour; the text and background
            // are shared.
            Set(Add<LineHitUI>(g), "warningTextMesh", Text(g, "text", ""), "bgSprite", Sprite(g, "background"),
                "lineHitNotification", Warning("Line hit! Let go and try again", Red),
                "noDragNotification", Warning("Hold on! Keep both fingers down", Orange));
            Tween(g, "In");
            Tween(g, "Out");
        }

        static WarningNotification Warning(string label, Color colour)
        {
            var w = new WarningNotification();
            w.label = label;
            w.bgColor = colour;
            return w;
        }

        static void BuildDebug(GameObject s, Lighting lighting)
        {
            var g = Obj(s, "debug");
            var debug = Add<DebugUI>(g);
            // A public field, set directly rather than through Set.
            debug.lightObject = lighting;
            Set(debug, "userTextMesh", Text(g, "user", ""));
            // The text is a format string that the DebugField fills from the debug UI's frameRate
            // field.
            var fps = Text(g, "frameRate", "FPS {0:0}");
            Set(Add<DebugField>(fps.gameObject), "targetBehaviour", debug, "fieldName", "frameRate");
            // The inspector's click event of the lights button (tk2d's send-message target) calls DebugUI.ToggleLights.
            Button(g, "lightsButton", "Lights").OnClick += debug.ToggleLights;
        }

        // ---- small builders ----

        static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
        {
            var g = new GameObject(name);
            // Not keeping world position means the local position set next is exact, relative to
            // the parent.
            g.transform.SetParent(parent.transform, false);
            g.transform.localPosition = new Vector3(x, y, z);
            return g;
        }

        /// <summary>
        /// Keyed by prefab key, not object name, so two prefabs named GameOver are stored apart.
        /// </summary>
        static readonly Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();

        // A prefab is made once however many fields name it.
        static GameObject Made(string name)
        {
            GameObject g;
            return made.TryGetValue(name, out g) ? g : null;
        }

        static GameObject Prefab(string key, string name = null)
        {
            // Records the new object under its key, overwriting any earlier entry; callers check
            // Made first to avoid building twice.
            return made[key] = Obj(Engine.PrefabRoot, name ?? key);
        }

        static T Add<T>(GameObject g) where T : Component
        {
            return g.AddComponent<T>();
        }

        static UIInfo UI(GameObject prefab)
        {
            var ui = new UIInfo();
            ui.prefab = prefab;
            return ui;
        }

        static tk2dTextMesh Text(GameObject parent, string name, string text)
        {
            var t = Add<tk2dTextMesh>(Obj(parent, name));
            t.text = text;
            return t;
        }

        // A HUD's pause button, anchored to the main camera.
        static tk2dUIItem PauseButton(GameObject hud)
        {
            var button = Button(hud, "pauseButton", "Pause");
            // The anchor goes on the button's object, which also holds the item and label.
            Add<CameraAnchor>(button.gameObject);
            return button;
        }

        // A button; with a label, its text sits on the button's own object.
        static tk2dUIItem Button(GameObject parent, string name, string label)
        {
            var g = Obj(parent, name);
            var item = Add<tk2dUIItem>(g);
            // The label is a text mesh on the button's own object, so Show prints text and
            // [button] on one line.
            if (label != null) Add<tk2dTextMesh>(g).text = label;
            return item;
        }

        static tk2dSprite Sprite(GameObject parent, string name)
        {
            return Add<tk2dSprite>(Obj(parent, name));
        }

        static tk2dUIToggleControl Toggle(GameObject parent, string name)
        {
            return Add<tk2dUIToggleControl>(Obj(parent, name));
        }

        static tk2dUIScrollbar Slider(GameObject parent, string name)
        {
            var g = Obj(parent, name);
            var bar = Add<tk2dUIScrollbar>(g);
            // The thumb is a separate UI item child.
            bar.thumbBtn = Add<tk2dUIItem>(Obj(g, "thumb"));
            return bar;
        }

        static TimeText Clock(GameObject parent, string name)
        {
            var g = Obj(parent, name);
            var t = Add<TimeText>(g);
            // Minutes, seconds and hundredths start as "00".
            Set(t, "minutesTextMesh", Text(g, "minutes", "00"), "secondsTextMesh", Text(g, "seconds", "00"),
                "millisecondsTextMesh", Text(g, "hundredths", "00"));
            return t;
        }

        static HUDStatBar Bar(GameObject g)
        {
            var bar = Add<HUDStatBar>(g);
            // The fill sprite moves over a range from 0 to 300.
            Set(bar, "barSprite", Sprite(g, "fill"), "barMovementRange", new FloatRange(0f, 300f));
            return bar;
        }

        static Fade Fade(GameObject parent, string name)
        {
            var g = Obj(parent, name);
            Add<tk2dSprite>(g);
            return Add<Fade>(g);
        }

        static iTweenEvent Tween(GameObject g, string name, float time = 0.25f)
        {
            // Tweens default to 0.25 seconds; only the star pops use 0.2.
            var t = Add<iTweenEvent>(g);
            t.tweenName = name;
            t.time = time;
            return t;
        }

        static void Analytics(GameObject g, string screen)
        {
            // Every analytics helper uses the same enabled postfix.
            Set(Add<GoogleAnalyticsHelper>(g), "screenName", screen, "enabledPostfix", " Enabled");
        }

        static Type NestedEnum(Type owner, string name)
        {
            return owner.GetNestedType(name, BindingFlags.Public | BindingFlags.NonPublic);
        }

        // ---- setting serialised fields by name, as the inspector does ----

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                // GetField on a derived type misses private fields of its base classes, so each
                // level is searched with DeclaredOnly.
                var f = t.GetField(name, Fields | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            // A wrong field name fails at once, naming the type it was looked up from.
            throw new MissingFieldException(type.Name, name);
        }

        // Set(target, "field", value, "field", value ...)
        public static void Set(object target, params object[] pairs)
        {
            // Names and values alternate; an odd count leaves a final name without a value and
            // throws.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                var f = Field(target.GetType(), (string)pairs[i]);
                // A component passed to a field of another type is first turned into its object
                // below.
                object v = pairs[i + 1];
                // As in the inspector, an object dropped on a component field gives its component, and back.
                if (v is Component c && !f.FieldType.IsInstanceOfType(v)) v = c.gameObject;
                // An object, or a component turned into one above, becomes its component of the
                // field's type, or null if it has none.
                if (v is GameObject go && typeof(Component).IsAssignableFrom(f.FieldType)) v = go.GetComponent(f.FieldType);
                // An array whose element type differs from the field's is copied into a new array
                // of the field's element type; Array.Copy throws if an element cannot be cast.
                if (v != null && !f.FieldType.IsInstanceOfType(v) && v is Array a && f.FieldType.IsArray)
                {
                    var typed = Array.CreateInstance(f.FieldType.GetElementType(), a.Length);
                    Array.Copy(a, typed, a.Length);
                    v = typed;
                }
                f.SetValue(target, v);
            }
        }

        static object Get(object target, string field)
        {
            return Field(target.GetType(), field).GetValue(target);
        }

        // Unity never leaves a serialised string, array, list or [Serializable] class field null: fill the ones left unset.
        static void Fill(GameObject root)
        {
            // Includes inactive objects, which is everything here because the root is still
            // inactive.
            foreach (var c in root.GetComponentsInChildren<Component>(true)) Fill(c, 0);
        }

        static void Fill(object o, int depth)
        {
            // The depth limit stops recursion in deep or cyclic graphs of plain objects.
            if (o == null || depth > 6) return;
            // Walks declared fields up the class chain, stopping at Unity's own types so only game
            // classes are touched.
            for (Type t = o.GetType(); t != null && t.Namespace != "UnityEngine" && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                {
                    // Only fields Unity would serialise count: public or [SerializeField], and not
                    // static, readonly or [NonSerialized].
                    if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    Type ft = f.FieldType;
                    object v = f.GetValue(o);
                    if (v == null)
                    {
                        // A null string becomes "", an array empty, a List<> new, and a plain
                        // class a new object; any other null field, such as a component reference,
                        // is left null.
                        if (ft == typeof(string)) v = "";
                        else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                        else if (Plain(ft)) v = ft.GetConstructor(Fields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(ft, true) : RuntimeHelpers.GetUninitializedObject(ft);
                        else continue;
                        f.SetValue(o, v);
                    }
                    // Recurses into plain objects and arrays of them even when already set, so
                    // objects built in code, such as LineSettings, get their null fields filled
                    // too.
                    if (Plain(ft)) Fill(v, depth + 1);
                    else if (v is Array a && Plain(ft.GetElementType()))
                        foreach (var e in a) Fill(e, depth + 1);
                }
        }

        static bool Plain(Type t)
        {
            // A plain type is what Unity stores inline: a concrete [Serializable] class outside
            // the System namespaces, and not a Unity object, a delegate or a string.
            return t.IsClass && !t.IsAbstract && !t.IsArray && t != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(t)
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")
                && t.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
