/// <summary>
/// How the two fingers connect across the line: None (not connected, or too far apart), Unset
/// (the first frame of a drag), Full (connected), Warning (connected but near the limit).
/// </summary>
public enum TrackType
{
    None,
    Unset,
    Full,
    Warning
}
