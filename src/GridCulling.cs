using UnityEngine;

/// <summary>
/// The level's culling grid: x and z from -1000 to 1000 in cells of 200 m, numbered
/// row * xSize + column (row along z). The bounds are those of the cell last asked for.
/// </summary>
public static class GridCulling {

    public const float minPos = -1000f;
    public const float maxPos = 1000f;
    public const float cellSize = 200f;

    public static bool initialised = false;
    public static int xSize = 10;
    public static int size = 100;

    public static float lowBoundX = -1;
    public static float highBoundX = -1;
    public static float lowBoundY = 1;
    public static float highBoundY = 1;

    public static void initialise() {
        xSize = Mathf.CeilToInt((maxPos - minPos) / cellSize);
        size = xSize * xSize;
        initialised = true;
    }

    /// <summary>
    /// The index of the cell holding (x, z), or -1 outside the grid.
    /// </summary>
    public static int getGridForPosition(float x, float z) {
        if (!initialised) { initialise(); }
        int column = Mathf.FloorToInt((x - minPos) / cellSize);
        int row = Mathf.FloorToInt((z - minPos) / cellSize);

        lowBoundX = minPos + column * cellSize;
        highBoundX = lowBoundX + cellSize;
        lowBoundY = minPos + row * cellSize;
        highBoundY = lowBoundY + cellSize;

        if (column < 0 || column >= xSize || row < 0 || row >= xSize) {
            return -1;
        }
        return row * xSize + column;
    }
}
