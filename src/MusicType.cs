/// <summary>
/// Music choices; None is the default value, being zero.
/// </summary>
public enum MusicType
{
    None,
    MainTheme
}
