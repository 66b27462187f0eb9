// The game's scenes, built in code from the project's classes and wired as a designer would wire
// them in the editor. This does the part of Unity's scene files.
using System;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using CreativeSpore.SuperTilemapEditor;
using I2.Loc;
using JulienFoucher;
using RedBlueGames.Tools.TextTyper;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Each string line is one map row, top first. Level places a cell at x = col + 0.5, y = rows -
    /// 1 - row + 0.5, so the P here, at row 1, column 1 of 5 rows, starts at (1.5, 3.5).
    /// </summary>
    public const string LEVEL_1 =
        "###########\n" +
        "#P  K  D E#\n" +
        "# ###### ##\n" +
        "#C  W    ^#\n" +
        "###########";

    /// <summary>
    /// This map holds a T, so Level builds two camera rooms split at column 5 and adds a use
    /// prompt. Its t lies to the right of the T on the same row.
    /// </summary>
    public const string LEVEL_2 =
        "##############\n" +
        "#P  T#t ~ * E#\n" +
        "#k############\n" +
        "#SFAX#########\n" +
        "##############";

    public const string CHALLENGE_1 =
        "#######\n" +
        "#P   ##\n" +
        "#### ##\n" +
        "#E  S^#\n" +
        "#######";

    /// <summary>Registers the eight scenes in build order; a test may give Level 1 another map.</summary>
    public static void Register(string level1 = LEVEL_1)
    {
        SceneManager.AddScene("Main Menu", MainMenu);
        SceneManager.AddScene("CampaignLevelSelection", LevelSelection);
        SceneManager.AddScene("Level 1", () => Level(level1, 0));
        SceneManager.AddScene("Level 2", () => Level(LEVEL_2, 0));
        SceneManager.AddScene("Challenge 1", () => Level(CHALLENGE_1, 1));
        SceneManager.AddScene("Intro", Intro);
        SceneManager.AddScene("Cutscene", Cutscene);
        SceneManager.AddScene("Extras", Extras);
    }

    // ---------- helpers ----------

    public static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        // SetParent with false keeps local values, and the position set next is local, so x and y
        // are relative to the parent, or to the world when there is none.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>An inactive object that serves as a prefab.</summary>
    static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name);
        // The object goes inactive before any component is added, so under Unity's rules their
        // Awake does not run while it stays inactive.
        go.SetActive(false);
        foreach (var t in components) go.AddComponent(t);
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var t = Make(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Button MakeButton(string name, Transform parent, UnityAction onClick)
    {
        var b = Make(name, parent).AddComponent<Button>();
        // The label repeats the button's name, which lets Program.Find match a button either way.
        Text("Label", b.transform, name);
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    static Sprite Sprite(string name) => new Sprite { name = name };

    static AudioClip Clip(string name) => new AudioClip { name = name, length = 0.5f };

    static LocalizedString Term(string term) => new LocalizedString { mTerm = term };

    static Button BackButton(Transform parent)
    {
        var back = MakeButton("Back", parent, () => UIManager.Instance.LoadSceneMainMenu());
        back.gameObject.AddComponent<ButtonKeybind>().inputName = "Cancel";
        return back;
    }

    // ---------- 0 Main Menu ----------

    static void MainMenu()
    {
        // Managers holds the UIManager, the EventSystem and the other managers. It is the only
        // place these scene builders create an EventSystem, whose absence Program.Settle counts as
        // busy.
        var managers = Make("Managers");
        managers.AddComponent<UIManager>();
        managers.AddComponent<EventSystem>();
        managers.AddComponent<SecretManager>();
        managers.AddComponent<LevelManager>();
        var music = managers.AddComponent<MusicManager>();
        music.introPlayer = Make("Intro Player", managers.transform).AddComponent<AudioSource>();
        music.loopPlayer = Make("Loop Player", managers.transform).AddComponent<AudioSource>();
        var camera = Make("Camera", managers.transform, 0, 0);
        // Overrides the zero z from Make, putting the camera 10 units behind the plane the tiles
        // sit on.
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.AddComponent<ProCamera2D>();
        camera.AddComponent<ProCamera2DTransitionsFX>();
        camera.AddComponent<ProCamera2DRooms>();
        camera.AddComponent<CameraSettings>();

        var canvas = Make("Canvas").transform;
        // The numbers are build indices from Register: 1 is level selection, 5 the intro, 6 the
        // cutscene and 7 the extras.
        var play = MakeButton("Play", canvas, () => UIManager.Instance.LoadScene(1));
        MakeButton("Intro", canvas, () => UIManager.Instance.LoadScene(5));
        MakeButton("Cutscene", canvas, () => UIManager.Instance.LoadScene(6));
        MakeButton("Extras", canvas, () => UIManager.Instance.LoadScene(7));
        var levelManager = managers.GetComponent<LevelManager>();
        MakeButton("Quit", canvas, levelManager.QuitGame);
        canvas.gameObject.AddComponent<SetFirstSelection>().target = play;
        Make("Version", canvas).AddComponent<VersionDisplay>();

        var settings = Make("Settings Panel", canvas);
        var expander = settings.AddComponent<UIExpander>();
        // The panel moves between y -400 and 0 with Hermite easing at speed 4, and the Settings
        // button calls its Toggle.
        expander.hiddenPosition = new Vector3(0, -400, 0);
        expander.shownPosition = Vector3.zero;
        expander.speed = 4;
        expander.animationMethod = UIExpander.LerpType.Hermite;
        var element = settings.AddComponent<SettingsElement>();
        element.enableInGame = false;
        MakeButton("Settings", canvas, expander.Toggle);
        var setVolume = settings.AddComponent<SetVolume>();
        // Each volume slider saves under its own settings key and feeds the matching SetVolume
        // setter.
        Slider(settings.transform, "Master", SettingsManager.KEY_VOLUME_MASTER, setVolume.MasterVolume);
        Slider(settings.transform, "Music", SettingsManager.KEY_VOLUME_MUSIC, setVolume.MusicVolume);
        Slider(settings.transform, "Effects", SettingsManager.KEY_VOLUME_EFFECTS, setVolume.EffectsVolume);
        var vignette = Make("Vignette", settings.transform);
        vignette.AddComponent<Toggle>();
        var apply = vignette.AddComponent<VignetteApply>();
        apply.keyName = SettingsManager.KEY_VIGNETTE;
        apply.defaultValue = true;
        MakeButton("Apply", settings.transform, () => SaveManager.Instance.SaveConfigurationData());
    }

    static void Slider(Transform parent, string name, string key, UnityAction<float> setVolume)
    {
        // Each value change runs both listeners in the order they were added: first the new value
        // goes into the SaveSlider, then into the volume setter. The saved value defaults to 1.
        var go = Make(name, parent);
        var slider = go.AddComponent<UnityEngine.UI.Slider>();
        var save = go.AddComponent<SaveSlider>();
        save.keyName = key;
        save.defaultValue = 1f;
        slider.onValueChanged.AddListener(v => save.val = v);
        slider.onValueChanged.AddListener(setVolume);
    }

    // ---------- 1 CampaignLevelSelection ----------

    static void LevelSelection()
    {
        var canvas = Make("Canvas").transform;
        var levels = Make("Levels", canvas);
        // Each level name is paired with its build index from Register, which is stored on its
        // LevelButton.
        foreach (var (name, index) in new[] { ("Level 1", 2), ("Level 2", 3), ("Challenge 1", 4) }) {
            var go = Make(name, levels.transform);
            var button = go.AddComponent<LevelButton>();
            button.levelBuildIndex = index;
            button.button = go.AddComponent<Button>();
            button.label = Text("Label", go.transform);
        }
        // The Back button is built here and handed to the selection component as its target.
        levels.AddComponent<SetFirstSelectionUnlockedLevel>().target = BackButton(canvas);
    }

    // ---------- 2, 3, 4 levels ----------

    /// <summary>
    /// Builds a level from an ASCII map, top row first, one unit a cell:
    /// # wall, P player, K key (id 1), D door (id 1), C checkpoint, ^ spikes, W weapon, E end,
    /// T teleporter needing Use, t its destination, X timed trap, S secret, F secret tiles that
    /// key k (id 2) flips, A wall shown in assist mode, ~ decor, * chime.
    /// </summary>
    public static void Level(string map, int secretID)
    {
        Make("DoorKeyManager").AddComponent<DoorKeyManager>();
        var rows = map.Split('\n');
        var tiles = Make("Tiles").transform;
        GameObject teleporterExit = null;
        TeleporterTile teleporter = null;
        for (int row = 0; row < rows.Length; row++)
            for (int col = 0; col < rows[row].Length; col++) {
                float x = col + 0.5f, y = rows.Length - 1 - row + 0.5f;
                char c = rows[row][col];
                // Spaces make nothing. P makes the player outside Tiles, and t makes a bare exit
                // marker with no collider.
                if (c == 'P') Player(x, y);
                else if (c == 't') teleporterExit = Make("Teleporter Exit", tiles, x, y);
                else if (c != ' ') {
                    var tile = Tile(c, tiles, x, y, secretID);
                    // When a map holds more than one T, the last one scanned is the one wired
                    // below.
                    teleporter = tile.GetComponent<TeleporterTile>() ?? teleporter;
                }
            }
        // The destination is set only after the scan, because in LEVEL_2 the t comes after the T
        // in reading order. A map with a T but no t leaves the destination null.
        if (teleporter != null) teleporter.destination = teleporterExit?.transform;
        if (map.Contains('T')) {
            // The split is fixed at columns 5 and 6 and spans all rows. For LEVEL_2, which is 14
            // wide, Room A covers x 0 to 5 and Room B covers x 6 to 14.
            Room("Room A", 0, 5, rows.Length);
            Room("Room B", 6, rows[0].Length, rows.Length);
        }
        // The same T test decides whether the use prompt is added.
        LevelUI(map.Contains('T'));
    }

    static GameObject Tile(char c, Transform parent, float x, float y, int secretID)
    {
        // Each tile object first takes its map letter as its name and is renamed below.
        // Program.Status finds walls by the name "Wall".
        var go = Make(c.ToString(), parent, x, y);
        // Every letter but F gets a BoxCollider2D, so the F case must not touch collider, which is
        // null there.
        var collider = c == 'F' ? null : go.AddComponent<BoxCollider2D>();
        switch (c) {
            case '#': go.name = "Wall"; break;
            case 'A': go.name = "Assist Wall"; go.AddComponent<AssistEnabler>(); break;
            case 'K':
            case 'k':
                go.name = "Key";
                go.AddComponent<SpriteRenderer>();
                // K matches the door's lock, both using ID 1. k carries ID 2, matching the keyID
                // of the F secret tiles.
                go.AddComponent<DoorKeyPickup>().keyID = c == 'K' ? 1 : 2;
                break;
            case 'D':
                go.name = "Door";
                go.AddComponent<DoorTile>();
                go.AddComponent<DoorKeyLock>().keyID = 1;
                // One Animator is both added to the door and handed to the door visuals.
                go.AddComponent<DoorTileVisuals>().animator = go.AddComponent<Animator>();
                break;
            case 'C':
                go.name = "Checkpoint";
                go.AddComponent<CheckpointTile>();
                var visuals = Make("Visuals", go.transform);
                var cv = visuals.AddComponent<CheckpointTileVisuals>();
                cv.checkpointActivate = Clip("checkpoint");
                cv.checkpointPlayerRespawns = Clip("respawn");
                break;
            case '^': go.name = "Spikes"; go.AddComponent<Spikes>(); break;
            case 'W': go.name = "Weapon"; go.AddComponent<SpriteRenderer>(); go.AddComponent<WeaponPickup>(); break;
            case 'E':
                go.name = "End";
                go.AddComponent<SpriteRenderer>();
                go.AddComponent<AudioSource>().clip = Clip("victory");
                // The goal burst is an inactive Prefab, while the Goal Particles child is a live
                // ParticleSystem.
                go.AddComponent<LevelEnd>().LevelGoalParticle = Prefab("Goal Burst", typeof(ParticleSystem));
                var effect = go.AddComponent<LevelEndEffect>();
                effect.scorchSprite = Sprite("scorch");
                effect.scorchColor = new Color(0.2f, 0.2f, 0.2f);
                effect.scorchScale = 1.5f;
                Make("Goal Particles", go.transform).AddComponent<ParticleSystem>();
                break;
            case 'T':
                go.name = "Teleporter";
                go.AddComponent<TeleporterTile>().GetComponent<AudioSource>().clip = Clip("teleport");
                break;
            case 'X':
                go.name = "Trap";
                go.AddComponent<AudioSource>();
                go.AddComponent<TimedTrap>().audioClipChoices.Add(Clip("trap"));
                Make("Trap Animation", go.transform).AddComponent<Animator>();
                break;
            case 'S':
                go.name = "Secret";
                go.AddComponent<SpriteRenderer>();
                var secret = go.AddComponent<SecretUnlockTrigger>();
                // The secret ID comes from Level's argument: 0 for both campaign levels and 1 for
                // Challenge 1.
                secret.secretID = secretID;
                secret.secretLockedTint = new Color(0.5f, 0.5f, 0.5f);
                break;
            case 'F':
                go.name = "Secret Tiles";
                go.AddComponent<STETilemap>();
                var fade = go.AddComponent<SecretFadeTilemap>();
                fade.keyID = 2;
                // The fade gradient stays white and runs alpha from 1 at time 0 to 0 at time 1.
                fade.fadeAlpha.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) },
                    new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 1) });
                break;
            case '~':
                go.name = "Decor";
                // Decor and chime colliders are made triggers rather than solid.
                collider.isTrigger = true;
                go.AddComponent<DecorAnimationManager>().Decor = go.AddComponent<Animator>();
                break;
            case '*':
                go.name = "Chime";
                collider.isTrigger = true;
                go.AddComponent<PlayerCollisionAudio>().clipChoices.AddRange(new[] { Clip("chime low"), Clip("chime high") });
                break;
            // An unknown letter throws, leaving any tiles already made for this map in the scene.
            default: throw new ArgumentException("Unknown map letter " + c);
        }
        return go;
    }

    static void Player(float x, float y)
    {
        var go = Make("Player", null, x, y);
        go.tag = "Player";
        go.AddComponent<BoxCollider2D>();
        var mover = go.AddComponent<PlayerMover>();
        // Both keys are 150, so the curve gives the same speed at any time between 0 and 1.
        mover.speedCurve = new AnimationCurve(new Keyframe(0, 150), new Keyframe(1, 150));
        go.AddComponent<PlayerInput>();
        var sprite = Make("Sprite", go.transform);
        var renderer = sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<Animator>();
        var trail = Make("Trail", go.transform);
        trail.AddComponent<SpriteRenderer>();
        var spriteTrail = trail.AddComponent<SpriteTrail>();
        trail.AddComponent<TrailSprite>();
        // The animator gets the mover, the sprite's renderer and the trail built above, so those
        // parts are created before it.
        var animator = go.AddComponent<PlayerAnimator>();
        animator.mover = mover;
        animator.playerSprRenderer = renderer;
        animator.trailRenderer = spriteTrail;
        animator.prefabMoveForwardEffect = Prefab("Dust", typeof(SpriteRenderer));
        animator.prefabMoveUpwardEffect = Prefab("Dust Up", typeof(SpriteRenderer));
        var audio = go.AddComponent<PlayerAudio>();
        audio.audioPlayer = go.AddComponent<AudioSource>();
        audio.moveStart = Clip("move start");
        audio.moveLand = Clip("move land");
        audio.death = Clip("death");
        audio.weaponUsed = Clip("weapon used");
        audio.weaponCollected = Clip("weapon collected");
        audio.keyCollected = Clip("key collected");
        audio.secretFound = Clip("secret found");
        // The Player component is added last and carries an inactive death effect template.
        go.AddComponent<Player>().deathEffectPrefab = Prefab("Death Effect", typeof(ParticleSystem));
    }

    static void Room(string name, float left, float right, float height)
    {
        // The room is centred between its bounds and sized to them: Room B, from 6 to 14 with
        // height 5, is centred at (10, 2.5) and sized 8 by 5.
        var go = Make(name, null, (left + right) / 2, height / 2);
        go.AddComponent<BoxCollider2D>().size = new Vector2(right - left, height);
        go.AddComponent<LevelRoomCamera>();
    }

    static void LevelUI(bool usePrompt)
    {
        var canvas = Make("Canvas").transform;
        // Each level button goes through LevelManager.Instance at click time rather than through a
        // reference taken now.
        MakeButton("Pause", canvas, () => LevelManager.Instance.PauseGame());
        MakeButton("Continue", canvas, () => LevelManager.Instance.ContinueGame());
        MakeButton("Reload", canvas, () => LevelManager.Instance.ReloadLevel());
        MakeButton("Main Menu", canvas, () => LevelManager.Instance.MainMenu());
        MakeButton("Next", canvas, () => LevelManager.Instance.LoadNextlevel());

        var assist = Make("Assist", canvas);
        var toggle = assist.AddComponent<Toggle>();
        var setting = assist.AddComponent<AssistModeSetting>();
        setting.popupWindowText = Term("Assist/Popup");
        setting.popupWindowButtonConfirm = Term("Assist/Confirm");
        setting.popupWindowButtonCancel = Term("Assist/Cancel");
        setting.popupWindowTextInChallenge = Term("Assist/Challenge");
        // Flipping the toggle passes its new value to AssistToggle.
        toggle.onValueChanged.AddListener(setting.AssistToggle);

        var popup = Make("Popup", canvas).AddComponent<PopupWindow>();
        popup.window = Make("Window", popup.transform);
        popup.text = Text("Popup Text", popup.window.transform);
        // Confirm and Cancel get no click listener here. Their label texts are handed to the popup
        // along with the buttons.
        popup.confirmButton = MakeButton("Confirm", popup.window.transform, null);
        popup.confirmText = popup.confirmButton.GetComponentInChildren<TextMeshProUGUI>();
        popup.cancelButton = MakeButton("Cancel", popup.window.transform, null);
        popup.cancelText = popup.cancelButton.GetComponentInChildren<TextMeshProUGUI>();

        if (usePrompt) {
            var prompt = Make("Use Prompt", canvas, 0, -100);
            prompt.AddComponent<UIExpander>();
            var expander = prompt.GetComponent<UIExpander>();
            // The prompt starts at y -100, the same as its hidden position, and its text child
            // starts inactive.
            expander.hiddenPosition = new Vector3(0, -100, 0);
            expander.shownPosition = Vector3.zero;
            expander.speed = 6;
            expander.disableChildrenWhenHidden = true;
            prompt.AddComponent<UsableObjectWindow>();
            Text("Use Text", prompt.transform, "Press E to use").gameObject.SetActive(false);
        }
    }

    // ---------- 5 Intro ----------

    static void Intro()
    {
        var canvas = Make("Canvas").transform;
        var show = Make("Slideshow", canvas);
        var slideshow = show.AddComponent<Slideshow>();
        slideshow.printer = Make("Subtitle", canvas).AddComponent<TextTyperTMPro>();
        slideshow.renderer = Make("Slide Image", canvas).AddComponent<Image>();
        slideshow.fallbackImage = Sprite("black");
        // Two slides, each with a slideDisplayTime of 1, type their characters 0.05 and 0.03
        // apart.
        slideshow.slides.Add(new Slide { subtitleText = Term("Slides/1"), image = Sprite("walls"), slideDisplayTime = 1f, charDisplayTime = 0.05f });
        slideshow.slides.Add(new Slide { subtitleText = Term("Slides/2"), image = Sprite("dasher"), slideDisplayTime = 1f, charDisplayTime = 0.03f });
        show.AddComponent<SlideshowInput>();
        var change = show.AddComponent<SlideshowChangeScene>();
        // With loadNextLevel off, the change-scene component is given the Main Menu scene by name.
        // The slideshow's change and finish events both feed it.
        change.loadNextLevel = false;
        change.nextScene = "Main Menu";
        slideshow.onSlideChanged.AddListener(change.OnSlideChanged);
        slideshow.onSlideshowFinish.AddListener(change.OnSlideshowFinish);
    }

    // ---------- 6 Cutscene ----------

    static void Cutscene()
    {
        var canvas = Make("Canvas").transform;
        var go = Make("Cut Scene", canvas);
        var scene = go.AddComponent<CutScene>();
        scene.fallbackSprite = Sprite("empty");
        // The sequence comes from Resources at Cutscene/Sequence, and the builder does not check
        // whether it loaded.
        scene.cutsceneSequence = Resources.Load<CutSceneSequence>("Cutscene/Sequence");
        scene.left = Display("Left", canvas);
        scene.right = Display("Right", canvas);
        scene.background = Display("Background", canvas);
        scene.continueIndicator = Text("Continue", canvas, "(press Return)").gameObject;
        go.AddComponent<CutSceneInput>();
        // When the cut scene reports that it has finished, the main menu is loaded through
        // UIManager.
        scene.onCutSceneFinish.AddListener(() => UIManager.Instance.LoadSceneMainMenu());
    }

    static CutSceneCharacterDisplay Display(string name, Transform canvas)
    {
        // Builds the display with an image and a dialog box. Under the dialog go a text panel
        // holding the typer and a name plate holding the name text.
        var go = Make(name, canvas);
        var display = go.AddComponent<CutSceneCharacterDisplay>();
        display.renderer = Make(name + " Image", go.transform).AddComponent<Image>();
        display.dialogBoxUI = Make(name + " Dialog", go.transform);
        display.printerPanel = Make(name + " Text Panel", display.dialogBoxUI.transform);
        display.printer = Make(name + " Text", display.printerPanel.transform).AddComponent<TextTyperTMPro>();
        display.namePlatePanel = Make(name + " Name Plate", display.dialogBoxUI.transform);
        display.namePlate = Text(name + " Name", display.namePlatePanel.transform);
        return display;
    }

    // ---------- 7 Extras ----------

    static void Extras()
    {
        var canvas = Make("Canvas").transform;
        // The entry is an inactive template with a Button, and its ID and Name texts are wired
        // into its SecretEntryButtonUI.
        var entry = Prefab("Entry", typeof(Button));
        var entryUI = entry.AddComponent<SecretEntryButtonUI>();
        entryUI.button = entry.GetComponent<Button>();
        entryUI.secretIDText = Text("ID", entry.transform);
        entryUI.secretNameText = Text("Name", entry.transform);

        var menu = Make("Secrets Menu", canvas).AddComponent<SecretsMenuUI>();
        menu.entryButtonPrefab = entry;
        var container = Make("Entries", canvas);
        // The entries container gets a RectTransform, which becomes the menu's button container.
        // Its transform is also handed to the selection component below as extrasParentContainer.
        menu.buttonContainer = container.AddComponent<RectTransform>() as RectTransform;
        menu.defaultDisplayTextTyper = Make("Default Text", canvas).AddComponent<TextTyperTMPro>();
        menu.secretDisplayPanel = Make("Secret Panel", canvas);
        menu.secretSpriteContent = Make("Secret Image", menu.secretDisplayPanel.transform).AddComponent<Image>();
        menu.majorText = Text("Major Text", menu.secretDisplayPanel.transform);
        menu.minorTextTyper = Make("Minor Text", menu.secretDisplayPanel.transform).AddComponent<TextTyperTMPro>();

        var select = Make("Selection", canvas).AddComponent<SetFirstSelectionUnlockedExtra>();
        select.extrasParentContainer = container.transform;
        select.target = BackButton(canvas);
    }
}
