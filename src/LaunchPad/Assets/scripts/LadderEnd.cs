/*
 * A ladder end that, on interaction, teleports the player to the destination's position, passing
 * Vector3.zero as the second argument; highlighting toggles its hologram.
 */
using UnityEngine;

public class LadderEnd : MonoBehaviour, IInteractable, IGetHighlighted {

    public HologramObject highlight;

    public Transform destination;

    public string verbText = "Climb Down";

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage)
    {
        text = verbText;
        actionEnabled = true;
        errorMessage = "";
    }

    public void Interact(InteractionMode interactionMode)
    {
        SystemHolder.instance.playerObject.teleport(destination.position, Vector3.zero);
    }

    public bool IsInteractable(InteractionMode interactionMode)
    {
        return true;
    }

    public void HighlightOn() => highlight.HologramVisibility(true);
    public void HighlightOff() => highlight.HologramVisibility(false);
    /// <summary>
    /// Both interfaces declare GetGameObject, so each is implemented explicitly.
    /// </summary>
    GameObject IGetHighlighted.GetGameObject() => gameObject;
    GameObject IInteractable.GetGameObject() => gameObject;
    
}
