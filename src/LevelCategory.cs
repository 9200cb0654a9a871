/// <summary>
/// Time attack level groups, shown by name in the level menu. Values run from 0 without gaps,
/// as the menu cycles through them by number.
/// </summary>
public enum LevelCategory
{
    Easy,
    Medium,
    Hard
}
