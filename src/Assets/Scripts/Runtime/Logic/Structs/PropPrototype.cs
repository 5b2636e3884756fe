/*
 * Plain data classes describing a prop type: identity, crafting item and cost, nodes with
 * connection points, upgrade slots, prefab, bounds and wireframe meshes.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class PropPrototype{
	public PropPrototypeId id;
	public string name;
	public string description;
	public InventoryItemPrototypeId itemId;
	public int craftCost;
	public List<NodePrototype> nodes = new List<NodePrototype>();
	public List<UpgradeSlotPrototype> upgradeSlots = new List<UpgradeSlotPrototype>();
	public PropBehaviour prefab;

	/// <summary>
	/// PropBounds is a struct, so calling expand on a copy read from here leaves this field
	/// unchanged.
	/// </summary>
	public PropBounds bounds;

	public Mesh wireframeTriangleMesh;
	public ComplexPolygonMesh wireframeComplexMesh;
}

public class NodePrototype{
	public List<ConnectionPointPrototype> connections = new List<ConnectionPointPrototype>();
}
public class UpgradeSlotPrototype{
	public InventoryItemPrototypeId itemType;
	public int group;

}
