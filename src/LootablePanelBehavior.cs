/*
 * Ties the LootablePanel prototype to refreshable loot behaviour unchanged.
 */
using UnityEngine;

public class LootablePanelBehavior : RefreshableLootBehavior
{
    public LootablePanelBehavior() : base(PropPrototypeId.LootablePanel)
    {
    }
}
