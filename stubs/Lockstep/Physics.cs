// Stand-in for the Lockstep Framework core, written from the game's calls: the physics of the simulation.
// Each logic frame the dynamic bodies move by their velocity; overlapping circles raise contact enter/exit
// events once per contact and, unless one is a trigger, are pushed apart (an immovable body does not move).
// The Partition is a grid of cells over the map listing the bodies whose bounds touch each cell; scans
// (LSUtility.ScanAllTargets) look only at the cells their area covers. Everything runs in body-id order.
using System.Collections.Generic;
using FastCollections;

namespace Lockstep
{
    public class PhysicsManager : LockstepComponent
    {
        /// <summary>The simulated bodies by ID; free slots are null.</summary>
        public LSBody[] SimObjects = new LSBody[64];

        private readonly FastStack<int> _freeIds = new FastStack<int>();
        private int _idCount;
        private Partition _partition;
        private readonly CollisionPair _pair = new CollisionPair();
        private List<long> _contacts = new List<long>();
        private List<long> _nextContacts = new List<long>();
        private readonly HashSet<long> _seen = new HashSet<long>();

        public void Setup() { }
        public void Initialize() { _partition = ManagerContext.GetManager(Managers.Partition) as Partition; }
        public void LateInitialize() { }
        public void Deactivate() { }

        internal void Assimilate(LSBody body)
        {
            if (body.ID < 0)
            {
                body.ID = _freeIds.Count > 0 ? _freeIds.Pop() : _idCount++;
                if (body.ID >= SimObjects.Length) System.Array.Resize(ref SimObjects, SimObjects.Length * 2);
                SimObjects[body.ID] = body;
            }
            _partition.Place(body);
        }

        internal void Dessimilate(LSBody body)
        {
            if (body.ID < 0) return;
            for (int i = _contacts.Count - 1; i >= 0; i--)
            {
                LSBody a = SimObjects[(int)(_contacts[i] >> 32)], b = SimObjects[(int)_contacts[i]];
                if (a != body && b != body) continue;
                _contacts.RemoveAt(i);
                a.RaiseContactExit(b);
                b.RaiseContactExit(a);
            }
            _partition.Remove(body);
            SimObjects[body.ID] = null;
            _freeIds.Add(body.ID);
            body.ID = -1;
        }

        public void Simulate()
        {
            for (int i = 0; i < _idCount; i++)
            {
                LSBody body = SimObjects[i];
                if (body == null) continue;
                if (!body.Immovable && body._velocity.FastMagnitude() != 0) body.Position = body._position + body._velocity;
                if (body.PositionChanged) Refresh(body);
            }
            _nextContacts.Clear();
            _seen.Clear();
            for (int i = 0; i < _idCount; i++)
            {
                LSBody body = SimObjects[i];
                if (body != null && !body.Immovable) Collide(body);
            }
            for (int i = 0; i < _idCount; i++)
                if (SimObjects[i] != null && SimObjects[i].PositionChanged) Refresh(SimObjects[i]);
            for (int i = 0; i < _contacts.Count; i++)
            {
                if (_nextContacts.Contains(_contacts[i])) continue;
                LSBody a = SimObjects[(int)(_contacts[i] >> 32)], b = SimObjects[(int)_contacts[i]];
                a.RaiseContactExit(b);
                b.RaiseContactExit(a);
            }
            var swap = _contacts;
            _contacts = _nextContacts;
            _nextContacts = swap;
        }

        void Collide(LSBody body)
        {
            for (int x = _partition.GetGridX(body.XMin); x <= _partition.GetGridX(body.XMax); x++)
                for (int y = _partition.GetGridY(body.YMin); y <= _partition.GetGridY(body.YMax); y++)
                {
                    if (!_partition.CheckValid(x, y)) continue;
                    PartitionNode node = _partition.Nodes[x, y];
                    for (int k = 0; k < node.ContainedDynamicObjects.Count; k++) Touch(body, node.ContainedDynamicObjects[k]);
                    for (int k = 0; k < node.ContainedImmovableObjects.Count; k++) Touch(body, node.ContainedImmovableObjects[k]);
                }
        }

