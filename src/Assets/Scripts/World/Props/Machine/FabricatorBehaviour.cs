/*
 * A slot crafter tied to the Fabricator prototype. It exposes its handle and game object, and its
 * tooltip appears in both normal and pipe views.
 */
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.UIElements.Experimental;

public class TransmuterBehavior : SlotCrafterBehavior, IAmMovable, TooltipProvider
{
    public TransmuterBehavior() : base(PropPrototypeId.Fabricator) { }

    public PropHandle GetHandle() { return propHandle; }
    public GameObject GetGameObject() { return gameObject; }
    public TooltipVisibilityFlags getVisibilityFlags()
    {
        return TooltipVisibilityFlags.Normal | TooltipVisibilityFlags.PipeView;
    }
}
