/*
 * Shows a pipe junction prop as a sphere when every connection point is linked, and otherwise as a
 * ring that is aimed at a linked neighbour and tinted with that point's fluid colour. Update runs
 * on one tick in six per object: it reads the node through the prop handle, swaps the meshes,
 * orients the ring, then calls SetMaterial. resetVisualisation sizes the collider and ring from
 * the pipe type of point 0. Awake must run before SetMaterial because it creates the property
 * block that SetMaterial fills.
 */
using UnityEngine;

public class IntermediatePipeSphereBehaviour : PropBehaviour
{
    [SerializeField]
    private GameObject sphereMesh;
    [SerializeField]
    private GameObject ringMesh;

    private MaterialPropertyBlock contentsBlock;

    public IntermediatePipeSphereBehaviour() : base(PropPrototypeId.IntermediatePipeSphere)
    {
    }

    private void Awake()
    {
        contentsBlock = new MaterialPropertyBlock();
    }

    unsafe public override void Update()
    {
        // Spreads refreshes across objects: an object whose instance id leaves remainder 2 when
        // divided by 6 updates only on ticks 2, 8, 14 and so on.
        if ((ulong)gameObject.GetInstanceID() % 6 !=
            SystemHolder.instance.world.data.currentTick % 6) 
            return;

        var node = propHandle.p->getNode().p;
        var active = true;
        // The sphere shows only if every point's connectedTo resolves; the first unresolved point
        // ends the loop and shows the ring.
        for (var i = 0; i < node->connectionPointCount; i++)
        {
            var connectionPointHandle = node->getConnectionPoint(i);
            var point = SystemHolder.instance.world.get(connectionPointHandle);
            if (SystemHolder.instance.world.tryGet(point->connectedTo) == null)
            {
                active = false;
                break;
            }
        }

        sphereMesh.SetActive(active);
        ringMesh.SetActive(!active);
        
        if (active) return;

        // Points 0 and 1 are read without a count check, so the node is expected to have at least
        // two; if both are linked, point 1's LookAt runs last and wins.
        if (node->getConnectionPoint(0).p->connectedTo != null)
            ringMesh.transform.LookAt(node->getConnectionPoint(0).p->connectedTo.p->getPosition(SystemHolder.instance.world));

        if (node->getConnectionPoint(1).p->connectedTo != null)
            ringMesh.transform.LookAt(node->getConnectionPoint(1).p->connectedTo.p->getPosition(SystemHolder.instance.world));
        
        SetMaterial();
    }

    unsafe public void SetMaterial()
    {
        // Uses the same precedence as the LookAt calls: point 1 overrides point 0, and with
        // neither linked the ring keeps its previous colour.
        ConnectionPoint* holder = null;
        if (propHandle.p->getNode().p->getConnectionPoint(0).p->connectedTo != null)
            holder = propHandle.p->getNode().p->getConnectionPoint(0).p;
        if (propHandle.p->getNode().p->getConnectionPoint(1).p->connectedTo != null)
            holder = propHandle.p->getNode().p->getConnectionPoint(1).p;

        if (holder == null) return;
        
        var item = holder->currentItemType;
        Vector4 color = FluidPrototypes.instance[item].color;
        // Doubles brightness and forces full alpha, e.g. (0.3, 0.2, 0.1, 0.5) becomes (0.6, 0.4,
        // 0.2, 1).
        color.x *= 2;
        color.y *= 2;
        color.z *= 2;
        color.w = 1;
        
        var meshRenderer = ringMesh.GetComponent<MeshRenderer>();
        // Reading the renderer's current block first keeps any other properties already set on it.
        meshRenderer.GetPropertyBlock(contentsBlock);
        contentsBlock.SetVector("_EmissionColor", color);
        meshRenderer.SetPropertyBlock(contentsBlock);
    }

    public override unsafe void resetVisualisation(bool isNewlyCreated)
    {
        base.resetVisualisation(isNewlyCreated);

        var prop = propHandle.p;
        var node = SystemHolder.instance.world.get(prop->getNode());
        var connectionPoint = SystemHolder.instance.world.get(node->getConnectionPoint(0));
        float radius = Constants.pipeTypeRadii[connectionPoint->pipeType];
        GetComponent<SphereCollider>().radius = radius;
        // Ring scale is four times the radius, so a radius of 0.25 gives a scale of 1.
        ringMesh.transform.localScale =
            new Vector3(radius, radius, radius) * 4f;
    }
}
