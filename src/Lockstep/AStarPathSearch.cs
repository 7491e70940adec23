/*
 * Finds a route between two cells of a walkable grid with an A* search that moves in eight
 * directions, charging G1 for a straight step and G2 for a diagonal one. Initial must run first:
 * it takes the grid's size and allocates one PathNode record per cell, addressed row-major as y *
 * width + x. GetPath reuses those records and the open and close index lists on every call,
 * clearing only the flags the previous search left. It then repeatedly expands the open cell with
 * the lowest f, and UpdateData relaxes each neighbour's cost and parent. The result is rebuilt by
 * following parent links back from the end cell.
 */
using System;
using System.Collections.Generic;
using FastCollections;

namespace Lockstep
{
    public class AStarPathSearch
    {
        /// <summary>
        /// Set by Initial; until then GetPath returns null and CheckPosition returns false.
        /// </summary>
        private bool bInitialed;

        /// <summary>
        /// One search record per cell at index y * width + x; its flags, costs and parent survive
        /// between searches, and GetPath resets the flags from the open and close lists.
        /// </summary>
        private PathNode[] localNodes;

        private Array2D<GridNode> _nodes;


        private int width;


        private int height;


        /// <summary>
        /// Indices discovered but not yet expanded; GetPath scans it linearly for the lowest f, and
        /// each record's bOpen flag mirrors membership.
        /// </summary>
        private FastList<int> open = new FastList<int>();

        /// <summary>
        /// Indices already expanded, mirrored by bClose; neighbours found here are not updated
        /// again in the same search.
        /// </summary>
        private FastList<int> close = new FastList<int>();

        /// <summary>
        /// Cost of a straight step: one whole fixed-point unit.
        /// </summary>
        private long G1 = FixedMath.One;

        /// <summary>
        /// Cost of a diagonal step, added by UpdateData when the neighbour differs in both x and y.
        /// </summary>
        private long G2 = 1434;


        public AStarPathSearch()
        {
        }

        /// <summary>
        /// Row-major mapping shared with GetX and GetY; with width 10, cell (3, 2) is index 23, and
        /// 23 % 10 = 3 and 23 / 10 = 2 map it back.
        /// </summary>
        private int GetIndex(int x, int y)
        {
            return y * width + x;
        }

        private int GetX(int index)
        {
            return index % width;
        }

        private int GetY(int index)
        {
            return index / width;
        }

        /// <summary>
        /// Replaces any previous grid. Only index, width and the two flags are set here; g, h,
        /// depth and parent are written by each search before they are read.
        /// </summary>
        public void Initial(Array2D<GridNode> nodes)
        {
            _nodes = nodes;
            width = nodes.Width;
            height = nodes.Height;
            localNodes = new PathNode[width * height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    int index = y * width + x;
                    localNodes[index].index = index;
                    localNodes[index].width = width;
                    localNodes[index].bOpen = false;
                    localNodes[index].bClose = false;
                }
            }
            bInitialed = true;
        }

        /// <summary>
        /// Octile estimate: straight steps cover the larger axis gap, and each diagonal adds only
        /// its extra cost. With dx = 4 and dy = 1 the result is 4 * G1 + 1 * (G2 - G1), the cost of
        /// three straight steps plus one diagonal.
        /// </summary>
        public long GetH(int iCurent, int iEnd)
        {
            int x = GetX(iCurent);
            int y = GetY(iCurent);

            int x2 = GetX(iEnd);
            int y2 = GetY(iEnd);

            // Diagonal steps cost G2, so the estimate takes them where it can and never overshoots.
            int dx = Math.Abs(x2 - x);
            int dy = Math.Abs(y2 - y);
            return Math.Max(dx, dy) * G1 + Math.Min(dx, dy) * (G2 - G1);
        }

