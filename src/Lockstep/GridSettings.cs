/*
 * Holds the map width, height and fixed-point cell size that GridManager.ApplySettings reads.
 * Values are set only through the constructors, and the parameterless one supplies the defaults
 * GridManager falls back to when no settings were assigned.
 */
namespace Lockstep {
    public sealed class GridSettings {
        public int Width { get; private set; }
        public int Height { get; private set; }
        public long GridSize { get; private set; }

        public GridSettings() {
            Init(256, 256, FixedMath.Half);
        }

        public GridSettings(int width, int height, long gridSize)
        {
            this.Init(width, height, gridSize);
        }


        private void Init(int width, int height, long gridSize)
        {
            Width = width;
            Height = height;
            GridSize = gridSize;
        }
    }
}
