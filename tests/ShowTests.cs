/*
 * Checks the presentation scenes: the cut scene with its left, right and background slots, the
 * intro slideshow, and the music manager. Tests read UI state by object name through Text and
 * Sprite, advance time with Game.Frames or wait commands, and listen on the finish events to see
 * when a sequence ends. Several tests also check that finishing a sequence returns to the Main
 * Menu scene. The last test moves the music resource file away and always restores it.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShowTests
{
    /// <summary>
    /// Returns null instead of throwing when no text object has that name, so tests can assert a
    /// slot is hidden.
    /// </summary>
    static string Text(string name) => Game.Find<TextMeshProUGUI>(name)?.text;

    static string Sprite(string name) => Game.Find<Image>(name).sprite.name;

    /// <summary>
    /// Presses and releases the mouse in separate frames so the press is seen as a distinct click,
    /// then lets the program settle.
    /// </summary>
    static void Click()
    {
        Input.Press(KeyCode.Mouse0);
        Engine.Frame();
        Input.Release(KeyCode.Mouse0);
        Program.Settle();
    }

    [Fact]
    public void CutSceneAppliesEachSlideAndFinishes()
    {
        Game.Start();
        Game.Do("click Cutscene");
        var scene = Game.Find<CutScene>("Cut Scene");
        bool finished = false;
        scene.onCutSceneFinish.AddListener(() => finished = true);
        Assert.Equal("Dasher", Text("Left Name"));
        Assert.Equal("dasher", Sprite("Left Image"));
        Assert.Equal("hall", Sprite("Background Image"));
        // A red channel below 1 shows the background fade-in is still running.
        Assert.True(Game.Find<Image>("Background Image").color.r < 1f);
        Assert.True(scene.left.IsPrinting);
        Assert.Null(Game.Find<TextMeshProUGUI>("Continue"));

        // The first submit finishes the typing at once instead of advancing, which is when the
        // continue prompt appears.
        Game.Do("submit");
        Assert.Equal("Where do these walls lead?", Text("Left Text"));
        Assert.Equal("(press Return)", Text("Continue"));
        // 0.7 seconds is long enough for the fade to reach full white.
        Game.Frames(0.7f);
        Assert.True(Game.Find<Image>("Background Image").color == Color.white);

        Click();
        Assert.Null(Text("Left Text"));
        Assert.Equal("Keeper", Text("Right Name"));
        Assert.Equal("keeper", Sprite("Right Image"));
        Click();
        Click();
        // The right and left slots switch to the empty sprite and their name text disappears.
        Assert.Equal("empty", Sprite("Right Image"));
        Assert.Null(Text("Right Name"));
        Assert.Equal("empty", Sprite("Left Image"));

        Game.Do("jump");
        Assert.Equal("And so the dashing began.", Text("Background Text"));
        Assert.False(finished);
        // Cancel advances past the last slide, which fires onCutSceneFinish and returns to the
        // Main Menu.
        Game.Do("cancel");
        Assert.True(finished);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ANewColorOrAResetStopsTheRunningFade()
    {
        Game.Start();
        Game.Do("click Cutscene");
        var scene = Game.Find<CutScene>("Cut Scene");
        var image = Game.Find<Image>("Background Image");
        // The second action of the first slide is the background fade-in reused here.
        var fadeIn = scene.cutsceneSequence[0][1];
        var black = fadeIn;
        // A zero-length gradient with one black key sets the color at once.
        black.gradientLerpDuration = 0;
        black.colorGradient = new Gradient();
        black.colorGradient.SetKeys(new[] { new GradientColorKey(Color.black, 0) }, new[] { new GradientAlphaKey(1, 0) });
        scene.background.ApplyAction(black);
        Game.Frames(0.1f);
        Assert.True(image.color == Color.black);

        scene.background.ApplyAction(fadeIn);
        // A reset right after starting the fade must cancel it, leaving white rather than a partly
        // faded color.
        scene.background.ApplyAction(new CutSceneAction { task = ActionTask.Reset });
        Game.Frames(0.1f);
        Assert.True(image.color == Color.white);
    }

    [Fact]
    public void LoopingCutSceneStartsOver()
    {
        Game.Start();
        Game.Do("click Cutscene");
        var scene = Game.Find<CutScene>("Cut Scene");
        scene.loop = true;
        // Six submits end the cut scene without looping, as the start tests show; with loop set it
        // stays in this scene and is back on its first slide.
        Game.Do("submit", "submit", "submit", "submit", "submit", "submit");
        Assert.Equal("Cutscene", SceneManager.GetActiveScene().name);
        Assert.True(scene.isPlaying);
        Assert.Equal("Dasher", Text("Left Name"));
    }

    [Fact]
    public void SlideshowTypesEachSlideThenLoadsItsScene()
    {
        Game.Start();
        Game.Do("click Intro");
        Assert.Equal("walls", Sprite("Slide Image"));
        // The subtitle is still being typed, so it does not yet hold the full line.
        Assert.NotEqual("Long ago, the walls stood still.", Text("Subtitle"));
        Game.Do("submit");
        Assert.Equal("Long ago, the walls stood still.", Text("Subtitle"));
        // The wait lets the slide's display time pass before submit moves to the next slide.
        Game.Do("wait 1", "submit");
        Assert.Equal("dasher", Sprite("Slide Image"));

        var show = Game.Find<Slideshow>("Slideshow");
        var image = Game.Find<Image>("Slide Image");
        bool finished = false;
        show.onSlideshowFinish.AddListener(() => finished = true);
        Game.Do("wait 1.2", "submit");
        Assert.True(finished);
        // After the final slide the image is set to the black sprite before the menu scene loads.
        Assert.Equal("black", image.sprite.name);
        Assert.Equal("Main Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MusicPlaysTheThemeAndFadesBetweenScenes()
    {
        Game.Start();
        var music = MusicManager.Instance;
        Assert.Equal("main theme intro", music.introPlayer.clip.name);
        Assert.Equal("main theme loop", music.loopPlayer.clip.name);
        Assert.True(music.introPlayer.isPlaying && music.loopPlayer.isPlaying);

        UIManager.Instance.LoadScene(2, () => UIManager.Instance.SetMenuState(MenuState.Gameplay), SceneTransitionMode.FadeInOut);
        Game.Frames(0.25f);
        // A quarter second into the fade-out the loop volume is expected to sit about halfway.
        Assert.InRange(music.loopPlayer.volume, 0.4f, 0.6f);
        Game.Frames(0.2f);
        // By now the intro player has been given the silence clip, so only the loop continues.
        Assert.Equal("silence", music.introPlayer.clip.name);
        Game.Frames(0.7f);
        Assert.Equal(1f, music.loopPlayer.volume);
    }

    [Fact]
    public void MissingMusicLogsItsError()
    {
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "DashProject Music.json");
        // The finally block puts the file back even when the assertion fails, so later tests still
        // find their music.
        File.Move(file, file + ".away");
        try {
            Assert.Contains("Music Resources could not be found", Game.Output(() => Game.Start()));
        } finally {
            File.Move(file + ".away", file);
        }
    }
}
