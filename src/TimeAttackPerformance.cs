/// <summary>
/// Stars earned by a time attack result: index is the number of full stars, remainder (0 to 1) how
/// much of the next star.
/// </summary>
public class TimeAttackPerformance
{
    public int index;
    public float remainder;

    // No result: no stars.
    public TimeAttackPerformance() : this(0, 0f)
    {
    }

    public TimeAttackPerformance(int index, float remainder)
    {
        this.index = index;
        this.remainder = remainder;
    }
}
