/*
 * Keeps an ordered list of interaction modes with at most one active, tracked by currentModeIndex.
 * setupUi runs SetupMode on every mode and builds a toolbar icon for each toolbar-visible mode. It
 * must run before a visible mode is selected, because SkipToMode selects through the toolbar.
 * doUpdate runs each frame. It activates mode 0 on the first call, falls back to mode 0 when the
 * current mode is locked, hides the icons of locked modes, and switches modes from the number keys
 * or V. It then runs the current mode's ModeUpdate. Every switch deactivates the old mode before
 * activating the new one.
 */
using System.Collections.Generic;
using System;

using VisualElements;
using UnityEngine.UIElements;

using UnityEngine;



public class InteractionModeSelector : MonoBehaviour {
    public List<InteractionMode> allModes;
    
    public UIDocument uiRoot;

    ToolbarElement toolbar;
    
    /// <summary>
    /// -1 means no mode has been activated yet. SkipToMode skips its unlock check in that state, so
    /// the first mode 0 activates even if locked.
    /// </summary>
    private int currentModeIndex = -1;
    public bool interactionActive = true;

    public bool DEBUG_UNLOCK = false;

    public void setupUi(){
        Debug.Log("Setup UI");
        // Calling setupUi again removes the previous toolbar before adding the rebuilt one, so
        // toolbars do not stack.
        var bottomCenter =  uiRoot.rootVisualElement.Q<VisualElement>("bottom-center");
        if(toolbar != null)
            bottomCenter.Remove(toolbar);

        toolbar = new ToolbarElement()
        {
            name = "mode-toolbar",
        };

        int i = 0;
        foreach(var mode in allModes) {

            // Labels count every mode, hidden ones included, so they line up with the key handling
            // below. The third mode shows "3" and answers to Alpha3 even if the second is hidden.
            i++;
            mode.SetupMode(uiRoot.rootVisualElement);

            if(!mode.visibleOnToolbar)
                continue;
            
            var toolbarElement = new VisualElement()
            {
                name = "icon-" + mode.uiID,
            };

            toolbarElement.AddToClassList("square-icon");
            toolbarElement.style.backgroundImage = new StyleBackground(mode.toolbarSprite);
            toolbarElement.Add(new Label(){text = i + ""});

            toolbar.AddSelectableElementToArray(toolbarElement);
        }

        bottomCenter.Add(toolbar);

    }

    public void doUpdate()
    {
        _ = SystemHolder.instance.world;

        if (currentModeIndex == -1)
        {
            this.SkipToMode(0);
            return;
        }
        if (!this.interactionActive)
        {
            return;
        }
        
        if(!DEBUG_UNLOCK)
        {
            // When the current mode becomes locked, control drops back to mode 0 and ModeUpdate is
            // skipped this frame.
            if(!allModes[currentModeIndex].IsUnlocked())
            {
                SkipToMode(0);
                return;
            }

            for(int i = 0; i < allModes.Count; i++)
            {
                var mode = allModes[i];
                if(!mode.visibleOnToolbar)
                    continue;

                uiRoot.rootVisualElement.Q<VisualElement>("icon-" + mode.uiID).style.display = mode.IsUnlocked() ? DisplayStyle.Flex : DisplayStyle.None;

            }

        }

        // Alpha0 comes last, so the tenth mode uses key 0 and modes beyond ten have no key.
        var keyCodes = new[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0 };
        for (int i = 0; i < Math.Min(this.allModes.Count, keyCodes.Length); i++)
        {
            if (!InputFixed.GetKeyDown(keyCodes[i]))
            {
                continue;
            }
            if (this.allModes.Count < i)
            {
                continue;
            }
            // Only the first qualifying key acts. The return skips ModeUpdate until the next
            // frame.
            if (currentModeIndex != i && this.allModes[i].IsUnlocked() && this.allModes[i].visibleOnToolbar)
            {
                this.SkipToMode(i);
                return;
            }
        }

        // V toggles the first PipeVisionInteractionMode in the list: it enters that mode, or
        // returns to mode 0 if it is already current. There is no return here, so the newly
        // selected mode's ModeUpdate still runs this frame.
        if (InputFixed.GetKeyDown(KeyCode.V))
        {
            for (int i = 0; i < allModes.Count; i++)
            {
                if (allModes[i] is PipeVisionInteractionMode)
                {
                    if (currentModeIndex == i)
                    {
                        this.SkipToMode(0);
                        break;
                    }
                    else
                    {
                        this.SkipToMode(i);
                        break;
                    }
                }
            }
        }

        if (this.allModes[this.currentModeIndex] != null)
        {
            this.allModes[this.currentModeIndex].ModeUpdate();
        }
    }

    public void SkipToMode(int mode)
    {
        var selected = allModes[mode];
        if (currentModeIndex != -1) {
            // Selecting a locked mode leaves the current mode active and unchanged.
            if(!selected.IsUnlocked()) {
                return;
            }
        }

        if (currentModeIndex != -1)
        {
            var lastMode = allModes[currentModeIndex];
            lastMode.DeactivateMode();
        }

        selected.ActivateMode();
        if(selected.visibleOnToolbar)
        {
            toolbar.SelectByIndex(mode);
        }

        // A valid index is left unchanged by the modulo; for example, index 2 of 5 stays 2.
        currentModeIndex = mode % this.allModes.Count;
    }

    /// <summary>
    /// Matches modes by reference; a mode not in allModes causes no change.
    /// </summary>
    public void SkipToMode(InteractionMode mode)
    {
        for (int i = 0; i < allModes.Count; i++)
        {
            if (allModes[i] == mode)
            {
                SkipToMode(i);
                return;
            }
        }
    }

    /// <summary>
    /// Deactivates the current mode and then activates it again, reselecting its toolbar icon if it
    /// is visible.
    /// </summary>
    public void ResetMode()
    {
        var mode = allModes[currentModeIndex];
        if (currentModeIndex != -1)
        {
            mode.DeactivateMode();
        }

        mode.ActivateMode();
        
        if(mode.visibleOnToolbar)
        {
            toolbar.SelectByIndex(currentModeIndex);
        }
    }
}