        void Touch(LSBody body, int otherId)
        {
            LSBody other = SimObjects[otherId];
            if (otherId == body.ID || !other.Immovable && otherId < body.ID) return;
            long key = ((long)System.Math.Min(body.ID, otherId) << 32) | (uint)System.Math.Max(body.ID, otherId);
            if (!_seen.Add(key)) return;
            _pair.Initialize(body, other);
            if (!_pair.CheckCollision()) return;
            _nextContacts.Add(key);
            if (!_contacts.Contains(key))
            {
                body.RaiseContactEnter(other);
                other.RaiseContactEnter(body);
            }
            if (body.IsTrigger || other.IsTrigger) return;
            Vector2d normal = other._position - body._position;
            long distance = normal.Distance(Vector2d.zero);
            long overlap = body.Radius + other.Radius - distance;
            if (distance == 0) normal = Vector2d.right; else normal.Normalize();
            if (other.Immovable)
            {
                body.Position = body._position - normal * overlap;
            }
            else
            {
                body.Position = body._position - normal * (overlap / 2);
                other.Position = other._position + normal * (overlap - overlap / 2);
            }
        }

        void Refresh(LSBody body)
        {
            body.BuildChangedValues();
            _partition.Place(body);
        }

        public void LateSimulate()
        {
            for (int i = 0; i < _idCount; i++)
                if (SimObjects[i] != null) SimObjects[i].EndFrame();
        }

        public void PreSimulate()
        {
            for (int i = 0; i < _idCount; i++)
                if (SimObjects[i] != null) SimObjects[i].Predict();
        }

        /// <summary>After a catch-up, the views jump to the current positions.</summary>
        public void LerpOverReset()
        {
            for (int i = 0; i < _idCount; i++)
                if (SimObjects[i] != null) SimObjects[i].ResetVisual();
        }

        public void LateVisualize()
        {
            for (int i = 0; i < _idCount; i++)
                if (SimObjects[i] != null) SimObjects[i].Visualize(LockstepManager.LerpTime);
        }
    }

    public class PartitionNode
    {
        public readonly FastList<int> ContainedDynamicObjects = new FastList<int>();
        public readonly FastList<int> ContainedImmovableObjects = new FastList<int>();
    }

    public class Partition : LockstepComponent
    {
        public readonly long PartitionNodeWidth = FixedMath.Create(2);
        public Array2D<PartitionNode> Nodes;

        private int _boundX, _boundY;
        private readonly Dictionary<LSBody, int[]> _placed = new Dictionary<LSBody, int[]>();

        public void Setup() { }
        public void Initialize() { }

        /// <summary>Covers the map of the GridManager's settings, centred on the origin like its grid.</summary>
        public void LateInitialize()
        {
            var gm = ManagerContext.GetManager(Managers.GridManager) as GridManager;
            int countX = (int)(FixedMath.Create(gm.Width) / PartitionNodeWidth) + 1;
            int countY = (int)(FixedMath.Create(gm.Height) / PartitionNodeWidth) + 1;
            _boundX = -countX / 2;
            _boundY = -countY / 2;
            Nodes = new Array2D<PartitionNode>(countX, countY);
            for (int x = 0; x < countX; x++)
                for (int y = 0; y < countY; y++)
                    Nodes[x, y] = new PartitionNode();
        }

        public void Deactivate() { }

        public int GetGridX(long xPos) { return FixedMath.ToInt(FixedMath.Div(xPos + PartitionNodeWidth / 2, PartitionNodeWidth)) - _boundX; }
        public int GetGridY(long yPos) { return FixedMath.ToInt(FixedMath.Div(yPos + PartitionNodeWidth / 2, PartitionNodeWidth)) - _boundY; }
        /// <summary>The world coordinate of a cell's centre.</summary>
        public long GetWorldX(int gridX) { return (gridX + _boundX) * PartitionNodeWidth; }
        public long GetWorldY(int gridY) { return (gridY + _boundY) * PartitionNodeWidth; }
        public bool CheckValid(int x, int y) { return x >= 0 && x < Nodes.Width && y >= 0 && y < Nodes.Height; }
        public PartitionNode GetNode(int x, int y) { return Nodes[x, y]; }

