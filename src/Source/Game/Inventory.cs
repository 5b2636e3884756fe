/*
 * Counts items by id; an id that was never adjusted reads as zero.
 */
using System.Collections.Generic;

public class Inventory
{
    readonly Dictionary<InventoryItemPrototypeId, int> counts = new Dictionary<InventoryItemPrototypeId, int>();

    public int getCount(InventoryItemPrototypeId id) => counts.TryGetValue(id, out int count) ? count : 0;

    public void adjustCount(InventoryItemPrototypeId id, int delta)
    {
        // Adjustments to None are dropped, so None always reads zero.
        if (id == InventoryItemPrototypeId.None) return;
        // No floor at zero: adjusting a count of 2 by -5 stores -3.
        counts[id] = getCount(id) + delta;
    }
}
