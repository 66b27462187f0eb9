/// <summary>
/// What kind of scene a level is; one bit each.
/// </summary>
[System.Flags]
public enum LevelType
{
    Menu = 1,
    Campaign = 2,
    Challenge = 4
}
