/*
 * Base component for props that mirror world state: it holds a handle into the world's prop data
 * plus the prototype id fixed by each subclass constructor. resetVisualisation numbers the child
 * NodeBody components and resets parts; FixedUpdate calls updateVisualisation every physics step
 * to refresh sockets and parts. The tooltip helpers add named elements that updateTooltip
 * overrides later find with Q. updateFluidOnlyNeedTooltip depends on addFluidOnlyNeedTooltip
 * having added one element per specified input point, in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UIElements;

public abstract unsafe class PropBehaviour : MonoBehaviour
{
    [HideInInspector] public PropHandle propHandle;
    /// <summary>
    /// Set once by the subclass constructor and compared against world data in tryGet calls and the
    /// Fabricator check.
    /// </summary>
    [HideInInspector] public readonly PropPrototypeId PropPrototypeId;

    private bool _myNodeBodiesInitialized;
    private List<NodeBody> _myNodeBodies;
    public List<NodeBody> myNodeBodies
    {
        get
        {
            // Filled lazily on first access and cached. Disabled children are included and kept in
            // fixed order, so indexes stay stable; children added after the first access are not
            // picked up.
            if (!_myNodeBodiesInitialized)
            {
                _myNodeBodiesInitialized = true;
                _myNodeBodies = Utils.getComponentsInChildrenFixedOrderIncludingDisabled<NodeBody>(gameObject);
            }
            return _myNodeBodies;
        }
    }

    private bool _myItemSocketsInitialized;
    private List<ItemSocket> _myItemSockets;
    public List<ItemSocket> myItemSockets
    {
        get
        {
            if (!_myItemSocketsInitialized)
            {
                _myItemSocketsInitialized = true;
                _myItemSockets = Utils.getComponentsInChildrenFixedOrderIncludingDisabled<ItemSocket>(gameObject);
            }

            return _myItemSockets;
        }
    }

    public MachinePart[] parts;

    protected PropBehaviour(PropPrototypeId propPrototypeId)
    {
        PropPrototypeId = propPrototypeId;
    }

    public BoxCollider getMainCollider()
    {
        return GetComponent<BoxCollider>();
    }

    public virtual void resetVisualisation(bool isNewlyCreated)
    {
        for (var i = 0; i < myNodeBodies.Count; i++)
        {
            var body = myNodeBodies[i];
            // Each body receives its index in the fixed-order list, which subclasses rely on when
            // pairing bodies with node data.
            body.setup(this, i);
        }

        // foreach throws if parts is null, so the serialized array must be assigned, even if
        // empty.
        foreach (var part in parts)
        {
            part.resetVisualization();
        }
        
        // Fabricators also need an Animator component; its "constructed" bool is set on every
        // reset.
        if (PropPrototypeId == PropPrototypeId.Fabricator)
        {
            var animator = GetComponent<Animator>();
            animator.SetBool("constructed", true);
        }
    }

    public void FixedUpdate()
    {
        // Runs every physics step, unthrottled, for every prop.
        updateVisualisation();
    }

    public virtual void updateVisualisation()
    {
        foreach (var socket in myItemSockets)
        {
            socket.UpdateVisuals();
        }
        
        foreach (var part in parts)
        {
            part.updateVisualization();
        }
    }

    public virtual void Update()
    {
    }

    public virtual TooltipElement createTooltip()
    {
        var tooltip = new TooltipElement();
        addBasePropElements(tooltip);
        return tooltip;
    }

    unsafe public void addBasePropElements(TooltipElement tooltip)
    {
        // The displayed prototype comes from the prop's world data, not from the PropPrototypeId
        // field.
        var proto = PropPrototypes.instance[propHandle.p->prototypeId];

        // A prototype named "None" gets no heading or description at all.
        if (proto.name != "None")
        {
            var name = new Label()
            {
                name = "heading",
                text = proto.name,
            };
            name.AddToClassList("hudtext-large");
            tooltip.Add(name);

            if (proto.description != null)
            {
                var description = new Label()
                {
                    name = "description",
                    text = proto.description
                };
                description.AddToClassList("hudtext");
                tooltip.Add(description);
            }
        }

    }

    unsafe public void addActiveStatusTooltip(TooltipElement tooltip)
    {
        var status = new StatusElement
        {
            title = "Status:",
            name = "satisfied",
            status = "Inactive"
        };
        // Starts as "Inactive" and incorrect until an updateTooltip override sets the real state.
        status.SetCorrectness(false);
        tooltip.Add(status);
    }

    unsafe public void addNeedsSectionHeader(TooltipElement tooltip)
    {
        var needs = new Label { text = "Needs:" };
        needs.AddToClassList("hudtext");
        needs.AddToClassList("sectionheader");
        tooltip.Add(needs);
    }

    unsafe public void addFluidOnlyNeedTooltip(TooltipElement tooltip, bool includeHeader = true)
    {
        var node = propHandle.p->getNode().p;

        if (includeHeader)
        {
            var needs = new Label { text = "Needs:" };
            needs.AddToClassList("hudtext");
            needs.AddToClassList("sectionheader");
            tooltip.Add(needs);
        }
        
        // Adds one element per input point with a non-None static fluid; output points and
        // unspecified inputs add nothing.
        for (var i = 0; i < node->connectionPointCount; i++)
        {
            var connectionPointHandle = node->getConnectionPoint(i);
            var point = SystemHolder.instance.world.get(connectionPointHandle);
            var pointDirection = point->connectionType;

            // Don't draw 'working' state on output, there should never be a wrong fluid there
            if (pointDirection != ConnectionPointType.Input) continue;
            
            var fluid = point->staticItemType;
            
            // Ignore points with zero static item type, they aren't specified fluid connections
            if (fluid == FluidPrototypeId.None) continue;
            
            var connected = point->connectedTo != null;
            var correct = false;
            string msg = "Not Connected";
            
            if (connected)
            {
                // Correct when the linked point currently carries exactly the required fluid; a
                // link to any other fluid reads "Wrong Fluid".
                correct = SystemHolder.instance.world.get(point->connectedTo)->currentItemType == fluid;
                msg = correct ? "Working" : "Wrong Fluid";
            }
            
            var needSection = new ConnectionPointStatusElement();
            needSection.AddToClassList("tooltip_list_item");
            needSection.direction = pointDirection.ToString();
            needSection.fluid = fluid.ToString();
            needSection.msg = msg;
            needSection.SetCorrectness(connected && correct);
            tooltip.Add(needSection);
        }
    }

    /// <summary>
    /// Empty by default; overrides refresh the elements they added in createTooltip.
    /// </summary>
    public virtual void updateTooltip(TooltipElement tooltip)
    {
        
    }

    public void updateActiveStatusTooltip(TooltipElement tooltip)
    {
    }

    unsafe public void updateFluidOnlyNeedTooltip(TooltipElement tooltip)
    {
        // Existing need elements, in tree order, matching the order in which they were added.
        var needSections = tooltip.Query<ConnectionPointStatusElement>().ToList();
        
        var node = propHandle.p->getNode().p;
        // Advances only on points that got an element, so it stays paired with them: for points
        // [Output, Input Water, Input None, Input Oil], Water updates element 0 and Oil updates
        // element 1. Running past the list's end throws.
        var needSectionIndex = 0;
        for (var p = 0; p < node->connectionPointCount; p++)
        {
            var connectionPointHandle = node->getConnectionPoint(p);
            var point = SystemHolder.instance.world.get(connectionPointHandle);
            var pointDirection = point->connectionType;

            // Update existing need line Status only if they are toward an input socket
            if (pointDirection != ConnectionPointType.Input) continue;
            
            var fluid = point->staticItemType;
            if (fluid == FluidPrototypeId.None) continue;

            var msg = "Not Connected";
            var connected = point->connectedTo != null;
            var correct = false;
            if (connected && fluid != FluidPrototypeId.None)
            {
                correct = SystemHolder.instance.world.get(point->connectedTo)->currentItemType == fluid;
                msg = correct ? "Working" : "Wrong Fluid";
            }
            
            needSections[needSectionIndex].direction = pointDirection.ToString();
            needSections[needSectionIndex].fluid = fluid.ToString();
            needSections[needSectionIndex].SetCorrectness(connected && correct);
            needSections[needSectionIndex].msg = msg;
            
            needSectionIndex++;
        }
    }
}
