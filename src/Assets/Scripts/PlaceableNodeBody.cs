/// <summary>
/// Subclass of PlaceableObject that adds no members of its own.
/// </summary>
public class PlaceableNodeBody : PlaceableObject
{
}
