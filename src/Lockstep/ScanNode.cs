/*
 * Holds a cell's X and Y, set by Setup, and an agent counter for that cell.
 */
namespace Lockstep
{
    public class ScanNode
    {
        public int X;
        public int Y;
        public int AgentCount;
        public void Setup(int x, int y) {
            X = x;
            Y = y;
        }
    }
}
