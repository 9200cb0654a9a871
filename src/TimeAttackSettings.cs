/// <summary>
/// One time attack level.
/// </summary>
[System.Serializable]
public class TimeAttackSettings
{
    public string name;
    public LevelCategory category;
    // The value is the start speed and max the top speed, put into GameManager.speed for the run.
    public ClampedValue speed = new ClampedValue(1f, 1f, 2f);
    // Distance to cover, in the line's units (screen heights).
    public float distance = 20f;
    // Seed of the level's track; -1 uses the level's index.
    public int seed = -1;
}