        /// <summary>Lists the body in the cells its bounds touch (bodies off the map stay in the edge cells).</summary>
        internal void Place(LSBody body)
        {
            int[] cells = {
                Clamp(GetGridX(body.XMin), Nodes.Width), Clamp(GetGridX(body.XMax), Nodes.Width),
                Clamp(GetGridY(body.YMin), Nodes.Height), Clamp(GetGridY(body.YMax), Nodes.Height) };
            int[] old;
            if (_placed.TryGetValue(body, out old))
            {
                if (old[0] == cells[0] && old[1] == cells[1] && old[2] == cells[2] && old[3] == cells[3]) return;
                Remove(body);
            }
            _placed[body] = cells;
            for (int x = cells[0]; x <= cells[1]; x++)
                for (int y = cells[2]; y <= cells[3]; y++)
                    (body.Immovable ? Nodes[x, y].ContainedImmovableObjects : Nodes[x, y].ContainedDynamicObjects).Add(body.ID);
        }

        internal void Remove(LSBody body)
        {
            int[] cells;
            if (!_placed.TryGetValue(body, out cells)) return;
            _placed.Remove(body);
            for (int x = cells[0]; x <= cells[1]; x++)
                for (int y = cells[2]; y <= cells[3]; y++)
                {
                    Nodes[x, y].ContainedImmovableObjects.Remove(body.ID);
                    Nodes[x, y].ContainedDynamicObjects.Remove(body.ID);
                }
        }

        static int Clamp(int i, int count) { return i < 0 ? 0 : i >= count ? count - 1 : i; }
    }

    public static class LSUtility
    {
        /// <summary>
        /// The simulated bodies of the layer that overlap the area (a circle), except the one with the given ID,
        /// in partition order; only the one nearest the area's centre when nearestOnly is set.
        /// </summary>
        public static FastList<LSBody> ScanAllTargets(int excludeId, LSBody area, bool nearestOnly, LSLayer layer, bool activeOnly)
        {
            var found = new FastList<LSBody>();
            var partition = ManagerContext.GetManager(Managers.Partition) as Partition;
            var physics = ManagerContext.GetManager(Managers.PhysicsManager) as PhysicsManager;
            var pair = new CollisionPair();
            for (int x = partition.GetGridX(area.XMin); x <= partition.GetGridX(area.XMax); x++)
                for (int y = partition.GetGridY(area.YMin); y <= partition.GetGridY(area.YMax); y++)
                {
                    if (!partition.CheckValid(x, y)) continue;
                    PartitionNode node = partition.Nodes[x, y];
                    for (int k = 0; k < node.ContainedDynamicObjects.Count + node.ContainedImmovableObjects.Count; k++)
                    {
                        int id = k < node.ContainedDynamicObjects.Count ? node.ContainedDynamicObjects[k] : node.ContainedImmovableObjects[k - node.ContainedDynamicObjects.Count];
                        LSBody body = physics.SimObjects[id];
                        if (id == excludeId || body.Layer != layer || found.Contains(body)) continue;
                        pair.Initialize(area, body);
                        if (!pair.CheckCollision()) continue;
                        found.Add(body);
                    }
                }
            if (nearestOnly && found.Count > 1)
            {
                LSBody nearest = found[0];
                for (int i = 1; i < found.Count; i++)
                    if ((found[i]._position - area._position).FastMagnitude() < (nearest._position - area._position).FastMagnitude()) nearest = found[i];
                found.Clear();
                found.Add(nearest);
            }
            return found;
        }
    }
}
