/// <summary>
/// A marker interface with no members, which types implement to be tagged as movable.
/// </summary>
public interface IAmMovable
{
}
