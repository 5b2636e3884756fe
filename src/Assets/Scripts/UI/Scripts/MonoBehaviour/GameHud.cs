/*
 * Adds prompt, error and tooltip elements to the player's root visual element, and each frame
 * shows a tooltip for the TooltipProvider the player looks at. The provider must be within the set
 * distance and share a visibility flag with the HUD's flags. A new tooltip element is made only
 * when the looked-at provider changes; otherwise the current one is updated in place.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class GameHud : MonoBehaviour
{
    private VisualElement root;
    private Label prompt;
    private Label error;
    private VisualElement tooltipHolder;

    private bool tooltipsEnabled;
    private float tooltipDistance;
    private TooltipVisibilityFlags tooltipFlags;
    private TooltipProvider tooltipProvider;
    private TooltipElement tooltip;

    void Awake()
    {
        root = GetComponent<PlayerHudController>().rootVisualElement;
        prompt = new Label { name = "prompt" };
        error = new Label { name = "error" };
        tooltipHolder = new VisualElement { name = "tooltip-holder" };
        root.Add(prompt);
        root.Add(error);
        root.Add(tooltipHolder);
        root.Add(new VisualElement { name = "bottom-center" });
    }

    public void SetPrompt(string text, string errorMessage)
    {
        prompt.text = text;
        error.text = errorMessage;
    }

    public void SetTooltipValues(bool enabled, float interactDistance, TooltipVisibilityFlags flags)
    {
        // Clearing first drops a tooltip that the new flags or distance may no longer allow.
        ClearTooltip();
        tooltipsEnabled = enabled;
        tooltipDistance = interactDistance;
        tooltipFlags = flags;
    }

    public void ClearTooltip()
    {
        if (tooltip != null)
        {
            tooltipHolder.Remove(tooltip);
        }
        tooltip = null;
        tooltipProvider = null;
    }

    public void SetPipeGUIStyle(bool pipeStyle)
    {
        if (pipeStyle) root.AddToClassList("pipe-vision");
        else root.RemoveFromClassList("pipe-vision");
    }

    void Update()
    {
        if (!tooltipsEnabled)
        {
            return;
        }
        var provider = InteractionMode.FindLookedAt<TooltipProvider>(tooltipDistance, out _);
        // A provider whose flags share no bit with the HUD's flags is treated as not looked at.
        if (provider != null && (provider.getVisibilityFlags() & tooltipFlags) == 0)
        {
            provider = null;
        }
        if (provider != tooltipProvider)
        {
            ClearTooltip();
            if (provider == null)
            {
                return;
            }
            tooltipProvider = provider;
            tooltip = provider.createTooltip();
            tooltipHolder.Add(tooltip);
        }
        // Runs every frame for the current provider, including the frame its tooltip was made.
        tooltipProvider?.updateTooltip(tooltip);
    }
}
