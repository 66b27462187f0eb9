/*
 * Tests navigation between scenes and how the console program ends. The first test starts the game
 * and drives it by menu commands; RunProgram instead resets the game, feeds Program.Main scripted
 * console input and returns everything it printed. A reached quit ends reading, so commands after
 * it produce no output.
 */
using System;
using System.IO;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    static string RunProgram(string input)
    {
        Game.Reset();
        var oldIn = Console.In;
        Console.SetIn(new StringReader(input));
        // The original console input is restored in finally so one test's script cannot leak into
        // another.
        try { return Game.Output(() => Program.Main()); } finally { Console.SetIn(oldIn); }
    }

    [Fact]
    public void EachSceneIsReachedAndLeftFromTheMainMenu()
    {
        Game.Start();
        foreach (var (open, name, leave) in new[] {
            ("click Play", "CampaignLevelSelection", "cancel"),
            ("click Extras", "Extras", "cancel"),
            ("click Intro", "Intro", "wait 1.2|submit|submit|wait 1.2|submit"),
            ("click Cutscene", "Cutscene", "submit|submit|submit|submit|submit|submit"),
        }) {
            Game.Do(open);
            Assert.Equal(name, SceneManager.GetActiveScene().name);
            // Each leave string holds several commands joined by '|', split here into separate
            // steps.
            Game.Do(leave.Split('|'));
            Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        }
        foreach (var (level, index) in new[] { ("Level 1", 2), ("Challenge 1", 4) }) {
            Game.Do("click Play", "click " + level);
            Assert.Equal(index, SceneManager.GetActiveScene().buildIndex);
            // Main Menu returns to level selection, and cancel leaves it for the main menu.
            Game.Do("click Main Menu", "cancel");
            Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void ProgramEndsOnQuitEndOfInputAndTheQuitButton()
    {
        Assert.Contains("Unknown command 'fly'", RunProgram("fly\nquit\nlook\n"));
        // Quit stops the program before look runs, so the menu's buttons are never listed.
        Assert.DoesNotContain("button Play", RunProgram("quit\nlook\n"));
        // With empty input the program still prints the main menu once, then stops at end of
        // input.
        Assert.Contains("[Main Menu]", RunProgram(""));
        var output = RunProgram("click Nothing\nclick Quit\nlook\n");
        Assert.Contains("No button named 'Nothing'", output);
        Assert.DoesNotContain("button Play", output);
    }
}
