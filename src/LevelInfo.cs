/// <summary>
/// One level of the infinite mode: it starts when the run's time reaches startTime, and sets how
/// far the line swings and how soon it may run straight.
/// </summary>
[System.Serializable]
public class LevelInfo
{
    public string caption;
    public float startTime;
    // Multiplies the line's swing (Line.magnitudeModifier) while the level lasts.
    public float magnitudeModifier = 1f;
    // Seconds from the level's start during which one straight stretch may come; 0 gives none.
    public float straightChanceTime;
}
