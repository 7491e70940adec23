/*
 * Marks the grid cells under a static body as obstacles. OnLateInitialize converts the body's
 * bounds to grid indices and adds an obstacle to every valid cell in that inclusive rectangle. It
 * records each cell, so RemoveLastCoordinates can remove exactly those marks.
 */
using UnityEngine;
using FastCollections;
using Lockstep;

public class Blocker : EnvironmentObject
{
    private FastList<GridNode> LastCoordinates = new FastList<GridNode>();

    public LSBody CachedBody { get; private set; }

    protected override void OnLateInitialize()
    {
        CachedBody = GetComponent<UnityLSBody>().InternalBody;

        GridManager gm = ManagerContext.GetManager(Managers.GridManager) as GridManager;
        int minX = gm.GetGridX(CachedBody.XMin);
        int maxX = gm.GetGridX(CachedBody.XMax);
        int minY = gm.GetGridY(CachedBody.YMin);
        int maxY = gm.GetGridY(CachedBody.YMax);

        // The bounds are inclusive, so minX 2 and maxX 4 mark three columns; cells outside the
        // grid are skipped by CheckValid.
        for (int x = minX; x <= maxX; ++x)
        {
            for (int y = minY; y <= maxY; ++y)
            {
                if (gm.CheckValid(x, y))
                {
                    var node = gm.Grids[x, y];
                    node.AddObstacle();
                    LastCoordinates.Add(node);
                }
            }
        }
    }

    public void RemoveLastCoordinates()
    {
        for (int i = 0; i < LastCoordinates.Count; ++i)
        {
            var node = LastCoordinates[i];
            node.RemoveObstacle();
        }
        LastCoordinates.FastClear();
    }
}
