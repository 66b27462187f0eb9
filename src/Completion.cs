/// <summary>
/// A level's saved progress: the unlock state in the two low bits plus bonus bits. Every value
/// carries the base bit 0x40, so the value saved as one char per level stays printable.
/// </summary>
[System.Flags]
public enum Completion
{
    Locked = 0x40,
    Available = 0x41,
    Completed = 0x42,
    NoAssist = 0x44,
    NoDeaths = 0x48,
    ALL = Completed | NoAssist | NoDeaths
}

public static class CompletionExtension
{
    private const int UNLOCK_MASK = 0x03;

    public static Level.UnlockState ToUnlockState(this Completion c)
    {
        return (Level.UnlockState)((int)c & UNLOCK_MASK);
    }

    /// <summary>
    /// Replaces the unlock state and keeps the bonus bits.
    /// </summary>
    public static Completion SetUnlockState(this Completion c, Level.UnlockState state)
    {
        return (Completion)(((int)c & ~UNLOCK_MASK) | (int)state | (int)Completion.Locked);
    }

    public static Completion Set(this Completion c, Completion flags)
    {
        return c | flags;
    }

    public static char ToChar(this Completion c)
    {
        return (char)c;
    }
}
