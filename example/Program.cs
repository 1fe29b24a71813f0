/*
 * Runs the game headlessly from text. Main sets the PlayerPrefs folder, builds and starts the
 * scene and prints one status line, then reads standard input a line at a time. Each line is split
 * into words and handed to Run, which turns the first word into a tap, a wait, a reflected call on
 * a scene component, a key, a physics contact or a pause change. Describe then reports the UI,
 * player and live collectibles. seenTexts lasts across every Describe call, so each floating text
 * is printed on one status line only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part of loading the scene and running its frames at 60 frames a
/// second of game time, and passes on the player's input, one command a line from standard input.
/// </summary>
public static class Program
{
    /// <summary>The setting that names the PlayerPrefs folder.</summary>
    public const string prefsSetting = "PREFS_DIR";

    private static readonly HashSet<GameObject> seenTexts = new HashSet<GameObject>();

    public static int Main()
    {
        string prefs = Environment.GetEnvironmentVariable(prefsSetting);
        Host.NewLaunch(string.IsNullOrEmpty(prefs) ? Path.Combine(Directory.GetCurrentDirectory(), "prefs") : prefs);
        // Build must come before Start, because Start runs the first frame that wakes the objects
        // Build made, and the first status line reads the woken UI.
        Scene.Build();
        Scene.Start();
        Console.WriteLine(Describe());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Runs of spaces are dropped, so "  wait   2 " gives the words wait and 2; a blank
            // line prints nothing, not even a status line.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            try
            {
                if (!Run(words))
                {
                    break;
                }
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is IndexOutOfRangeException || e is MissingMemberException)
            {
                // Only bad input lands here, such as an unparsable number, an unknown key or
                // command, a missing word, or an absent component or method. The line is echoed
                // with the message, no status follows, and the loop reads on.
                Console.WriteLine("? " + line + ": " + e.Message);
                continue;
            }
            if (Host.quitRequested)
            {
                break;
            }
            Console.WriteLine(Describe());
        }
        // Reached at end of input (ReadLine gives null), on quit, or when the game asks to quit,
        // so the host's quit call runs before the exit code 0 is returned.
        Host.ApplicationQuit();
        return 0;
    }

    /// <summary>Carries out one command; false when it quits.</summary>
    public static bool Run(string[] words)
    {
        switch (words[0])
        {
            case "tap":
                // The hold time is optional: "tap" holds 0.25 s and "tap 1.5" holds a second and a
                // half.
                Tap(words.Length > 1 ? Seconds(words[1]) : 0.25f);
                break;
            case "wait":
                Host.Step(Seconds(words[1]));
                break;
            case "press":
                Press(words[1], words.Length > 2 ? words[2] : null);
                Host.Frame();
                break;
            case "key":
                Host.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                Host.Frame();
                break;
            case "touch":
                Touch(words.Skip(1).ToArray());
                Host.Frame();
                break;
            case "background":
                Host.ApplicationPause(true);
                Host.Frame();
                break;
            case "foreground":
                Host.ApplicationPause(false);
                Host.Frame();
                break;
            case "quit":
                return false;
            default:
                throw new ArgumentException("unknown command");
        }
        return true;
    }

    private static float Seconds(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>A tap on the play area: the jump trigger on the first frame, the finger held for the time given.</summary>
    public static void Tap(float seconds)
    {
        // The finger is marked held before the trigger and stays held through the whole step. It
        // is released with no frame after it, so the first frame of the next command sees it up.
        Host.mouseHeld = true;
        UI.instance.JumpTrigger();
        Host.Step(seconds);
        Host.mouseHeld = false;
    }

    /// <summary>Calls what a button or toggle of the scene calls, on the scene's component of that name.</summary>
    public static void Press(string target, string argument)
    {
        string[] parts = target.Split('.');
        // Walks every root object and all its children, inactive ones included, so components on
        // hidden panels can still be called; the first component whose type name matches wins.
        Component component = Host.SceneObjects()
            .Where(g => g.transform.parent == null)
            .SelectMany(g => g.GetComponentsInChildren<Component>(true))
            .FirstOrDefault(x => x.GetType().Name == parts[0]);
        if (component == null)
        {
            throw new MissingMemberException("no " + parts[0] + " in the scene");
        }
        // Target is Type.Method, such as SFX.PlayMusic. Only public methods are searched, and an
        // overload is chosen by parameter count alone, none without an argument and one with it.
        MethodInfo method = component.GetType().GetMethods()
            .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == (argument == null ? 0 : 1));
        if (method == null)
        {
            throw new MissingMemberException("no " + target);
        }
        // The argument word is converted to the parameter's type, so "press SFX.PlayMusic false"
        // passes the bool false. A failed conversion throws before the call and is reported by
        // Main rather than logged.
        object[] args = argument == null
            ? null
            : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        try
        {
            method.Invoke(component, args);
        }
        catch (TargetInvocationException e)
        {
            // As the engine's event system does, a handler's exception is logged and the game goes on.
            Debug.LogException(e.InnerException);
        }
    }

    /// <summary>
    /// The physics reports a contact between the player (or the first object named) and the
    /// nearest live object of the name given, from its top, side or below.
    /// </summary>
    public static void Touch(string[] words)
    {
        // A trailing top, side or below is taken as the side only when a name is left before it,
        // so "touch top" looks for an object named top with the default side.
        string side = "top";
        if (words.Length > 1 && (words[words.Length - 1] == "top" || words[words.Length - 1] == "side" || words[words.Length - 1] == "below"))
        {
            side = words[words.Length - 1];
            words = words.Take(words.Length - 1).ToArray();
        }
        GameObject subject = words.Length > 1 ? Nearest(words[0], Vector3.zero) : UnityEngine.Object.FindObjectOfType<PlayerController>().gameObject;
        GameObject other = Nearest(words[words.Length - 1], subject.transform.position);
        // The normal points from the other object towards the subject. For a side touch it is
        // right when the subject is at or right of the other's x, otherwise left, so a player at x
        // 0 against a cloud at x 2 gets left.
        Vector2 normal = side == "top" ? Vector2.up
            : side == "below" ? Vector2.down
            : subject.transform.position.x >= other.transform.position.x ? Vector2.right : Vector2.left;
        Host.Contact(subject, other, normal);
    }

    private static GameObject Nearest(string name, Vector3 from)
    {
        // Spawned copies carry the engine's (Clone) suffix, so a name matches both the scene
        // object and its copies. Inactive objects are skipped, and the stable OrderBy keeps scene
        // order between equal distances.
        GameObject found = Host.SceneObjects()
            .Where(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)"))
            .OrderBy(g => Vector3.SqrMagnitude(g.transform.position - from))
            .FirstOrDefault();
        if (found == null)
        {
            throw new MissingMemberException("no live " + name);
        }
        return found;
    }

    /// <summary>One line of what the screen shows.</summary>
    public static string Describe()
    {
        UI ui = UI.instance;
        GameObject message = (GameObject)typeof(UI).GetField("messageObject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ui);
        List<string> floating = new List<string>();
        foreach (GameObject g in Host.SceneObjects().Where(g => g.name == "FloatingText(Clone)").ToList())
        {
            // Add runs before the message test, so the current message object is also marked seen
            // and will not be listed as floating later, even after another message replaces it.
            if (seenTexts.Add(g) && g != message)
            {
                floating.Add("\"" + g.GetComponent<Text>().text + "\"");
            }
        }
        List<string> buttons = new List<string>();
        if (ui.freeGiftButton.activeSelf) buttons.Add("free-gift");
        if (ui.spinToWinButton.activeSelf) buttons.Add("spin");
        if (ui.adReadyObject.activeSelf) buttons.Add("ad-ready");
        if (ui.pauseButton.activeSelf) buttons.Add("pause");
        List<Collectible> collectibles = Host.SceneObjects().Select(g => g.GetComponent<Collectible>()).Where(x => x != null).ToList();
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        return "UI " + UI.currentState + (UI.currentOverlayState == UI.OverlayState.shop ? " + shop" : "")
            + (Time.timeScale < 1f ? " (time frozen)" : "")
            + " | score " + ui.scoreText[0].text + " | gems " + ui.gemsText[0].text + " | best " + ui.highScoreText[0].text
            + " | message " + (message != null ? "\"" + message.GetComponent<Text>().text + "\"" : "-")
            + (floating.Count > 0 ? " | floating " + string.Join(" ", floating) : "")
            + " | buttons " + (buttons.Count > 0 ? string.Join(" ", buttons) : "-")
            + " | player " + player.currentState
            + " | coins " + collectibles.Count(x => x.type != Collectible.Type.gem) + " gems " + collectibles.Count(x => x.type == Collectible.Type.gem)
            + " obstacles " + Obstacle.Count;
    }
}
