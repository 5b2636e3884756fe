using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's game in a fresh stand-in and plays it with the example host's commands.</summary>
public static unsafe class Play
{
    public static void Menu()
    {
        StandIn.Reset();
        Scenes.Register();
        StandIn.scenes["Start"]();
        // One frame lets the start scene's objects run before any command is given.
        StandIn.Frame();
    }

    public static void NewGame()
    {
        Menu();
        Run("ui newGame", "frames 2");
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands) Program.run(command);
    }

    public static World world => SystemHolder.instance.world;

    public static int Count(InventoryItemPrototypeId id) => world.data.inventory.getCount(id);

    /// <summary>The nth prop of a prototype, in the order the world holds them.</summary>
    public static Prop* Prop(PropPrototypeId id, int nth = 0)
    {
        for (int i = 0; i < world.props.slabs.size; i++)
        {
            var prop = world.props.slabs.get(i);
            // The && stops before nth is counted down, so only allocated props of this prototype
            // count toward nth. Null when fewer than nth + 1 exist.
            if (prop->slabHeader.allocated && prop->prototypeId == id && nth-- == 0) return prop;
        }
        return null;
    }

    public static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();

    /// <summary>Stands in front of a point (toward -z) and looks at it.</summary>
    public static void AimAt(float x, float y, float z)
    {
        // Stands on the floor 2 units short of the point along z, so the point is straight ahead.
        Run($"goto {x} 0 {z - 2}", $"lookat {x} {y} {z}");
    }

    /// <summary>
    /// Null when no document holds a text element of that name.
    /// </summary>
    public static string Ui(string name) => Object.FindObjectsByType<UnityEngine.UIElements.UIDocument>(FindObjectsSortMode.None)
        .Select(d => UnityEngine.UIElements.UQueryExtensions.Q<UnityEngine.UIElements.TextElement>(d.rootVisualElement, name)).FirstOrDefault(e => e != null)?.text;
}
