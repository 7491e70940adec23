/*
 * Holds the per-cell search state for a grid path search: flat index, open and closed flags,
 * parent and cost f = g + h.
 */
using UnityEngine;

namespace Lockstep
{
    internal struct PathNode
    {
        public int index;

        public int width;

        public int deapth;

        public long g;

        public long h;

        public bool bOpen;

        public bool bClose;

        public int nParent;

        /// <summary>
        /// With width 5, index 13 gives x 3 and y 2.
        /// </summary>
        public int x { get { return index % width; } }

        public int y { get { return index / width; } }

        public long f { get { return g + h; } }
    }
}
