/*
 * Draws a walkway strip from this platform toward the next one in a linked chain of platforms, and
 * turns the landing piece toward whichever neighbour sits lower. Update spreads the redraw cost
 * over frames, so each instance redraws only on one tick out of every twelve. resetVisualisation
 * redraws this platform and then asks the behaviours of the next and previous platforms to redraw
 * too, because their strips and landings are worked out from this platform's position.
 */
using UnityEngine;

public class PlatformBehaviour : PropBehaviour
{
    public GameObject strip;
    public GameObject landing;

    public PlatformBehaviour() : base(PropPrototypeId.Platform) { }

    public void Update()
    {
        const ulong frameDivisor = 12;
        // The remainder of the instance id picks which tick this object redraws on. For example,
        // an id of 25 gives 25 % 12 = 1, so the object redraws on ticks 1, 13, 25 and so on.
        if ((ulong) gameObject.GetInstanceID() % frameDivisor != SystemHolder.instance.world.data.currentTick % frameDivisor) { return; }
        updateVisuals();
    }
    
    unsafe Prop* tryGetPlatform(PropHandle handle)
    {
        return SystemHolder.instance.world.tryGet(handle, PropPrototypeId.Platform);
    }

    public override unsafe void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);
        
        updateVisuals();

        var ph = tryGetPlatform(propHandle);
        var nextBehavior = SystemHolder.instance.syncer.propSyncer.tryGet(ph->data.platform.next) as PlatformBehaviour;
        var prevBehavior = SystemHolder.instance.syncer.propSyncer.tryGet(ph->data.platform.previous) as PlatformBehaviour;
        if (nextBehavior != null) { nextBehavior.updateVisuals(); }
        if (prevBehavior != null) { prevBehavior.updateVisuals(); }
    }

    unsafe void updateVisuals()
    {
        // Returns the lower of two platforms and treats a null pointer as absent. When both
        // heights are equal, u is returned.
        Prop* getLowerPlatform(Prop* t, Prop* u)
        {
            if (t == null) { return u; }
            if (u == null) { return t; }
            if (t->position.y < u->position.y) { return t; }
            else { return u; }
        }
        
        Prop* p = null;
        Prop* next = null;
        Prop* prev = null;
        Prop* nextNext = null;

        p = tryGetPlatform(propHandle);
        if (p != null)
        {
            prev = tryGetPlatform(p->data.platform.previous);
            next = tryGetPlatform(p->data.platform.next);
            if (next != null) { nextNext = tryGetPlatform(next->data.platform.next); }
        }

        // The strip only ever joins this platform to the next one, so it is hidden when either is
        // missing.
        if (p == null || next == null) { strip.SetActive(false); }
        // When there are no neighbours at all, the landing keeps its last rotation.
        if (p == null || (next == null && prev == null)) { return;  }

        // At least one neighbour passed the check above, so lower cannot be null here.
        var lower = getLowerPlatform(next, prev);
        SUtil.ReleaseAssert(!(lower == null), "");
        
        if (next != null)
        {
            // The result decides how far the strip's far end is pulled back.
            var lowerOfOurSide = getLowerPlatform(p, nextNext);
            
            Vector3 nextPos = next->position;
            Vector3 pPos = p->position;
            float nextOffset = 0.5f;
            float pOffset = 0.5f;
            // Both directions are flattened onto the horizontal plane, so the ends of the strip
            // are pulled back along the ground rather than along a slope.
            var dirFromNext = p->position - nextPos;
            dirFromNext.y = 0;
            dirFromNext.Normalize();
            var dirFromPrev = nextPos - p->position;
            dirFromPrev.y = 0;
            dirFromPrev.Normalize();
            // By default each end is pulled 0.5 inward. The example is p at (0,0,0) and next at
            // (10,0,0), which gives a strip from x 0.5 to 9.5. An end moves 0.9 instead when the
            // side it leads to is the lower one.
            if (lowerOfOurSide == p) { nextOffset = 0.9f; }
            if (lower == next) { pOffset = 0.9f; }
            nextPos += dirFromNext * nextOffset;
            pPos += dirFromPrev * pOffset;

            strip.SetActive(true);
            strip.transform.position = pPos;
            strip.transform.LookAt(nextPos);
            // After LookAt, the local z scale is set to the span between the two pulled-back ends.
            strip.transform.localScale = new Vector3(1, 1, Vector3.Distance(pPos, nextPos));
        }

        // Only the yaw of the rotation toward the lower neighbour is copied. The landing's pitch
        // and roll stay as they were.
        var pointyAtLower = Quaternion.LookRotation(lower->position - p->position);
        var rot = landing.transform.eulerAngles;
        rot.y = pointyAtLower.eulerAngles.y;
        landing.transform.eulerAngles = rot;
    }
}
