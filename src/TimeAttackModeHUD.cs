/*
 * Drives the time-attack HUD while a run is in play. On enable it subscribes to game and drag
 * events, resets the timer text and stars, and loads the handler's performance limits for the
 * current level. Once play starts, a per-frame loop shows elapsed time and shrinks the current
 * star as time moves towards its limit; when the limit is reached that star's outline greys and
 * the next star takes over. Game over or game end deactivates the HUD, and the pause button hides
 * while paused or while the player drags.
 */
using UnityEngine;
using System.Collections;

public class TimeAttackModeHUD : MonoBehaviour
{
    [SerializeField]
    private TimeText timeText;
    [SerializeField]
    private tk2dUIItem pauseButton;
    [SerializeField]
    private HUDStatBar distanceBar;
    [SerializeField]
    private tk2dSprite[] stars;
    [SerializeField]
    private tk2dSprite[] starsOutlines;

    TimeAttackModeHandler timeAttackModeHandler;
    float[] realPerformanceLimits;
    private ClampedValue starTimeLimits;
    private int starCounter;
    Vector3 baseStarScale;

    void Awake()
    {
        pauseButton.OnClick += Singleton<GameManager>.Instance.Pause;
        timeAttackModeHandler = Singleton<ModeManager>.Instance.current as TimeAttackModeHandler;
        // Every star is reset to the first star's scale, so all stars share one base size.
        baseStarScale = stars[0].scale;
}

    void Start()
    {
        distanceBar.trackValue = timeAttackModeHandler.distance;
    }

    void OnEnable()
    {
        pauseButton.gameObject.SetActive(true);

        Singleton<GameManager>.Instance.PlayStartEvent += HandlePlayStartEvent;
        Singleton<GameManager>.Instance.GameOverEvent += HandlePlayStopEvent;
        Singleton<GameManager>.Instance.GameEndEvent += HandlePlayStopEvent;
        Singleton<GameManager>.Instance.GamePauseEvent += OnPause;
        Singleton<GameManager>.Instance.GameResumeEvent += OnResume;
        
        Singleton<Loop>.Instance.DragStartEvent += OnDown;
        Singleton<Loop>.Instance.DragStopEvent += OnUp;

        timeText.SetTime(0);

        starCounter = 0;
        realPerformanceLimits = timeAttackModeHandler.GetRealPerformanceLimits(timeAttackModeHandler.level);
        // The first star's window runs from 0 to the first limit, with its value starting at 0.
        starTimeLimits = new ClampedValue(0, 0, realPerformanceLimits[starCounter]);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].scale = baseStarScale;
            starsOutlines[i].color = Color.white;
        }
    }

    void OnDisable()
    {
        if (Singleton<GameManager>.Exists)
        {
            Singleton<GameManager>.Instance.PlayStartEvent -= HandlePlayStartEvent;
            Singleton<GameManager>.Instance.GameOverEvent -= HandlePlayStopEvent;
            Singleton<GameManager>.Instance.GameEndEvent -= HandlePlayStopEvent;
            Singleton<GameManager>.Instance.GamePauseEvent -= OnPause;
            Singleton<GameManager>.Instance.GameResumeEvent -= OnResume;
        }

        if (Singleton<Loop>.Exists)
        {
            Singleton<Loop>.Instance.DragStartEvent -= OnDown;
            Singleton<Loop>.Instance.DragStopEvent -= OnUp;
        }
    }

    void HandlePlayStartEvent()
    {
        StartCoroutine(GameLoop());
    }

    void HandlePlayStopEvent()
    {
        gameObject.SetActive(false);
    }

    IEnumerator GameLoop()
    {
        while (Singleton<GameManager>.Instance.isPlaying)
        {
            timeText.SetTime(Singleton<GameManager>.Instance.time);

            starTimeLimits.Set(Singleton<GameManager>.Instance.time);
            // The star shrinks as the ratio grows and reaches zero size at a ratio of 1.
            stars[starCounter].scale = baseStarScale * (1f - starTimeLimits.GetRatio());

            if (starTimeLimits.IsMax())
            {
                starsOutlines[starCounter].color = Color.gray;

                // On the last star the counter stays put, so later frames keep that star at its
                // reached ratio and only re-grey its outline.
                if (starCounter + 1 < stars.Length)
                {
                    ++starCounter;
                    // The new window starts where the old one ended and is fed the total game
                    // time, so the limits act as times on one running clock, not as durations per
                    // star.
                    starTimeLimits.SetMin(starTimeLimits.GetMax());
                    starTimeLimits.SetMax(realPerformanceLimits[starCounter]);
                    starTimeLimits.SetRatio(0);
                }
            }
            yield return null;
        }
    }

    void OnPause()
    {
        pauseButton.gameObject.SetActive(false);
    }

    void OnResume()
    {
        pauseButton.gameObject.SetActive(true);
    }

    void OnDown()
    {
        // While paused, OnPause has already hidden the button, so drags leave it alone.
        if (Singleton<GameManager>.Instance.currentState != GameState.Pause)
            pauseButton.gameObject.SetActive(false);
    }

    void OnUp()
    {
        if (Singleton<GameManager>.Instance.currentState != GameState.Pause)
            pauseButton.gameObject.SetActive(true);
    }
}
