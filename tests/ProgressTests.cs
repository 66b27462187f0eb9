/*
 * Exercises the save system end to end: level progress, secrets, settings and achievements. Each
 * test drives the game through Game commands, restarts it, and checks both the Save_Data.ini or
 * Options.ini files and the state read back from them. SaveFile and Progress read the save file
 * directly, so tests can inspect or tamper with what was written. FinishLevel1 is the shared step
 * that marks the first campaign level completed.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests
{
    static string SaveFile => Path.Combine(Game.SaveFolder, "Save_Data.ini");

    /// <summary>
    /// Substring(9) drops the nine characters of "PROGRESS=", leaving only the encoded progress
    /// string; First throws if no such line exists.
    /// </summary>
    static string Progress => File.ReadAllLines(SaveFile).First(l => l.StartsWith("PROGRESS=")).Substring(9);

    static void FinishLevel1()
    {
        // Build index 2 is the first campaign level, and two steps right reach its goal.
        Game.Play(2);
        Game.Do("right", "right");
    }

    [Fact]
    public void LevelProgressIsSavedAndComesBackOnTheNextStart()
    {
        // On a fresh start no valid save exists, so loading logs an error and a default
        // nine-character progress string is written.
        string log = Game.Output(() => Game.Start());
        Assert.Contains("Progress Loading Error", log);
        Assert.Equal(9, Progress.Length);
        Assert.Equal(Level.UnlockState.Available, Level.GetByBuildIndex(2).Unlock);
        Assert.Equal(Level.UnlockState.Locked, Level.GetByBuildIndex(3).Unlock);
        // Build index 4, the first challenge level, starts available while index 3 stays locked
        // until index 2 is completed.
        Assert.Equal(Level.UnlockState.Available, Level.GetByBuildIndex(4).Unlock);

        FinishLevel1();
        // Restarting reloads the save, so the completion only shows if it was written to disk.
        log = Game.Output(Game.Restart);

        Assert.DoesNotContain("Error", log);
        Assert.Equal(Level.UnlockState.Completed, Level.GetByBuildIndex(2).Unlock);
        Assert.Equal(Level.UnlockState.Available, Level.GetByBuildIndex(3).Unlock);
        Game.Do("click Play");
        Assert.True(Game.Find<Button>("Level 2").interactable);
    }

    [Fact]
    public void ASaveThatDoesNotMatchFallsBackToTheDefaults()
    {
        Game.Start();
        FinishLevel1();
        var chars = Progress.ToCharArray();
        // Overwrites one character without updating anything else, so the stored checksum no
        // longer matches and the whole save must be rejected.
        chars[4] = ((char)Completion.Completed);
        File.WriteAllText(SaveFile, "PROGRESS=" + new string(chars));
        Assert.Contains("checksum failed", Game.Output(Game.Restart));
        Assert.Equal(Level.UnlockState.Available, Level.GetByBuildIndex(2).Unlock);
        Assert.Equal(Level.UnlockState.Locked, Level.GetByBuildIndex(3).Unlock);

        // A five-character string passes no length check; the loader falls back to defaults and
        // rewrites a full nine-character string.
        File.WriteAllText(SaveFile, "PROGRESS=" + new string(chars, 0, 5));
        Assert.Contains("does not match length", Game.Output(Game.Restart));
        Assert.Equal(9, Progress.Length);
    }

    [Fact]
    public void ASecondSaveManagerDestroysItselfBeforeInstanceIsRead()
    {
        Game.Reset();
        var first = new GameObject("Save Manager").AddComponent<SaveManager>();
        var second = new GameObject("Save Manager").AddComponent<SaveManager>();
        Engine.Frame();
        // Unity's overloaded == reports a destroyed component as null, so this confirms the
        // duplicate removed itself.
        Assert.True(second == null);
        Assert.Same(first, SaveManager.Instance);
    }

    [Fact]
    public void SecretIsSavedAndIsTakenAlreadyOnTheNextStart()
    {
        Game.Start();
        Game.Play(3);
        Assert.Contains("Player obtained secret 0", Game.Output(() => Game.Do("down")));
        Assert.True(SecretManager.HasKey(0));
        // The secret count is persisted as soon as it is collected, before any restart.
        Assert.Contains("Secrets=1", File.ReadAllText(SaveFile));

        Game.Restart();
        Assert.True(SecretManager.HasKey(0));
        Assert.False(SecretManager.HasKey(1));
        Game.Play(3);
        // A secret taken in an earlier session reloads with its trigger already unlocked, so
        // walking over it again logs nothing.
        Assert.Equal(SecretUnlockTrigger.TriggerState.Unlocked, Game.Find<SecretUnlockTrigger>("Secret").triggerState);
        Assert.DoesNotContain("obtained secret", Game.Output(() => Game.Do("down")));
    }

    [Fact]
    public void SecretWithoutDefinitionLogsItsError()
    {
        Game.Start();
        Game.Play(2);
        var go = Scenes.Make("Bad Secret", null, 20, 20);
        go.AddComponent<SpriteRenderer>();
        // No definition exists for id 7, so the trigger reports the gap on its next frame.
        go.AddComponent<SecretUnlockTrigger>().secretID = 7;
        Assert.Contains("Secret id [7] is assigned, but definition does not exist!", Game.Output(Engine.Frame));
    }

    [Fact]
    public void SettingsAreWrittenAppliedAndComeBackOnTheNextStart()
    {
        Game.Start();
        Game.Do("slide Master 0.3", "toggle Vignette");
        // The slider writes into the in-memory config and the audio listener immediately, before
        // Apply is clicked.
        Assert.Equal(0.3f, SaveManager.Instance.iniConfigData.GetFloat(SettingsManager.KEY_VOLUME_MASTER, 1f));
        Assert.Equal(0.3f, AudioListener.volume);
        Assert.False(SettingsManager.UseVignette);

        // A value set straight on the property, not through the UI, is expected to come back as 1
        // after Apply.
        SettingsManager.VolumeMusic = 0.9f;
        Game.Do("click Apply");
        Assert.Equal(1f, SettingsManager.VolumeMusic);
        Assert.Contains("VolumeMaster=0.3", File.ReadAllText(Path.Combine(Game.SaveFolder, "Options.ini")));

        Game.Restart();
        Assert.Equal(0.3f, Game.Find<Slider>("Master").value);
        Assert.False(Game.Find<Toggle>("Vignette").isOn);
    }

    [Fact]
    public void AchievementsAreUnlockedOnceWhenEarned()
    {
        Game.Start();
        FinishLevel1();
        string log = Game.Output(() => {
            Game.Do("click Next", "right", "use", "right");
            Game.Play(3);
            Game.Do("right", "use", "right");
        });
        // Assert.Single requires exactly one matching log line, so finishing further levels must
        // not unlock the achievement again.
        Assert.Single(log.Split('\n'), l => l.Contains("Achievement unlocked: All campaign levels completed"));

        Game.Play(3);
        Game.Do("down");
        Game.Play(4);
        Assert.Contains("Achievement unlocked: All secrets found", Game.Output(() => Game.Do("right", "down")));
    }
}
