/*
 * One grid cell of a path returned by GridManager.GetPath: its column and row.
 */
namespace Lockstep
{
    public struct SimplePathNode
    {
        public int x;
        public int y;
    }
}
