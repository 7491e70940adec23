/*
 * Lays a grid of cells over the map, converts between fixed-point world coordinates and cell
 * indices, and answers path requests between cells. LateInitialize turns the current GridSettings
 * into cell counts and bounds, rebuilds the node array when needed, and then builds an A* searcher
 * over it. Walkable nodes are kept packed at the front of AvailableGrids, and GridNode calls
 * NotifyGridChanged whenever a cell's walkability flips. GetPath first tries a straight line of
 * cells and hands the request to A* when that line leaves the grid or crosses a blocked cell.
 */
namespace Lockstep
{
    public class GridManager : LockstepComponent
    {
        /// <summary>
        /// Width and Height are copied from the settings in map units, while GridSizeX and
        /// GridSizeY count how many cells fit across them.
        /// </summary>
        public int Width {get;private set;}
        public int Height { get;private set; }
        public int GridSizeX { get; private set; }
        public int GridSizeY { get; private set; }
        /// <summary>
        /// The L variants keep the full fixed-point quotient of map size over cell size, while
        /// GridSizeX and GridSizeY keep only its integer part.
        /// </summary>
        public long GridSizeXL { get; private set; }
        public long GridSizeYL { get; private set; }
        /// <summary>
        /// The bounds are negative half-counts, so the grid is centred on the world origin: 10
        /// cells across gives BoundX -5, and indices 0..9 cover world cells -5..4.
        /// </summary>
        public int BoundX { get; private set; }
        public int BoundY { get;private set; }
        public long GridSpacing { get; private set; }
        /// <summary>
        /// Half of GridSpacing, added in GetGridX and GetGridY before dividing so positions are
        /// bucketed relative to the cell centres that GetWorldX and GetWorldY return.
        /// </summary>
        public long Offset;

        public Array2D<GridNode> Grids;
        /// <summary>
        /// Walkable nodes occupy slots 0 to AvailableGridsCount-1, and each node's Index is its
        /// slot here.
        /// </summary>
        public GridNode[] AvailableGrids;
        public int AvailableGridsCount;
        public const int DefaultCapacity = 64 * 64;

        /// <summary>
        /// Only called when walkability flips. Blocking does a swap-remove in constant time: with
        /// count 5 and the node in slot 1, the node from slot 4 moves to slot 1, the blocked node
        /// goes to slot 4, and the count drops to 4.
        /// </summary>
        public void NotifyGridChanged(GridNode node)
        {
            if (node.Unwalkable)
            {
                var swapNode = AvailableGrids[AvailableGridsCount - 1];
                AvailableGrids[node.Index] = swapNode;
                swapNode.Index = node.Index;
                AvailableGrids[AvailableGridsCount - 1] = node;
                node.Index = AvailableGridsCount - 1;

                AvailableGridsCount--;
            }
            else
            {
                // Unblocking writes the node into the first slot past the walkable range and grows
                // the range by one.
                node.Index = AvailableGridsCount;
                AvailableGrids[AvailableGridsCount] = node;
                AvailableGridsCount++;
            }
        }

        #region AStar
        private AStarPathSearch _AStar_Searcher;
        #endregion

        #region Settings
        private GridSettings _settings ;
        public GridSettings Settings
        {
            get {
                return _settings;
            }
            set {
                _settings = value;
                _settingsChanged = true;
            }
        }
        private bool _settingsChanged = true;
        readonly public GridSettings DefaultSettings = new GridSettings();
        /// <summary>
        /// Must run before Generate, which sizes Grids and AvailableGrids from GridSizeX and
        /// GridSizeY.
        /// </summary>
        void ApplySettings() {
            Width = Settings.Width;
            Height = Settings.Height;
            GridSizeX = FixedMath.ToInt(FixedMath.Div(FixedMath.Create(this.Width), this.Settings.GridSize));
            GridSizeY = FixedMath.ToInt(FixedMath.Div(FixedMath.Create(this.Height), this.Settings.GridSize));

            GridSizeXL = FixedMath.Div(FixedMath.Create(this.Width), this.Settings.GridSize);
            GridSizeYL = FixedMath.Div(FixedMath.Create(this.Height), this.Settings.GridSize);
            GridSpacing = this.Settings.GridSize;
            BoundX = -GridSizeX / 2;
            BoundY = -GridSizeY / 2;
            Offset = GridSpacing / 2;
        }
        /// <summary>
        /// Replaces the whole grid: every cell gets a new walkable node, filled column by column,
        /// so every node starts in AvailableGrids with Index equal to its slot.
        /// </summary>
        void Generate() {
            this.Grids = new Array2D<GridNode>(GridSizeX, GridSizeY);
            AvailableGrids = new GridNode[GridSizeX * GridSizeY];
            AvailableGridsCount = 0;
            for (int i = 0; i < GridSizeX; i++)
            {
                for (int j = 0; j < GridSizeY; j++)
                {
                    GridNode node = new GridNode();
                    this.Grids[i, j] = node;
                    node.Setup(i, j);
                    node.Index = AvailableGridsCount;
                    AvailableGrids[AvailableGridsCount++] = node;
                }
            }
        }
        #endregion

