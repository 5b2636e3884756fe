/*
 * Holds one FluidPrototype per fluid id in a single shared instance, looked up through the
 * indexer.
 */
using System.Collections.Generic;
using UnityEngine;

public class FluidPrototypes
{
    public static readonly FluidPrototypes instance = new FluidPrototypes();

    readonly Dictionary<FluidPrototypeId, FluidPrototype> fluids = new Dictionary<FluidPrototypeId, FluidPrototype>
    {
        { FluidPrototypeId.None, new FluidPrototype { color = new Vector3(0.5f, 0.5f, 0.5f) } },
        { FluidPrototypeId.Disabled, new FluidPrototype { color = new Vector3(0.1f, 0.1f, 0.1f) } },
        { FluidPrototypeId.Spark, new FluidPrototype { color = new Vector3(1.0f, 0.85f, 0.2f) } },
        { FluidPrototypeId.Matter, new FluidPrototype { color = new Vector3(0.2f, 0.5f, 1.0f) } },
    };

    /// <summary>
    /// Uses the Dictionary indexer, so an id with no entry throws KeyNotFoundException.
    /// </summary>
    public FluidPrototype this[FluidPrototypeId id] => fluids[id];
}
