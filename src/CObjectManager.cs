/*
 * Culls objects over a grid of cells from GridCulling. Objects register into a cell by position.
 * Each physics step, FixedUpdate finds up to five cells around the player and the camera view and
 * enables them through enableGrid. Cells that left that set are disabled 2.48 seconds later. Each
 * cell holds two lists: zombie objects get showMesh, and possibly Tick, on every visit, while the
 * other list is refreshed only when the cell changes state or when refreshVisibleGrids is raised
 * by a registration or move. All state is static, and the cell lists are created on the first
 * registration.
 */
using UnityEngine;
using System.Collections.Generic;

public class CObjectManager : MonoBehaviour {
    
    public static CObjectManager self;
	
    public static List<CObject> objects = new List<CObject>();
    public static List<List<CObject>> gridObjects = new List<List<CObject>>();
    public static List<List<CObject>> zombieObjects = new List<List<CObject>>();
    public static List<float> gridTimes = new List<float>();
    public static List<bool> gridEnabled = new List<bool>();
    private static List<bool> gridInitialised = new List<bool>();

    public static int carGrid = -1;
    public static int camGridForward = -1;
    public static int camGridDoubleForward = -1;
    public static int camGridRight = -1;
    public static int camGridLeft = -1;

    private static int lastCarGrid = -1;
    private static int lastCamGridForward = -1;
    private static int lastCamGridDoubleForward = -1;
    private static int lastCamGridRight = -1;
    private static int lastCamGridLeft = -1;

    

    private static bool canTick = false;
    private static bool refreshVisibleGrids = false;
    private static int tickyTick = 0;

    public static Vector3 horzCamForward = Vector3.forward;
    public static Vector3 horzCamPosition = Vector3.zero;

    private void Start() {
        if (self != null) {
            Debug.LogError("Duplicate CObjectManager instance...");
        } else {
            self = this;
        }
    }

    public static int numActiveGrids {
        get {
            int rval = 0;
            for (int i = 0; i < gridEnabled.Count; i++) {
                if (gridEnabled[i]) { rval++; }
            }
            return rval;
        }
    }

    /// <summary>
    /// Writes "O" or "X" per cell, a comma and the first character of its timer text, so -1 gives
    /// "-" and 12.5 gives "1". A line break follows every GridCulling.xSize cells.
    /// </summary>
    public static string getDebugString {
        get {
            string rval = string.Empty;
            for (int i = 0; i < gridEnabled.Count; i++) {
                rval += gridEnabled[i] ? "O" : "X";
                rval += ",";

                rval += gridTimes[i].ToString()[0].ToString();

                rval += " ";
                if ((i % GridCulling.xSize) == GridCulling.xSize - 1) {
                    rval += "\n";
                }
            }
            return rval;
        }
    }
    public static void ResetTraffic() {
        // Vehicles are collected first and reset afterwards. A CVehicle reset may move the vehicle
        // between these lists, which would disturb the loops if it happened inside them.
        List<CObject> myAutos = new List<CObject>();
        for (int i = 0; i < zombieObjects.Count; i++) {
            for (int j = 0; j < zombieObjects[i].Count; j++) {
                if (zombieObjects[i][j] != null && zombieObjects[i][j] is CVehicle) {
                    myAutos.Add(zombieObjects[i][j]);
                }
            }
        }
        foreach (CObject myObj in myAutos) {
            myObj.ResetObject();
        }
    }

