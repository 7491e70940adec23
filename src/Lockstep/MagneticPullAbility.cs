/*
 * Picks up items near the agent on every simulation step. OnSetup builds a private circular
 * trigger body of radius _radius at the agent's position and caches the partition and physics
 * managers. OnSimulate keeps that body on the agent and walks every partition cell its bounds
 * cover. For each cell, CheckCollision tests the item-layer bodies against the circle and calls
 * OnPicked on an item's component when they overlap. The body and the collision pair are reused
 * each step.
 */
using UnityEngine;
using Lockstep;

namespace Lockstep
{
    public class MagneticPullAbility : PassiveAbility
    {
        [SerializeField]
        [FixedNumber(false, false, 0L, FixedMath.One)]
        long _radius;
        LSBody _body;
        Partition partition;
        PhysicsManager PhysicsManager;
        CollisionPair pair;
        protected override void OnSetup()
        {
            _body = new LSBody();
            _body.Shape = ColliderType.Circle;
            _body.Radius = _radius;
            _body._position = _agent.Body._position;
            _body.PositionChanged = true;
            _body.BuildChangedValues();
            _body.IsTrigger = true;
            partition = ManagerContext.GetManager(Managers.Partition) as Partition;
            PhysicsManager = ManagerContext.GetManager(Managers.PhysicsManager) as PhysicsManager;
            pair = new CollisionPair();

            _agent.RegisterLogicEvent<LSAgent.OnSimulateFunction>(AgentLogicEvent.OnSimulate, OnSimulate);
        }

        private void OnSimulate()
        {
            if (_agent.IsDead) return;
            // The trigger body is moved, and its bounds rebuilt, only when the agent's position
            // changed. An agent that has not moved keeps the bounds from its last move.
            if (_agent.Body.PositionChangedBuffer ) {
                _body._position = _agent.Body._position;
                _body.PositionChanged = true;
                _body.BuildChangedValues();
            }
            // Cell ranges include both ends, so a circle lying inside a single cell still checks
            // that cell. CheckValid skips any cell outside the grid.
            int minX = partition.GetGridX(_body.XMin);
            int maxX = partition.GetGridX(_body.XMax);

            int minZ = partition.GetGridY(_body.YMin);
            int maxZ = partition.GetGridY(_body.YMax);

            for (int x = minX; x <= maxX; x++)
            {
                for (int z = minZ; z <= maxZ; z++)
                {
                    if (partition.CheckValid(x,z))
                    {
                        CheckCollision(partition.GetNode(x, z));
                    }
                }
            }
        }

        private void CheckCollision(PartitionNode node)
        {
            // Items are read from the cell's immovable list and looked up in SimObjects by their
            // stored ID. Null slots and non-item layers are skipped.
            int numberImmovables = node.ContainedImmovableObjects.Count;
            for (int i = numberImmovables - 1; i >= 0; i--)
            {
                int otherPhysicsObjectID = node.ContainedImmovableObjects[i];
                LSBody other = PhysicsManager.SimObjects[otherPhysicsObjectID];
                if (other == null || other.Layer != LSLayer.Item)
                {
                    continue;
                }
                pair.Initialize(_body, other);
                if (pair.CheckCollision())
                {
                    Item item = other.PositionalTransform.gameObject.GetComponent<Item>();
                    item.OnPicked(_agent);
                }
            }
        }
    }
}
