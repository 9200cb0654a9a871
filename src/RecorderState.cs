/// <summary>
/// Ready for a new recording, Recording one, or Saving the last.
/// </summary>
public enum RecorderState
{
    Ready,
    Recording,
    Saving
}
