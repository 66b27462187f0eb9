using UnityEngine;

/// <summary>
/// A grid direction; None when the player has no floor or is not moving.
/// </summary>
public enum Direction
{
    None,
    Up,
    Right,
    Down,
    Left
}

public static class DirectionUtility
{
    public static Direction Invert(this Direction direction)
    {
        switch (direction) {
            case Direction.Up: return Direction.Down;
            case Direction.Down: return Direction.Up;
            case Direction.Left: return Direction.Right;
            case Direction.Right: return Direction.Left;
            default: return Direction.None;
        }
    }

    /// <summary>
    /// The unit vector pointing in the direction; zero for None.
    /// </summary>
    public static Vector2 Convert(this Direction direction)
    {
        switch (direction) {
            case Direction.Up: return Vector2.up;
            case Direction.Down: return Vector2.down;
            case Direction.Left: return Vector2.left;
            case Direction.Right: return Vector2.right;
            default: return Vector2.zero;
        }
    }

    /// <summary>
    /// The rotation that turns the feet toward a floor in that direction: Down 0, Right 90, Up 180,
    /// Left -90 degrees.
    /// </summary>
    public static Quaternion Rotation(this Direction direction)
    {
        switch (direction) {
            case Direction.Right: return Quaternion.Euler(0, 0, 90);
            case Direction.Up: return Quaternion.Euler(0, 0, 180);
            case Direction.Left: return Quaternion.Euler(0, 0, -90);
            default: return Quaternion.identity;
        }
    }

    /// <summary>
    /// Clockwise goes Up, Right, Down, Left; counter-clockwise the other way. None stays None.
    /// </summary>
    public static Direction Rotate(this Direction direction, bool clockwise)
    {
        if (direction == Direction.None) {
            return Direction.None;
        }
        int step = clockwise ? 1 : 3;
        return (Direction)(((int)direction - 1 + step) % 4 + 1);
    }

    public static bool IsHorizontal(this Direction direction)
    {
        return direction == Direction.Left || direction == Direction.Right;
    }
}
