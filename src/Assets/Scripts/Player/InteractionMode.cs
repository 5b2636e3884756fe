using UnityEngine;
using UnityEngine.UIElements;

/// <summary>A player tool on the mode toolbar. The mode selector activates one at a time and calls its ModeUpdate each frame.</summary>
public abstract class InteractionMode : MonoBehaviour
{
    public bool visibleOnToolbar = true;
    public Sprite toolbarSprite;
    public float interactDistance = 4f;
    public GameHud gameHud;

    protected VisualElement uiRoot;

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
        uiRoot = root;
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

    /// <summary>What the player looks at within distance: the first T on the hit object or its parents, and the hit.</summary>
    public static T FindLookedAt<T>(float distance, out RaycastHit hit) where T : class
    {
        Transform eyes = SystemHolder.instance.playerObject.GetComponentInChildren<Camera>().transform;
        if (!Physics.Raycast(new Ray(eyes.position, eyes.forward), out hit, distance))
        {
            return null;
        }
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
