/// <summary>
/// Which display of a cut scene an action applies to.
/// </summary>
public enum ActionTarget
{
    LeftCharacter,
    RightCharacter,
    Background
}

/// <summary>
/// What a cut scene action does to its target.
/// </summary>
public enum ActionTask
{
    SetCharacter,
    SetText,
    SetSprite,
    ColorSprite,
    Reset
}
