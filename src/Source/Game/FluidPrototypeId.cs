/// <summary>
/// Byte-sized fluid kinds; None is zero, so a default value means None.
/// </summary>
public enum FluidPrototypeId : byte
{
    None = 0,
    Disabled,
    Spark,
    Matter,
}
