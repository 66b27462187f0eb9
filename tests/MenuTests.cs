/*
 * Drives the game's menus through the Game helpers and checks the results. Each test calls
 * Game.Start, which resets static state, uses a fresh save folder and loads the main menu. It then
 * types commands through Game.Do, which fails the test on any complaint from Program.Run. Results
 * are read back from UIManager, the active scene, the EventSystem selection and named text
 * components. The tests share static game state, so they depend on the assembly-wide setting in
 * Game.cs that runs them one at a time.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Compared with scene names such as "Level 2" and "Main Menu".
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Takes the first TextMeshProUGUI with that name; if there is none, Game.Find gives null and
    /// reading .text throws.
    /// </summary>
    static string Text(string name) => Game.Find<TextMeshProUGUI>(name).text;

    [Fact]
    public void MenuStatesSetTheTimeScaleAndTellListeners()
    {
        Game.Start();
        int calls = 0;
        UIManager.Instance.onMenuChanged += state => calls++;
        // Each pair is a state and the time scale expected after setting it: 0 for pause, game
        // over and the three settings screens, 0.25 for the win screen, 1 for gameplay and the
        // main menu.
        foreach (var (state, scale) in new[] {
            (MenuState.Paused, 0f), (MenuState.GameWin, 0.25f), (MenuState.GameOver, 0f), (MenuState.SettingsAudio, 0f),
            (MenuState.Gameplay, 1f), (MenuState.SettingsGraphics, 0f), (MenuState.MainMenu, 1f), (MenuState.SettingsControls, 0f) }) {
            UIManager.Instance.State = state;
            Assert.Equal(scale, Time.timeScale);
        }
        // Setting the state it already holds must not notify: eight changes above plus this repeat
        // leave calls at 8.
        UIManager.Instance.State = MenuState.SettingsControls;
        Assert.Equal(8, calls);
    }

    [Fact]
    public void LevelButtonsPauseContinueReloadAndLeave()
    {
        Game.Start();
        // Pause comes before the typed move, so the move is expected to leave the player at the
        // start cell (1, 1).
        Game.Do("click Play", "click Level 1", "click Pause", "right");
        Assert.Equal(MenuState.Paused, UIManager.Instance.State);
        Assert.Equal((1, 1), Game.Cell());
        // After Continue the same move dashes across to (6, 1) in the default Level 1 map.
        Game.Do("click Continue", "right");
        Assert.Equal((6, 1), Game.Cell());

        Game.Do("click Reload");
        Assert.Equal((1, 1), Game.Cell());
        Assert.Equal(MenuState.Gameplay, UIManager.Instance.State);
        // The dash to (6, 1) had picked up key 1, as PlayerTests shows for this map, so Reload
        // must also drop the key.
        Assert.False(DoorKeyManager.HasKey(1));

        // Next from Level 1, and then the level's Main Menu button, are both expected to land on
        // CampaignLevelSelection.
        Game.Do("click Next");
        Assert.Equal("CampaignLevelSelection", Scene);
        Game.Do("click Level 1", "click Main Menu");
        Assert.Equal("CampaignLevelSelection", Scene);
    }

    [Fact]
    public void SceneLoadsFadeSetTheLevelAndSwitchMusic()
    {
        Game.Start();
        Assert.Equal(MusicType.MainTheme, MusicManager.CurrentlyPlaying);
        // Set beforehand so the last assertion can show that loading a level clears it.
        LevelManager.assistUsed = true;
        UIManager.Instance.LoadScene(2, () => UIManager.Instance.SetMenuState(MenuState.Gameplay), SceneTransitionMode.FadeInOut);
        // One frame into the fade the EventSystem is expected to be disabled; after Program.Settle
        // it is enabled again.
        Engine.Frame();
        Assert.False(EventSystem.current.enabled);
        Program.Settle();

        Assert.True(EventSystem.current.enabled);
        // Build index 2 is the scene labelled Level 1, which Game.Play(2) loads throughout these
        // tests.
        Assert.Equal("Level 1", UIManager.currentLevel.fallbackLabel);
        Assert.True(UIManager.isInGame);
        Assert.Equal(MusicType.None, MusicManager.CurrentlyPlaying);
        Assert.False(LevelManager.assistUsed);

        // In the default maps two dashes right end Level 1, and Level 2 needs a use between its
        // dashes; Next from Level 2 returns to Main Menu and brings back the main theme.
        Game.Do("right", "right", "click Next");
        Assert.Equal("Level 2", Scene);
        Game.Do("right", "use", "right", "click Next");
        Assert.Equal("Main Menu", Scene);
        Assert.Equal(MusicType.MainTheme, MusicManager.CurrentlyPlaying);
    }

    [Fact]
    public void SlideshowChangeSceneLoadsTheNextLevel()
    {
        Game.Start();
        Game.Play(2);
        Game.Do("right", "right");
        // Made on a fresh object after Level 1 is finished; finishing the slideshow is expected to
        // load the next level.
        new GameObject("Show End").AddComponent<SlideshowChangeScene>().OnSlideshowFinish();
        Program.Settle();
        Assert.Equal("Level 2", Scene);
    }

    [Fact]
    public void LevelSelectionShowsLabelsAndPlaysOnlyUnlockedLevels()
    {
        Game.Start();
        // The main menu opens with Play selected.
        Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
        Game.Do("click Play");
        Assert.Equal("First Steps", Game.Find<LevelButton>("Level 1").label.text);
        Assert.Equal("Challenge 1", Game.Find<LevelButton>("Challenge 1").label.text);
        Assert.False(Game.Find<Button>("Level 2").interactable);
        // Program.Run is called directly because it returns the complaint for a button that is not
        // interactable, and Game.Do would fail the test on that complaint.
        Assert.Equal("'Level 2' can't be pressed", Program.Run("click Level 2"));
        // The refused click leaves the selection on Challenge 1, so "submit" below presses that
        // button.
        Assert.Equal("Challenge 1", EventSystem.current.currentSelectedGameObject.name);

        Game.Do("submit");
        Assert.Equal("Challenge 1", Scene);
        Assert.Equal(MenuState.Gameplay, UIManager.Instance.State);
        // From the challenge level, Main Menu and then cancel are expected to end on the Main Menu
        // scene.
        Game.Do("click Main Menu", "cancel");
        Assert.Equal("Main Menu", Scene);
    }

    [Fact]
    public void AssistModeNeedsConfirmationShowsItsWallsAndCostsTheBonus()
    {
        Game.Start();
        Game.Play(2);
        // Toggling Assist first opens a popup whose text explains the cost.
        Game.Do("toggle Assist");
        Assert.Equal("Assist mode makes levels easier. Levels finished with it don't count as unassisted.", Text("Popup Text"));
        // Keep off leaves both the toggle and the mode off, and the popup's Confirm button is
        // gone, so Find gives null.
        Game.Do("click Keep off");
        Assert.False(Game.Find<Toggle>("Assist").isOn);
        Assert.False(LevelManager.Instance.AssistMode);
        Assert.Null(Game.Find<Button>("Confirm"));

        // With assist on, finishing Level 1 keeps NoDeaths but loses NoAssist.
        Game.Do("toggle Assist", "click Turn on", "right", "right");
        Assert.True(LevelManager.Instance.AssistMode);
        Assert.False(UIManager.currentLevel.UserCompletion.HasFlag(Completion.NoAssist));
        Assert.True(UIManager.currentLevel.UserCompletion.HasFlag(Completion.NoDeaths));

        Game.Do("click Next");
        // Single throws unless Level 2 has exactly one assist wall; it is shown while assist is on
        // and hidden once toggled off.
        var wall = AssistEnabler.assistObjects.Single();
        Assert.True(wall.gameObject.activeSelf);
        Game.Do("toggle Assist");
        Assert.False(wall.gameObject.activeSelf);
    }

    [Fact]
    public void AssistModeStaysOffInChallengeLevels()
    {
        Game.Start();
        // Turned on from the menu, then a challenge level at build index 4 is loaded.
        LevelManager.Instance.AssistMode = true;
        Game.Play(4);
        // DoesntHave gives false for Challenge and true for Campaign, so this level is a challenge
        // level only.
        Assert.False(UIManager.currentLevel.type.DoesntHave(LevelType.Challenge));
        Assert.True(UIManager.currentLevel.type.DoesntHave(LevelType.Campaign));
        Assert.False(LevelManager.Instance.AssistMode);
        // The toggle is refused in a challenge level and shows its message instead.
        Game.Do("toggle Assist");
        Assert.False(LevelManager.Instance.AssistMode);
        Assert.Equal("Assist mode can't be used in challenge levels.", Text("Popup Text"));
    }

    [Fact]
    public void SecretsMenuListsEntriesAndShowsTheSelectedOne()
    {
        Game.Start();
        // With no secrets found, the menu shows its default text, keeps the display panel hidden
        // and selects Back.
        Game.Do("click Extras", "wait 3");
        Assert.Equal("Secrets you find are kept here.", Text("Default Text"));
        Assert.False(Game.Find<SecretsMenuUI>("Secrets Menu").secretDisplayPanel.activeSelf);
        Assert.Equal("Back", EventSystem.current.currentSelectedGameObject.name);

        Game.Do("cancel");
        Game.Play(3);
        // The secret is taken in Level 2 (build index 3) before returning through the menus to
        // Extras.
        Game.Do("down", "click Main Menu", "click Back", "click Extras");
        var entries = UnityEngine.Object.FindObjectsOfType<SecretEntryButtonUI>();
        // The order of FindObjectsOfType matters: the unlocked secret is expected first, and the
        // locked one is shown as "???".
        Assert.Equal(new[] { "The Old Map", "???" }, entries.Select(e => e.secretNameText.text));
        Assert.Equal(new[] { true, false }, entries.Select(e => e.isUnlocked));
        // The first entry is selected on opening, and its image and major text are shown.
        Assert.Same(entries[0].gameObject, EventSystem.current.currentSelectedGameObject);
        Assert.Equal("old map", Game.Find<Image>("Secret Image").sprite.name);
        Assert.Equal("An old map", Text("Major Text"));
        Assert.NotEqual("Someone drew these walls long ago, and left a way through.", Text("Minor Text"));
        // The minor text is expected to be incomplete until the jump command and complete after
        // it.
        Game.Do("jump");
        Assert.Equal("Someone drew these walls long ago, and left a way through.", Text("Minor Text"));
        var menu = Game.Find<SecretsMenuUI>("Secrets Menu");
        // A tab of -1 hides the display panel.
        menu.SetTab(-1);
        Assert.False(menu.secretDisplayPanel.activeSelf);
    }

    [Fact]
    public void SmallUI()
    {
        Game.Start();
        Assert.Equal("Ver 1.0", Text("Version"));
        Game.Play(2);
        // Added during gameplay with enableInGame off, so within 0.1 s it is expected to
        // deactivate its own object.
        var element = new GameObject("Menu Only").AddComponent<SettingsElement>();
        element.enableInGame = false;
        Game.Frames(0.1f);
        Assert.False(element.gameObject.activeSelf);

        // Runs the same checks for every LerpType, each on a new panel with one child.
        foreach (UIExpander.LerpType type in Enum.GetValues(typeof(UIExpander.LerpType))) {
            var panel = new GameObject("Panel " + type);
            var child = Scenes.Make("Child", panel.transform);
            var expander = panel.AddComponent<UIExpander>();
            expander.animationMethod = type;
            expander.customCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            expander.shownPosition = new Vector3(0, 100, 0);
            expander.disableChildrenWhenHidden = true;
            // A frame runs between creating the expander and calling Show.
            Engine.Frame();
            expander.Show(true);
            Game.Frames(0.5f);
            float y = panel.transform.localPosition.y;
            // Half a second in, the panel must be past 0 but not yet at shownPosition's 100,
            // whatever the lerp type.
            Assert.True(y > 0 && y != 100, type + " at " + y);
            // After 1.1 s in all the panel must have arrived at 100 exactly.
            Game.Frames(0.6f);
            Assert.Equal(100, panel.transform.localPosition.y);
            // Hiding at once snaps back to 0 and, with disableChildrenWhenHidden set, deactivates
            // the child.
            expander.ShowImmediately(false);
            Engine.Frame();
            Assert.Equal(0, panel.transform.localPosition.y);
            Assert.False(child.activeSelf);
        }
    }
}
