/*
 * Runs the minefield minigame. Entering the start trigger while no game runs resets the hit count
 * and scatters numMines pooled mines at random inside the four boundary points, keeping them
 * minDistance apart where a spot can be found. Each mine hit calls playerHit, which counts the hit
 * and throws the player vehicle upward. Entering the end trigger finishes the game, compares hits
 * with the stored best (fewer is better) and returns the mines to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class MineField : MonoBehaviour {

    public int numMines = 200;
    /// <summary>
    /// Placement attempts per mine. If every attempt fails, the mine stays at the position of
    /// source_object.
    /// </summary>
    public int numTries = 40;
    public float minDistance = 32f;
    public List<Mine> spawnList = new List<Mine>();

    public Transform leftPoint;
    public Transform rightPoint;
    public Transform frontPoint;
    public Transform backPoint;

    private bool gameInProgress = false;
    public Mine source_object;
    public GameObject respawnPoint;

    Vector3 cachedPos = Vector3.zero;

    public static MineField self = null;

    int numHits = 0;

    public float getLeft { get { return leftPoint.position.x; } }
    public float getRight { get { return rightPoint.position.x; } }
    public float getFront { get { return frontPoint.position.z; } }
    public float getBack { get { return backPoint.position.z; } }

    void Start () {
        self = this;
	}

    public static Transform _mineParent;
    bool showedWarning = false;

    public void clearSpawnList()
    {
        for (int i = spawnList.Count - 1; i >= 0; i--)
        {
            PoolManager.unMake(spawnList[i].gameObject);
        }
        spawnList = new List<Mine>();
    }

    /// <summary>
    /// Picks one random point at the front point's height and rejects it if any listed mine lies
    /// within minDistance. Squared distances avoid a square root; for example, 32 becomes 1024. The
    /// list already holds the mine being placed, still at the source position, so points near the
    /// source are rejected too.
    /// </summary>
    public bool tryPos(int maxObj)
    {
        float rPosX = Random.Range(this.getLeft, this.getRight);
        float rPosY = this.frontPoint.position.y;
        float rPosZ = Random.Range(this.getBack, this.getFront);

        float minDistSq = minDistance * minDistance;

        Vector3 mPos = new Vector3(rPosX, rPosY, rPosZ);
        foreach (Mine m in spawnList)
        {
            float distSq = (mPos - m.transform.position).sqrMagnitude;
            if (distSq < minDistSq)
            {
                return false;
            }
        }
        cachedPos = mPos;
        return true;
    }

    /// <summary>
    /// Created on first use and shared statically across instances.
    /// </summary>
    public Transform mineParent
    {
        get
        {
            if (_mineParent == null)
            {
                _mineParent = new GameObject("Mine_Parent").transform;
                _mineParent.transform.position = Vector3.zero;
                _mineParent.transform.localEulerAngles = Vector3.zero;
            }
            return _mineParent;
        }
    }

    /// <summary>
    /// Each try scans the whole list, so later mines cost more. Up to numMines × numTries × list
    /// size distance checks are made.
    /// </summary>
    public void newSpawn()
    {
        this.clearSpawnList();
        for (int i = 0; i < numMines; i++)
        {
            Mine m = PoolManager.make("mine_source").GetComponent<Mine>();
            m.transform.parent = mineParent;
            m.transform.position = source_object.transform.position;
            this.spawnList.Add(m);

            bool foundPos = false;

            cachedPos = source_object.transform.position;
            for (int g = 0; g < numTries; g++)
            {
                if (!foundPos)
                {
                    foundPos = this.tryPos(i);
                    if (foundPos)
                    {
                        m.transform.position = cachedPos;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The push runs from this field's position, not the mine's. The horizontal offset gets y set
    /// to 20, then is scaled to speed 20; for example, (10, y, 0) becomes about (8.9, 17.9, 0).
    /// </summary>
    public void playerHit(GameObject sourceObj)
    {
        numHits++;
        Instructor.flash( TT.red("Hit a mine!  Total: ")+TT.white(numHits+string.Empty));
        if (Motorcycle_Controller.playerCar != null) {
            Motorcycle_Controller.playerCar.hitMine();
            Vector3 direction = Motorcycle_Controller.playerCar.transform.position - transform.position;
            direction.y = 20f;
            direction = direction.normalized * 20f;
            Motorcycle_Controller.playerCar.body.velocity = direction;
        }
    }

    /// <summary>
    /// A start trigger begins a game only if none is running. An end trigger scores only a running
    /// game; otherwise it shows a one-time warning.
    /// </summary>
    public void collided(bool isStartTrigger)
    {
        if (isStartTrigger && !gameInProgress)
        {
            gameInProgress = true;
            numHits = 0;
            this.newSpawn();
            Instructor.flash("Avoid hidden mines - reach the " + TT.green("goal ramp")+"! ");
        }

        if (!isStartTrigger)
        {
            if (gameInProgress)
            {
                gameInProgress = false;
                // -1 means no record yet. For example, a best of 3 and 2 hits gives a new record.
                int bestScore = PlayerPrefs.GetInt("best_mine_score",-1);
                if (numHits < bestScore || (bestScore == -1)) {
                    bestScore = numHits;
                    PlayerPrefs.SetInt("best_mine_score", bestScore);
                    PlayerPrefs.Save();
                    Instructor.flash(TT.green("New Record!"));
                }else {
                    Instructor.flash(TT.green("Finished!"));
                }
                Instructor.flash(TT.white("Score: ")+TT.green(numHits + string.Empty) + TT.white(" hits!")+TT.white("  Best: ")+TT.green(bestScore+string.Empty));
                this.clearSpawnList();
            }else {
                if (!showedWarning) {
                    showedWarning = true;
                    Instructor.flash("Please start a new game at the other side!");
                }
            }
        }
    }

    /// <summary>
    /// A distance of 0 marks "nothing found", so the result is source_object when no unexploded
    /// mine exists.
    /// </summary>
    public Mine getClosestMine(Vector3 targetPosition) {
        Mine bestMine = source_object;
        float bestDist = 0;
        foreach(Mine m in spawnList) {
            if ((m != null) && (!m.asploded)) {
                float dist = (m.transform.position - targetPosition).sqrMagnitude;
                if ((dist < bestDist) || (bestDist == 0)) {
                    bestMine = m;
                    bestDist = dist;
                }
            }
        }
        return bestMine;
    }

}
