// The start: does Unity's part. Registers the scenes, loads the first one, runs frames at 60 a
// second and turns typed commands into input, printing a status line after each.
using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Set by the Application.quitting handler. Main, wait and Settle test it so that their loops
    /// stop once the application quits. Main clears it on exit so that a later call starts afresh.
    /// </summary>
    static bool quit;

    public static int Main()
    {
        // The handler is kept in a local so that the same delegate can be removed after the loop.
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Scenes.Register();
        SceneManager.LoadScene(0);
        Settle();
        Console.WriteLine("Commands: left right up down use submit cancel jump | click NAME | toggle NAME | slide NAME VALUE | wait SECONDS | look | quit");
        Console.WriteLine(Status());
        string line;
        while (!quit && (line = Console.ReadLine()) != null) {
            line = line.Trim();
            if (line.Length == 0) continue;
            if (line == "quit") break;
            // Run returns null when the command worked, so the status line is printed; otherwise
            // its message replaces the status line.
            Console.WriteLine(Run(line) ?? Status());
        }
        Application.quitting -= onQuit;
        quit = false;
        return 0;
    }

    /// <summary>Runs one command; returns a message instead of the status line when it can't.</summary>
    public static string Run(string line)
    {
        int space = line.IndexOf(' ');
        // The verb ends at the first space, and the rest, trimmed, is the argument: "slide Master
        // 0.5" gives verb "slide" and argument "Master 0.5".
        string verb = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
        switch (verb) {
            case "left": Tap(KeyCode.A); break;
            case "right": Tap(KeyCode.D); break;
            case "up": Tap(KeyCode.W); break;
            case "down": Tap(KeyCode.S); break;
            case "use": Tap(KeyCode.E); break;
            case "submit": Tap(KeyCode.Return); break;
            case "cancel": Tap(KeyCode.Escape); break;
            case "jump": Tap(KeyCode.Space); break;
            case "wait":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait needs a number of seconds";
                // Runs one frame per frameStep of time, rounded up: if seconds / frameStep is 2.5,
                // frames run for i = 0, 1 and 2. Zero or negative seconds run no frame.
                for (int i = 0; i < seconds / Engine.frameStep && !quit; i++) Engine.Frame();
                break;
            case "click": {
                var button = Find<Button>(arg);
                if (button == null) return $"No button named '{arg}'";
                // A button that isn't interactable is reported rather than pressed. Otherwise its
                // listeners are invoked directly, with no key input.
                if (!button.interactable) return $"'{arg}' can't be pressed";
                button.onClick.Invoke();
                Settle();
                break;
            }
            case "toggle": {
                var toggle = Find<Toggle>(arg);
                if (toggle == null) return $"No toggle named '{arg}'";
                toggle.isOn = !toggle.isOn;
                Settle();
                break;
            }
            case "slide": {
                int last = arg.LastIndexOf(' ');
                // The value follows the last space, so slider names may hold spaces: "Master 0.5"
                // splits into "Master" and "0.5". With no space there is no name to look up, and
                // the message quotes the whole argument.
                var slider = last < 0 ? null : Find<Slider>(arg.Substring(0, last));
                if (slider == null) return $"No slider named '{(last < 0 ? arg : arg.Substring(0, last))}'";
                if (!float.TryParse(arg.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) return "slide needs a value";
                slider.value = value;
                Settle();
                break;
            }
            case "look": return Look();
            default: return $"Unknown command '{line}'";
        }
        return null;
    }

    static void Tap(KeyCode key)
    {
        // The key is held for exactly one frame before release, then frames run until the game
        // settles.
        Input.Press(key);
        Engine.Frame();
        Input.Release(key);
        Settle();
    }

    /// <summary>Runs frames until fades and loads are over and the player is still (at most 20 seconds).</summary>
    public static void Settle()
    {
        // The cap is 20 seconds' worth of frames. Busy means there is no current EventSystem, the
        // current one is disabled, or the player's mover is moving. The loop returns only from the
        // third frame on, so at least three frames always run.
        for (int i = 0; i < 20 / Engine.frameStep && !quit; i++) {
            Engine.Frame();
            var player = UnityEngine.Object.FindObjectOfType<Player>();
            bool busy = EventSystem.current == null || !EventSystem.current.enabled || (player != null && player.mover.isMoving);
            if (i >= 2 && !busy) return;
        }
    }

    static GameObject[] Live() => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).ToArray();

    /// <summary>An active control by its object's name, else by the text on it.</summary>
    static T Find<T>(string name) where T : Component
    {
        var all = UnityEngine.Object.FindObjectsOfType<T>();
        // A match on the object's name wins over a match on its label text, and both ignore case.
        // With neither, null is returned and the caller reports the name.
        return all.FirstOrDefault(c => string.Equals(c.name, name, StringComparison.OrdinalIgnoreCase))
            ?? all.FirstOrDefault(c => c.GetComponentsInChildren<TextMeshProUGUI>().Any(t => string.Equals(t.text, name, StringComparison.OrdinalIgnoreCase)));
    }

    public static string Status()
    {
        var scene = SceneManager.GetActiveScene();
        string status = $"[{scene.name}] {UIManager.Instance.State}";
        var player = UnityEngine.Object.FindObjectOfType<Player>();
        if (player != null) {
            // The map height comes from the highest wall: walls in a five-row map sit at y 0.5 to
            // 4.5, so (int)4.5 + 1 gives 5.
            int rows = UnityEngine.Object.FindObjectsOfType<BoxCollider2D>().Where(c => c.name == "Wall").Max(c => (int)c.transform.position.y) + 1;
            var p = player.transform.position;
            // Rows count down from the top to match the map text. With 5 rows, a player at y 3.5
            // is in row 5 - 1 - 3 = 1, and x 1.5 gives column 1.
            status += $" | player at column {(int)Mathf.Floor(p.x)}, row {rows - 1 - (int)Mathf.Floor(p.y)} | life {player.life}/{player.maxLife} | weapons {player.weapons}/{player.maxWeapons}";
        }
        return status;
    }

    static string Look()
    {
        // Each object yields at most one line, and later checks overwrite earlier ones, so an
        // object with both a Button and an Image is listed as an image. Text inside a button is
        // left to that button's label. Objects with none of these components give null and are
        // dropped.
        var lines = Live().Select(go => {
            string what = null;
            var text = go.GetComponent<TextMeshProUGUI>();
            if (text != null && go.GetComponentInParent<Button>() == null && text.text.Length > 0) what = $"text {go.name}: \"{text.text}\"";
            var button = go.GetComponent<Button>();
            if (button != null) what = $"button {go.name}" + Label(go) + (button.interactable ? "" : " (can't be pressed)");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null) what = $"toggle {go.name}: {(toggle.isOn ? "on" : "off")}";
            var slider = go.GetComponent<Slider>();
            if (slider != null) what = $"slider {go.name}: {slider.value.ToString("0.##", CultureInfo.InvariantCulture)}";
            var image = go.GetComponent<Image>();
            if (image != null) what = $"image {go.name}: {(image.sprite == null ? "none" : image.sprite.name)}";
            return what;
        }).Where(s => s != null).ToList();
        var selected = EventSystem.current?.currentSelectedGameObject;
        if (selected != null) lines.Add($"selected: {selected.name}");
        return string.Join(Environment.NewLine, lines.Select(l => "  " + l)) + Environment.NewLine + Status();
    }

    static string Label(GameObject go)
    {
        // Child texts that are empty or equal to the object's name are left out. Buttons from
        // MakeButton, whose label repeats the name, therefore show no quoted label.
        var texts = go.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).Where(t => t.Length > 0 && t != go.name).ToArray();
        return texts.Length == 0 ? "" : $" \"{string.Join(" ", texts)}\"";
    }
}
