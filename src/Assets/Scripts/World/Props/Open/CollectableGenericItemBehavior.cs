/*
 * After the base Update, the first frame swaps in the child model whose name matches the given
 * item type. visSet then stops any further searching.
 */
using UnityEngine;

public class CollectableGenericItemBehavior : CollectableItemBehavior
{
    public bool visSet = false;
    public CollectableGenericItemBehavior() : base(PropPrototypeId.CollectableGeneric) { }

    public override unsafe void Update()
    {
        base.Update();
        if (visSet) { return; }
        InventoryItemPrototypeId itemType = propHandle.p->data.collectable.givenItem;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.name == itemType.ToString())
            {
                // Child 0 is hidden before the match is shown, so a match at index 0 still ends up
                // active.
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(i).gameObject.SetActive(true);
                break;
            }
        }
        // This is set even when no child matched, so the search runs only once.
        visSet = true;
    }
}
