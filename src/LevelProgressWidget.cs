/*
 * Shows how far the score has come between the current and next level start times in infinite
 * mode. Each time it is enabled it resets the bar and fills it from empty up to the score's point.
 * When no next level exists, it shows the game-complete object instead, and disabling hides that
 * object again.
 */
using UnityEngine;
using System.Collections;

public class LevelProgressWidget : MonoBehaviour {
    [SerializeField] GameObject gameCompleteObject;
    [SerializeField] float progressBarFillRate = 1f;
    [SerializeField] TimeText toNextLevelTime;
    HUDStatBar progressBar;
    ClampedValue progress;

	void Awake () {
        progress = new ClampedValue();
        progressBar = GetComponent<HUDStatBar>();
        progressBar.trackValue = progress;
	}

    void OnEnable () {
        progressBar.trackValue = progress;
        InfiniteModeHandler infinite = Singleton<ModeManager>.Instance.current as InfiniteModeHandler;

        LevelInfo current = infinite.GetCurrentLevel();
        LevelInfo next = infinite.GetNextLevel();

        if (next == null) {
            gameCompleteObject.SetActive(true);
            return;
        }

        progress.SetMin(current.startTime);
        progress.SetMax(next.startTime);
        // The bar's range spans the two start times. For example, start times 30 and 60 with a
        // score of 45 give a total of 30, a timeToNextLevel of 15 and a passed progress of 15.
        progress.SetRatio(0f);
        float playerTime = Singleton<ScoreManager>.Instance.GetScore();
        float totalLevelTime = next.startTime - current.startTime;
        float timeToNextLevel = next.startTime - playerTime;
        toNextLevelTime.SetTime(timeToNextLevel);
        Debug.Log("GOING IN : " + totalLevelTime + " : " + timeToNextLevel);
        StartCoroutine(UpdateProgressBar(totalLevelTime - timeToNextLevel));
    }

    IEnumerator UpdateProgressBar (float levelProgress) {
        // levelProgress is relative, so the range minimum is added back. In the example the bar
        // fills at progressBarFillRate units per second until it passes 45.
        while (progress.Get() < levelProgress + progress.GetMin()) {
            progress.Add(progressBarFillRate * Time.deltaTime);
            yield return null;
        }
    }

    void OnDisable () {
        gameCompleteObject.SetActive(false);
    }
}
