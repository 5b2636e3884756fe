/// <summary>
/// Byte-sized pipe kinds; Standard is the only one and the default.
/// </summary>
public enum PipeType : byte
{
    Standard,
}
