/// <summary>Per-prototype payload of a prop; only the part that its prototype uses is meaningful.</summary>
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
