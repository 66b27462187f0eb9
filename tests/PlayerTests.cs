using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void DashRightStopsBeforeTheWallWithFeetTowardIt()
    {
        Game.Start("#######\n#P   #\n#######");
        Game.Play(2);
        Assert.Equal((1, 1), Game.Cell(3));

        Game.Do("right");

        Assert.Equal((4, 1), Game.Cell(3));
        Assert.Equal(Direction.Right, Game.Player.mover.FloorDirection);
        Assert.Equal(90f, Game.Player.animator.playerSprRenderer.transform.rotation.eulerAngles.z);
    }
}
