/*
 * Runs the per-prop simulation and the player actions on props in a World. setupProp builds a
 * prop's nodes from its prototype and seeds its type-specific data. Each update call rebuilds
 * research unlocks and goal assignments, advances every allocated prop by prototype, and on every
 * 60th tick applies life support decay and research production. Goal juice links these parts:
 * recalculateGoalAssignments maps each EndGoalSink to its nearest goal prop, and
 * calculateGoalJuicePerSecond sums the sinks mapped to one consumer to drive machine maker charge,
 * life support decay and research points. The try methods move items between world.data.inventory
 * and prop data.
 */
using System;
using System.Linq;
using UnityEngine;

public static class PropLogic { 
	/// <summary>
	/// The caller must set prototypeId before calling, as tryBuyMachine and tryDisintegrateJunk do,
	/// because both the node list and the per-type data depend on it.
	/// </summary>
	public static unsafe void setupProp(World world, Prop* prop){
		var prototype = PropPrototypes.instance[prop->prototypeId];
		for(int i = 0; i < prototype.nodes.Count; i++){
			NodePrototype nodePrototype = prototype.nodes[i];

			// Each node records its owner and its index, and addNode appends in loop order, so
			// getNode(i) and a node's indexInOwner always agree.
			NodeHandle newNode = NodeLogic.addNode(world, nodePrototype.connections);
			(*world.get(newNode)).owner = (*prop).getHandleToSelf();
			(*world.get(newNode)).indexInOwner = i;
			
			prop->addNode(newNode);
		}

		switch(prop->prototypeId){
			case (PropPrototypeId.ToolRack):
			case (PropPrototypeId.OverheadLocker):
			case (PropPrototypeId.OxyRack):
			case (PropPrototypeId.LootablePanel):
			case (PropPrototypeId.CanisterRack):
				// ulong.MaxValue marks "no refresh timer running"; update starts a timer once
				// storedAmount falls below maxAmount.
				prop->data.refreshable.nextRefreshTick = ulong.MaxValue;
				break;
			case (PropPrototypeId.PlaceableLamp):
				prop->data.junk.givenItem = InventoryItemPrototypeId.LightUnit;
				break;
			case (PropPrototypeId.Locker):
			case (PropPrototypeId.BoxCrate):
				prop->data.junk.neededItem = InventoryItemPrototypeId.DisintegratorCharge;
				break;
			case (PropPrototypeId.MachineMaker):
				// Machine makers start fully charged, so tryBuyMachine can succeed at once.
				prop->data.machineMaker.storedGoalJuice = Constants.machineMakerGoalJuiceNeeded;
				break;
			case (PropPrototypeId.Fabricator): 
				// MaxValue means idle; update starts the craft timer only when inputs and power
				// are present.
				prop->data.slotCrafter.nextMakeTick = ulong.MaxValue;
				trySetSlotCrafterRecipe(world, prop, InventoryItemPrototypeId.HackSpike); // just initial recipe since there isnt a great way to do it right now
				break;
			case (PropPrototypeId.Consolidator):
				// The cap depends on upgrade slot 0; trySetUpgradeSlot switches it between 300 and
				// 100 later.
				prop->data.itemMaker.maxStored = prop->getUpgraded(0) ? 300 : 100;
				break;
			case (PropPrototypeId.VendingMachine):
				prop->data.itemMaker.maxInput = 100;
				break;
		}
	}
	public static unsafe void update(World world){
		// Research state is rebuilt from scratch on each call: only Base is unlocked here, and
		// each ResearchNode below sets its own entry again. An unlock lasts only while its node
		// keeps qualifying.
		world.data.researchData = default(ResearchData);
		world.data.researchData.setUnlocked(ResearchId.Base, true);

		// Goal assignments are rebuilt before the prop loop, so the MachineMaker case reads
		// current sink mappings.
		recalculateGoalAssignments(world);
		
		for(int i = 0; i < world.props.slabs.size; i++){
			Prop* prop = world.props.slabs.get(i);
			if(!prop->slabHeader.allocated) continue;
			switch(prop->prototypeId){
				case PropPrototypeId.ToolRack:
				case PropPrototypeId.OverheadLocker:
				case PropPrototypeId.OxyRack:
				case PropPrototypeId.LootablePanel:
				case PropPrototypeId.CanisterRack:
					// An upgraded refreshable clears its own slot 0 upgrade more than 3600 ticks
					// after lastOpened. trySetUpgradeSlot puts lastOpened 3600 ticks ahead, so an
					// upgrade made at tick 1000 gives lastOpened 4600 and is cleared at tick 4601
					// + 3600 = 8201.
					if(prop->getUpgraded(0) && world.data.currentTick > prop->data.refreshable.lastOpened + 3600uL){
						prop->setUpgraded(0, false);
						prop->data.refreshable.lastOpened = ulong.MaxValue;
					}
					// A refill timer runs only while the prop is not upgraded and is below
					// capacity. The delay is 1800 ticks per unit of amountPerPull, so
					// amountPerPull 3 gives 5400 ticks. Being upgraded or full cancels any running
					// timer.
					if(!prop->getUpgraded(0) && prop->data.refreshable.storedAmount < prop->data.refreshable.maxAmount){
						if(prop->data.refreshable.nextRefreshTick == ulong.MaxValue){
							prop->data.refreshable.nextRefreshTick = world.data.currentTick + 30 * 60 * (ulong)prop->data.refreshable.amountPerPull;
						}
					}
					else{
						prop->data.refreshable.nextRefreshTick = ulong.MaxValue;
					}
					// When the timer is due, one stored pull is added and the next timer is
					// scheduled right away.
					if(world.data.currentTick >= prop->data.refreshable.nextRefreshTick && prop->data.refreshable.storedAmount < prop->data.refreshable.maxAmount) {
						prop->data.refreshable.storedAmount += 1;
						prop->data.refreshable.nextRefreshTick = world.data.currentTick + 30 * 60 * (ulong)prop->data.refreshable.amountPerPull;
					}
					break;
				case PropPrototypeId.MachineMaker:
					// Here continue moves on to the next prop. Charge is added once every 60
					// ticks, one second's worth of juice, and is capped at the amount a purchase
					// needs.
					if(world.data.currentTick % 60 != 0) continue;
					long gjps = calculateGoalJuicePerSecond(world, prop->getHandleToSelf());
					prop->data.machineMaker.storedGoalJuice = Math.Min(prop->data.machineMaker.storedGoalJuice + gjps, Constants.machineMakerGoalJuiceNeeded);
					break;
				case PropPrototypeId.Fabricator: 
					// Counts slots that hold an input but have no finished output yet; only these
					// can be crafted.
					int availableInputCount = 0;
					for(int slot = 0; slot < prop->data.slotCrafter.slotCount; slot++){
						if(prop->data.slotCrafter.getInput(slot) && prop->data.slotCrafter.getOutput(slot) == false){
							availableInputCount++;
						}
					}
					// Starting the timer requires that the fabricator was idle, that node 0 is
					// satisfied and that at least one slot is available. The continue keeps the
					// completion check below from running in the same call.
					if(prop->data.slotCrafter.nextMakeTick == ulong.MaxValue && world.get(prop->getNode(0))->satisfied == true && availableInputCount > 0) {
						prop->data.slotCrafter.nextMakeTick = world.data.currentTick + (ulong)Constants.fabricatorRecipes[prop->data.slotCrafter.recipe].craftTime;
						continue;
					}
					else if(prop->data.slotCrafter.nextMakeTick < ulong.MaxValue) {
						// Losing power or every input while crafting resets the timer, so a later
						// start waits a full craftTime again.
						if(world.get(prop->getNode(0))->satisfied == false || availableInputCount == 0){
							prop->data.slotCrafter.nextMakeTick = ulong.MaxValue;//lose progress
							continue;
						}
					}
					// Completion fires only on the exact tick stored in nextMakeTick.
					if(prop->data.slotCrafter.nextMakeTick != world.data.currentTick) continue;

					// One craft converts only the first slot whose input flag is set, turning its
					// input into an output. The timer is then reset, so the next slot needs a new
					// full cycle.
					for(int slot = 0; slot < prop->data.slotCrafter.slotCount; slot++){
						if(prop->data.slotCrafter.getInput(slot)){
							prop->data.slotCrafter.setInput(slot, false);
							prop->data.slotCrafter.setOutput(slot, true);
							 
							prop->data.slotCrafter.nextMakeTick = ulong.MaxValue;
							break;
						}
					}

					prop->data.slotCrafter.nextMakeTick = ulong.MaxValue;

					break;
				case PropPrototypeId.Consolidator:
					// The craft speed depends on how many of the prop's nodes are satisfied.
					int activePorts = 0;
					for(int i2 = 0; i2 < (*prop).nodeCount; i2++){
						if(world.get(prop->getNode(i2))->satisfied){
							activePorts += 1;
						}
					}
					// The timer restarts whenever the port count changes. The wait is (1800 /
					// ports, integer division) × 0.8 ticks, times 0.8 again if upgraded: 3 ports
					// give 600 → 480, or 384 when upgraded. Zero ports stop production.
					if(prop->data.itemMaker.connectionCount != activePorts){
						if(activePorts == 0){
							prop->data.itemMaker.nextMakeTick = ulong.MaxValue;
						}
						else{
							int secondsInTicks = (int)(30 * 60 / activePorts * 0.8f);
							if(prop->getUpgraded(0)){
								secondsInTicks = (int)(secondsInTicks * 0.8f);
							}
							prop->data.itemMaker.nextMakeTick = (ulong)secondsInTicks + world.data.currentTick;
						}
						prop->data.itemMaker.connectionCount = activePorts;
					}

					// Until nextMakeTick is reached, nothing is produced.
					if(world.data.currentTick < prop->data.itemMaker.nextMakeTick) continue;

					// One item is produced per cycle; once maxStored is reached, further cycles
					// produce nothing.
					prop->data.itemMaker.storedCount++;
					prop->data.itemMaker.storedCount = Math.Min(prop->data.itemMaker.storedCount, prop->data.itemMaker.maxStored);

					prop->data.itemMaker.nextMakeTick = ulong.MaxValue;
					// A count of -1 never equals activePorts, so the next update restarts the
					// timer even if the port count is unchanged.
					prop->data.itemMaker.connectionCount = -1;
					break;
				case PropPrototypeId.ResearchNode: 
					// The research unlocks only if slot 0 is upgraded and every enabled input
					// point on node 0 is satisfied. debugTechCheat unlocks it either way.
					bool isUpgraded = prop->getUpgraded(0);
					Node* primaryOutput = world.get(prop->getNode(0));
					for (int i2 = 0; i2 < primaryOutput->connectionPointCount; i2++) {
						ConnectionPoint* point = world.get(primaryOutput->getConnectionPoint(i2));
						if (point->connectionType != ConnectionPointType.Input || point->staticItemType == FluidPrototypeId.Disabled ||  point->satisfied) continue;
						isUpgraded = false;
						break;
					}
					world.data.researchData.setUnlocked(prop->data.researchNode.researchId, isUpgraded || world.data.goalData.debugTechCheat);
					// hasEverUnlockedPipes is only ever set here, never cleared, so it stays true
					// after the Pipes node stops qualifying.
					if (isUpgraded && prop->data.researchNode.researchId == ResearchId.Pipes) {
						world.data.goalData.hasEverUnlockedPipes = true;
					}
					break;
			}
		}
		
		// Decay is applied once every 60 ticks as a per-second amount.
		if (world.data.currentTick % 60 == 0) {
			var lifeSupportDecayPerSecond = calculateLifeSupportDecayPerSecond(world);
			world.data.goalData.lifeSupportPointsRemaining -= lifeSupportDecayPerSecond;
		}

		// Research points accrue only while no earned substrate is left unclaimed. If points have
		// reached the first two costs, the total is 2, and with 1 claimed, production pauses until
		// the player claims the second.
		if (world.data.currentTick % 60 == 0 && world.data.goalData.substratesClaimed >= getTotalSubstratesAtCurrentResearchLevel(world)) {
			var produced = calculateResearchPointsProducedPerSecond(world);
			world.data.goalData.researchPointsProduced += produced;
		}
	}