    public static bool debugEverything = false;
    /// <summary>
    /// On each call, zombies get showMesh. One that ends hidden on a disabling call is reset, and a
    /// visible one is ticked only with doTick while ticking is allowed. Null entries are removed in
    /// place, with i stepped back so the next entry is not skipped.
    /// </summary>
    private static void enableGrid(int inGrid, bool inVal, bool doTick = false) {
        if (inGrid == -1) { return; }
        if (inGrid > gridObjects.Count) { return; }

        for (int i = 0; i < zombieObjects[inGrid].Count; i++) {
            if (zombieObjects[inGrid][i] == null) {
                zombieObjects[inGrid].RemoveAt(i);
                i--;
            } else {
                bool rval = zombieObjects[inGrid][i].showMesh(inVal);
                if (!inVal && !rval) {
                    zombieObjects[inGrid][i].ResetObject();
                }

                tickyTick++;
                if (canTick && doTick && rval) {
                    zombieObjects[inGrid][i].Tick();
                }
            }
        }

        // Any visit cancels a pending disable timer, so a cell that comes back into view in time
        // stays on.
        gridTimes[inGrid] = -1;

        // Non-zombie objects get the state only on the first visit, on an on/off change, or while
        // refreshVisibleGrids is set.
        bool action = !gridInitialised[inGrid] || inVal != gridEnabled[inGrid] || refreshVisibleGrids;

        gridEnabled[inGrid] = inVal;
        gridInitialised[inGrid] = true;

        if (!action) { return; }

        for (int i = 0; i < gridObjects[inGrid].Count; i++) {
            if (gridObjects[inGrid][i] == null) {
                gridObjects[inGrid].RemoveAt(i);
                i--;
            } else {
                gridObjects[inGrid][i].showMesh(inVal);
            }
        }
    }

    private static void checkStillEnabled(int inGrid) {
        // Schedules a disable for a cell from last step that is in none of this step's five cells
        // and has no timer running yet.
        if (inGrid == -1) { return; }

        if (inGrid != carGrid && inGrid != camGridForward && inGrid != camGridLeft && inGrid != camGridRight && inGrid != camGridDoubleForward && gridTimes[inGrid] == -1) {
            gridTimes[inGrid] = Time.time + 2.48f;
        }
    }
    private static void updateGridTimes() {
        // A positive value is a pending deadline; -1 means no timer.
        for (int i = 0; i < gridTimes.Count; i++) {
            float val = gridTimes[i];
            if (val > 0) {
                if (Time.time > val) {
                    enableGrid(i, false);
                    gridTimes[i] = -1f;
                }
            }
        }
    }

    public void FixedUpdate() {

        if (CObject.goodToGo) {
            CObject.lastPlayerX = Motorcycle_Controller.playerCar._thisTransform.position.x;
            CObject.lastPlayerZ = Motorcycle_Controller.playerCar._thisTransform.position.z;
        }else {
            CObject.resetZombieList();
        }

        canTick = StateManager.carSelectAvailable;

        Camera cam = CamEffects.currentCamera;
        if (cam) {
            Vector3 normPos = cam.transform.position;
            Vector3 normForward = cam.transform.forward;

            Vector3 itemForward = normForward;

            // Cells are chosen at the player's position, at 80 and 140 units along the camera
            // forward, and along forward ± right scaled by 60. Because forward + right has length
            // about 1.41, the side points sit about 85 units out at 45 degrees.
            carGrid = GridCulling.getGridForPosition(CObject.lastPlayerX, CObject.lastPlayerZ);

            // Flattened camera forward and position, read by subclass view-cone checks.
            horzCamForward = normForward;
            horzCamForward.y = 0f;
            horzCamForward.Normalize();

            horzCamPosition = cam.transform.position;

            Vector3 itemRight = normForward + cam.transform.right;
            Vector3 itemLeft = normForward + (cam.transform.right * -1f);

            normForward *= 80f;
            itemForward *= 140f;
            itemRight *= 60f;
            itemLeft *= 60f;

            normForward += normPos;
            itemForward += normPos;
            itemRight += normPos;
            itemLeft += normPos;

            camGridForward = GridCulling.getGridForPosition(normForward.x, normForward.z);
            camGridDoubleForward = GridCulling.getGridForPosition(itemForward.x, itemForward.z);
            camGridRight = GridCulling.getGridForPosition(itemRight.x, itemRight.z);
            camGridLeft = GridCulling.getGridForPosition(itemLeft.x, itemLeft.z);
        }

        if (debugEverything) {
            for (int i = 0; i < gridTimes.Count; i++) {
                enableGrid(i, true);
                gridTimes[i] = 10f;
            }
        }

        // These compare last step's cells with the ones just computed, so they must run before the
        // last* fields are overwritten below.
        checkStillEnabled(lastCamGridForward);
        checkStillEnabled(lastCamGridDoubleForward);
        checkStillEnabled(lastCarGrid);
        checkStillEnabled(lastCamGridLeft);
        checkStillEnabled(lastCamGridRight);

        updateGridTimes();

        flick(new int[] { camGridForward, carGrid, camGridLeft, camGridRight, camGridDoubleForward });
        // Cleared only after every visit of this step has pushed state to the non-zombie objects.
        refreshVisibleGrids = false;

        lastCarGrid = carGrid;
        lastCamGridForward = camGridForward;
        lastCamGridDoubleForward = camGridDoubleForward;
        lastCamGridLeft = camGridLeft;
        lastCamGridRight = camGridRight;
    }

