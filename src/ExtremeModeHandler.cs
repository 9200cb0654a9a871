using UnityEngine;
using System.Collections;

/// <summary>
/// Extreme mode: a faster, wilder line, and the run ends the moment a connection is lost or the
/// line hits a finger.
/// </summary>
public class ExtremeModeHandler : ModeHandler
{
    // Multiplies the line's swing (Line.magnitudeModifier) during this mode's runs.
    [SerializeField]
    float magnitudeModifier = 1.5f;

    protected override void Awake()
    {
        base.Awake();
        Singleton<Loop>.Instance.LineHitEvent += HandleLineHitEvent;
    }

    protected override IEnumerator GameLoop()
    {
        Singleton<Line>.Instance.magnitudeModifier = magnitudeModifier;
        bool connected = false;

        while (Singleton<GameManager>.Instance.isPlaying)
        {
            TrackType trackType = Singleton<Loop>.Instance.currentTrackType;

            // Play opens with no connection until the fingers are across the line, and a pause
            // lets go of it; neither loses anything. A connection that ends in play does.
            if (Singleton<GameManager>.Instance.currentState != GameState.Play)
                connected = false;
            else if (trackType == TrackType.Full || trackType == TrackType.Warning)
                connected = true;
            else if (trackType == TrackType.None && connected)
                EndRun();

            yield return null;
        }

        Singleton<Line>.Instance.magnitudeModifier = 1f;
    }

    void HandleLineHitEvent()
    {
        if (IsCurrent() && Singleton<GameManager>.Instance.currentState == GameState.Play)
            EndRun();
    }

    void EndRun()
    {
        // GameManager ends a run whose charge is at its minimum.
        Singleton<GameManager>.Instance.charge.Set(Singleton<GameManager>.Instance.charge.GetMin());
    }
}