	/// <summary>
	/// Divides the remaining points by the current per-second decay. With no LifeSupport prop the
	/// decay is 1e18, so the result is effectively zero.
	/// </summary>
	public static double calculateLifeSupportSecondsRemaining(World world) {
		return world.data.goalData.lifeSupportPointsRemaining / calculateLifeSupportDecayPerSecond(world);
	}
	/// <summary>
	/// Uses the first LifeSupport prop in world.goals, which is the first one in slab order.
	/// </summary>
	public static unsafe double calculateLifeSupportDecayPerSecond(World world) {
		Prop* lifeSupport = null; 
		for (int i = 0; i < world.goals.Count; i++) {
			
			Prop* p = world.tryGet(world.goals[i]);
			if(null != p && p->prototypeId == PropPrototypeId.LifeSupport) {
				lifeSupport = p;
				break;
			}
		}

		// Without life support, decay is made huge so the points run out at the next 60-tick step.
		if(null == lifeSupport) return 1e18;

		// Juice is capped at 2,000,000 and scaled into a ratio from 0 to 1.
		double goalJuiceAvailabilityRatio = System.Math.Min(calculateGoalJuicePerSecond(world, lifeSupport->getHandleToSelf()), 2000000L) / 2e6;
		const double secondsPerMonth = 3600 * 24 * 30; //30 days
		const double maximumSlowestLifeSupport = 400d * 365 * 24 * 3600;// 400 years. Slow decay should be equal to this when juice availability is full.
		// The decay period moves linearly from 30 days (2,592,000 s) at ratio 0 to 400 years
		// (12,614,400,000 s) at ratio 1. Decay per second is a month divided by that period: ratio
		// 0 gives 1 point/s, ratio 0.5 gives a period of about 6,308,496,000 s and about 0.00041
		// points/s.
		double adjustedDecayRate = secondsPerMonth * (1 - goalJuiceAvailabilityRatio) + maximumSlowestLifeSupport * goalJuiceAvailabilityRatio;
		//I'm bad at explaining these, but the idea is we slip between 1 month and maximumSlowestLifeSupport
		//based on juice availability ratio
		return secondsPerMonth / adjustedDecayRate;
	}
	/// <summary>
	/// Clears and rebuilds both collections on every call, so removed or moved props are reflected
	/// at once.
	/// </summary>
	public static unsafe void recalculateGoalAssignments(World world) {
		world.goals.Clear();
		world.goalSinkToGoalMap.Clear();
		for(int i = 0; i < world.props.slabs.size; i++){
			Prop* prop = world.props.slabs.get(i);
			if(!prop->slabHeader.allocated) continue;
			// Only these three prototypes can receive goal juice; the order in world.goals follows
			// slab order.
			if (prop->prototypeId == PropPrototypeId.SubstrateMaker || prop->prototypeId == PropPrototypeId.MachineMaker || prop->prototypeId == PropPrototypeId.LifeSupport) {
				world.goals.Add(prop->getHandleToSelf());

			}
		}
		for(int i = 0; i < world.props.slabs.size; i++){
			Prop* prop = world.props.slabs.get(i);
			if(!prop->slabHeader.allocated) continue;
			// Each sink goes to the single closest goal by squared distance. Because the
			// comparison is strict, a tie keeps the goal that appears earlier in world.goals.
			if(prop->prototypeId == PropPrototypeId.EndGoalSink){
				double closestDistance = double.MaxValue;
				PropHandle closestConsumer = PropHandle.Null;

				foreach(PropHandle goalProp in world.goals){
					// Squared distance is enough for comparison and avoids a square root.
					double distance = ((Vector3)(world.get(goalProp)->position - prop->position)).sqrMagnitude;
					if(distance < closestDistance){
						closestDistance = distance;
						closestConsumer = goalProp;
					}
				}
				if (closestConsumer != null) {
					world.goalSinkToGoalMap[prop->getHandleToSelf()] = closestConsumer;
				}
			}
		}
	}
	/// <summary>
	/// Research output equals the goal juice of the first SubstrateMaker. If none is found,
	/// PropHandle.Null is passed on as the consumer.
	/// </summary>
	public static unsafe long calculateResearchPointsProducedPerSecond(World world){
		PropHandle substrateMaker = PropHandle.Null;
		for (int i = 0; i < world.goals.Count; i++) {
			Prop* p = world.tryGet(world.goals[i]);
			if(null != p && p->prototypeId == PropPrototypeId.SubstrateMaker) {
				substrateMaker = world.goals[i];
				break;
			}
		}
		return calculateGoalJuicePerSecond(world, substrateMaker);
	}

