/*
 * Links a prop's node object to its native node. setup stores the owning prop and the node index,
 * then gives each connection point body under this object the node's connection point with the
 * same index. getNode reads the node through the owner's prop handle on every call, so setup must
 * run before it.
 */
using System.Collections.Generic;
using UnityEngine;

public unsafe class NodeBody : MonoBehaviour
{
    private PropBehaviour owner;
    private int index;
    private List<ConnectionPointBody> _myConnectionPointBodies;

    /// <summary>
    /// The bodies are found on first access and cached, so bodies added after that are never seen.
    /// </summary>
    public List<ConnectionPointBody> myConnectionPointBodies =>
        _myConnectionPointBodies ??= Utils.getComponentsInChildrenFixedOrderIncludingDisabled<ConnectionPointBody>(gameObject);

    public void setup(PropBehaviour owner, int index)
    {
        this.owner = owner;
        this.index = index;
        var node = getNode();
        for (int i = 0; i < myConnectionPointBodies.Count; i++)
        {
            myConnectionPointBodies[i].handle = node->getConnectionPoint(i);
        }
    }

    public Node* getNode()
    {
        return owner.propHandle.p->getNode(index).p;
    }
}
