/// <summary>
/// Per interaction mode: whether a prop can be disintegrated, its cost, and doing it.
/// </summary>
public interface IDisintegrate
{
    void Disintegrate(InteractionMode interactionMode);
    bool CanBeDisintegrated(InteractionMode interactionMode);
    InventoryItemPrototypeId GetCost(InteractionMode interactionMode);
}