	/// <summary>
	/// Starts from a base of 1, so the result is at least 1 unless a node value is negative. This
	/// keeps the per-second divisions in the time estimates away from zero.
	/// </summary>
	public static unsafe long calculateGoalJuicePerSecond(World world, PropHandle goalConsumer){
		long juicePerSecond = 1; // 1 internal juice per second.

		foreach(var pair in world.goalSinkToGoalMap){ //bad performance without new map pointing per goal, love it
			var goalSink = world.get(pair.Key);
			// Same as comparing pair.Value: only sinks mapped to this consumer count.
			if(world.goalSinkToGoalMap[goalSink->getHandleToSelf()] != goalConsumer) continue;
			for(int i = 0; i < goalSink->nodeCount; i++){
				Node* node = world.get(goalSink->getNode(i));
				if(!node->satisfied) continue;
				// A node's value comes from the fluid type on its first connection point. Each of
				// upgrade slots 0 and 1 doubles it, so a value of 50 with both upgrades adds 200.
				int nodeValue = Constants.goalSinkNodeValues[world.get(node->getConnectionPoint(0))->staticItemType];
				if(goalSink->getUpgraded(0)){
					nodeValue *= 2;
				}
				if(goalSink->getUpgraded(1)){
					nodeValue *= 2;
				}
				juicePerSecond += nodeValue;
			}
		}
		return juicePerSecond;
	}

