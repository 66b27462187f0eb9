/*
 * Bit-flag helpers for LevelType values, plus a reduction of a value to one primary type.
 */
using UnityEngine;


public static class LevelTypeExtension {

    public static bool Has(this LevelType t, LevelType flags) {
        // True only when every bit of flags is set; with empty flags it is always true.
        return ((t & flags) == flags);
    }
    
    /// <summary>
    /// True when none of the bits in flags is set on t.
    /// </summary>
    public static bool DoesntHave(this LevelType t, LevelType flags) {
        return ((t & flags) == 0);
    }
    
    /// <summary>
    /// Set and Clear return new values and leave their argument unchanged.
    /// </summary>
    public static LevelType Set(this LevelType t, LevelType flags) {
        return t | flags;
    }
    
    public static LevelType Clear(this LevelType t, LevelType flags) {
        return t & ~flags;
    }

    /// <summary>
    /// Priority is Menu, then Campaign, then Challenge. A value with both Campaign and Challenge
    /// becomes Campaign, and a value with none of them gives 0.
    /// </summary>
    public static LevelType Simplify(this LevelType type) {
        if (type.Has(LevelType.Menu)) { return LevelType.Menu; }
        if (type.Has(LevelType.Campaign)) { return LevelType.Campaign; }
        if (type.Has(LevelType.Challenge)) { return LevelType.Challenge; }

        return 0;
    }
}
