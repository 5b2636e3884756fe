/*
 * Switches the player into a pipe-view mode and back. Activating enables the scene's PipeVision
 * component, gives the HUD its pipe style and pipe-view tooltips, and turns on noclip;
 * deactivating reverses each of these.
 */
using UnityEngine;

public class PipeVisionInteractionMode : InteractionMode
{
    public override ResearchId requiredResearch { get { return ResearchId.Base; } }

    public override string GetUIID() { return "pipevision-mode"; }

    public override string GetEnglishName()
    {
        return "Pipe-Vision mode";
    }

    public override void ActivateMode()
    {
        base.ActivateMode();
        FindFirstObjectByType<PipeVision>(FindObjectsInactive.Include).enabled = true;
        gameHud.SetPipeGUIStyle(true);
        gameHud.SetTooltipValues(true, interactDistance, TooltipVisibilityFlags.PipeView);

        FirstPersonController controller = GetComponent<FirstPersonController>();
        // The current position is stored before noclip is enabled, so DeactivateMode can send the
        // player back to it through returnToFakePosition.
        controller.fakePosition = transform.position;
        controller.noclip = true;
    }

    public override void DeactivateMode()
    {
        base.DeactivateMode();
        FindFirstObjectByType<PipeVision>(FindObjectsInactive.Include).enabled = false;
        gameHud.SetPipeGUIStyle(false);
        GetComponent<FirstPersonController>().returnToFakePosition();
        GetComponent<FirstPersonController>().noclip = false;
    }
}
