/*
 * Represents one grid cell: it packs the cell's column and row into a single int and counts the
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
        /// Column in the high half and row in the low half: Setup(3, 5) stores 3*65536+5 = 196613,
        /// read back as 196613&gt;&gt;16 = 3 and 196613&amp;0xFFFF = 5, so a row must stay within 0 to 65535.
        /// </summary>
        private int _GridIndex;
        public int Index { get; set; }

        public int GridX
        {
            get
            {
                return _GridIndex >> 16;
            }
        }

        public int GridY
        {
            get
            {
                return _GridIndex & 0xFFFF;
            }
        }

        public void Setup(int GridX, int GridY)
        {
            _GridIndex = (GridX << 16) + GridY;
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