        /// <summary>
        /// Relaxes neighbour iCurrent reached from the expanded cell pre; dis is the Manhattan
        /// offset passed by GetPath, 1 for a straight step and 2 for a diagonal. A cell already
        /// open takes the new parent only when the new g is strictly lower, and it keeps its h
        /// because the end is fixed. A fresh cell gets g, parent, depth and h and joins the open
        /// list. deapth counts steps from the start and later sizes the result array.
        /// </summary>
        public void UpdateData(int iCurrent, int pre, int dis, int iEnd)
        {
            long newG = 0;
            if (dis == 1)
            {
                newG = localNodes[pre].g + G1;
            }
            else if (dis == 2)
            {
                newG = localNodes[pre].g + G2;
            }

            if (localNodes[iCurrent].bOpen)
            {
                if (localNodes[iCurrent].g > newG)
                {
                    localNodes[iCurrent].g = newG;
                    localNodes[iCurrent].nParent = pre;
                    localNodes[iCurrent].deapth = localNodes[pre].deapth + 1;
                }
            }
            else
            {
                localNodes[iCurrent].g = newG;
                localNodes[iCurrent].nParent = pre;
                localNodes[iCurrent].deapth = localNodes[pre].deapth + 1;
                localNodes[iCurrent].h = GetH(iCurrent, iEnd);
                open.Add(iCurrent);
                localNodes[iCurrent].bOpen = true;
            }
        }

        /// <summary>
        /// Returns null when Initial has not run, when either endpoint lies outside the grid, or
        /// when the open list empties before the end cell is selected.
        /// </summary>
        public SimplePathNode[] GetPath(int xstart, int ystart, int xend, int yend)
        {
            if (!bInitialed)
            {
                return null;
            }

            if (!CheckPosition(xstart, ystart))
            {
                return null;
            }

            if (!CheckPosition(xend, yend))
            {
                return null;
            }
            // Clears the flags left by the previous call through its own lists, so the reset costs
            // the size of the last search rather than the whole grid.
            int count = open.Count;
            for (int i = 0; i < count; i++)
            {

                localNodes[open[i]].bOpen = false;
            }

            open.Clear();
            count = close.Count;
            for (int i = 0; i < count; i++)
            {
                localNodes[close[i]].bClose = false;
            }

            close.Clear();
            int start = GetIndex(xstart, ystart);
            int end = GetIndex(xend, yend);
            localNodes[start].g = 0;
            localNodes[start].deapth = 0;
            localNodes[start].h = GetH(start, end);
            open.Add(start);
            localNodes[start].bOpen = true;
            int idx = start;

            while (open.Count != 0 && idx != end)
            {
                idx = open[0];
                int openCount = open.Count;
                // A min of 0 means no candidate has been taken yet in this scan; ties keep the
                // earlier list entry because the test is strict.
                long min = 0;
                for (int i = 0; i < openCount; i++)
                {
                    int index = open[i];
                    if (min == 0 || localNodes[index].f < min)
                    {
                        min = localNodes[index].f;
                        idx = index;

                    }

                }
                if (idx == end)
                {
                    break;
                }

                int currentX = GetX(idx);
                int currentY = GetY(idx);
                // Visits the eight neighbours; cells off the grid, unwalkable in the GridNode
                // array, or already closed are skipped.
                for (int i = -1; i <= 1; i++)
                {
                    for (int j = -1; j <= 1; j++)
                    {
                        if (i == 0 && j == 0)
                        {
                            continue;
                        }
                        var tx = currentX + i;
                        var ty = currentY + j;
                        if (!CheckPosition(tx, ty))
                        {
                            continue;
                        }
                        if (_nodes[tx, ty].Unwalkable)
                        {
                            continue;
                        }

                        if (localNodes[GetIndex(tx, ty)].bClose)
                        {
                            continue;
                        }
                        UpdateData(GetIndex(tx, ty), idx, Math.Abs(tx - currentX) + Math.Abs(ty - currentY), end);
                    }
                }
                // Moving the expanded cell from open to close keeps it from being selected or
                // relaxed again.
                open.Remove(idx);
                localNodes[idx].bOpen = false;
                close.Add(idx);
                localNodes[idx].bClose = true;
            }

            if (idx != end)
            {
                return null;
            }
            // The array holds deapth entries, filled back to front while walking parents until the
            // start, so the start cell is left out. With an end depth of 3, the chain end, parent,
            // grandparent lands in slots 2, 1, 0.
            int deapth = localNodes[end].deapth;
            SimplePathNode[] path = new SimplePathNode[deapth];
            while (end != start && deapth >= 0)
            {
                deapth--;
                path[deapth].x = GetX(end);
                path[deapth].y = GetY(end);
                end = localNodes[end].nParent;
            }
            return path;

        }

        /// <summary>
        /// Bounds test for grid coordinates; returns false before Initial.
        /// </summary>
        private bool CheckPosition(int x, int y)
        {
            if (!bInitialed)
            {
                return false;
            }
            return x >= 0 && x < width && y >= 0 && y < height;
        }






    }
}
