/// <summary>
/// Normal swings, Flat eases to a straight centre line, Hit is red until the fingers lift.
/// </summary>
public enum LineState
{
    Normal,
    Flat,
    Hit
}
