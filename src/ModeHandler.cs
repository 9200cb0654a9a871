using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the game modes. ModeManager keeps one per mode and only the current one reacts to the
/// game's events: it sets up its run on game start and runs its GameLoop from play start.
/// </summary>
public class ModeHandler : MonoBehaviour
{
    public string modeName;
    public string niceName;
    public bool isAvailable = true;

    // modeMenu without a prefab means the mode starts straight from the main menu.
    public UIInfo modeMenu;
    public UIInfo HUD;
    public UIInfo gameOverMenu;
    public UIInfo helpPopup;

    public TutorialManager tutorialHandler;
    public ModeModifiers modifiers = new ModeModifiers();

    [SerializeField]
    LeaderboardID[] leaderboardIDs;

    // Start speed and max of a run, put into GameManager.speed on game start.
    [SerializeField]
    protected ClampedValue speed = new ClampedValue(1f, 1f, 2f);

    protected int leaderboardIndex;

    protected virtual void Awake()
    {
        // Subscribed for good: ModeManager turns mode objects off and on, and IsCurrent filters.
        Singleton<GameManager>.Instance.GameStartEvent += HandleGameStartEvent;
        Singleton<GameManager>.Instance.PlayStartEvent += HandlePlayStartEvent;
        Singleton<Loop>.Instance.LineHitEvent += HandleLineHitEvent;
    }

    void Update()
    {
        if (!IsCurrent() || Singleton<GameManager>.Instance.currentState != GameState.Play)
            return;

        modifiers.closeTrackingBonus.Track(Singleton<Loop>.Instance.currentTrackType, Singleton<GameManager>.Instance.speed, Time.deltaTime);
    }

    protected bool IsCurrent()
    {
        return Singleton<ModeManager>.Instance.current == this && gameObject.activeInHierarchy;
    }

    void HandleGameStartEvent()
    {
        if (!IsCurrent())
            return;

        OnGameStart();
        modifiers.closeTrackingBonus.Begin(Singleton<GameManager>.Instance.speed);
    }

    void HandleLineHitEvent()
    {
        // A hit empties the bonus at once, even when its tutorial pauses play in the same frame.
        if (IsCurrent())
            modifiers.closeTrackingBonus.Track(TrackType.None, Singleton<GameManager>.Instance.speed, 0f);
    }

    void HandlePlayStartEvent()
    {
        if (!IsCurrent())
            return;

        StartCoroutine(GameLoop());
    }

    protected virtual void OnGameStart()
    {
        Singleton<GameManager>.Instance.speed.Setup(speed);
    }

    /// <summary>
    /// Runs from play start for as long as the run is being played.
    /// </summary>
    protected virtual IEnumerator GameLoop()
    {
        while (Singleton<GameManager>.Instance.isPlaying)
        {
            yield return null;
        }
    }

    public string GetCurrentLeaderboardID()
    {
        // An empty ID means the mode has no leaderboard.
        if (leaderboardIDs == null || leaderboardIndex < 0 || leaderboardIndex >= leaderboardIDs.Length)
            return string.Empty;

        return leaderboardIDs[leaderboardIndex].ID ?? string.Empty;
    }

    public virtual bool IsBetterScore(float newScore, float oldScore)
    {
        // Scores are survival times, so longer is better.
        return newScore > oldScore;
    }

    public virtual string GetSettingsKey()
    {
        return modeName;
    }

    public virtual string GetScoreBragString()
    {
        return string.Format("I kept the connection for {0} in {1} mode! Can you do better?", FormatTime(Singleton<ScoreManager>.Instance.GetScore()), niceName);
    }

    public virtual string GetAnalyticsResultString()
    {
        return string.Format("{0}: time: {1:0.00}", niceName, Singleton<ScoreManager>.Instance.GetScore());
    }

    protected static string FormatTime(float time)
    {
        // Minutes, seconds and hundredths, as TimeText shows them: 75.456 s is 01:15.45.
        System.TimeSpan t = System.TimeSpan.FromSeconds(time);
        return string.Format("{0:D2}:{1:D2}.{2:D2}", (int)t.TotalMinutes, t.Seconds, t.Milliseconds / 10);
    }
}
