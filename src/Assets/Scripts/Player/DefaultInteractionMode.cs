/*
 * Each frame, finds the interactable under the camera ray and moves the highlight to the
 * IGetHighlighted component on that object. It shows the target's verb and error as the prompt and
 * calls Interact on a left click when the action is enabled and the target accepts this mode.
 * Leaving the mode removes the highlight, so no object stays lit.
 */
using UnityEngine;

public class DefaultInteractionMode : InteractionMode
{
    private IGetHighlighted highlighted;

    public override ResearchId requiredResearch => ResearchId.Base;
    public override string GetUIID() { return "default-mode"; }
    public override string GetEnglishName() { return "Interact"; }

    public override void ModeUpdate()
    {
        var target = FindLookedAt<IInteractable>(interactDistance, out _);
        // FindLookedAt may return a component found on a parent of the hit collider, so the
        // highlight is looked up on that component's own object; a target without IGetHighlighted
        // gives null and clears the highlight.
        var nowHighlighted = target?.GetGameObject().GetComponent<IGetHighlighted>();
        // The highlight only changes when the object looked at changes, so a steady look does not
        // call HighlightOn every frame.
        if (nowHighlighted != highlighted)
        {
            highlighted?.HighlightOff();
            nowHighlighted?.HighlightOn();
            highlighted = nowHighlighted;
        }

        if (target == null)
        {
            gameHud.SetPrompt("", "");
            return;
        }
        target.GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage);
        gameHud.SetPrompt(text, errorMessage);
        if (Input.GetMouseButtonDown(0) && actionEnabled && target.IsInteractable(this))
        {
            target.Interact(this);
        }
    }

    public override void DeactivateMode()
    {
        base.DeactivateMode();
        highlighted?.HighlightOff();
        highlighted = null;
    }
}
