using UnityEngine;

/// <summary>
/// Reward for holding the fingers close (a Full connection): progress fills over buildUpTime, and
/// once full the game speeds up at a constant rate from its start speed to its max. Losing the
/// connection, or a hit, empties it and drops the speed back to the start.
/// </summary>
[System.Serializable]
public class CloseTrackingBonus
{
    public ClampedValue progress = new ClampedValue(0f, 0f, 1f);
    // Seconds of close tracking before the speed starts rising.
    public float buildUpTime = 3f;
    // Seconds the full bonus takes to bring the speed from its start to its max.
    public float accelerationTime = 20f;

    [System.NonSerialized] float startSpeed;
    [System.NonSerialized] float amountPerSecond;

    /// <summary>
    /// Speed added per second while the bonus is full: constant, from speed's current value (its
    /// start) to its max in accelerationTime. E.g. start 1, max 2, 20s gives 0.05.
    /// </summary>
    public float CalculateAmountPerSecond(ClampedValue speed)
    {
        float speedDiff = speed.GetMax() - speed.Get();

        if (accelerationTime <= 0f || speedDiff <= 0f || float.IsInfinity(speedDiff))
            return 0f;

        return speedDiff / accelerationTime;
    }

    /// <summary>
    /// Empties the bonus and takes speed's current value as the start for this run.
    /// </summary>
    public void Begin(ClampedValue speed)
    {
        startSpeed = speed.Get();
        amountPerSecond = CalculateAmountPerSecond(speed);
        progress.Set(0f);
    }

    /// <summary>
    /// One frame of play with the given connection.
    /// </summary>
    public void Track(TrackType trackType, ClampedValue speed, float deltaTime)
    {
        if (trackType == TrackType.None)
        {
            progress.Set(0f);
            speed.Set(startSpeed);
            return;
        }

        // Warning (fingers wide apart but connected) holds the bonus where it is.
        if (trackType != TrackType.Full)
            return;

        // The part of the frame that finished the build-up already accelerates.
        float buildUpUsed = buildUpTime > 0f ? progress.Add(deltaTime / buildUpTime) * buildUpTime : 0f;

        if (buildUpTime <= 0f)
            progress.Set(progress.GetMax());

        if (progress.IsMax())
            speed.Add(amountPerSecond * (deltaTime - buildUpUsed));
    }
}
