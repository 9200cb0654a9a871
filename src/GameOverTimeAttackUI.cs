/*
 * Shows the time-attack game-over screen and decides whether the Next button is usable. On enable
 * it takes the better of this run's score and the stored best, asks the handler for the current
 * level's performance tier at that score, and enables Next only when a next level exists and the
 * tier index is above zero. Input stays blocked by the guard object until a short delay passes.
 * Close ends the game, Retry restarts it, and Next sets the next level before retrying; all three
 * first hide the screen and its popups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameOverTimeAttackUI : MonoBehaviour
{
    [SerializeField]
    private Transform achievementParent;

    [SerializeField]
    private GameObject inputGuard;

	[SerializeField]
	private tk2dUIItem closeButton;

    [SerializeField]
    private tk2dUIItem retryButton;

    [SerializeField]
    private tk2dUIItem nextButton;

    [SerializeField]
    private AchievementInfoWidget achievementPopupPrefab;

    [SerializeField]
    private GameObject loginAchievementPopupPrefab;
    private AchievementInfoWidget achievementPopup;
    private GameObject loginAchievementPopup;

    [SerializeField]
    private float enableDelay = 0.1f;

    [SerializeField]
    private Color disabledButtonColour = new Color(1, 1, 1, 0.5f);

    TimeAttackModeHandler handler;

    private tk2dBaseSprite[] nextButtonSprites;
    private Dictionary<tk2dBaseSprite, Color> nextButtonColours;

	void Awake()
	{
        handler = Singleton<ModeManager>.Instance.GetHandler<TimeAttackModeHandler>();
        nextButtonSprites = nextButton.GetComponentsInChildren<tk2dBaseSprite>();
        nextButtonColours = new Dictionary<tk2dBaseSprite, Color>();
        foreach(var sprite in nextButtonSprites)
        {
            // The original colours are cached so EnableButton can restore them after greying out;
            // EnableButton looks up each child sprite in this map, so it is only given nextButton,
            // whose sprites are cached here.
            nextButtonColours[sprite]  = sprite.color;
        }

        closeButton.OnClick += Close;
		retryButton.OnClick += Retry;
        nextButton.OnClick += Next;
	}

    void OnEnable()
    {
        bool showNextButton = false;

        if(handler.nextLevel != null)
        {
            float newScore = Singleton<ScoreManager>.Instance.GetScore();
            float oldScore = Singleton<ScoreManager>.Instance.GetBestScore();
            // If this run beats the stored best, its score replaces oldScore, so the tier reflects
            // the best result including this run.
            if (handler.IsBetterScore(newScore, oldScore))
            {
                oldScore = newScore;
            }
            var currentPerformance = handler.GetPerformance(handler.level, oldScore);
            showNextButton = currentPerformance.index > 0;
        }

        EnableButton(nextButton, showNextButton);

        StartCoroutine(EnableInputs());

        Singleton<InputManager>.Instance.BackEvent += Close;
    }

    void OnDisable()
    {
        if (Singleton<InputManager>.Exists)
            Singleton<InputManager>.Instance.BackEvent -= Close;
    }

    IEnumerator EnableInputs()
    {
        yield return new WaitForSeconds(enableDelay);
        // The login popup appears only when achievements were earned this run and the player is
        // not logged in to the leaderboard. It is checked after the delay, once the game-over
        // event that opened this screen has also reached the achievements.
        if (Singleton<AchievementsManager>.Instance.achievementInRun && !Singleton<LeaderboardManager>.Instance.IsLoggedIn())
        {
            loginAchievementPopup = Instantiate(loginAchievementPopupPrefab);
        }
        // Turning the guard off lets taps reach the buttons; Hide turns it back on, so a reopened
        // screen starts blocked.
        inputGuard.SetActive(false);
    }

	void EnableButton(tk2dUIItem button, bool enable)
	{
        button.enabled = enable;
		foreach (var sprite in button.GetComponentsInChildren<tk2dBaseSprite>())
		{
            sprite.color = enable ? nextButtonColours[sprite] : disabledButtonColour;
		}
	}

    void Hide()
    {
        inputGuard.SetActive(true);

        if (achievementPopup != null)
            Destroy(achievementPopup.gameObject);

        if (loginAchievementPopup != null)
            Destroy(loginAchievementPopup);

        gameObject.SetActive(false);
    }

    void Retry()
    {
        Hide();
        Singleton<GameManager>.Instance.StartGame();
    }

    void Next()
    {
        // The level is switched before Retry so that StartGame begins the next level.
        handler.SetLevel(handler.nextLevel);
        Retry();
    }

    void Close()
    {
        Hide();
        Singleton<GameManager>.Instance.EndGame(true);
    }
}
