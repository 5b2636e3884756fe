/// <summary>
/// Per-part collected flags packed into 64 bits; SUtil asserts that each index is within 0..63.
/// </summary>
public struct MultiPartData
{
    ulong collected;

    public bool getCollected(int index) => SUtil.getBit(collected, index);
    public void setCollected(int index, bool value) => collected = SUtil.setBit(collected, index, value);
}
