/// <summary>
/// Rules a mode adds to play.
/// </summary>
[System.Serializable]
public class ModeModifiers
{
    public CloseTrackingBonus closeTrackingBonus = new CloseTrackingBonus();
}
