/*
 * Builds the Reign score service setup at Awake and passes it to Reign.ScoreManager.Init. The
 * setup holds two leaderboard descriptors, taken from the infinite and extreme mode handlers, and
 * one achievement descriptor for each definition from AchievementsManager. The leaderboard array
 * is kept as a field so GetLeaderboards can hand the same descriptors to other scripts.
 * createdCallback only logs the error message when initialisation fails.
 */
using UnityEngine;
using System;


public class ReignManager : Singleton<ReignManager>
{
    [SerializeField] ReignScoresUI ReignUIPrefab;
    [SerializeField] ModeHandler infiniteMode;
    [SerializeField] ModeHandler extremeMode;

    /// <summary>
    /// Fixed at two entries, filled in Awake: index 0 for infinite mode and index 1 for extreme
    /// mode.
    /// </summary>
    Reign.LeaderboardDesc[] leaderboards = new Reign.LeaderboardDesc[2];

    void Awake()
    {
        // leaderboards
        Reign.LeaderboardDesc lb0 = leaderboards[0] = (new Reign.LeaderboardDesc());

        System.Guid tmpGuid = (new System.Guid("f55e3800-eacd-4728-ae4f-31b00aaa63bf"));
        lb0.ReignScores_SortOrder = Reign.LeaderboardSortOrders.DescendingOrder;
        lb0.Name = "Infinite";
        // The ID is read once here, so the descriptor keeps the mode's leaderboard ID as it was at
        // Awake.
        lb0.ID = infiniteMode.GetCurrentLeaderboardID();
        lb0.Desc = "The best times in infinite mode";
        lb0.Editor_ReignScores_ID = tmpGuid;
        lb0.WP8_ReignScores_ID = tmpGuid;

        Reign.LeaderboardDesc lb1 = leaderboards[1] = (new Reign.LeaderboardDesc());

        tmpGuid = (new System.Guid("f55e3899-eacd-4728-ae4f-31b00aaa63ae"));
        lb1.ReignScores_SortOrder = Reign.LeaderboardSortOrders.DescendingOrder;
        lb1.Name = "Extreme";
        lb1.ID = extremeMode.GetCurrentLeaderboardID();
        lb1.Desc = "The best times in extreme mode";
        lb1.Editor_ReignScores_ID = tmpGuid;
        lb1.WP8_ReignScores_ID = tmpGuid;

        // achievements
        AchievementInfo[] achievementDefinitions = AchievementsManager.Instance.GetAchievementDefinitions();
        Reign.AchievementDesc[] achievements = new Reign.AchievementDesc[achievementDefinitions.Length];

        for (int i=0; i<achievementDefinitions.Length; ++i)
        {
            Reign.AchievementDesc achievement = achievements[i] = (new Reign.AchievementDesc());

            // new System.Guid throws FormatException when a definition's guid string is not a
            // valid GUID, which would end Awake before Init runs.
            tmpGuid = (new System.Guid(achievementDefinitions[i].guid));
            achievement.ID = achievementDefinitions[i].achievementID;
            achievement.Name = achievementDefinitions[i].name;
            achievement.Desc = achievementDefinitions[i].description;
            // Stepped definitions become incremental achievements, with steps as the value at
            // which they count as complete.
            achievement.IsIncremental = achievementDefinitions[i].stepped;
            achievement.PercentCompletedAtValue = achievementDefinitions[i].steps;
            achievement.Editor_ReignScores_ID = tmpGuid;
            achievement.WP8_ReignScores_ID = tmpGuid;
        }
    
        // set up Reign settings
        Reign.ScoreDesc ScoreDesc = (new Reign.ScoreDesc());
        ScoreDesc.ReignScores_ServicesURL = "http://scores.example/";
        ScoreDesc.ReignScores_GameKey = "YOUR_GAME_KEY";
        ScoreDesc.ReignScores_UserKey = "YOUR_USER_KEY";
        ScoreDesc.LeaderboardDescs = leaderboards;
        ScoreDesc.AchievementDescs = achievements;
        Reign.ScoreManager.Init(ScoreDesc, createdCallback);
    }

    public Reign.LeaderboardDesc[] GetLeaderboards()
    {
        // Returns the field itself, so changes a caller makes affect the descriptors held here.
        return leaderboards;
    }

    private void createdCallback(bool success, string errorMessage)
    {
        if (!success)
        {
            Debug.LogError(errorMessage);
        }
    }
}
