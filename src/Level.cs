/*
 * Describes one scene-backed level and, through static lists, the registry of all levels and their
 * saved progression. LevelManager calls Initalize on each definition to register it, sorts the
 * lists by build index, assigns typeIndex per type and then calls LoadProgressionFromFile.
 * Progress is held in _userCompletion, whose unlock part is read and written through Unlock, while
 * menus always report Completion.ALL. Unlocking follows the previous level of the same type:
 * EvaluateAllLevelRequirements makes a level Available once its predecessor is Completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;

using I2.Loc;

using Sirenix.OdinInspector;


[System.Serializable]
public class Level {

    /// <summary>
    /// Key under which the progression string is stored in SaveManager's ini data.
    /// </summary>
    public const string SAVEFILE_KEY = "PROGRESS";

    public LocalizedString localizedLabel;

    [HideIf("_getHiddenIfIsMenu", true), Indent(1)]
    public bool includedInDemo;

    [HideIf("_getHiddenIfIsMenu", true), Indent(1), GUIColor("_getLockInspectorColor")]
    public UnlockState defaultUnlockState;


    /// <summary>
    /// The index related to the scene as seen in FILE > BUILD SETTINGS of Unity Project.
    /// </summary>
    public int sceneBuildIndex = -1;

    public string fallbackLabel = "unamed_level";

    [GUIColor("_getTypeInspectorColor")]
    public LevelType type = LevelType.Menu;

    [HideIf("_getHiddenIfIsMenu", true), Indent(1)]
    public UnlockLogic unlockLogic = UnlockLogic.PreviousOfSameTypeCompleted;

    public MusicType music = MusicType.None;

    [NonSerialized]
    public int typeIndex = -1;

    [ShowInInspector]
    private Completion _userCompletion = Completion.Locked;

    /// <summary>
    /// Reads derive from UserCompletion, so a menu reports the unlock state of Completion.ALL.
    /// Writes are ignored for menus; otherwise they go through SetUnlockState on _userCompletion.
    /// </summary>
    public UnlockState Unlock {
        get => UserCompletion.ToUnlockState();
        set {
            if (!type.Has(LevelType.Menu)) {
                _userCompletion = _userCompletion.SetUnlockState(value);
            }
        }
    }

    public Completion UserCompletion {
        // Menus always read as Completion.ALL whatever is stored, but the setter stores the value
        // for any type.
        get => !type.Has(LevelType.Menu) ? _userCompletion : Completion.ALL;
        set {
            _userCompletion = value;
        }
    }

    public bool isLoaded { get; protected set; } = false;

    // ---------------------

    public enum UnlockLogic {
        None,
        PreviousOfSameTypeCompleted
    }

    public enum UnlockState {
        Locked,
        Available,
        Completed
    }

    // ---------------------



    public static List<Level> levels = new List<Level>();

    public static List<Level> campaignLevels;
    public static List<Level> challengeLevels;
    public static List<Level> menus;

    /// <summary>
    /// The type is reduced with Simplify first. The result is the shared static list itself, so
    /// changes made by a caller affect the registry. A type with none of the three flags yields a
    /// fresh empty list.
    /// </summary>
    public static List<Level> GetLevelsOfType(LevelType type, bool restrictToDemoLevels) {
        List<Level> levels;
        switch (type.Simplify()) {
            case LevelType.Menu: levels = Level.menus; break;
            case LevelType.Campaign: levels = Level.campaignLevels; break;
            case LevelType.Challenge: levels = Level.challengeLevels; break;
            default:
                return new List<Level>();
        }
        return levels;
    }

    public static Level GetByBuildIndex(int index) {
        var possibleLevels = from lvl in levels where lvl.sceneBuildIndex == index select lvl;

        // First throws InvalidOperationException when no registered level has this build index.
        return possibleLevels.First();
    }

    public static Level GetCurrentlyLoaded() {
        // Relies on Load having marked a level; if none is marked, First throws.
        var possibleLevels = from lvl in levels where lvl.isLoaded == true select lvl;

        return possibleLevels.First();
    }

    [NonSerialized]
    private bool _init = false;

    public void Initalize() {

        if (_init) { return; } 

        // An index outside the build settings is rejected without registering, and _init stays
        // false, so a later call can try again.
        if (sceneBuildIndex < 0 || sceneBuildIndex >= SceneManager.sceneCountInBuildSettings) {
            UnityEngine.Debug.LogError($"Level scene build index with ID {sceneBuildIndex} is not valid!");
            return;
        }

        if (levels == null) { levels = new List<Level>(); }

        // A second level with the same build index is refused, which keeps build indices unique in
        // levels.
        foreach (var lvl in levels) {

            if (lvl.sceneBuildIndex == sceneBuildIndex) {
                UnityEngine.Debug.LogError($"Level with ID {sceneBuildIndex} already has been registered!");
                return;
            }
        }

        // Menus are forced to Available with no unlock rule, whatever the asset says.
        if (type.Has(LevelType.Menu)) {
            defaultUnlockState = UnlockState.Available;
            unlockLogic = UnlockLogic.None;
        }

        levels.Add(this);

        _init = true;
    }

    public static void EvaluateAllLevelRequirements() {
        foreach (var level in levels) {

            if (level.type.Has(LevelType.Menu)) { continue; }

            EvaluateUnlockRequirement(level);
        }
    }

    /// <summary>
    /// Only PreviousOfSameTypeCompleted does anything. Completed levels and the first level of a
    /// type (typeIndex 0) are left alone; otherwise the entry at typeIndex-1 in the same type list
    /// decides. For campaign typeIndex 3, completing campaign index 2 makes it Available. This only
    /// ever raises a level to Available and never locks it back.
    /// </summary>
    private static void EvaluateUnlockRequirement(Level level) {

        if (level.unlockLogic == UnlockLogic.None) { return; }

        if (level.unlockLogic == UnlockLogic.PreviousOfSameTypeCompleted) {
            if (level.Unlock == UnlockState.Completed) { return; }

            if (level.typeIndex == 0) { return; }

            var typeList = Level.GetLevelsOfType(level.type, false);

            var earlierLvl = typeList[level.typeIndex - 1];

            if (earlierLvl.Unlock == UnlockState.Completed) {
                level.Unlock = UnlockState.Available;
            }
        }
    }


    public string GetLabel() {
        // An empty localization term falls back to fallbackLabel.
        return string.IsNullOrEmpty(localizedLabel.mTerm) ? fallbackLabel : localizedLabel.ToString();
    }

    public void Load() {
        // Clears every registered level's flag first, so afterwards only this level is marked
        // loaded.
        foreach (var l in Level.levels) {
            l.isLoaded = false;
        }

        isLoaded = true;
    }


    public static void LoadProgressionFromFile() {

        var iniString = SaveManager.Instance.iniSaveData.GetString(SAVEFILE_KEY, string.Empty);

        // The expected format is one checksum character followed by one character per registered
        // level. With 12 levels the string must be 13 long. Any other length loads the defaults
        // and saves them at once.
        if (string.IsNullOrEmpty(iniString) || iniString.Length != Level.levels.Count + 1) {
            UnityEngine.Debug.LogError($"<b>Progress Loading Error</b>: Level completion string is null or does not match length. Using defaults.");
            LoadDefaultProgression();
            SaveManager.Instance.SaveGame();
            return;
        }

        // For byte totals we don't care about correctness, just matching totals.
        var iniList = new List<Completion>();
        var chars = new List<char>(iniString.ToCharArray());

        ushort read = 0;
        // The first character's code is the checksum. Each later code is cast directly to a
        // Completion and added into a ushort, which wraps modulo 65536. For example, codes 3 and 5
        // sum to 8, so the first character must have code 8.
        var checksum = Convert.ToUInt16(chars[0]);

        for (int i = 1; i < chars.Count; i++) {
            var readByte = Convert.ToUInt16(chars[i]);
            read += readByte;

            iniList.Add((Completion)readByte);
        }

        var different = read != checksum;

        // A checksum mismatch also loads the defaults, but unlike the length case it does not save
        // them.
        if (different) {
            UnityEngine.Debug.LogError($"<b>Progress Loading Error</b>: Level completion string checksum failed. Using defaults.");
            LoadDefaultProgression();
            return;
        }

        // Completions are applied by position in levels, which LevelManager has sorted by build
        // index, so the saved characters follow that order.
        for (var i = 0; i < iniList.Count; i++) {
            levels[i].UserCompletion = iniList[i];
            levels[i].Unlock = iniList[i].ToUnlockState();
        }

        // Re-evaluating here can open levels whose predecessor is completed in the saved data.
        EvaluateAllLevelRequirements();
    }

    /// <summary>
    /// Menus become fully completed. Other levels get Completion.Locked with the asset's
    /// defaultUnlockState, and then the unlock rules run so a starter level can open the next one.
    /// </summary>
    private static void LoadDefaultProgression() {
        // Setup level states.
        foreach (var lvl in levels) {
            if (lvl.type.Has(LevelType.Menu)) {
                lvl.UserCompletion = Completion.ALL;
                lvl.Unlock = UnlockState.Completed;
            }
            else {
                lvl.UserCompletion = Completion.Locked;
                lvl.Unlock = lvl.defaultUnlockState;
            }
        }
        // Allow starter levels to lead to another levels state.
        EvaluateAllLevelRequirements();
    }

    public override string ToString() {
        return $"Level[ Type: {this.type}, UnlockState: {Unlock}, typeIndex: {typeIndex}, buildIndex: {sceneBuildIndex}, isLoaded: {isLoaded}, UnlockReq: {unlockLogic} ]";
    }
}
