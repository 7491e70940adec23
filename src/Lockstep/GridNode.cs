/*
 * Represents one grid cell: it packs the cell's column and row into a single short and counts the
 * obstacles on it. It calls GridManager.NotifyGridChanged only when the count moves between zero
 * and non-zero, so the manager's walkable list changes once per transition, however many obstacles
 * overlap.
 */
namespace Lockstep
{
    public class GridNode
    {
        private byte _obstacleCount;
        /// <summary>
        /// Column in the high byte and row in the low byte: Setup(3, 5) stores 3*256+5 = 773, read
        /// back as 773&gt;&gt;8 = 3 and 773&amp;0xFF = 5, so a row must stay within 0 to 255.
        /// </summary>
        private short _GridIndex;
        public short Index { get; set; }

        public int GridX
        {
            get
            {
                return _GridIndex >> 8;
            }
        }

        public int GridY
        {
            get
            {
                return _GridIndex & 0xFF;
            }
        }

        public void Setup(int GridX, int GridY)
        {
            _GridIndex = (short)((GridX << 8) + GridY);
        }

        public byte ObstacleCount {
            get {
                return _obstacleCount;
            }
        }

        public bool Unwalkable {
            get {
                return _obstacleCount > 0;
            }
        }

        public void AddObstacle() {
            var lastUnwalkable = Unwalkable;
            _obstacleCount++;
            var gridMgr = ManagerContext.GetManager(Managers.GridManager) as GridManager;
            if (!lastUnwalkable && Unwalkable) {
                gridMgr.NotifyGridChanged(this);
            }
        }

        public void RemoveObstacle() {
            var lastUnwalkable = Unwalkable;
            _obstacleCount--;
            var gridMgr = ManagerContext.GetManager(Managers.GridManager) as GridManager;
            if (lastUnwalkable && !Unwalkable) {
                gridMgr.NotifyGridChanged(this);
            }
        }
    }
}
