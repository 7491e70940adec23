/*
 * Keeps the map size and cell size as serialized inspector fields. When applied, it wraps them in
 * a new GridSettings and assigns it to GridManager.Settings, which flags the grid for regeneration
 * on the manager's next LateInitialize. Saving does nothing.
 */
using UnityEngine;

namespace Lockstep {
    public sealed class GridSettingsSaver : EnvironmentSaver {
        [SerializeField] private int _mapWidth= 100;
        [SerializeField] private int _mapHeight = 100;
        [SerializeField] [FixedNumber(false, false, 0L, FixedMath.One)] private long _gridSize = FixedMath.Half;

        public int MapWidth { get { return _mapWidth; } }
        public int MapHeight { get { return _mapHeight; } }
        public long GridSize { get { return _gridSize; } }

        protected override void OnSave() {
        }

        protected override void OnApply()
        {
            var gm = ManagerContext.GetManager(Managers.GridManager) as GridManager;
            var settings = new GridSettings(MapWidth, MapHeight,GridSize);
            gm.Settings = settings;
        }
    }
}
