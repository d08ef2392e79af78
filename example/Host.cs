/*
 * Makes the game's objects one root at a time: Add runs an optional set-up and then Wire, so every
 * public field the set-up left empty gets a child object, sprite, clip or material named after it.
 * Objects made before PlayerLoop.Wake stay asleep; that call wakes them in creation order, and Run
 * then steps frames of one sixtieth of a second. Do turns one command into EasyTouch finger moves,
 * an Input key or a pointer call on the object Find resolves, then runs two seconds of frames.
 * Find and Print count same-named siblings the same way, so any path Screen prints can be given
 * back to click, press or release.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds in code the scene that a Unity scene would hold, wakes it, runs its frames, turns
/// input lines into taps, drags and keys, and prints the screen.
/// </summary>
public class Host
{
    /// <summary>
    /// Run(2f) therefore steps 120 frames, each with a delta of 1/60 second.
    /// </summary>
    const int FramesPerSecond = 60;
    readonly GameObject prefabs;
    public readonly GameView gameView;
    public bool quit;

    public Host()
    {
        // Application.Quit raises quitting, so quit turns true; Run then stops stepping frames and
        // Program stops reading lines.
        Application.quitting += () => quit = true;
        // The z of -10 is the base that Gesture.GetTouchToWorldPoint adds its z to, and
        // Camera.main finds this as the first camera.
        new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
        // Prefabs sit under an inactive holder, so they are never woken, updated, found by tag or picked.
        prefabs = new GameObject("prefabs");
        prefabs.SetActive(false);

        // Creation order is the order of PlayerLoop.roots, so it fixes the order of Awake, Start
        // and Update and the order of Print's output.
        Add<HomePanel>("HomePanel");
        GamePanel gamePanel = Add<GamePanel>("GamePanel");
        // The set-up runs before Wire, so the level button prefab fills levelButton and Wire
        // leaves that field alone.
        Add<LevelPanel>("LevelPanel", panel => panel.levelButton = LevelButtonPrefab());
        Add<HelpPanel>("HelpPanel");
        Add<PausePanel>("PausePanel");
        Add<WonPanel>("WonPanel");
        Add<LostPanel>("LostPanel");
        Add<ExitPanel>("ExitPanel");
        Add<FPSCounter>("FPSCounter");
        GameObject levelHint = Add<LevelHint>("levelHint").gameObject;
        // levelHint is a root of its own and starts hidden, so Find cannot reach it and PrintBoard
        // skips the goal board until something shows it.
        levelHint.SetActive(false);
        gameView = Add<GameView>("GameView", view =>
        {
            view.levelHint = levelHint;
            // The tile prefab gets a BoxCollider2D so that EasyTouch.FingerDown can pick its
            // clones at a world point.
            view.tile = Prefab("tile");
            view.tile.AddComponent<SpriteRenderer>();
            view.tile.AddComponent<BoxCollider2D>();
            view.tile.AddComponent<Tile>();
            // Sixty-one blank sprites named "1" to "61": list index 0 holds "1", index 60 holds
            // "61".
            view.tileTextures = Enumerable.Range(1, 61).Select(code => new Sprite(code.ToString(), 128f)).ToList();
            view.gameObject.AddComponent<AudioSource>();
        });
        // hintButton is the child Wire made on GamePanel; Do's press and release commands reach
        // GameHintOn and GameHintOff through this trigger.
        EventTrigger hint = gamePanel.hintButton.gameObject.AddComponent<EventTrigger>();
        On(hint, EventTriggerType.PointerDown, gameView.GameHintOn);
        On(hint, EventTriggerType.PointerUp, gameView.GameHintOff);
        Add<GoogleAds>("GoogleAds");
        // GameController is the last root made, so its Awake runs after every other root's when
        // PlayerLoop.Wake goes through them.
        Add<GameController>("GameController");

        // Until this call AddComponent and SetActive wake nothing; the two seconds that follow let
        // Start, the first Updates and short Invoke calls run before the first screen is printed.
        PlayerLoop.Wake();
        Run(2f);
    }

    GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(prefabs.transform);
        return go;
    }

    Button LevelButtonPrefab()
    {
        GameObject go = Prefab("levelButton");
        go.tag = "LevelButton";
        go.AddComponent<Image>();
        // Wire gives LevelButton's empty fields children of the prefab, so Instantiate clones them
        // too and points the clone's fields at the cloned children.
        Wire(go.AddComponent<LevelButton>(), go.transform);
        return go.AddComponent<Button>();
    }

    static void On(EventTrigger trigger, EventTriggerType id, Action action)
    {
        var entry = new EventTrigger.Entry { eventID = id };
        entry.callback.AddListener(data => action());
        trigger.triggers.Add(entry);
    }

    static T Add<T>(string name, Action<T> setUp = null) where T : MonoBehaviour
    {
        T behaviour = new GameObject(name).AddComponent<T>();
        if (setUp != null)
            setUp(behaviour);
        Wire(behaviour, behaviour.transform);
        return behaviour;
    }

    /// <summary>Gives each public field that is still empty an object named after it, as the scene would.</summary>
    static void Wire(MonoBehaviour behaviour, Transform parent)
    {
        // Public instance fields, inherited ones included. Example: a field playButton of type
        // Button gets a child named playButton with an Image and a Button, and the field holds
        // that Button.
        foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type type = field.FieldType;
            // Fields of value types box to a non-null object, so they are always skipped; so is
            // anything a set-up already assigned.
            if (field.GetValue(behaviour) != null)
                continue;
            // starSwitchStates gets two sprites, star and nostar; any other Sprite[] field gets
            // five, in the order open, locked, blank, star, nostar.
            if (type == typeof(Sprite[]))
                field.SetValue(behaviour, (field.Name == "starSwitchStates" ? new[] { "star", "nostar" } : new[] { "open", "locked", "blank", "star", "nostar" })
                    .Select(name => new Sprite(name, 128f)).ToArray());
            else if (type == typeof(AudioClip))
                field.SetValue(behaviour, new AudioClip(field.Name));
            else if (type == typeof(Material))
                field.SetValue(behaviour, new Material(field.Name));
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var child = new GameObject(field.Name);
                child.transform.SetParent(parent);
                // GameObject and Selectable fields get an Image, so Print lists them as images or
                // buttons.
                if (type == typeof(GameObject) || typeof(Selectable).IsAssignableFrom(type))
                    child.AddComponent<Image>();
                // Every object already carries a RectTransform, so a RectTransform field takes
                // that one instead of adding a second.
                field.SetValue(behaviour, type == typeof(GameObject) ? child : type == typeof(RectTransform) ? child.transform : (object)child.AddComponent(type));
            }
        }
        // A button's label is the button's child and hides with it: NAMEText goes under NAMEButton.
        foreach (FieldInfo field in behaviour.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.Name.EndsWith("Text")))
        {
            // Example: scoreText looks for scoreButton; when both exist the text moves under the
            // button, so its Find path becomes scoreButton/scoreText.
            FieldInfo button = behaviour.GetType().GetField(field.Name.Replace("Text", "Button"));
            if (button != null)
                ((Text)field.GetValue(behaviour)).transform.SetParent(((Button)button.GetValue(behaviour)).transform);
        }
    }

    public void Run(float seconds)
    {
        // Ends early once quit turns true; a fractional count rounds up, so 0.01 seconds still
        // gives one frame.
        for (int frame = 0; frame < seconds * FramesPerSecond && !quit; frame++)
            PlayerLoop.Frame(1f / FramesPerSecond);
    }

    /// <summary>click PATH, press PATH, release PATH, drag X1 Y1 X2 Y2 or key Escape; then two seconds of frames.</summary>
    public void Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        var pointer = new PointerEventData();
        // Ten frames, each followed by a move one tenth further, so the last move lands on the end
        // point: drag 0 0 1 0 moves to 0.1, 0.2 and on to 1. The finger comes up with no frame
        // after the last move.
        if (words[0] == "drag" && words.Length == 5)
        {
            float[] p = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
            EasyTouch.FingerDown(new Vector2(p[0], p[1]));
            for (int step = 1; step <= 10; step++)
            {
                PlayerLoop.Frame(1f / FramesPerSecond);
                EasyTouch.FingerMove(new Vector2(p[0] + (p[2] - p[0]) * step / 10f, p[1] + (p[3] - p[1]) * step / 10f));
            }
            EasyTouch.FingerUp();
        }
        else if (words[0] == "key" && words.Length == 2)
            Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
        else if (words.Length == 2 && (words[0] == "click" || words[0] == "press" || words[0] == "release"))
        {
            // Missing objects, hidden ones and those under a hidden parent all give null.
            GameObject go = Find(words[1]);
            if (go == null)
                Console.WriteLine("not on the screen: " + words[1]);
            else if (words[0] == "click" && go.GetComponent<Button>() != null)
                go.GetComponent<Button>().OnPointerClick(pointer);
            else if (words[0] == "click" && go.GetComponent<Toggle>() != null)
                go.GetComponent<Toggle>().OnPointerClick(pointer);
            else if (words[0] == "press" && go.GetComponent<EventTrigger>() != null)
                go.GetComponent<EventTrigger>().OnPointerDown(pointer);
            else if (words[0] == "release" && go.GetComponent<EventTrigger>() != null)
                go.GetComponent<EventTrigger>().OnPointerUp(pointer);
        }
        else
            Console.WriteLine("not understood: " + line);
        // Every command, understood or not, is followed by two seconds of frames; only a blank
        // line returns earlier.
        Run(2f);
    }

    static IEnumerable<Transform> Children(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
            yield return parent.GetChild(i);
    }

    /// <summary>A shown object by its path: names joined by '/', NAME#N for the Nth of same-named siblings.</summary>
    public static GameObject Find(string path)
    {
        // Example: GamePanel/hintButton takes the root GamePanel, then its child hintButton; a#2
        // takes the second root named a. Hidden siblings still count toward N, as in Print.
        IEnumerable<GameObject> level = PlayerLoop.roots;
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            string[] nameAndIndex = part.Split('#');
            int index = nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) : 1;
            found = level.Where(g => g.name == nameAndIndex[0]).Skip(index - 1).FirstOrDefault();
            if (found == null || !found.activeInHierarchy)
                return null;
            level = Children(found.transform).Select(t => t.gameObject);
        }
        return found;
    }

    /// <summary>Every shown text, button, toggle and image with its path, then the board and, while shown, the goal board.</summary>
    public string Screen()
    {
        var screen = new StringBuilder();
        Print(screen, PlayerLoop.roots, "");
        MapDecoder level = GameData.Instance.GetLevelItem();
        if (level != null)
        {
            PrintBoard(screen, "board", gameView.gameObject, level);
            PrintBoard(screen, "goal board", gameView.levelHint, level);
        }
        return screen.ToString();
    }

    void Print(StringBuilder screen, IEnumerable<GameObject> objects, string parentPath)
    {
        // Counts every object by name, hidden and skipped ones too, before the checks below, so
        // the #N suffix agrees with Find.
        var seen = new Dictionary<string, int>();
        foreach (GameObject go in objects)
        {
            int index;
            seen.TryGetValue(go.name, out index);
            seen[go.name] = ++index;
            // Names starting with ~ are the helper objects the stubs make, such as ~LeanTween and
            // ~billing.
            if (!go.activeInHierarchy || go == prefabs || go.name.StartsWith("~"))
                continue;
            string path = parentPath + go.name + (index > 1 ? "#" + index : "");
            Text text = go.GetComponent<Text>();
            Selectable selectable = go.GetComponent<Selectable>();
            Image image = go.GetComponent<Image>();
            if (text != null)
                screen.AppendLine(path + ": " + text.text);
            // A Selectable wins over the Image on the same object, so a button prints as a button
            // only; a Text on it still prints on its own line.
            if (selectable != null)
                screen.AppendLine(path + " [" + (selectable is Toggle ? "toggle " + (((Toggle)selectable).isOn ? "on" : "off") : "button")
                    + (selectable.IsInteractable() ? ", can press]" : ", can't press]"));
            else if (image != null)
                screen.AppendLine(path + " [image" + (image.sprite != null ? " " + image.sprite.name : "") + "]");
            Print(screen, Children(go.transform).Select(t => t.gameObject), path + "/");
        }
    }

    /// <summary>Tile codes by cell, top row first, with each cell's lower-left world corner as GameView lays them out.</summary>
    static void PrintBoard(StringBuilder screen, string title, GameObject board, MapDecoder level)
    {
        if (!board.activeInHierarchy)
            return;
        // Cells with no Tile child stay 0. Labels are the index minus half the count: with six
        // columns the header reads x-3 to x2, with five, x-2.5 to x1.5.
        var codes = new int[level.columns, level.rows];
        foreach (Tile tile in Children(board.transform).Select(t => t.GetComponent<Tile>()).Where(t => t != null))
            codes[tile.xGrid, tile.yGrid] = tile.value;
        screen.AppendLine(title + " (cell corners; touch a tile at +0.5):");
        screen.AppendLine("      " + string.Concat(Enumerable.Range(0, level.columns).Select(x => string.Format(CultureInfo.InvariantCulture, "{0,6}", "x" + (x - level.columns * 0.5f)))));
        for (int y = level.rows - 1; y >= 0; y--)
            screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0,6}", "y" + (y - level.rows * 0.5f))
                + string.Concat(Enumerable.Range(0, level.columns).Select(x => string.Format("{0,6}", codes[x, y]))));
    }
}