	/// <summary>
	/// Decides whether an output point supplies its fluid. A few owner types use their own rules;
	/// every other point is satisfied only when every input point on its node is satisfied. A node
	/// with no owner falls to that general rule.
	/// </summary>
	public static unsafe bool outputPointSatisfied(World world, ConnectionPoint* point) {
		//Please dont judge this code, it got dirty fast
		var node = world.get(point->owner);
		var owner = world.tryGet(node->owner);
		var propPrototypeId = owner != null ? owner->prototypeId : PropPrototypeId.None;
		switch (propPrototypeId) {
			case PropPrototypeId.BioVat:
			case PropPrototypeId.NanitePress:
				// For these two machines only the Spark output is special; it needs any satisfied
				// Spark input on the same node. Their other outputs use the general rule below.
				if (point->staticItemType == FluidPrototypeId.Spark) {
					return hasConnectedSparkInput(world, node);
				}

				break;
			case PropPrototypeId.SourceSpark:
			case PropPrototypeId.SourceMultiOperations:
				// Each output is switched by the upgrade slot with the same index as the point.
				return owner->getUpgraded(point->indexInOwner);
			case PropPrototypeId.SourceMulti:
				// Output 0 is always on; output n is switched by upgrade slot n - 1.
				if (point->indexInOwner == 0) return true;
				return owner->getUpgraded(point->indexInOwner - 1);
			case PropPrototypeId.ResearchNode:
				return world.data.researchData.getUnlocked(owner->data.researchNode.researchId);
		}
		
		// A node with no input points counts as satisfied.
		bool satisfied = true;
		for(int i = 0; i < node->connectionPointCount; i++){
			ConnectionPointHandle handle = node->getConnectionPoint(i);
			ConnectionPoint* conn = world.get(handle);
			if(conn->connectionType == ConnectionPointType.Input && conn->satisfied == false){
				satisfied = false;
				break;
			}
		}
		return satisfied;
	}

