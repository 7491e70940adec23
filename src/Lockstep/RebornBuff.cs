/*
 * When the buff ends, revives the target facing up at a random free grid cell, or at the zero
 * position when no cell is free.
 */
using Configuration;
using UnityEngine;

namespace Lockstep
{
    public class RebornBuff : Buff
    {
        protected override void OnDeactivate(LSAgent Target)
        {
            var gridManager = ManagerContext.GetManager(Managers.GridManager) as GridManager;
            var availableGridCount = gridManager.AvailableGridsCount;

            // This default zero vector becomes the respawn point when no cell is free.
            var newPos = new Vector2d();
            if (availableGridCount > 0)
            {
                var randomIndex = RandRange.RangedRandom(0, availableGridCount);
                var grid = gridManager.AvailableGrids[randomIndex];
                
                newPos.x = gridManager.GetWorldX(grid.GridX);
                newPos.y = gridManager.GetWorldY(grid.GridY);
            }
      
            Target.Reborn(newPos, Vector2d.up);
        }
    }

}
