/*
 * Persistent scene singleton that holds run-wide state: the ordered checkpoint list, assist mode,
 * static death and assist flags, and a timer since the last checkpoint load. Its Awake registers
 * every level from LevelDefinitions, rebuilds Level.levels and the per-type lists in build-index
 * order, and then loads saved progression. The static LoadCheckpoint overloads resolve an index to
 * a CheckpointTile, fall back to the start position when needed, and reset the timer.
 */
using System.Collections.Generic;
using System.Linq;
using System;

using UnityEngine;
using UnityEngine.SceneManagement;

using Sirenix.OdinInspector;


public class LevelManager : MonoBehaviour {

    private static LevelManager _singleton;

    public Action<CheckpointTile> onCheckpointRespawnsPlayer;

    [ReadOnly]
    public List<CheckpointTile> checkpoints = new List<CheckpointTile>();
    public Level levelSelectionMenu { get; private set; }

    /// <summary>
    /// These statics are set here (playerDied by LoadCheckpoint, assistUsed when assist is switched
    /// on) and read by LevelEnd.
    /// </summary>
    public static bool playerDied = false;

    public static bool assistUsed = false;


    public Action<bool> onAssistModeChange;
    private bool _assist;
    /// <summary>
    /// Only real changes take effect. Turning assist on sets assistUsed, which nothing here clears,
    /// and then the event and every registered AssistEnabler receive the new value.
    /// </summary>
    public bool AssistMode {
        get => _assist;
        set {
            if (_assist != value) {
                if (value) { assistUsed = true; }

                _assist = value;
                onAssistModeChange?.Invoke(value);

                foreach (var assist in AssistEnabler.assistObjects) {
                    assist.OnAssistModeChanged(value);
                }

            }
        }
    }

    public static LevelManager Instance {
        get {
            if (_singleton == null) {
                // Searches the scene when no instance is stored yet; after logging, this may still
                // return null.
                _singleton = FindObjectOfType<LevelManager>();

                if (_singleton == null) {
                    Debug.LogError("Cannot find LevelManager component in the scene!");
                }
            }

            return _singleton;
        }
    }

    /// <summary>
    /// Filters by simplified type, so a level with several flags falls under the first of Menu,
    /// Campaign or Challenge that it has. Sorting by build index and then numbering gives typeIndex
    /// 0, 1, 2 and so on, which EvaluateUnlockRequirement uses to find a level's predecessor.
    /// </summary>
    private static List<Level> GetOrderedLevels(LevelType type) {
        var query = from lvl in Level.levels
                    where lvl.type.Simplify() == type.Simplify()
                    orderby lvl.sceneBuildIndex
                    select lvl;

        var levelList = new List<Level>(query);

        for (var i = 0; i < levelList.Count; i++) {
            levelList[i].typeIndex = i;
        }

        return levelList;
    }

    private void Awake() {

        // Returns early when an instance is already stored, leaving that one in place.
        if (_singleton != null) { return; }

        _singleton = this;
        // DontDestroyOnLoad keeps the manager and its checkpoint list alive across scene changes.
        DontDestroyOnLoad(this);

        if (LevelDefinitions.Instance == null) { return; }

        foreach (var level in LevelDefinitions.Instance.levels) {
            level.Initalize();
        }

        // Sorting by build index fixes the order in which LoadProgressionFromFile maps saved
        // characters onto levels.
        var query = from lvl in Level.levels
                    orderby lvl.sceneBuildIndex
                    select lvl;

        Level.levels = new List<Level>(query);

        Level.menus = GetOrderedLevels(LevelType.Menu);
        Level.campaignLevels = GetOrderedLevels(LevelType.Campaign);
        Level.challengeLevels = GetOrderedLevels(LevelType.Challenge);

        // Must run after the type lists exist, because unlock evaluation goes through
        // GetLevelsOfType.
        Level.LoadProgressionFromFile();
    }

    public void SetLevelSelectionMenu(Level level) {
        levelSelectionMenu = level;
    }

    public CheckpointTile activeCheckpoint {
        // activeCheckpointIndex is int.MinValue for an empty list, which makes this null.
        // Otherwise it is Count-1, for example 2 with three checkpoints.
        get => activeCheckpointIndex >= 0 ? checkpoints[checkpoints.Count - 1] : null;
    }

    public int activeCheckpointIndex {
        get => checkpoints.Count > 0 ? checkpoints.Count - 1 : int.MinValue;
    }

    public static bool hasCheckpoint {
        get => Instance.checkpoints.Count > 0;
    }

    public static float TimeSinceCheckpointLoad { get; set; }

    public static void LoadCheckpoint() {
        LoadCheckpoint(Instance.activeCheckpointIndex);
    }

    public static void LoadCheckpoint(int index) {

        // Any invalid index, including int.MinValue from an empty list, respawns the player at the
        // start.
        if (hasCheckpoint == false || index < 0 || index >= Instance.checkpoints.Count) {
            Debug.LogWarning($"Checkpoint at index {index} is invalid, respawning at start.");
            LoadCheckpoint((CheckpointTile)null);
            return;
        }

        LoadCheckpoint(Instance.checkpoints[index]);
    }

    public static void LoadCheckpoint(CheckpointTile point) {

        // Every reload counts as a death for the NoDeaths flag, including a respawn at the start.
        playerDied = true;

        if (point != null) {
            // Reset the character to a checkpoint position
            point.RespawnPlayer();
        }
        else {
            // Just spawn at start
            Player.Instance.mover.TeleportToStart();
        }

        TimeSinceCheckpointLoad = 0;
    }

    void Update() {
        // The timer advances only while UIManager reports the game is in play.
        if (UIManager.isInGame) {
            TimeSinceCheckpointLoad += Time.deltaTime;
        }
    }

    public void QuitGame() {
        Application.Quit();
    }

    public void PauseGame() {
        UIManager.Instance.State = MenuState.Paused;
    }

    public void ContinueGame() {
        UIManager.Instance.State = MenuState.Gameplay;
    }

    public void ReloadLevel() {
        UIManager.Instance.ReloadCurrentScene();
        TimeSinceCheckpointLoad = 0;
    }

    public void MainMenu() {
        SceneManager.LoadScene("CampaignLevelSelection");
        TimeSinceCheckpointLoad = 0;
    }

    public void LoadNextlevel() {
        UIManager.Instance.LoadSceneNextLevel(true);
        TimeSinceCheckpointLoad = 0;
    }

}
