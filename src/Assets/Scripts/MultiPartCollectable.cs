/*
 * Prop built from collectable parts. CollectPart queues one CollectPartData per index the part
 * reports, and updateVisualisation hides every part whose index the world data marks as collected.
 */
using System.Linq;
using UnityEngine;

public class MultiPartCollectable : PropBehaviour
{
    public MultiPartCollectable(PropPrototypeId id) : base(id)
    {
    }

    public override void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);
        
        // Only parts that are CollectablePart are initialised; other MachinePart entries are
        // skipped.
        foreach (var c in parts.OfType<CollectablePart>())
        {
            c.Init();   
        }
    }

    public string CanCollectPart(CollectablePart part)
    {
        return part.ErrorMessage();
    }

    public void CollectPart(CollectablePart part)
    {
        // An empty message from ErrorMessage means collection is allowed; any other text blocks it
        // and nothing is queued.
        if (CanCollectPart(part) == "")
        {
            var list = part.GetCollectedIndexes();            
            Debug.Log("Collecting parts " + string.Join(",", list));
            foreach (var p in list)
            {
                SystemHolder.instance.inputActionManager.add(new CollectPartData
                {
                    partIndex = p,
                    prop = new PropNetworkIdentifier(this)
                });
            }
        }
    }

    unsafe public override void updateVisualisation()
    {
        base.updateVisualisation();

        foreach (var p in parts.OfType<CollectablePart>())
        {
            // Checking activeSelf first deactivates each collected part once; nothing here
            // reactivates it.
            if (p.gameObject.activeSelf && propHandle.p->data.multiPart.getCollected(p.partIndex))
            {
                p.gameObject.SetActive(false);
            }
        }
    }

}
