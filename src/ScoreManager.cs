/*
 * Records the result of each game when GameManager raises GameOverEvent. The game time is the
 * score; it is saved as the current mode's best if that mode's IsBetterScore ranks it higher, and
 * it is sent to the mode's leaderboard in milliseconds. Best scores live in SecurePrefs under the
 * mode's settings key followed by the score suffix.
 */
using UnityEngine;

public class ScoreManager : Singleton<ScoreManager>
{
    const string scoreKey = "_Score";

    void Awake()
    {
        GameManager.Instance.GameOverEvent += HandleGameOverEvent;
    }

    void HandleGameOverEvent()
    {
        float score = GetScore();

        if (ModeManager.Instance.current.IsBetterScore(score, GetBestScore()))
        {
            SaveBestScore(score);
        }

        string leaderboardID = ModeManager.Instance.current.GetCurrentLeaderboardID();

        // An empty leaderboard ID skips submission, but the best score has already been saved.
        if (leaderboardID != string.Empty)
        {
            // Seconds become whole milliseconds by truncation; e.g. 12.3456 gives 12345.
            LeaderboardManager.Instance.SubmitScore(leaderboardID, (int)(score * 1000f));
        }
    }

    void SaveBestScore(float score)
    {
        SecurePrefs.SaveFloat(ModeManager.Instance.current.GetSettingsKey() + scoreKey, score);
    }

    public float GetScore()
    {
        return GameManager.Instance.time;
    }

    public float GetBestScore()
    {
        return GetBestScore(ModeManager.Instance.current.GetSettingsKey());
    }

    public float GetBestScore(ModeHandler mode)
    {
        return GetBestScore(mode.GetSettingsKey());
    }

    public float GetBestScore(string key)
    {
        // A mode with no saved score reads as 0.
        return SecurePrefs.ReadFloat(key + scoreKey, default(float));
    }

    public void ResetSavedScore()
    {
        Debug.Log("Resetting prefs");
        // Writes 0 only under the current mode's key; other modes keep their best scores.
        SaveBestScore(0);
    }
}
