using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;
using static Play;

/// <summary>Pipe vision on the player's camera, through the stand-in's frame loop: the pass it records each frame, its batches, and picking.</summary>
public unsafe class PipeVisionTests
{
    /// <summary>
    /// Reads the first indirect draw args of a recorded draw, which hold its instance count.
    /// </summary>
    static GraphicsBuffer.IndirectDrawIndexedArgs args((Material material, GraphicsBuffer args) draw) => ((GraphicsBuffer.IndirectDrawIndexedArgs[])draw.args.data)[0];
    /// <summary>
    /// Reads a public or private instance field by name, both from instance structs and from the
    /// pass's property backing fields.
    /// </summary>
    static object field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

    /// <summary>
    /// Gathers every draw recorded with a material of the given shader.
    /// </summary>
    static (Material material, GraphicsBuffer args)[] draws(string shader) =>
        RasterCommandBuffer.recorded.SelectMany(c => c.draws).Where(d => d.material.shader.name == shader).ToArray();

    [Fact]
    public void PassDrawsPipesAndConnectedPropsAndPicksWhatIsAimedAt()
    {
        NewGame();
        // Before V is pressed, no line draw is recorded.
        Assert.Empty(draws("Custom/LineShader"));
        Run("press V");

        var lines = draws("Custom/LineShader").Single();
        // There is one instanced line draw, with one instance per directed connection.
        Assert.Equal((uint)world.directedConnections.Count, args(lines).instanceCount);
        var instances = lines.material.buffers["_PerInstanceData"].data.Cast<object>().ToArray();
        foreach (var pair in world.directedConnections)
        {
            // Each instance is matched to its connection through the index of the a point in
            // extra.x.
            var instance = instances.Single(i => ((Vec4u)field(i, "extra")).x == (uint)pair.a.real.v);
            Assert.Equal(world.get(pair.a)->getPosition(world), (Vector3)(Vector4)field(instance, "posA"));
            Assert.Equal(world.get(pair.b)->getPosition(world), (Vector3)(Vector4)field(instance, "posB"));
            // the upstream fluid's colour: matter blue (0.2, 0.5, 1), or grey (0.5) where nothing flows
            Assert.Equal(world.get(pair.a)->currentItemType == FluidPrototypeId.Matter ? 0x337FFF00u : 0x7F7F7F00u, ((Vec4u)field(instance, "extra")).z);
        }

        // One wireframe per prop with a connected point, but none for pipe joints; red where node 0 is unsatisfied.
        var wireframes = draws("Custom/WireframeShader").SelectMany(d => d.material.buffers["_PerInstanceData"].data.Cast<object>().Take((int)args(d).instanceCount))
            .Select(i => (Vec4u)field(i, "extra")).ToArray();
        Assert.Equal(14, wireframes.Length);
        var fabricator = Prop(PropPrototypeId.Fabricator)->getHandleToSelf();
        // The top byte of w.z is nonzero only for the fabricator, the one prop whose node 0 is
        // unsatisfied.
        Assert.All(wireframes, w => Assert.Equal(w.x == (uint)fabricator.real.v, (w.z >> 24) > 0));
        Assert.DoesNotContain(wireframes, w => w.x == (uint)Prop(PropPrototypeId.IntermediatePipeSphere)->getHandleToSelf().real.v);

        // The read-back picks the tagged pixel nearest the centre: a pipe for tag 1, a prop for tag 2.
        var pass = field(Find<PipeVision>(), "renderPass");
        var onReadback = (Action<AsyncGPUReadbackRequest>)Delegate.CreateDelegate(typeof(Action<AsyncGPUReadbackRequest>), pass, "onReadbackComplete");
        RTHandle target = null;
        RenderingUtils.ReAllocateHandleIfNeeded(ref target, new RenderTextureDescriptor(8, 8, RenderTextureFormat.ARGBFloat));
        var pipe = world.directedConnections.First().a;
        float bits(uint v) => BitConverter.Int32BitsToSingle((int)v);
        // Pixels hold the bit-cast index, generation and tag. Tag 1 is at the corner and tag 2 at
        // column 5, row 4, nearer the centre of the 8 × 8 target.
        target.pixels[0] = new Vector4(bits((uint)pipe.real.v), bits(pipe.real.generation), 0, bits(1));
        target.pixels[8 * 4 + 5] = new Vector4(bits((uint)fabricator.real.v), bits(fabricator.real.generation), 0, bits(2));
        AsyncGPUReadback.Request(target, 0, 0, 8, 0, 8, 0, 1, onReadback);
        // The prop wins and no pipe is picked. Once that pixel is cleared, the corner pipe is
        // picked instead.
        Assert.Equal(fabricator, (PropHandle)field(pass, "<lookingAtProp>k__BackingField"));
        Assert.True((ConnectionPointHandle)field(pass, "<lookingAtPipe>k__BackingField") == null);
        target.pixels[8 * 4 + 5] = default;
        AsyncGPUReadback.Request(target, 0, 0, 8, 0, 8, 0, 1, onReadback);
        Assert.Equal(pipe, (ConnectionPointHandle)field(pass, "<lookingAtPipe>k__BackingField"));

        // The scanner's rays find the level geometry around the player.
        Run("goto 48 0 10");
        // After the move, the scanner's point buffer holds nonzero values.
        Assert.Contains(draws("Custom/ScannerPointShader").Single().material.buffers["_Points"].data.Cast<float>(), v => v != 0);

        // Pressing V again turns the pass off, so no line draws are recorded.
        Run("press V");
        Assert.Empty(draws("Custom/LineShader"));
        Assert.Empty(StandIn.errors);
    }
}
