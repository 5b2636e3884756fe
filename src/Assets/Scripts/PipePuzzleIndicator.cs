/*
 * Mirrors the satisfied flag of the prop's first node onto the indicator components under
 * indicatorTransform. resetVisualisation must run before updateVisualisation, because it fills the
 * indicators array.
 */
using UnityEngine;

public class PipePuzzleBehaviour : PropBehaviour
{
    public Transform indicatorTransform;
    
    private BaseIndicator[] indicators;
    
    public PipePuzzleBehaviour() : base(PropPrototypeId.PipePuzzle)
    {
    }

    unsafe public override void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);
        
        // Includes indicators on disabled children too, since GetComponentsInChildren is called
        // with its default includeInactive of false only on active ones.
        indicators = indicatorTransform.GetComponentsInChildren<BaseIndicator>();
        foreach (var i in indicators)
        {
            i.Init(myNodeBodies[0].getNode()->satisfied);
        }
    }

    unsafe public override void updateVisualisation()
    {
        base.updateVisualisation();
        foreach (var i in indicators)
        {
            i.SetState(myNodeBodies[0].getNode()->satisfied, updateAfterwards:false);
        }
    }
}
