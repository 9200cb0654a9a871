/*
 * When enabled, shows the score as a time. It then shows either the new-best label or the previous
 * best time, as the current mode's IsBetterScore decides.
 */
using UnityEngine;

public class ResultsWidget : MonoBehaviour {
    [SerializeField] TimeText timeText;
    [SerializeField] TimeText bestScoreTimeText;
    [SerializeField] tk2dTextMesh newBestScoreTextMesh;

    void OnEnable () {
        float score = Singleton<ScoreManager>.Instance.GetScore();
        timeText.SetTime(score);
        float bestScore = Singleton<ScoreManager>.Instance.GetBestScore();

        bool betterScore = Singleton<ModeManager>.Instance.current.IsBetterScore(score, bestScore);
        newBestScoreTextMesh.gameObject.SetActive(betterScore);
        bestScoreTimeText.gameObject.SetActive(!betterScore);

        if (!betterScore) {
            bestScoreTimeText.SetTime(bestScore);
        }
    }
}
