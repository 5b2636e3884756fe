/// <summary>
/// Holds every kind's fields side by side, not overlapped, so each Prop carries all of them
/// whatever its prototype.
/// </summary>
public struct PropData
{
    public RefreshableData refreshable;
    public JunkData junk;
    public MachineMakerData machineMaker;
    public SlotCrafterData slotCrafter;
    public ItemMakerData itemMaker;
    public ResearchNodeData researchNode;
    public MultiPartData multiPart;
    public CollectableData collectable;
    public PlatformData platform;
    public DoorData door;
}
