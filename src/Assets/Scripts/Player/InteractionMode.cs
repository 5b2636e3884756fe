/*
 * The base for the player's tool modes: subclasses give a UI id, a name and the research they
 * need, and may override the hooks SetupMode, ActivateMode, ModeUpdate and DeactivateMode. The
 * base hooks set the tooltip range when the mode is activated and clear the prompt and tooltip
 * when it is deactivated. IsUnlocked reads research from the world's data, and FindLookedAt finds
 * what the player's camera is aimed at.
 */
using UnityEngine;
using UnityEngine.UIElements;

public abstract class InteractionMode : MonoBehaviour
{
    public bool visibleOnToolbar = true;
    public Sprite toolbarSprite;
    /// <summary>
    /// The range of FindLookedAt in the subclasses, and the tooltip range set in ActivateMode.
    /// </summary>
    public float interactDistance = 4f;
    public GameHud gameHud;

    public abstract ResearchId requiredResearch { get; }
    public abstract string GetUIID();
    public abstract string GetEnglishName();

    public string uiID => GetUIID();

    public bool IsUnlocked()
    {
        return SystemHolder.instance.world.data.researchData.getUnlocked(requiredResearch);
    }

    public virtual void SetupMode(VisualElement root)
    {
    }

    public virtual void ActivateMode()
    {
        gameHud.SetTooltipValues(true, interactDistance, TooltipVisibilityFlags.Normal);
    }

    public virtual void DeactivateMode()
    {
        gameHud.SetPrompt("", "");
        gameHud.ClearTooltip();
    }

    public virtual void ModeUpdate()
    {
        gameHud.SetPrompt("", "");
    }

    public static T FindLookedAt<T>(float distance, out RaycastHit hit) where T : class
    {
        Transform eyes = SystemHolder.instance.playerObject.GetComponentInChildren<Camera>().transform;
        // Only the first collider hit within distance counts; if neither it nor its parents carry
        // T, the result is null even when something behind it would match.
        if (!Physics.Raycast(new Ray(eyes.position, eyes.forward), out hit, distance))
        {
            return null;
        }
        // Walks from the hit transform up to the root and returns the first T found, so a collider
        // on a child object still finds a component on its parent.
        for (Transform t = hit.transform; t != null; t = t.parent)
        {
            var found = t.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
