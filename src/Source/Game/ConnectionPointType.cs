/// <summary>
/// Kinds of connection point: input, output, intermediate as used by pipe props, and two reserved.
/// </summary>
public enum ConnectionPointType
{
    Input,
    Output,
    IntermediateConnection,
    Reserved0,
    Reserved1,
}