    private void flick(int[] inVals) {
        // Enables each distinct cell once and ticks its zombies. Later copies of a handled cell
        // are blanked to -1, so {12, 12, 13, -1, 14} visits 12, 13 and 14 once each. The array
        // passed in is modified, so each call builds a new one.
        for (int i = 0; i < inVals.Length; i++) {
            if (inVals[i] != -1) {
                enableGrid(inVals[i], true, true);
                for (int j = i; j < inVals.Length; j++) {
                    if (j != i && inVals[j] == inVals[i]) {
                        inVals[j] = -1;
                    }
                }
            }
        }
    }

    // move object from grid A to grid B
    public static void moveObject(CObject inObject, int newGrid = -1) {
        // Removes the object from its cell's lists and notes whether it was a zombie. With newGrid
        // -1 it becomes always-enabled and is re-registered into objects, outside any cell.
        // Otherwise the old cell is revisited with its current state, and the object joins the new
        // cell with its zombie membership kept.
        if (inObject == null) { return; }
        if (inObject.myGridValue == -1 || inObject.myGridValue >= gridObjects.Count) { return; }
        if (gridObjects[inObject.myGridValue] != null) {
            gridObjects[inObject.myGridValue].Remove(inObject);
        }


        bool isZombieObject = false;
        if (zombieObjects[inObject.myGridValue].Contains(inObject)) {
            isZombieObject = true;
            zombieObjects[inObject.myGridValue].Remove(inObject);
        }

        if (newGrid == -1) {
            inObject.m_alwaysEnabled = true;
            registerObject(inObject);
        } else {
            // gotta update the grid being left if it's still enabled
            int oldgrid = inObject.myGridValue;
            inObject.myGridValue = newGrid;
            enableGrid(oldgrid, gridEnabled[oldgrid]);
            refreshVisibleGrids = true;
            gridObjects[newGrid].Add(inObject);
            if (isZombieObject) {
                zombieObjects[newGrid].Add(inObject);
            }
        }

    }

    // GRID RELATED
    private static bool createdGrids = false;

    private static void createGrids() {
        // Adds one entry per cell to every per-cell list, initialising GridCulling first when
        // needed. The flag limits this to a single run.
        if (createdGrids) { return; }
        createdGrids = true;

        if (!GridCulling.initialised) { GridCulling.initialise(); }
        for (int i = 0; i < GridCulling.size; i++) {
            gridObjects.Add(new List<CObject>());
            zombieObjects.Add(new List<CObject>());
            gridTimes.Add(-1);
            gridEnabled.Add(false);
            gridInitialised.Add(false);
        }
    }

    public static void registerObject(CObject inObject) {
        if (!createdGrids) { createGrids(); }

        if (objects.Contains(inObject)) {
            Debug.Log("Duplicate object registration : " + inObject);
            return;
        }

        if (inObject.m_alwaysEnabled) {
            objects.Add(inObject);
            return;
        }

        int myGrid = GridCulling.getGridForPosition(inObject.transform.position.x, inObject.transform.position.z);
        inObject.myGridValue = myGrid;
        // Set on the first registration only and kept through later moves.
        if (inObject.originalGridValue == -1) {
            inObject.originalGridValue = myGrid;
        }
        
        inObject.lowBoundX = GridCulling.lowBoundX;
        inObject.lowBoundY = GridCulling.lowBoundY;
        inObject.highBoundX = GridCulling.highBoundX;
        inObject.highBoundY = GridCulling.highBoundY;

        if (inObject.isZombie) {
            zombieObjects[myGrid].Add(inObject);
        }else {
            gridObjects[myGrid].Add(inObject);
        }

        // Makes the next visit of each cell push state to its non-zombie objects, including the
        // new one.
        refreshVisibleGrids = true;
    }
}
