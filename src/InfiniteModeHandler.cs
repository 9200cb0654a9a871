using UnityEngine;
using System.Collections;

/// <summary>
/// Infinite mode: the run lasts until the charge runs out. The charge drains while the fingers are
/// not connected across the line and refills while they are. Levels follow the run's time.
/// </summary>
public class InfiniteModeHandler : ModeHandler
{
    public event System.Action LevelWarningEvent;
    public event System.Action LevelCompleteEvent;

    // Ordered by startTime on Awake; the first starts at 0.
    public LevelInfo[] levels = new LevelInfo[0];

    // Seconds before the next level that LevelWarningEvent is raised.
    [SerializeField]
    float levelWarningTime = 5f;

    // Charge (0 to 1) lost per second while disconnected, and gained per second while connected.
    [SerializeField]
    float chargeDrainRate = 0.25f;
    [SerializeField]
    float chargeRefillRate = 0.1f;

    // From the current level's start time to the next one's, at the run's time. HUDs bind it once,
    // possibly before Awake, so it is made here and never replaced.
    public ClampedValue levelProgress { get; private set; } = new ClampedValue(0f, 0f, 1f);

    int levelIndex;
    bool warned;

    protected override void Awake()
    {
        base.Awake();
        System.Array.Sort(levels, (a, b) => a.startTime.CompareTo(b.startTime));
    }

    protected override void OnGameStart()
    {
        base.OnGameStart();
        levelIndex = GetLevelIndex();
        warned = false;
        UpdateLevelProgress();
    }

    protected override IEnumerator GameLoop()
    {
        StartLevel();

        while (Singleton<GameManager>.Instance.isPlaying)
        {
            UpdateCharge();
            UpdateLevel();
            yield return null;
        }

        // The line goes back to its normal swing for the menus.
        Singleton<Line>.Instance.magnitudeModifier = 1f;
    }

    void UpdateCharge()
    {
        if (Singleton<GameManager>.Instance.currentState != GameState.Play)
            return;

        if (Singleton<Loop>.Instance.currentTrackType == TrackType.None)
            Singleton<GameManager>.Instance.charge.Remove(chargeDrainRate * Time.deltaTime);
        else
            Singleton<GameManager>.Instance.charge.Add(chargeRefillRate * Time.deltaTime);
    }

    void UpdateLevel()
    {
        int index = GetLevelIndex();

        if (index != levelIndex)
        {
            levelIndex = index;
            warned = false;
            StartLevel();

            if (LevelCompleteEvent != null) LevelCompleteEvent();
        }

        LevelInfo next = GetNextLevel();

        if (!warned && next != null && Singleton<GameManager>.Instance.time >= next.startTime - levelWarningTime)
        {
            warned = true;

            if (LevelWarningEvent != null) LevelWarningEvent();
        }

        UpdateLevelProgress();
    }

    void StartLevel()
    {
        LevelInfo level = GetCurrentLevel();

        if (level == null)
            return;

        Singleton<Line>.Instance.magnitudeModifier = level.magnitudeModifier;

        if (level.straightChanceTime > 0f)
            Singleton<Line>.Instance.SetStraightChanceSection(level.startTime + level.straightChanceTime);
    }

    void UpdateLevelProgress()
    {
        LevelInfo current = GetCurrentLevel();
        LevelInfo next = GetNextLevel();

        // The last level shows as full.
        if (current == null || next == null)
        {
            levelProgress.Setup(1f, 0f, 1f);
            return;
        }

        levelProgress.SetClamps(current.startTime, next.startTime);
        levelProgress.Set(Singleton<GameManager>.Instance.time);
    }

    /// <summary>
    /// Index of the last level that has started by the run's time, -1 when there is none.
    /// </summary>
    int GetLevelIndex()
    {
        float time = Singleton<GameManager>.Instance.time;
        int index = -1;

        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i].startTime <= time)
                index = i;
        }

        return index;
    }

    public LevelInfo GetCurrentLevel()
    {
        int index = GetLevelIndex();
        return index >= 0 ? levels[index] : null;
    }

    public LevelInfo GetNextLevel()
    {
        int index = GetLevelIndex() + 1;
        return index < levels.Length ? levels[index] : null;
    }
}
