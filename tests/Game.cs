using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, on a fresh save folder, in the same process.</summary>
public static class Game
{
    public static string SaveFolder { get; private set; }

    /// <summary>Forgets everything, registers the scenes (Level 1 may get another map) and loads the main menu.</summary>
    public static void Start(string level1 = Scenes.LEVEL_1, string saveFolder = null)
    {
        Reset(saveFolder);
        Scenes.Register(level1);
        SceneManager.LoadScene(0);
        Program.Settle();
    }

    /// <summary>Starts again on the same save folder, as a second run of the program.</summary>
    public static void Restart() => Start(Scenes.LEVEL_1, SaveFolder);

    /// <summary>Forgets every object, scene and static state of the game, and picks the save folder.</summary>
    public static void Reset(string saveFolder = null)
    {
        Engine.Reset();
        Level.levels = new List<Level>();
        SecretManager.secrets = null;
        DoorKeyManager.keys = null;
        AssistEnabler.assistObjects.Clear();
        LevelManager.playerDied = LevelManager.assistUsed = false;
        SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "dashproject-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable(Application.DataPathVariable, SaveFolder);
    }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Output(Action action)
    {
        var old = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); } finally { Console.SetOut(old); }
        return writer.ToString();
    }

    public static void Frames(float seconds)
    {
        for (int i = 0; i < seconds / Engine.frameStep; i++) Engine.Frame();
    }

    /// <summary>Loads a scene into Gameplay as a level button does.</summary>
    public static void Play(int buildIndex)
    {
        UIManager.Instance.LoadScene(buildIndex, () => UIManager.Instance.SetMenuState(MenuState.Gameplay), SceneTransitionMode.FadeInOut);
        Program.Settle();
    }

    /// <summary>Runs a typed command of the example and fails on its complaint.</summary>
    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.Null(Program.Run(command));
    }

    public static Player Player => Player.Instance;

    /// <summary>The player's cell as (column, row) of the map, row 0 at the top.</summary>
    public static (int, int) Cell(int rows = 5)
    {
        var p = Player.transform.position;
        return ((int)Mathf.Floor(p.x), rows - 1 - (int)Mathf.Floor(p.y));
    }

    public static T Find<T>(string name) where T : Component
        => Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), c => c.name == name);
}