        public void Setup()
        {
        }

        public void Initialize() 
        {
        }
        /// <summary>
        /// Regenerates only when Settings was assigned since the last generation or pooling is off,
        /// so a pooled manager keeps its old grid. Null settings fall back to DefaultSettings. The
        /// A* searcher is rebuilt every time and must come after Generate because it takes Grids.
        /// </summary>
        public void LateInitialize() {
            var lsm = ManagerContext.GetManager(Managers.LockstepManager) as LockstepManager;
            if (!lsm.PoolingEnabled) {
                _settingsChanged = true;
            }
            if (_settingsChanged)
            {
                if (_settings == null) {
                    _settings = DefaultSettings;
                }
                ApplySettings();
                Generate();
                _settingsChanged = false;
            }

            _AStar_Searcher = new AStarPathSearch();
            _AStar_Searcher.Initial(Grids);
        }

        public void Deactivate()
        {
        }

        public int GetGridX(long xPos) {
            xPos += Offset;
            return FixedMath.ToInt(FixedMath.Div(xPos, GridSpacing)) - BoundX;
        }

        public int GetGridY(long yPos) {
            yPos += Offset;
            return FixedMath.ToInt(FixedMath.Div(yPos, GridSpacing)) - BoundY;
        }

        /// <summary>
        /// Returns the world coordinate of a cell's centre: with BoundX -5, index 7 maps to 2 *
        /// GridSpacing. GetGridX reverses this by adding Offset, dividing by GridSpacing and
        /// subtracting BoundX.
        /// </summary>
        public long GetWorldX(int gridX) {
            return FixedMath.Mul(FixedMath.Create(gridX + BoundX), GridSpacing);
        }

        public long GetWorldY(int gridY) {
            return FixedMath.Mul(FixedMath.Create(gridY + BoundY), GridSpacing);
        }

        /// <summary>
        /// Checks against Grids' own dimensions, so the grid must already exist.
        /// </summary>
        public bool CheckValid(int indexX, int indexY) {
            return indexX >= 0 && indexX < Grids.Width && indexY >= 0 && indexY < Grids.Height;
        }

        /// <summary>
        /// Steps one cell at a time along the axis with the larger difference, leaving out the
        /// start cell and including the end cell; a tie takes the Y branch. A start equal to the
        /// end gives an empty array. If any step is off the grid or unwalkable, the partly filled
        /// array is dropped and A* answers instead.
        /// </summary>
        public SimplePathNode[] GetPath(int xStart, int yStart, int xEnd, int yEnd)
        {
            var xLength = System.Math.Abs(xEnd - xStart);
            var yLength = System.Math.Abs(yEnd - yStart);

            var isXMain = xLength > yLength;
            SimplePathNode[] nodes = new SimplePathNode[isXMain ? xLength: yLength];

            bool direct = true;
            if (isXMain)
            {
                var xdif = (xEnd - xStart);
                var ydif = (yEnd - yStart);
                // The minor coordinate is interpolated with integer division toward zero: from
                // (0,0) to (4,2) the steps are (1,0), (2,1), (3,1), (4,2).
                for (int i = 1; i <= xLength; i++)
                {
                    var isXPositive = xEnd > xStart;
                    if (isXPositive)
                    {
                        nodes[i - 1].x = xStart + i;
                        nodes[i - 1].y = xdif == 0 ? yStart : yStart + ydif * i / xdif;
                    }
                    else {
                        // Toward lower x, xdif is negative, so subtracting ydif * i / xdif still
                        // moves y toward yEnd: from (4,2) to (0,0), y goes 2, 1, 1, 0.
                        nodes[i - 1].x = xStart - i;
                        nodes[i - 1].y = xdif == 0 ? yStart : yStart - ydif * i / xdif;
                    }
                    int gridX = nodes[i - 1].x;
                    int gridY = nodes[i - 1].y;
                    if (!CheckValid(gridX, gridY) || Grids[gridX, gridY].Unwalkable)
                    {
                        direct = false;
                        break;
                    }
                }
            }
            else {
                var ydif = (yEnd - yStart);
                var xdif = (xEnd - xStart);
                for (int i = 1; i <= yLength; i++)
                {
                    var isYPositive = yEnd > yStart;
                    if (isYPositive)
                    {
                        nodes[i - 1].x = ydif == 0 ? xStart : xStart + xdif * i / ydif;
                        nodes[i - 1].y = yStart + i;
                    }
                    else {
                        nodes[i - 1].x = ydif == 0 ? xStart : xStart - xdif * i / ydif;
                        nodes[i - 1].y = yStart - i;
                    }
                    int gridX = nodes[i - 1].x;
                    int gridY = nodes[i - 1].y;
                    if (!CheckValid(gridX, gridY) || Grids[gridX, gridY].Unwalkable)
                    {
                        direct = false;
                        break;
                    }
                }
            }
            if (direct)
            {
                return nodes;
            }
            return _AStar_Searcher.GetPath(xStart, yStart, xEnd, yEnd);
        }
        
    }
}
