using UnityEngine;
using System.Collections;
using GooglePlayGames;

/// <summary>
/// Runs the game's states and raises their events. The state is always set before its event is
/// raised, so handlers that read it at once see the new one.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    const string vibrationKey = "AllowVibration";
    const string warningsKey = "ShowGameWarnings";

    public event System.Action GameStartEvent;
    public event System.Action PlayStartEvent;
    public event System.Action GameOverEvent;
    public event System.Action GameEndEvent;
    public event System.Action GamePauseEvent;
    public event System.Action GameResumeEvent;
    public event System.Action GameResetEvent;
    public event System.Action TutorialStartEvent;
    public event System.Action TutorialPlayEvent;
    public event System.Action TutorialEndEvent;

    [SerializeField]
    string privacyPolicyUrl = "https://example.com/privacy";

    public GameState currentState { get; private set; }

    // The run clock, and the score in every mode. It stays set after game over for the results.
    public float time { get; private set; }

    // Both are created here and never replaced, because HUDs bind them once. A run ends when the
    // charge reaches its minimum.
    public ClampedValue charge { get; private set; } = new ClampedValue(1f, 0f, 1f);
    public ClampedValue speed { get; private set; } = new ClampedValue(1f, 0f, 1f);

    public bool allowVibration { get; set; }
    public bool showGameWarnings { get; set; }

    public bool isPlayingTutorial { get; private set; }

    // A pause in the middle of a run still counts as playing.
    public bool isPlaying
    {
        get { return currentState == GameState.Play || (currentState == GameState.Pause && pausedState == GameState.Play); }
    }

    GameState pausedState;
    Coroutine timeScaleRamp;

    void Awake()
    {
        Application.targetFrameRate = 60;
        currentState = GameState.Menu;
        LoadSettings();
    }

    void Start()
    {
        // Back pauses a game that has started; Pause ignores it in every other state.
        Singleton<InputManager>.Instance.BackEvent += Pause;
    }

    void Update()
    {
        if (currentState != GameState.Play)
            return;

        if (charge.IsMin())
        {
            GameOver();
            return;
        }

        time += Time.deltaTime;
    }

    #region Settings

    void LoadSettings()
    {
        allowVibration = SecurePrefs.ReadBool(vibrationKey, true, true);
        showGameWarnings = SecurePrefs.ReadBool(warningsKey, true, true);
    }

    public void SaveSettings()
    {
        SecurePrefs.SaveBool(vibrationKey, allowVibration);
        SecurePrefs.SaveBool(warningsKey, showGameWarnings);
    }

    #endregion

    #region Game Flow

    public void StartGame()
    {
        StopTimeScaleRamp();
        Time.timeScale = 1f;

        if (isPlayingTutorial)
            StopMoveTutorial();

        time = 0f;
        charge.Set(charge.GetMax());

        // The first run of a mode goes through its tutorials, which GameStartUI checks for.
        TutorialManager tutorials = Singleton<ModeManager>.Instance.current.tutorialHandler;
        bool tutorialDue = tutorials.HasTutorial("GameStart") && !tutorials.IsTutorialSeen("GameStart");
        currentState = tutorialDue ? GameState.Tutorial : GameState.Start;

        if (GameStartEvent != null) GameStartEvent();
    }

    public void StartPlay()
    {
        currentState = GameState.Play;

        if (PlayStartEvent != null) PlayStartEvent();
    }

    void GameOver()
    {
        currentState = GameState.GameOver;

        if (GameOverEvent != null) GameOverEvent();
    }

    /// <summary>
    /// Leaves the run without scoring it, either back to the menus or just before a replay.
    /// </summary>
    public void EndGame(bool returnToMenu)
    {
        Debug.Log(returnToMenu ? "Game ended, back to the menus" : "Game ended for a replay");

        StopTimeScaleRamp();
        Time.timeScale = 1f;

        if (isPlayingTutorial)
            StopMoveTutorial();

        currentState = GameState.Menu;

        if (GameEndEvent != null) GameEndEvent();
    }

    public void StartMoveTutorial()
    {
        // An already seen Movement tutorial shows nothing, so play starts instead.
        if (Singleton<ModeManager>.Instance.current.tutorialHandler.ShowTutorialIfNew("Movement") == null)
        {
            StartPlay();
            return;
        }

        isPlayingTutorial = true;

        if (TutorialStartEvent != null) TutorialStartEvent();
        if (TutorialPlayEvent != null) TutorialPlayEvent();
    }

    public void StopMoveTutorial()
    {
        if (!isPlayingTutorial)
            return;

        isPlayingTutorial = false;
        currentState = GameState.Start;

        if (TutorialEndEvent != null) TutorialEndEvent();
    }

    #endregion

    #region Pausing

    public void Pause()
    {
        Pause(0f);
    }

    /// <summary>
    /// Slows the game to a stop over slowDownTime seconds of real time, 0 stopping it at once.
    /// </summary>
    public void Pause(float slowDownTime)
    {
        if (currentState != GameState.Start && currentState != GameState.Tutorial && currentState != GameState.Play)
            return;

        pausedState = currentState;
        currentState = GameState.Pause;
        RampTimeScale(0f, slowDownTime);

        if (GamePauseEvent != null) GamePauseEvent();
    }

    public void Resume()
    {
        Resume(0f);
    }

    /// <summary>
    /// Brings the game back up to speed over speedUpTime seconds of real time.
    /// </summary>
    public void Resume(float speedUpTime)
    {
        if (currentState != GameState.Pause)
            return;

        currentState = pausedState;
        RampTimeScale(1f, speedUpTime);

        if (GameResumeEvent != null) GameResumeEvent();
    }

    void RampTimeScale(float target, float duration)
    {
        StopTimeScaleRamp();

        if (duration > 0f)
            timeScaleRamp = StartCoroutine(TimeScaleRamp(target, duration));
        else
            Time.timeScale = target;
    }

    void StopTimeScaleRamp()
    {
        if (timeScaleRamp != null)
        {
            StopCoroutine(timeScaleRamp);
            timeScaleRamp = null;
        }
    }

    IEnumerator TimeScaleRamp(float target, float duration)
    {
        // Counts real time, since the scaled time is what is being stopped or restarted.
        float start = Time.timeScale;

        for (float elapsed = 0f; elapsed < duration; elapsed += Time.unscaledDeltaTime)
        {
            Time.timeScale = Mathf.Lerp(start, target, elapsed / duration);
            yield return null;
        }

        Time.timeScale = target;
        timeScaleRamp = null;
    }

    #endregion

    #region Menu Actions

    /// <summary>
    /// Wipes every saved value (scores, tutorials, achievements, settings) on this device.
    /// </summary>
    public void Reset()
    {
        PlayerPrefs.DeleteAll();
        LoadSettings();

        if (GameResetEvent != null) GameResetEvent();
    }

    public void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void ShowPrivacyPolicy()
    {
        Application.OpenURL(privacyPolicyUrl);
    }

    public void ResetTutorials()
    {
        Singleton<ModeManager>.Instance.current.tutorialHandler.Reset();
    }

    #endregion
}
