// The example host: does Unity's part for the game and no more. It registers the scenes and resources, loads the first
// scene, then runs frames and feeds the player's input, one command a line, from a file named on the command line or
// from standard input. It prints what the game logs and, on request, what the player sees.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using Object = UnityEngine.Object;

/// <summary>
/// Main feeds commands to run, which turns each one into StandIn input (keys, mouse, positions) and
/// advances the game through StandIn.Frame.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed after the first frame and again for any unknown command word; keep it in step with
    /// the cases in run.
    /// </summary>
    const string help = @"commands:
  frames N            run N frames (60 a second)
  hold KEY N          hold a key (W A S D V LeftControl Alpha0..Alpha9) for N frames
  press KEY           press a key for one frame
  click               press the primary mouse button for one frame
  mouse DX DY         move the mouse for one frame
  lookat X Y Z        move the mouse so that the player looks at a point
  goto X Y Z          move the player to a point
  ui NAME             click the UI element named NAME (or showing NAME)
  type NAME TEXT      type TEXT into the text field named NAME
  show                print what the player sees and hears: the UI's texts and the audio playing
  show NAME           print what the player sees of the scene object NAME: its active children, lights on, materials
  state               print the world: inventory, research, props and their set upgrade slots
  quit                end the game";

    public static void Main(string[] args)
    {
        // When a first argument is given, it names a command file; otherwise commands come from
        // standard input.
        TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
        // Scenes are registered before the Start scene is looked up in StandIn.scenes, and one
        // frame runs before any command.
        Scenes.Register();
        StandIn.scenes["Start"]();
        StandIn.Frame();
        Console.WriteLine(help);
        string line;
        // Stops when quitRequested is set, by the game or by quit, or when input ends; the flag is
        // checked first, so no line is read after quitting.
        while (!StandIn.quitRequested && (line = input.ReadLine()) != null)
        {
            // Blank lines and lines starting with # are skipped, so command files can hold notes.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // Bad numbers, missing arguments, and unknown keys or names print "?" with the message
            // and the loop goes on; other exceptions propagate out of Main.
            try { run(line); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine("? " + e.Message); }
        }
        Console.WriteLine(StandIn.quitRequested ? "The game quit." : "End of input.");
    }

    static void frames(int n)
    {
        // Stops early once a frame requests quitting.
        for (int i = 0; i < n && !StandIn.quitRequested; i++) StandIn.Frame();
    }

    /// <summary>
    /// Invariant culture, so "1.5" parses the same in any locale.
    /// </summary>
    static float f(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>Runs one command line.</summary>
    public static void run(string line)
    {
        // Runs of spaces collapse into single separators.
        string[] c = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var player = SystemHolder.instance?.playerObject;
        switch (c[0])
        {
            case "frames": frames(int.Parse(c[1])); break;
            case "hold":
            case "press":
                // A press is down for one frame and a hold for N frames; then the key is released
                // and one more frame runs, so a press takes two frames in all.
                var key = Enum.Parse<KeyCode>(c[1]);
                StandIn.SetKey(key, true);
                frames(c[0] == "hold" ? int.Parse(c[2]) : 1);
                StandIn.SetKey(key, false);
                StandIn.Frame();
                break;
            case "click":
                // One frame with the button down and one with it up, so both the press and the
                // release happen.
                StandIn.SetMouseButton(0, true);
                StandIn.Frame();
                StandIn.SetMouseButton(0, false);
                StandIn.Frame();
                break;
            case "mouse":
                StandIn.mouseDelta = new Vector2(f(c[1]), f(c[2]));
                StandIn.Frame();
                break;
            case "lookat":
                Transform eyes = player.GetComponentInChildren<Camera>().transform;
                Vector3 direction = new Vector3(f(c[1]), f(c[2]), f(c[3])) - eyes.position;
                Vector3 wanted = Quaternion.LookRotation(direction).eulerAngles;
                // Signed turn from "from" to "to" in [-180, 180): to=10, from=350 gives ((-340 %
                // 360) + 540) % 360 - 180 = 20.
                float turn(float to, float from) => ((to - from) % 360 + 540) % 360 - 180;
                // Divided by lookSpeed because FirstPersonController multiplies the mouse axes by
                // it; the pitch is negated because the controller subtracts Mouse Y from pitch.
                StandIn.mouseDelta = new Vector2(turn(wanted.y, player.transform.eulerAngles.y) / player.lookSpeed, -turn(wanted.x, eyes.localEulerAngles.x) / player.lookSpeed);
                frames(2);
                break;
            case "goto":
                // Sets the transform directly, outside the controller's movement.
                player.transform.position = new Vector3(f(c[1]), f(c[2]), f(c[3]));
                StandIn.Frame();
                break;
            case "ui":
                // A MouseUpEvent serves as the click; see element for how NAME matches.
                element<VisualElement>(c[1]).SendEvent(new MouseUpEvent());
                StandIn.Frame();
                break;
            case "type":
                // Words after the name are rejoined with single spaces, and no frame runs.
                element<TextField>(c[1]).value = string.Join(" ", c.Skip(2));
                break;
            // This guarded case must stay above the bare "show" case, which would otherwise take
            // both; the words are rejoined so names with spaces work.
            case "show" when c.Length > 1:
                string name = string.Join(" ", c[1..]);
                show(GameObject.Find(name) ?? throw new ArgumentException("no scene object named " + name), "");
                break;
            case "show": show(); break;
            case "state": state(); break;
            case "quit": StandIn.quitRequested = true; break;
            default: Console.WriteLine(help); break;
        }
    }

    /// <summary>
    /// Takes the first element of type T, in any UIDocument, whose name matches or, for text
    /// elements, whose text matches; the document order is unsorted.
    /// </summary>
    static T element<T>(string name) where T : VisualElement =>
        Object.FindObjectsByType<UIDocument>(FindObjectsSortMode.None).SelectMany(d => d.rootVisualElement.Query<T>().ToList())
            .FirstOrDefault(e => e.name == name || (e as TextElement)?.text == name)
        ?? throw new ArgumentException("no UI element named " + name);

    static void show()
    {
        // Prints each document's visible tree, then the clip and volume, to two decimals, of each
        // playing AudioSource.
        foreach (var document in Object.FindObjectsByType<UIDocument>(FindObjectsSortMode.None))
            print(document.rootVisualElement, "");
        foreach (var source in Object.FindObjectsByType<AudioSource>(FindObjectsSortMode.None).Where(a => a.isPlaying))
            Console.WriteLine($"playing: {source.clip.name} (volume {source.volume:0.00})");
    }

    static void show(GameObject go, string indent)
    {
        var light = go.GetComponent<Light>();
        var material = go.GetComponent<Renderer>()?.material;
        Console.WriteLine(indent + go.name + (light != null && light.enabled ? " (light on)" : "") + (material != null ? " material " + material.shader.name : ""));
        // Recurses only into children whose own activeSelf is true, indenting two spaces more per
        // level; an inactive child hides everything below it.
        for (int i = 0; i < go.transform.childCount; i++)
            if (go.transform.GetChild(i).gameObject.activeSelf) show(go.transform.GetChild(i).gameObject, indent + "  ");
    }

    static void print(VisualElement e, string indent)
    {
        // A hidden element is skipped together with its whole subtree.
        if (e.style.display.value == DisplayStyle.None) return;
        string text = e is TextElement t ? t.text : e is TextField field ? "[" + field.value + "]" : null;
        // Printed only when it has text or the selected class; a text field shows its value in
        // brackets.
        if (!string.IsNullOrEmpty(text) || e.ClassListContains("selected")) Console.WriteLine(indent + (e.name ?? e.GetType().Name) + ": " + text + (e.ClassListContains("selected") ? " (selected)" : ""));
        foreach (var child in e.Children()) print(child, indent + "  ");
    }

    /// <summary>
    /// unsafe for the raw Prop pointers taken from the slabs.
    /// </summary>
    static unsafe void state()
    {
        World world = SystemHolder.instance.world;
        Console.WriteLine("tick " + world.data.currentTick);
        // Distinct because GetValues repeats values that have several names, which would list an
        // item twice.
        Console.WriteLine("inventory: " + string.Join(", ", Enum.GetValues<InventoryItemPrototypeId>().Distinct()
            .Where(id => world.data.inventory.getCount(id) != 0).Select(id => id + " " + world.data.inventory.getCount(id))));
        Console.WriteLine("research: " + string.Join(", ", Enum.GetValues<ResearchId>().Where(world.data.researchData.getUnlocked)));
        for (int i = 0; i < world.props.slabs.size; i++)
        {
            Prop* prop = world.props.slabs.get(i);
            // Walks every slab slot, so freed slots are skipped by the allocated flag.
            if (!prop->slabHeader.allocated) continue;
            // One word per connection node, in node order.
            string nodes = string.Join(" ", Enumerable.Range(0, prop->nodeCount).Select(n => world.get(prop->getNode(n))->satisfied ? "satisfied" : "unsatisfied"));
            // The set upgrade slots among 0 to 63.
            string upgraded = string.Join(" ", Enumerable.Range(0, 64).Where(prop->getUpgraded));
            // TrimEnd drops the trailing space left when a prop has no nodes.
            Console.WriteLine($"  {prop->prototypeId} at {(Vector3)prop->position} {nodes}".TrimEnd() + (upgraded.Length > 0 ? " upgraded " + upgraded : ""));
        }
    }
}
