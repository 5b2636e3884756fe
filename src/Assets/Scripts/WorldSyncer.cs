/// <summary>
/// Creates the prop and pipe syncers for one world and syncs props before pipes, passing the
/// initial-sync flag only to pipes.
/// </summary>
public class WorldSyncer
{
    public PropSyncer propSyncer;
    public PipeSyncer pipeSyncer;

    public WorldSyncer(World world)
    {
        propSyncer = new PropSyncer(world);
        pipeSyncer = new PipeSyncer(world);
    }

    public void sync(bool isInitialSync)
    {
        propSyncer.sync();
        pipeSyncer.sync(isInitialSync);
    }
}