	static unsafe bool hasConnectedSparkInput(World world, Node* node){
		for(int i = 0; i < node->connectionPointCount; i++){
			ConnectionPoint* conn = world.get(node->getConnectionPoint(i));
			if(conn->satisfied && conn->connectionType == ConnectionPointType.Input && conn->staticItemType == FluidPrototypeId.Spark){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Research and inventory are read from SystemHolder.instance.world rather than the world
	/// argument. The item reward and the one neededItem deduction happen only when obtainedItem is
	/// not None.
	/// </summary>
	public static unsafe void tryCollectPart(World world, Prop* prop, int index){
		var data = Constants.multiPartCollectableMap[prop->prototypeId][index];
		
		bool unlocked = SystemHolder.instance.world.data.researchData.getUnlocked(data.requiredResearchId);
		bool haveItem = data.neededItem == InventoryItemPrototypeId.None || SystemHolder.instance.world.data.inventory.getCount(data.neededItem) > 0;
		if(unlocked && haveItem){
			prop->data.multiPart.setCollected(index, true);
			if(data.obtainedItem != InventoryItemPrototypeId.None){
				SystemHolder.instance.world.data.inventory.adjustCount(data.obtainedItem, data.obtainedAmount);
				SystemHolder.instance.world.data.inventory.adjustCount(data.neededItem, -1);
			}
		}
	}
	/// <summary>
	/// Socket props always use Socket items; other props use the item their prototype lists for
	/// this slot. Inserting takes one item from the inventory, removing gives it back, and a slot
	/// whose item is None toggles for free. Either change sets world.data.dirty.
	/// </summary>
	public static unsafe void trySetUpgradeSlot(World world, Prop* prop, int index, bool upgraded){
		InventoryItemPrototypeId upgradeItem;
		switch(prop->prototypeId){
			case PropPrototypeId.SourceSpark:
			case PropPrototypeId.SourceMultiOperations:
				upgradeItem = InventoryItemPrototypeId.Socket;
				break;
			default:
				upgradeItem = PropPrototypes.instance[prop->prototypeId].upgradeSlots[index].itemType;
				break;
		}
		// Setting a slot to the state it already has does nothing and costs nothing.
		if(upgraded && prop->getUpgraded(index) == false){
			bool upgradeItemAvailable = world.data.inventory.getCount(upgradeItem) > 0 || upgradeItem == InventoryItemPrototypeId.None;
			if (upgradeItemAvailable) {
				prop->setUpgraded(index, true);
				if (upgradeItem != InventoryItemPrototypeId.None)
				{
					world.data.inventory.adjustCount(upgradeItem, -1);
				}
				world.data.dirty = true;
				switch(prop->prototypeId){
					case (PropPrototypeId.OverheadLocker):
					case (PropPrototypeId.LootablePanel):
						// Pushes lastOpened 3600 ticks ahead, so update's auto-clear happens more
						// than 7200 ticks after this upgrade.
						prop->data.refreshable.lastOpened = world.data.currentTick + 3600;
						break;
					case (PropPrototypeId.Consolidator):
						prop->data.itemMaker.maxStored = 300;
						// A count of -1 makes the next update restart the timer with the new speed
						// factor.
						prop->data.itemMaker.connectionCount = -1; // force recalculation of nextMakeTick at some point after upgrading.
						break;
				}
			}
		}else if(upgraded == false && prop->getUpgraded(index)){
			//You are allowed to take things out if you'd like, this is not a casino
			prop->setUpgraded(index, false);
			if(upgradeItem != InventoryItemPrototypeId.None){
				world.data.inventory.adjustCount(upgradeItem, 1);
			}
			world.data.dirty = true;
			switch(prop->prototypeId){
					case (PropPrototypeId.OverheadLocker):
					case (PropPrototypeId.LootablePanel):
						prop->data.refreshable.lastOpened = ulong.MaxValue;
						break;
					case (PropPrototypeId.Consolidator):
						// Stored items are collected before the cap drops back to 100, so the
						// player receives everything stored.
						tryCollectItems(world, prop);
						prop->data.itemMaker.maxStored = 100;
						prop->data.itemMaker.connectionCount = -1; // force recalculation of nextMakeTick at some point after upgrading.
						break;
			}
		}
	}

	/// <summary>
	/// Prototypes with no entry are ignored. The purchase goes through only if the Obtainium count
	/// covers recipe.cost, and then one unit of the item is given.
	/// </summary>
	public static void tryBuyItem(World world, InventoryItemPrototypeId itemId){
		InventoryItemPrototype item = InventoryItemPrototypes.instance[itemId];
		if(item == null) return;
		if(world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium) >= item.recipe.cost){
			world.data.inventory.adjustCount(InventoryItemPrototypeId.Obtainium, item.recipe.cost * -1);
			world.data.inventory.adjustCount(itemId, 1);
		}
	}
	/// <summary>
	/// Only Fabricators have a recipe. Filling a slot costs inputAmount of the recipe's input, and
	/// emptying a filled slot refunds the same amount. Requests that match the slot's current state
	/// do nothing.
	/// </summary>
	public static unsafe void trySetSlotCrafterInput(World world, Prop* prop, int slotIndex, bool value){
		SlotCrafterRecipe recipe = null;
		if (prop->prototypeId == PropPrototypeId.Fabricator) {
			recipe = Constants.fabricatorRecipes[prop->data.slotCrafter.recipe];
		}
		if (recipe == null) return;
		if(value){
			if(prop->data.slotCrafter.getInput(slotIndex)) return;
			if(world.data.inventory.getCount(recipe.inputId) >= recipe.inputAmount){
				world.data.inventory.adjustCount(recipe.inputId, -recipe.inputAmount);
				prop->data.slotCrafter.setInput(slotIndex, true);
			}
		}
		else{
			if (!prop->data.slotCrafter.getInput(slotIndex)) return;
			world.data.inventory.adjustCount(recipe.inputId, recipe.inputAmount);
			prop->data.slotCrafter.setInput(slotIndex, false);
		}
		
	}
	
		/// <summary>
		/// Gives the recipe's outputAmount and clears the slot's output flag; a slot with no output
		/// gives nothing.
		/// </summary>
		public static unsafe void tryCollectSlotCrafterOutput(World world, Prop* prop, int slotIndex){
		SlotCrafterRecipe recipe = null;
		if (prop->prototypeId == PropPrototypeId.Fabricator) {
			recipe = Constants.fabricatorRecipes[prop->data.slotCrafter.recipe];
		}
		if (recipe == null) return;
		if(!prop->data.slotCrafter.getOutput(slotIndex)) return;
		world.data.inventory.adjustCount(recipe.outputId, recipe.outputAmount);
		prop->data.slotCrafter.setOutput(slotIndex, false);
	}

	/// <summary>
	/// Choosing the current recipe again does nothing. Slots are emptied while the old recipe and
	/// slotCount are still stored, so refunds and collections use the amounts that were actually
	/// paid.
	/// </summary>
	public static unsafe void trySetSlotCrafterRecipe(World world, Prop* prop, InventoryItemPrototypeId recipeKey){
		if(recipeKey == prop->data.slotCrafter.recipe) return;
		SlotCrafterRecipe recipe = null;
		if (prop->prototypeId == PropPrototypeId.Fabricator) {
			recipe = Constants.fabricatorRecipes[recipeKey];
		}
		if (recipe == null) return;
		for(int i = 0; i < prop->data.slotCrafter.slotCount; i++){
			tryCollectSlotCrafterOutput(world, prop, i);
			trySetSlotCrafterInput(world, prop, i, false);
		}
		(*prop->getNode(0).p).getConnectionPoint(0).p->setStaticItemType(world, recipe.requiredFluid);
		prop->data.slotCrafter.recipe = recipeKey;
		prop->data.slotCrafter.slotCount = recipe.slotsAvailable;
	}

	/// <summary>
	/// The output spot is blocked while the last machine made still exists with the maker's exact
	/// position and rotation, i.e. until it is moved or removed.
	/// </summary>
	public static unsafe bool IsMakerOutputFull(World world, Prop* machineMaker) {
		Prop* lastMade = world.tryGet(machineMaker->data.machineMaker.lastMachineCreated); 
		return lastMade != null && lastMade->position == machineMaker->position && lastMade->eulerRotation == machineMaker->eulerRotation ;
	}
	
	/// <summary>
	/// Requires full charge, a clear output spot and enough Obtainium. The new machine is placed at
	/// the maker's position and rotation, and each successful purchase spends a full charge plus
	/// the machine's craftCost.
	/// </summary>
	public static unsafe void tryBuyMachine(World world, PropPrototypeId machineId, Prop* machineMaker){
		if(machineMaker->data.machineMaker.storedGoalJuice < Constants.machineMakerGoalJuiceNeeded) return;
		if (IsMakerOutputFull(world, machineMaker)) return;
		int cost = PropPrototypes.instance[machineId].craftCost;
		if(cost > world.data.inventory.getCount(InventoryItemPrototypeId.Obtainium)) return;
		var machine = world.get(world.props.allocate());
		machine->prototypeId = machineId;
		machine->position = machineMaker->position;
		machine->eulerRotation = machineMaker->eulerRotation;
		setupProp(world, machine);
		machineMaker->data.machineMaker.lastMachineCreated = machine->getHandleToSelf();
		machineMaker->data.machineMaker.storedGoalJuice -= Constants.machineMakerGoalJuiceNeeded;
		world.data.inventory.adjustCount(InventoryItemPrototypeId.Obtainium, -cost);
		world.data.goalData.machinesMade++;
	}

	/// <summary>
	/// For refreshables this gives one pull of amountPerPull items, cancels the refill timer and
	/// sets lastOpened 3600 ticks ahead. For Consolidators it pays out all stored Obtainium and
	/// forces a timer restart. Empty props and other types do nothing.
	/// </summary>
	public static unsafe void tryCollectItems(World world, Prop* prop){
		switch(prop->prototypeId){
			case PropPrototypeId.ToolRack:
			case PropPrototypeId.OverheadLocker:
			case PropPrototypeId.OxyRack:
			case PropPrototypeId.LootablePanel:
			case PropPrototypeId.CanisterRack:
				if(prop->data.refreshable.storedAmount == 0) return;
				world.data.inventory.adjustCount(prop->data.refreshable.givenItem, (int)prop->data.refreshable.amountPerPull);
				prop->data.refreshable.storedAmount--;
				prop->data.refreshable.nextRefreshTick = ulong.MaxValue;
				prop->data.refreshable.lastOpened = world.data.currentTick + 60 * 60;
			break;
			case PropPrototypeId.Consolidator:
				if (prop->data.itemMaker.storedCount == 0) return;
				world.data.inventory.adjustCount(InventoryItemPrototypeId.Obtainium, (int)prop->data.itemMaker.storedCount);
				prop->data.itemMaker.storedCount = 0;
				prop->data.itemMaker.nextMakeTick = ulong.MaxValue;
				prop->data.itemMaker.connectionCount = -1;
				break;
			default: return;
		}
	}
	public static unsafe void CollectCollectable(World world, Prop* prop) {
		InventoryItemPrototypeId givenItem = prop->data.collectable.givenItem;
		// The amount is scaled by the item's stackMod, so amount 2 with stackMod 5 adds 10.
		world.data.inventory.adjustCount(givenItem, InventoryItemPrototypes.instance[givenItem].stackMod * prop->data.collectable.amount);
	}
	/// <summary>
	/// Returns true only when disintegration succeeds. Junk-type props are free if they need no
	/// item and otherwise consume one; refreshables and research nodes pay out Obtainium.
	/// </summary>
	public static unsafe bool tryDisintegrateJunk(World world, Prop* prop){
		switch(prop->prototypeId){
			case(PropPrototypeId.JunkObject):
			case(PropPrototypeId.PlaceableLamp):
			case(PropPrototypeId.Locker):
			case(PropPrototypeId.BoxCrate):
				 if(prop->data.junk.neededItem == InventoryItemPrototypeId.None){
						if(prop->data.junk.givenItem != InventoryItemPrototypeId.None) {
							world.data.inventory.adjustCount(prop->data.junk.givenItem, 1);
						}
					return true;
				 }else if(world.data.inventory.getCount(prop->data.junk.neededItem) > 0){
					world.data.inventory.adjustCount(prop->data.junk.neededItem, -1);
					if(prop->data.junk.givenItem != InventoryItemPrototypeId.None) {
						world.data.inventory.adjustCount(prop->data.junk.givenItem, 1);
					}
					return true;
				 }
				 break;
			case(PropPrototypeId.ToolRack):
			case(PropPrototypeId.OverheadLocker):
			case(PropPrototypeId.OxyRack):
			case(PropPrototypeId.LootablePanel):
			case(PropPrototypeId.CanisterRack):
				while(prop->data.refreshable.storedAmount > 0) tryCollectItems(world, prop);
				world.data.inventory.adjustCount(InventoryItemPrototypeId.Obtainium, 30);
				// A SourceSmall is created at the same position and rotation, set up after its
				// prototypeId is assigned.
				Prop* sourceSmall = world.get(world.props.allocate());
	            sourceSmall->prototypeId = PropPrototypeId.SourceSmall;
				sourceSmall->position = prop->position;
				sourceSmall->eulerRotation = prop->eulerRotation;
				setupProp(world, sourceSmall);
				return true;
			case(PropPrototypeId.ResearchNode):
				if (world.data.inventory.getCount(InventoryItemPrototypeId.DisintegratorCharge) > 0) { // Consumes charge and provides compensation
					world.data.inventory.adjustCount(InventoryItemPrototypeId.DisintegratorCharge, -1);
					world.data.inventory.adjustCount(InventoryItemPrototypeId.Obtainium, 60);
					return true;
				}
				break;
		}
		return false;
	}

	/// <summary>
	/// Clamps the index into substrateCosts: with 5 entries, a count of 7 returns the last cost and
	/// -1 returns the first.
	/// </summary>
	public static long getResearchPointsRequired(int substrateCount){
		if(substrateCount > Constants.substrateCosts.Length - 1){
			return Constants.substrateCosts.Last();
		}else if(substrateCount < 0){
			return Constants.substrateCosts.First();
		}
		return Constants.substrateCosts[substrateCount];
	}

	public static long getResearchPointsRequiredForNextSubstrate(World world) {
		return getResearchPointsRequired(world.data.goalData.substratesClaimed);
	}

	public static int getTotalSubstratesAtCurrentResearchLevel(World world) {
		return getTotalSubstratesAtResearchLevel(world.data.goalData.researchPointsProduced);
	}

    /// <summary>
    /// Substrates earned from research points but not yet claimed.
    /// </summary>
    public static int getAvailableSubstrates(World world) {
        return getTotalSubstratesAtCurrentResearchLevel(world) - world.data.goalData.substratesClaimed;
    }

    /// <summary>
    /// Points still missing for the next substrate divided by the SubstrateMaker's current rate.
    /// The result is negative once enough points are already produced.
    /// </summary>
    public static double GetSecondsUntilNextSubstrate(World world) {
        var neededPoints = getResearchPointsRequired(world.data.goalData.substratesClaimed) - world.data.goalData.researchPointsProduced;
        var researchPointsProducedPerSecond = calculateResearchPointsProducedPerSecond(world);
        return (double)neededPoints / researchPointsProducedPerSecond;
    }

    public static unsafe double getSecondsUntilNextMachine(World world, Prop* machineMaker) {
	    var neededPoints = Constants.machineMakerGoalJuiceNeeded - machineMaker->data.machineMaker.storedGoalJuice;
	    var goalJuicePerSecond = calculateGoalJuicePerSecond(world, machineMaker->getHandleToSelf());
	    return (double)neededPoints / goalJuicePerSecond;
    }
    /// <summary>
    /// Progress between the previous cost and the next one. With costs 100 and 300, one substrate
    /// claimed and 200 points, the result is (200 - 100) / (300 - 100) = 0.5. A non-positive gap
    /// returns 1.
    /// </summary>
    public static float GetNextSubstrateCompletion(World world) {
        var requiredPoints = getResearchPointsRequired(world.data.goalData.substratesClaimed);
        var earlierPoints = world.data.goalData.substratesClaimed > 0 ? getResearchPointsRequired(world.data.goalData.substratesClaimed - 1) : 0;
        
        var numer = world.data.goalData.researchPointsProduced  - earlierPoints;
        var denom = requiredPoints - earlierPoints;
        
        return denom > 0 ? (float)numer/ (float)denom : 1f;
    }
    
    /// <summary>
    /// Counts costs from the start of substrateCosts that the points reach, stopping at the first
    /// one missed or at the end. Costs 100, 300 and 600 with 350 points give 2.
    /// </summary>
    public static int getTotalSubstratesAtResearchLevel(long points){
		int output = 0;
		
		int idx = 0;
		while(true){
			if(idx >= Constants.substrateCosts.Length || points < getResearchPointsRequired(idx)){
				break;
			}
			output++;
			idx++;
		}
		return output;
	}
}
