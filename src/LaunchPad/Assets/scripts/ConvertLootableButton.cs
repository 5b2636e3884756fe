/*
 * A prop button that, once FixFoamHarvesting research is unlocked, queues a DisintegrateData
 * action for its owning prop. An optional indicator mirrors the research state: Init sets it on
 * reset and SetState updates it afterwards.
 */
using UnityEngine;

public class ConvertLootableButton : MachinePart, IInteractable
{
    public BaseIndicator convertableIndicator;
    ResearchId neededId = ResearchId.FixFoamHarvesting;

    public override void resetVisualization()
    {
        base.resetVisualization();

        if(convertableIndicator == null)
            return;

        var active = SystemHolder.instance.world.data.researchData.getUnlocked(neededId);
        convertableIndicator.Init(active);
    }

    public override void updateVisualization()
    {
        base.updateVisualization();

        if(convertableIndicator == null)
            return;

        var active = SystemHolder.instance.world.data.researchData.getUnlocked(neededId);
        convertableIndicator.SetState(active);
    }

    public void GetPrimaryVerb(out string text, out bool actionEnabled, out string errorMessage){
        
        var active = SystemHolder.instance.world.data.researchData.getUnlocked(neededId);
        // When locked, the prompt names the missing research and is disabled, but errorMessage
        // stays empty.
        text = active ? "Convert" : $"Research required {neededId}";
        actionEnabled = active;
        errorMessage = "";
    }

    public void Interact(InteractionMode interactionMode){
        // Repeats the research check because IsInteractable always returns true.
        if(!SystemHolder.instance.world.data.researchData.getUnlocked(neededId))
            return;

        SystemHolder.instance.inputActionManager.add(new DisintegrateData()
        {
            prop = new PropNetworkIdentifier(owner.GetComponent<PropBehaviour>())
        });
    }

    public bool IsInteractable(InteractionMode interactionMode){
        return true;
    }

    public GameObject GetGameObject(){
        return this.gameObject;
    }
}
