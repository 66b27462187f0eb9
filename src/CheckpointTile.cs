/*
 * Turns a tile into a checkpoint that the player activates by standing on it. Activation order is
 * kept in LevelManager.Instance.checkpoints, whose last entry is the current respawn point.
 * Activating a tile moves it to the end of that list, sends onActivated(false) to the previous
 * respawn tile and onActivated(true) to itself, then snapshots each found MonoBehaviour that
 * implements ICheckpointSaver. LoadLevelState replays those snapshots with isRestoringLevel
 * raised. RespawnPlayer teleports the player to the tile and fires both the tile's and the
 * manager's respawn callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

/// <summary>
/// Implemented by scene behaviours whose state must survive a checkpoint reload. SaveLevelState
/// calls SaveState on each activation, and LoadLevelState calls LoadState, each on whatever
/// implementers FindObjectsOfType returns at that moment.
/// </summary>
public interface ICheckpointSaver {
    void SaveState();
    void LoadState();
}

public class CheckpointTile : PlayerResponder
{
    /// <summary>
    /// Both delegates start as empty lambdas, so they are non-null before anyone subscribes.
    /// CheckpointTileVisuals adds and removes its handlers on them.
    /// </summary>
    public Action<bool> onActivated = (bool active) => { };
    public Action onPlayerRespawn = () => { };
    public bool requirePlayerToStop = true;

    /// <summary>
    /// True only when this tile is in the list and is its last entry. For the list [A, B, C], only
    /// C is the respawn point.
    /// </summary>
    public bool isRespawn {
        get => hasBeenActivated ? LevelManager.Instance.checkpoints[LevelManager.Instance.checkpoints.Count - 1] == this : false;
    }

    public bool hasBeenActivated {
        get => LevelManager.Instance.checkpoints.Contains(this);
    }

    protected override void Start()
    {
        base.Start();
    }


    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();
    }

    public override void OnPlayerStay()
    {
        base.OnPlayerStay();

        // Standing on the current respawn does nothing, so this per-frame stay callback does not
        // re-save level state every frame.
        if (isRespawn) { return; }

        if (requirePlayerToStop) {
            
            // With requirePlayerToStop set, activation waits for a frame in which the mover
            // reports it is not moving.
            if (Player.Instance.mover.isMoving == false) {
                ActivateCheckpoint();
            }
        }
        else {
            ActivateCheckpoint();
        }
        
    }


    public override void OnPlayerExit()
    {
        base.OnPlayerExit();
    }


    public void ActivateCheckpoint() {

        // activeCheckpoint is the list's last entry, so re-triggering the current respawn is a
        // no-op.
        if (LevelManager.Instance.activeCheckpoint == this) { return; }

        // Removing first lets an older checkpoint be re-activated without a duplicate entry. For
        // [A, B], activating A gives [B, A].
        if (LevelManager.Instance.checkpoints.Contains(this)) {
            LevelManager.Instance.checkpoints.Remove(this);
        }

        // Find last respawn
        foreach (var checkpoint in LevelManager.Instance.checkpoints) {
            if (checkpoint == this) { continue; }
            
            // This tile has already been removed, so only the last remaining entry (B in the
            // example) reports isRespawn and is told it is no longer active.
            if (checkpoint.isRespawn) {
                checkpoint.onActivated?.Invoke(false);
            }
        }
        

        LevelManager.Instance.checkpoints.Add(this);

        onActivated?.Invoke(true);

        // Saving after the list update makes the snapshot belong to the checkpoint just reached.
        SaveLevelState();
    }


    public void RespawnPlayer() {
        // The teleport target is the tile's own position. The callbacks run after the move, so
        // listeners see the player already placed.
        Player.Instance.Teleport(GetRespawnLocation(), Direction.None, false);

        onPlayerRespawn?.Invoke();
        LevelManager.Instance.onCheckpointRespawnsPlayer?.Invoke(this);
    }

    public static void SaveLevelState() {

        MonoBehaviour[] array = FindObjectsOfType<MonoBehaviour>();

        // Keeps only the MonoBehaviours that implement ICheckpointSaver, logs their count and
        // calls SaveState on each in order.
        var objList = new List<ICheckpointSaver>(from mono in array where mono is ICheckpointSaver select mono as ICheckpointSaver);
        Debug.Log(string.Format("Saving {0} object states...", objList.Count));

        for (var i = 0; i < objList.Count; i++) {
            objList[i].SaveState();
        }
    }

    public static void LoadLevelState() {

        MonoBehaviour[] array = FindObjectsOfType<MonoBehaviour>();

        // isRestoringLevel stays true for the whole LoadState loop so implementers can tell a
        // restore from normal play. Afterwards it is cleared and the checkpoint timer restarts at
        // zero.
        isRestoringLevel = true;

        var objList = new List<ICheckpointSaver>(from mono in array where mono is ICheckpointSaver select mono as ICheckpointSaver);
        Debug.Log(string.Format("Loading {0} object states...", objList.Count));

        for (var i = 0; i < objList.Count; i++) {
            objList[i].LoadState();
        }

        isRestoringLevel = false;

        LevelManager.TimeSinceCheckpointLoad = 0;
    }

    public static bool isRestoringLevel { get; private set; } = false;

    public Vector3 GetRespawnLocation() {
        return transform.position;
    }


    /// <summary>
    /// Removing a destroyed tile keeps it out of the respawn order.
    /// </summary>
    void OnDestroy() {
        if (LevelManager.Instance.checkpoints.Contains(this)) {
            LevelManager.Instance.checkpoints.Remove(this);
        }
    }

    static float timeSinceLoad = 0;
}
