using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A collectable coin of a type 0-4. The player car collects it once and for good: it is saved in
/// PlayerPrefs under a key of its own and stays hidden in later runs. The statics count the
/// level's coins, the saved coins and the level's missions.
/// </summary>
public class CollectyCoin : CObject {

    public int coinType = 0;

    private bool collected = false;
    private string saveKey;

    private static readonly string[] plainNames = new string[] { "NOS", "Sapphires", "Stars", "Emeralds", "Rubies" };
    public static string[] typeNames = new string[] { "NOS", "Sapphires", "Stars", "Emeralds", "Rubies" };

    private static List<CollectyCoin> levelCoins = new List<CollectyCoin>();
    private static int[] collectedCache;
    private static bool missionCacheDirty = true;
    private static int missionCache;
    private static int completeMissionCache;

    void Awake() {
        levelCoins.Add(this);
        // The saved counts are read again for a new level.
        collectedCache = null;
        // New coins come with a new level, which has its own missions.
        missionCacheDirty = true;
    }

    void OnDestroy() {
        levelCoins.Remove(this);
    }

    public override void Start() {
        base.Start();
        saveKey = "coin_" + coinType + "_" + name + "_" + Mathf.RoundToInt(transform.position.x) + "_" + Mathf.RoundToInt(transform.position.z);
        if (PlayerPrefs.GetInt(saveKey, 0) == 1) {
            hide();
        }
    }

    // A collected coin stays hidden when its grid cell is shown again.
    protected override bool secondaryCheck() {
        return !collected;
    }

    private void hide() {
        collected = true;
        showMesh(false);
        if (collider != null) { collider.enabled = false; }
    }

    public void OnTriggerEnter(Collider inColl) {
        if (collected || Motorcycle_Controller.playerCar == null) { return; }
        if (!CarFromCollider(inColl)) { return; }

        PlayerPrefs.SetInt(saveKey, 1);
        int count = getNumCollectedCoins(coinType) + 1;
        PlayerPrefs.SetInt("coins_collected_" + coinType, count);
        PlayerPrefs.Save();
        collectedCache[coinType] = count;
        hide();
        Debug.Log("[Coin] collected " + name + " (type " + coinType + "): " + count + " saved, " + getNumCoins(coinType, true) + " left of " + getNumCoins(coinType, false));
    }

    /// <summary>
    /// Coins of a type in the level. onlyUncollected false (what Instructor passes, beside the
    /// collected count) counts every coin of the type; true counts those still to collect.
    /// </summary>
    public static int getNumCoins(int inType, bool onlyUncollected) {
        int rval = 0;
        for (int i = 0; i < levelCoins.Count; i++) {
            if (levelCoins[i].coinType == inType && !(onlyUncollected && levelCoins[i].collected)) {
                rval++;
            }
        }
        return rval;
    }

    /// <summary>
    /// Coins of a type collected so far, saved across restarts.
    /// </summary>
    public static int getNumCollectedCoins(int inType) {
        if (collectedCache == null) {
            collectedCache = new int[plainNames.Length];
            for (int i = 0; i < collectedCache.Length; i++) {
                collectedCache[i] = PlayerPrefs.GetInt("coins_collected_" + i, 0);
            }
        }
        return collectedCache[inType];
    }

    public static int numMissions {
        get {
            updateMissionCache();
            return missionCache;
        }
    }

    /// <summary>
    /// Missions in the level with all four stars.
    /// </summary>
    public static int numCompleteMissions {
        get {
            updateMissionCache();
            return completeMissionCache;
        }
    }

    private static void updateMissionCache() {
        if (!missionCacheDirty) { return; }
        missionCacheDirty = false;
        Object[] missions = Object.FindObjectsOfType(typeof(MissionHandler));
        missionCache = missions.Length;
        completeMissionCache = 0;
        for (int i = 0; i < missions.Length; i++) {
            if (((MissionHandler)missions[i]).currentCompletion == MissionHandler.CompletionTypes.FourStar) {
                completeMissionCache++;
            }
        }
    }

    /// <summary>
    /// Called when a mission ends, so the mission counts are read again.
    /// </summary>
    public static void dirtyCache() {
        missionCacheDirty = true;
    }

    /// <summary>
    /// Gives each type name the colour its counts are shown in.
    /// </summary>
    public static void updateNames() {
        typeNames[0] = TT.blue(plainNames[0]);
        typeNames[1] = TT.realBlue(plainNames[1]);
        typeNames[2] = TT.yellow(plainNames[2]);
        typeNames[3] = TT.green(plainNames[3]);
        typeNames[4] = TT.red(plainNames[4]);
    }
}
