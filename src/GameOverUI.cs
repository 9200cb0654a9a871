using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Game-over screen with close and retry. Input is held behind a guard for enableDelay.
/// </summary>
public class GameOverUI : MonoBehaviour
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
    private AchievementInfoWidget achievementPopupPrefab;

    [SerializeField]
    private GameObject loginAchievementPopupPrefab;
    private AchievementInfoWidget achievementPopup;
    private GameObject loginAchievementPopup;

    [SerializeField]
    private float enableDelay = 0.1f;

	void Awake()
	{
		closeButton.OnClick += Close;
		retryButton.OnClick += Retry;
	}

    void OnEnable()
    {
        StartCoroutine(EnableInputs());

        // Back behaves like the close button.
        Singleton<InputManager>.Instance.BackEvent += Close;
    }

    void OnDisable()
    {
        if (Singleton<InputManager>.Exists)
            Singleton<InputManager>.Instance.BackEvent -= Close;
    }

	void Close()
	{
        // Hide runs first, so the screen and popups are gone before the game ends or restarts.
        Hide();
		Singleton<GameManager>.Instance.EndGame(true);
	}

	void Retry()
	{
        Hide();
        Singleton<GameManager>.Instance.StartGame();
	}

    void Hide()
    {
        // Re-arming the guard makes the next opening start blocked.
        inputGuard.SetActive(true);

        if (achievementPopup != null)
            Destroy(achievementPopup.gameObject);

        if (loginAchievementPopup != null)
            Destroy(loginAchievementPopup);

        gameObject.SetActive(false);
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
        inputGuard.SetActive(false);
    }
}
