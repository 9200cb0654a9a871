// Stand-in for the Reign scores-server plugin: there is no scores server, so requests fail and nobody is signed in.
using UnityEngine;

namespace Reign
{
    public class Achievement
    {
        public string ID;
        public string Name;
        public float PercentComplete;
    }

    public delegate void RequestAchievementsCallbackMethod(Achievement[] achievements, bool succeeded, string errorMessage);
    public delegate void ShowNativeViewDoneCallbackMethod(bool succeeded, string errorMessage);

    public interface IScorePlugin
    {
        bool IsAuthenticated { get; }
    }

    public static class ScoreManager
    {
        public static void RequestAchievements(RequestAchievementsCallbackMethod callback)
        {
            // Calls back at once with a null list and a failure, where the real call asks the
            // service for the player's achievements.
            if (callback != null) callback(null, false, "no scores server");
        }
    }
}

public class ReignScoresUI : MonoBehaviour
{
    class OfflinePlugin : Reign.IScorePlugin
    {
        public bool IsAuthenticated { get { return false; } }
    }

    static readonly Reign.IScorePlugin offline = new OfflinePlugin();
    public static Reign.IScorePlugin plugin { get { return offline; } }
}
