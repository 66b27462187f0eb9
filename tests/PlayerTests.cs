/*
 * Plays short levels and checks the player's dashes, pickups, hazards, teleporters and level end.
 * StartLevel calls Game.Start, which can swap Level 1's map, and then loads a build index: 2 is
 * Level 1 and 3 the level after it. Maps are text rows split by newlines, with '#' as wall and 'P'
 * as the player's start. Game.Cell turns the world position into (column, row) with row 0 at the
 * top, so it is given the row count of a custom map. Most tests type commands through Game.Do; a
 * few press keys or call components directly.
 */
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static void StartLevel(int buildIndex, string map = Scenes.LEVEL_1)
    {
        Game.Start(map);
        Game.Play(buildIndex);
    }

    [Fact]
    public void DashRightStopsBeforeTheWallWithFeetTowardIt()
    {
        // Three rows, so Cell(3). P is at column 1, and the wall at column 5 stops the dash at
        // column 4.
        StartLevel(2, "#######\n#P   #\n#######");
        Assert.Equal((1, 1), Game.Cell(3));

        Game.Do("right");

        Assert.Equal((4, 1), Game.Cell(3));
        // The player ends with its feet on the right wall, so the sprite and the trail are both
        // expected at 90 degrees.
        Assert.Equal(Direction.Right, Game.Player.mover.FloorDirection);
        Assert.Equal(90f, Game.Player.animator.playerSprRenderer.transform.rotation.eulerAngles.z);
        // The dash plays exactly two one-shots, in this order.
        var sounds = Game.Player.audio.audioPlayer.oneShots.Select(c => c.name);
        Assert.Equal(new[] { "move start", "move land" }, sounds);
        Assert.Equal(90f, Game.Find<TrailSprite>("Trail").transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void DashRules()
    {
        // Four rows. P starts at (1, 2), with walls directly to its left and below.
        StartLevel(2, "#####\n#   #\n#P  #\n#####");
        // A wall in the next cell: nothing happens.
        Game.Do("left", "down");
        Assert.Equal((1, 2), Game.Cell(4));

        // Keys held through a landing are ignored, even after the impact break, until released.
        Input.Press(KeyCode.D);
        // D is held for one frame so the dash starts; W is pressed while dashing and still held
        // when the player lands at (3, 2).
        Engine.Frame();
        Input.Press(KeyCode.W);
        Game.Frames(1f);
        Assert.Equal((3, 2), Game.Cell(4));
        Input.Release(KeyCode.D);
        Input.Release(KeyCode.W);
        Engine.Frame();
        // Once both keys are released, a fresh up moves from (3, 2) to the top row at (3, 1).
        Game.Do("up");
        Assert.Equal((3, 1), Game.Cell(4));

        // Landing shakes the camera, which comes back to where it was.
        var camera = CameraSettings.Instance.transform;
        // Holding A dashes back left to (1, 1); the 30 frames record whether the camera ever moves
        // from this position.
        var before = camera.position;
        Input.Press(KeyCode.A);
        bool shaken = false;
        for (int i = 0; i < 30; i++) { Engine.Frame(); shaken |= camera.position != before; }
        Input.Release(KeyCode.A);
        Program.Settle();
        Assert.True(shaken);
        Assert.True(before == camera.position);
    }

    [Fact]
    public void KeyOpensItsDoorAndADoorClosingOnPassShutsBehind()
    {
        // In the default map the first dash ends at (6, 1) with key 1, which opens the door;
        // closeDoorOnPass makes the door shut after the second dash passes it to (9, 1).
        StartLevel(2);
        var door = Game.Find<DoorTile>("Door");
        door.closeDoorOnPass = true;

        Game.Do("right");
        Assert.Equal((6, 1), Game.Cell());
        Assert.True(DoorKeyManager.HasKey(1));
        Assert.True(door.isOpen);
        Assert.True(door.GetComponent<Animator>().GetBool("Opened"));

        Game.Do("right");
        Assert.Equal((9, 1), Game.Cell());
        Assert.False(door.isOpen);
    }

    [Fact]
    public void KeyFlipsTheSecretTilesOfItsId()
    {
        // In row 1, P is at column 1 and k at column 2, so the dash passes over k and stops at
        // column 3.
        StartLevel(2, "#####\n#Pk #\n#F###\n#####");
        var tiles = Game.Find<STETilemap>("Secret Tiles");
        Assert.Equal(1f, tiles.TintColor.a);
        // Within half a second the Secret Tiles tint fades from alpha 1 to 0.
        Game.Do("right");
        Game.Frames(0.5f);
        Assert.Equal(0f, tiles.TintColor.a);
    }

    [Fact]
    public void CheckpointBecomesTheRespawnAndAnOlderOneCanAgain()
    {
        // P is at column 4, with C at columns 1 and 7 and walls beyond them, so each dash ends on
        // a checkpoint.
        StartLevel(2, "#########\n#C  P  C#\n#########");
        // The tests take the first element to be the left checkpoint and the second the right one.
        var checkpoints = Object.FindObjectsOfType<CheckpointTile>();
        Game.Do("left");
        Assert.Same(checkpoints[0], LevelManager.Instance.activeCheckpoint);
        Assert.Equal(2, checkpoints[0].GetComponentInChildren<Animator>().GetInteger("activationState"));

        // The newly active checkpoint shows state 2; the one it replaced shows 1.
        Game.Do("right");
        Assert.Same(checkpoints[1], LevelManager.Instance.activeCheckpoint);
        Assert.Equal(1, checkpoints[0].GetComponentInChildren<Animator>().GetInteger("activationState"));

        // Dashing back makes the older checkpoint the respawn again.
        Game.Do("left");
        Assert.Same(checkpoints[0], LevelManager.Instance.activeCheckpoint);
        Assert.True(checkpoints[0].isRespawn);
    }

    [Fact]
    public void DeathRespawnsAtTheCheckpointWithItsState()
    {
        StartLevel(2);
        // Life 4 and one weapon are the state at this point; the death checks below compare
        // against them.
        Game.Do("down", "right");
        Assert.Equal(4, Game.Player.life);
        Assert.Equal(1, Game.Player.weapons);
        bool gameOver = false;
        UIManager.Instance.onMenuChanged += state => gameOver |= state == MenuState.GameOver;
        // Four more round trips are expected to reach game over.
        for (int i = 0; i < 4; i++) Game.Do("left", "right");

        Assert.True(gameOver);
        Assert.NotNull(Game.Find<ParticleSystem>("Death Effect(Clone)"));
        // After death the player is back at (1, 3) with life 5 and no weapon, and the weapon
        // pickup can be taken again, as its collider is enabled.
        Assert.Equal((1, 3), Game.Cell());
        Assert.Equal(5, Game.Player.life);
        Assert.Equal(0, Game.Player.weapons);
        Assert.True(Game.Find<WeaponPickup>("Weapon").GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(MenuState.Gameplay, UIManager.Instance.State);
        Assert.True(LevelManager.playerDied);
    }

    [Fact]
    public void SpikesHurtOnlyFromAnArmedFace()
    {
        StartLevel(2, "#####\n#P ^#\n#####");
        // With its left face removed, the spikes the player hits from the left do no damage, so
        // life stays at 5.
        Game.Find<Spikes>("Spikes").faces.Remove(Direction.Left);
        Game.Do("right");
        Assert.Equal(5, Game.Player.life);
    }

    [Fact]
    public void TimedTrapHurtsAfterItsDelayOncePerTouch()
    {
        StartLevel(3);
        // The trap reached by these moves does no harm at first; after 3 s it takes one life, and
        // 3 s more while still touching take nothing.
        Game.Do("down", "right");
        Assert.Equal(5, Game.Player.life);
        Game.Do("wait 3");
        Assert.Equal(4, Game.Player.life);
        Game.Do("wait 3");
        Assert.Equal(4, Game.Player.life);
    }

    [Fact]
    public void WeaponsAreCappedAndSpentBeforeLife()
    {
        StartLevel(2);
        var player = Game.Player;
        // Three pickups stop at maxWeapons.
        for (int i = 0; i < 3; i++) player.WeaponPickup();
        Assert.Equal(player.maxWeapons, player.weapons);
        Assert.True(player.TryWeaponAttack(1));
        Assert.True(player.TryWeaponAttack(1));
        Assert.Equal(5, player.life);
        // With no weapons left, an attack of 2 is expected to fail and take its 2 from life,
        // bringing it from 5 to 3.
        Assert.False(player.TryWeaponAttack(2));
        Assert.Equal(3, player.life);
    }

    [Fact]
    public void TeleporterNeedingUseShowsItsWindowAndMovesOnUse()
    {
        StartLevel(3);
        // The dash stops on the teleporter at (4, 1), which shows the Use Prompt and waits; use
        // moves the player to (6, 1) in room 1 of 2.
        Game.Do("right");
        Assert.Equal((4, 1), Game.Cell());
        Assert.True(Game.Find<UIExpander>("Use Prompt").visible);
        Assert.Equal(0, ProCamera2DRooms.Instance.CurrentRoomIndex);

        Game.Do("use");
        Assert.Equal((6, 1), Game.Cell());
        Assert.Equal(1, ProCamera2DRooms.Instance.CurrentRoomIndex);
        Assert.Equal(2, ProCamera2DRooms.Instance.Rooms.Count);
    }

    [Fact]
    public void TeleporterOnContactKeepsTheDash()
    {
        StartLevel(3);
        var teleporter = Game.Find<TeleporterTile>("Teleporter");
        // On contact, with maintainMovement set, the dash carries on from the destination to (12,
        // 1), which wins the level.
        teleporter.requireUse = teleporter.requirePlayerToStop = false;
        teleporter.maintainMovement = true;
        Game.Do("right");
        Assert.Equal((12, 1), Game.Cell());
        Assert.Equal(MenuState.GameWin, UIManager.Instance.State);
    }

    [Fact]
    public void TeleporterWithoutDestinationLogsAndDoesNothing()
    {
        // Output captures what is printed while the level loads, and that includes the
        // teleporter's message.
        string log = Game.Output(() => StartLevel(2, "######\n#P T##\n######"));
        Assert.Contains("Teleporter has no destination set!", log);
        // Row 1 has P at column 1 and T at column 3, so the dash stops on T and use leaves the
        // player there.
        Game.Do("right", "use");
        Assert.Equal((3, 1), Game.Cell(3));
    }

    [Fact]
    public void LevelEndWinsSavesUnlocksAndFiresOnce()
    {
        StartLevel(2);
        var end = Game.Find<LevelEnd>("End");
        // In the default Level 1 map, two dashes reach the end and the win is printed as a save.
        string log = Game.Output(() => Game.Do("right", "right"));

        Assert.Equal(MenuState.GameWin, UIManager.Instance.State);
        Assert.Equal(Completion.Completed | Completion.NoAssist | Completion.NoDeaths, Level.GetByBuildIndex(2).UserCompletion);
        Assert.Equal(Level.UnlockState.Available, Level.GetByBuildIndex(3).Unlock);
        Assert.Contains("Game saved", log);
        Assert.True(Game.Find<ParticleSystem>("Goal Particles").isPlaying);
        Assert.Equal("scorch", end.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(Game.Player.animator.playerSprRenderer.enabled);
        // A second EndLevel call must not save again.
        Assert.DoesNotContain("Game saved", Game.Output(end.EndLevel));
    }

    [Fact]
    public void DecorAnimatesAndChimePlaysWhenThePlayerPasses()
    {
        StartLevel(3);
        // Right, use, right passes the decor and the chime in Level 2.
        Game.Do("right", "use", "right");
        Assert.True(Game.Find<Animator>("Decor").GetBool("Passed"));
        // Assert.Single requires the chime to have played exactly one one-shot.
        Assert.Single(Game.Find<AudioSource>("Chime").oneShots);
    }
}
