/// <summary>
/// Where the two inputs come from: the front touch screen, a back touch pad or sticks.
/// </summary>
public enum InputType
{
    None,
    FrontTouch,
    BackTouch,
    Stick
}
