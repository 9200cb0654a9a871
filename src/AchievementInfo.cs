/*
 * Holds serializable achievement data; stepped is true only when steps is greater than zero.
 */
using UnityEngine;

[System.Serializable]
public class AchievementInfo
{
    public string name;
    public string niceName;
    public string description;
    public int steps;
    public string achievementID;

    public string guid;
    public string tags;

    public bool stepped
    {
        get
        {
            return steps > 0;
        }
    }
}
