/*
 * On a visual reset, only the pipe object whose array index equals the prop's stored junk mesh
 * index is activated. An index outside the array leaves every pipe object hidden.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class BrokenPipeBehaviour : PropBehaviour
{
    public GameObject[] pipeObjects;

    public int meshIndex;

    public BrokenPipeBehaviour() : base(PropPrototypeId.BrokenPipe) { }

    public override unsafe void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);
        Prop* otherProp = SystemHolder.instance.world.tryGet(propHandle, PropPrototypeId.BrokenPipe);
        for (int i = 0; i < pipeObjects.Length; i++)
        {
            pipeObjects[i].SetActive(otherProp->data.junk.meshIndex == i);
        }
    }
}
