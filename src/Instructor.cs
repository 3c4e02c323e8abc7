/*
 * Runs the HUD message area and tracks vehicle unlocks. FixedUpdate does its work on every tenth
 * physics step, or at once after the skip flag is set. While a flashed message is counting down,
 * it only runs the countdown. Otherwise, while the player vehicle is grounded, it adds the
 * distance moved to a total kept in PlayerPrefs, refreshes the time or distance label and the coin
 * label, and passes current and last-seen counts to checkUnlocks. flash and doFlash scroll text
 * through three lines and hide the distance and coin labels until the countdown ends.
 * isCarUnlocked holds the thresholds that checkUnlocks, carUnlocked and tryCar all use.
 */
using UnityEngine;

public class Instructor : MonoBehaviour {


    /// <summary>
    /// Set in Start, so it points at the most recently started instance. The static entry points
    /// flash, forceCheck and stopFlashing do nothing while it is null.
    /// </summary>
    public static Instructor self;
    /// <summary>
    /// Three-line scroll: doFlash writes the newest text to line1 and shifts older text down into
    /// line2, then a faded copy into line3.
    /// </summary>
    public UILabel	line1;
    public UILabel	line2;
    public UILabel	line3;
    public UILabel	distanceLabel;
    public UILabel	NOSLabel;
    /// <summary>
    /// carButton0 is shown at Start. Buttons 1 to 8 are each shown when their vehicle unlocks and
    /// hidden again when the message countdown expires.
    /// </summary>
    public GameObject  carButton0;
    public GameObject  carButton1;
    public GameObject  carButton2;
    public GameObject  carButton3;
    public GameObject  carButton4;
    public GameObject  carButton5;
    public GameObject  carButton6;
    public GameObject  carButton7;
    public GameObject  carButton8;

    /// <summary>
    /// A zero vector stands for "no previous sample", so the first grounded pass adds no distance.
    /// </summary>
    private Vector3 lastPos = Vector3.zero;
    /// <summary>
    /// Seconds left on the flashed message. Each throttled pass subtracts ten fixed steps' worth of
    /// time, so it tracks elapsed game time. For example, 3.14 at a 0.02 s step drops by 0.2 per
    /// pass and runs out after 16 passes.
    /// </summary>
    public float currentTime = 0f;
    /// <summary>
    /// Backing text for line1, line2 and line3, in that order.
    /// </summary>
    private string string1 = string.Empty;
    private string string2 = string.Empty;
    private string string3 = string.Empty;

    public static bool showingUnlock;
    /// <summary>
    /// Cache for distanceDriven. It is reread from PlayerPrefs only when distanceCacheDirty is set.
    /// </summary>
    static float _distanceDriven = 0f;
	/// <summary>
	/// The setter writes to PlayerPrefs and marks the cache dirty, so the next get returns the
	/// stored float. The value reaches disk only when saveDistanceDriven or another
	/// PlayerPrefs.Save call runs.
	/// </summary>
	public	static float				distanceDriven {
		get {
            if (distanceCacheDirty) {
                distanceCacheDirty = false;
                _distanceDriven = PlayerPrefs.GetFloat("distance_driven", 0.0f);
            }
            return _distanceDriven;
		}
		set {
            distanceCacheDirty = true;
			PlayerPrefs.SetFloat("distance_driven", value);
		}
	}

    /// <summary>
    /// PlayerPrefs.Save flushes every pending pref, not just the distance.
    /// </summary>
    public static void saveDistanceDriven() {
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True from Start until the first pass that shows no message. That pass records baselines
    /// without calling checkUnlocks, so values that are already past a threshold do not count as
    /// new unlocks.
    /// </summary>
    private bool firstFrame = false;
    /// <summary>
    /// Baselines from the last pass with no message showing. checkUnlocks compares against them so
    /// that each unlock fires only when a threshold is crossed.
    /// </summary>
    private float lastDistance = 0f;
    private int lastNosCount = 0;
    private int lastNosCount1 = 0;
    private int lastNosCount3 = 0;
    private int _lastNumCompletedMissions = 0;
    /// <summary>
    /// Total number of type-0 coins, shown as the denominator of the coin label.
    /// </summary>
    private int NO2Max;
    /// <summary>
    /// Counts physics steps for the one-in-ten throttle.
    /// </summary>
    private int fixedStepCount = 0;
    /// <summary>
    /// Set by forceCheck and stopFlashing. It bypasses both the throttle and the countdown branch,
    /// and is cleared only once a grounded player vehicle is processed.
    /// </summary>
    private static  bool skip_timer_once = false;

    /// <summary>
    /// Starts dirty so that the first read loads the stored distance.
    /// </summary>
    private static bool distanceCacheDirty = true;

	/// <summary>
	/// The init flash writes empty text without showing the lines or starting the countdown. It
	/// still hides the distance and coin labels, which come back on the first grounded pass with no
	/// timer running.
	/// </summary>
	void Start () {
        self = this;
        firstFrame = true;
        lastDistance = distanceDriven;
        doFlash(string.Empty, true, false);
        carButton0.gameObject.SetActive(true);
        carButton1.gameObject.SetActive(false);
        carButton2.gameObject.SetActive(false);
        carButton3.gameObject.SetActive(false);
        carButton4.gameObject.SetActive(false);
        carButton5.gameObject.SetActive(false);
        carButton6.gameObject.SetActive(false);
        carButton7.gameObject.SetActive(false);
        carButton8.gameObject.SetActive(false);
        showingUnlock = false;
	}

    /// <summary>
    /// Runs a full pass right away, skipping both the step throttle and the countdown branch.
    /// </summary>
    public static void forceCheck() {
        skip_timer_once = true;
        if (self != null) {
            self.FixedUpdate();
        }
    }

    /// <summary>
    /// doneNosLabel forces the first coin-label write. Each doneUnlock flag keeps its vehicle's
    /// unlock from firing more than once for this instance.
    /// </summary>
    bool doneNosLabel = false;
    bool doneUnlock1 = false;
    bool doneUnlock2 = false;
    bool doneUnlock3 = false;
    bool doneUnlock4 = false;
    bool doneUnlock5 = false;
    bool doneUnlock6 = false;
    bool doneUnlock7 = false;
    bool doneUnlock8 = false;
    public static bool didCarWarning = false;
	/// <summary>
	/// Two phases: while a message timer is positive it only counts down; otherwise it does
	/// distance, labels and unlock checks.
	/// </summary>
	public void FixedUpdate () {
        fixedStepCount++;
        // At Unity's default 0.02 s step, this lets the body run five times a second.
        if ((fixedStepCount % 10 != 0) && !skip_timer_once) { return; }
        

        // Holding U sets the stored distance to 4800, which is 200 below vehicle 1's 5000
        // threshold.
        if (Input.GetKey(KeyCode.U)) {
            Debug.Log("Key U");
            distanceDriven = 4800f;
        }

        // While the timer runs, no distance is added and no labels refresh, unless the skip flag
        // forces the other branch.
        if (currentTime > 0f && !skip_timer_once) {
            currentTime -= Time.fixedDeltaTime * 10f;
            // On expiry, the three lines and unlock buttons 1 to 8 are hidden and the unlock lock
            // is released. carButton0 stays as it is.
            if (currentTime <= 0f) {
                if (line1.gameObject.activeSelf) { line1.gameObject.SetActive(false); }
                if (line2.gameObject.activeSelf) { line2.gameObject.SetActive(false); }
                if (line3.gameObject.activeSelf) { line3.gameObject.SetActive(false); }
                if (carButton1.activeSelf) { carButton1.gameObject.SetActive(false); }
                if (carButton2.activeSelf) { carButton2.gameObject.SetActive(false); }
                if (carButton3.activeSelf) { carButton3.gameObject.SetActive(false); }
                if (carButton4.activeSelf) { carButton4.gameObject.SetActive(false); }
                if (carButton5.activeSelf) { carButton5.gameObject.SetActive(false); }
                if (carButton6.activeSelf) { carButton6.gameObject.SetActive(false); }
                if (carButton7.activeSelf) { carButton7.gameObject.SetActive(false); }
                if (carButton8.activeSelf) { carButton8.gameObject.SetActive(false); }
                showingUnlock = false;
            }
        } else {

            // Nothing accrues while airborne. Because lastPos keeps the last grounded sample, the
            // displacement across a jump is added on landing if it is under 44.
            if ((Motorcycle_Controller.playerCar != null) && (Motorcycle_Controller.playerCar.isGrounded)) {

                skip_timer_once = false;
                Vector3 tempPos = Motorcycle_Controller.playerCar.transform.position;

                // Only the exact zero vector counts as the sentinel.
                if (lastPos.x == 0 && lastPos.y == 0 && lastPos.z == 0) {
                    lastPos = tempPos;
                }

                float distMoved = (Motorcycle_Controller.playerCar.transform.position - lastPos).magnitude;

                // Moves of 44 or more between samples (such as a respawn) are dropped, but lastPos
                // still moves to the new spot.
                if (distMoved < 44f) {
                    distanceDriven += distMoved;
                }
                lastPos = tempPos;

                // Saves when the total crosses a 100-unit boundary past lastDistance. For example,
                // 1299 to 1301 gives 12 and 13, so it saves. Since lastDistance is frozen while a
                // message shows, this can save on every pass until the baseline catches up.
                int newDist = Mathf.FloorToInt(distanceDriven / 100f);
                int lastDist = Mathf.FloorToInt(lastDistance / 100f);
                if(newDist > lastDist) {
                    saveDistanceDriven();
                }

                int mDist = Mathf.FloorToInt(distanceDriven);

                // A running evaluation takes precedence over the mission for the time shown.
                if((MissionManager.currentMission != null) || ((MissionStarter.self != null) && MissionStarter.self.doingEval)) {
                    float timeLeft = 0f;
                    if ((MissionStarter.self != null) && MissionStarter.self.doingEval) {
                        timeLeft = MissionStarter.currentMission.preFinishTime();
                    } else {
                        timeLeft = MissionManager.currentMission.getTimeLeft();
                    }
                    string tempString = "Time: ";
                    string addOn = TT.formatTime(timeLeft);
                    // Colour bands: above 20 blue, above 10 green, above 5 yellow, otherwise red.
                    // For example, 7.5 s shows yellow.
                    if (timeLeft > 20f) {
                        tempString += TT.blue(addOn);
                    } else {
                        if (timeLeft > 10f) {
                            tempString += TT.green(addOn);
                        } else {
                            if (timeLeft > 5f) {
                                tempString += TT.yellow(addOn);
                            } else {
                                tempString += TT.red(addOn);
                            }
                        }
                    }
                    distanceLabel.text = tempString;
                } else {
                    // mDist is whole metres, so 12345.6 m shows as 12.345 km before TT formatting.
                    distanceLabel.text = TT.white(TT.newFormatDistance(mDist / 1000f) + " km");
                }

                NO2Max = CollectyCoin.getNumCoins(0, false);
                int currentNumCompletedMissions = CollectyCoin.numCompleteMissions;

                int nosCount0 = CollectyCoin.getNumCollectedCoins(0);
                int nosCount1 = CollectyCoin.getNumCollectedCoins(1);
                int nosCount2 = CollectyCoin.getNumCollectedCoins(2);
                int nosCount3 = CollectyCoin.getNumCollectedCoins(3);
                int nosCount4 = CollectyCoin.getNumCollectedCoins(4);

                // Rewritten only when the type-0 count changes, or once at the start.
                if ((nosCount0 != lastNosCount) || !doneNosLabel) {
                    doneNosLabel = true;
                    NOSLabel.text = nosCount0 + string.Empty + TT.blue("/") + NO2Max + string.Empty;
                }

                // A message flashed during this pass (a mission running out of time) stays up.
                if (currentTime <= 0f) {
                // The coin label is restored only in stunt mode.
                if (!distanceLabel.gameObject.activeSelf) { distanceLabel.gameObject.SetActive(true); }
                if (!NOSLabel.gameObject.activeSelf && Screen_Manager.currentlyStunt) { NOSLabel.gameObject.SetActive(true); }

                if (line3.gameObject.activeSelf) { line3.gameObject.SetActive(false); }
                if (line2.gameObject.activeSelf) { line2.gameObject.SetActive(false); }
                if (line1.gameObject.activeSelf) { line1.gameObject.SetActive(false); }
                }

                // A message counts as showing during a mission, during an evaluation, or while a
                // flash timer is positive.
                bool showingMessage = (MissionManager.currentMission != null) || ( (MissionStarter.self != null) && MissionStarter.self.doingEval) || (currentTime > 0f);
                if (!showingMessage) {
                    // On the first such pass there is no baseline yet, so unlock checks are
                    // skipped.
                    if(!firstFrame) {
                        checkUnlocks(nosCount0, lastNosCount, distanceDriven, lastDistance, nosCount1, nosCount2, nosCount3, nosCount4, currentNumCompletedMissions, _lastNumCompletedMissions);
                    }
                    firstFrame = false;
                }

                // Baselines advance only when nothing is showing, so progress made during a
                // mission is compared once it ends, and its unlocks fire then.
                if (firstFrame || !showingMessage) {
                    lastDistance = distanceDriven;
                    lastNosCount = nosCount0;
                    lastNosCount1 = nosCount1;
                    lastNosCount3 = nosCount3;
                    _lastNumCompletedMissions = currentNumCompletedMissions;
                }

            }

        }
	}

    /// <summary>
    /// The three isUnlock flashes fill every line. showingUnlock then drops ordinary flashes until
    /// the countdown clears it. inVal is not read.
    /// </summary>
    void flashUnlock(int inVal) {
        showingUnlock = true;
        flash(string.Empty, false, true);
        flash(TT.white("Vehicle unlocked!"), false, true);
        flash(TT.blue("Tap")+TT.white(" to play!"), false, true);
    }

    /// <summary>
    /// Each vehicle fires once, when its test passes on current values but failed on baseline
    /// values. For example, distance 4990 to 5010 unlocks vehicle 1. Vehicles 3 and 6 test coin
    /// types 1 and 3, vehicle 5 tests missions, and the rest test type-0 coins or distance. A
    /// purchased vehicle passes both tests and so never fires here.
    /// </summary>
    bool checkUnlocks(int inCoins, int inLastCoins, float inDistance, float inLastDistance, int nosCount1, int nosCount2, int nosCount3, int nosCount4, int numCompletedMissions, int lastNumCompletedMissions) {
        bool didUnlock = false;
        if ((!doneUnlock1) && (isCarUnlocked(1, inCoins, inDistance, 0) && (!isCarUnlocked(1, inLastCoins, inLastDistance, 0)))) {
            doneUnlock1 = true;
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 1");
            flashUnlock(1);
            carButton1.SetActive(true);
            saveDistanceDriven();
            didUnlock = true;
        }
        if ((!doneUnlock2) && (isCarUnlocked(2, inCoins, inDistance, 0) && (!isCarUnlocked(2, inLastCoins, inLastDistance, 0)))) {
            doneUnlock2 = true;
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 2");
            flashUnlock(2);
            carButton2.SetActive(true);
            saveDistanceDriven();
            didUnlock = true;
        }
        if ((!doneUnlock3) && (isCarUnlocked(3, nosCount1, inDistance, 0) && (!isCarUnlocked(3, lastNosCount1, inLastDistance, 0)))) {
            doneUnlock3 = true;
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 3");
            flashUnlock(3);
            carButton3.SetActive(true);
            saveDistanceDriven();
            didUnlock = true;
        }
        if ((!doneUnlock4) && (isCarUnlocked(4, inCoins, inDistance, 0) && (!isCarUnlocked(4, inLastCoins, inLastDistance, 0)))) {
            doneUnlock4 = true;
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 4");
            flashUnlock(4);
            carButton4.SetActive(true);
            saveDistanceDriven();
            didUnlock = true;
        }
        if ((!doneUnlock5) && (isCarUnlocked(5, inCoins, inDistance, numCompletedMissions) && (!isCarUnlocked(5, inLastCoins, inLastDistance, _lastNumCompletedMissions)))) {
            doneUnlock5 = true;
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 5");
            flashUnlock(5);
            carButton5.SetActive(true);
            saveDistanceDriven();
            didUnlock = true;
        }
        if ((!doneUnlock6) && (isCarUnlocked(6, nosCount3, inDistance, 0) && (!isCarUnlocked(6, lastNosCount3, inLastDistance, 0)))) {
            doneUnlock6 = true;
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 6");
            flashUnlock(6);
            carButton6.SetActive(true);
            saveDistanceDriven();
            didUnlock = true;
        }
        if ((!doneUnlock7) && (isCarUnlocked(7, inCoins, inDistance, 0) && (!isCarUnlocked(7, inLastCoins, inLastDistance, 0)))) {
            doneUnlock7 = true;
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 7");
            flashUnlock(7);
            carButton7.SetActive(true);
            saveDistanceDriven();
            didUnlock = true;
        }
        if ((!doneUnlock8) && (isCarUnlocked(8, inCoins, inDistance, 0) && (!isCarUnlocked(8, inLastCoins, inLastDistance, 0)))) {
            doneUnlock8 = true;
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Unlocked Car 8");
            flashUnlock(8);
            carButton8.SetActive(true);
            saveDistanceDriven();
            didUnlock = true;
        }

        // Milestones every 5 coins. For example, 9 to 10 coins moves from 1 to 2, but the record
        // and the event happen only if 2 beats the stored best.
        int highest5 = inCoins / 5;
        int lastHighest5 = inLastCoins / 5;

        if (highest5 > lastHighest5) {
            if (highest5 > getHighestNos5()) {
                PlayerPrefs.SetInt("highest_nos5", highest5);
                PlayerPrefs.Save();
                GoogleAnalytics.Instance.LogEvent("Collectables", "Total: " + inCoins);
            }
        }

        // Milestones every 5000 units. For example, crossing into 10200 gives milestone 2, which
        // is logged as "10km".
        int highestDist5 = Mathf.FloorToInt(inDistance / 5000f);
        int lastHighestDist5 = Mathf.FloorToInt(inLastDistance / 5000f);

        if (highestDist5 > lastHighestDist5) {

            if (highestDist5 > getHighestDistance5()) {
                PlayerPrefs.SetInt("highest_distance5", highestDist5);
                PlayerPrefs.Save();
                GoogleAnalytics.Instance.LogEvent("Distance", "Total: " + Mathf.FloorToInt(inDistance / 1000f) + "km");

            }

        }

	    return didUnlock;
    }

    static int getHighestNos5() {
        return PlayerPrefs.GetInt("highest_nos5",0);
    }

    static int getHighestDistance5() {
        return PlayerPrefs.GetInt("highest_distance5",0);
    }

    /// <summary>
    /// A purchase is checked first, with the key using inCar+1 (vehicle 2 checks "bought_car_3").
    /// Ids not listed, including 0, are unlocked. Which coin type inCoins counts is up to the
    /// caller.
    /// </summary>
    public static bool isCarUnlocked(int inCar, int inCoins, float inDistance, int numMissions = 0) {
        if(IAB_Manager.CheckPurchase("bought_car_"+(inCar+1))) {
        	return true;
        }
        bool isUnlocked = false;
	    switch (inCar) {
		    default:
			    isUnlocked = true;
                break;
            case 1:
                isUnlocked = inDistance >= 5000f;
                break;
            case 2:
                isUnlocked = inCoins >= 10;
                break;
            case 3:
                isUnlocked = inCoins >= 5;
                break;
            case 4:
                isUnlocked = inCoins >= 40;
                break;
            case 5:
                isUnlocked = numMissions >= 4;
                break;
            case 6:
                isUnlocked = inCoins >= 8;
                break;
            case 7:
                isUnlocked = inDistance >= 150000f;
                break;
            case 8:
                isUnlocked = inCoins >= 200;
                break;
	    }

        return isUnlocked;

    }

    /// <summary>
    /// Builds the locked message with current progress, after refreshing the coin type names. Each
    /// coin type index matches the one carUnlocked uses for that vehicle.
    /// </summary>
    public static string getErrorForCar(int inCar) {
        CollectyCoin.updateNames();
        string tempString = "hi!";
        switch (inCar) {
            default:
                tempString = "This one's a freebie!";
                break;
            case 1:
                tempString = TT.white(" Drive ") + TT.blue(5) + TT.white(" km to unlock!");
                break;
            case 2:
                tempString = TT.blue(10) + " " + CollectyCoin.typeNames[0] + TT.white(" to unlock! (") + TT.blue(CollectyCoin.getNumCollectedCoins(0)) + "/" + TT.blue(CollectyCoin.getNumCoins(0, false)) + TT.white(")");
                break;
            case 3:
                tempString = TT.blue(5) + " " + CollectyCoin.typeNames[1] + TT.white(" to unlock! (") + TT.realBlue(CollectyCoin.getNumCollectedCoins(1)) + "/" + TT.realBlue(CollectyCoin.getNumCoins(1, false)) + TT.white(")");
                break;
            case 4:
                tempString = TT.blue(40) + " " + CollectyCoin.typeNames[0] + TT.white(" to unlock! (") + TT.blue(CollectyCoin.getNumCollectedCoins(0)) + "/" + TT.blue(CollectyCoin.getNumCoins(0, false)) + TT.white(")");
                break;
            case 5:
                tempString = TT.white(" Get 4 stars on ") + TT.blue(4) + TT.white(" missions to unlock! (" + TT.blue(CollectyCoin.numCompleteMissions) + "/" + TT.blue(CollectyCoin.numMissions)) + TT.white(")");
                break;
            case 6:
                tempString = TT.blue(8) + " " + CollectyCoin.typeNames[3] + TT.white(" to unlock! (") + TT.green(CollectyCoin.getNumCollectedCoins(3)) + "/" + TT.green(CollectyCoin.getNumCoins(3, false)) + TT.white(")");
                break;
            case 7:
                tempString = TT.white(" Drive ") + TT.blue(150) + TT.white(" km to unlock!");
                break;
            case 8:
                tempString = TT.blue(200) + " " + CollectyCoin.typeNames[0] + TT.white(" to unlock! (") + TT.blue(CollectyCoin.getNumCollectedCoins(0)) + "/" + TT.blue(CollectyCoin.getNumCoins(0, false)) + TT.white(")");
                break;
        }
        return tempString;
    }

    /// <summary>
    /// Leaves the id for the garage screen to load, then switches to that screen.
    /// </summary>
    public void setCar(int inCar) {
        CarDisplay.autoLoadCarID = inCar;
        Screen_Manager.Instance.Screen_Garage();
    }

    /// <summary>
    /// selectVehicle takes a 1-based id, while the other fields keep the 0-based one.
    /// continueAnyway skips the lock check. The locked-path flashes are dropped while an unlock
    /// message is up.
    /// </summary>
    public static void tryCar(int inCar, bool continueAnyway = false) {
        if (carUnlocked(inCar) || continueAnyway) {
            CarDisplay.currentCarID = inCar;
            GameManager.Instance.selectVehicle(inCar + 1);

            GameManager.cachedVehicleID = inCar;
            Screen_Manager.Instance.Screen_MainGame(Screen_Manager.currentlyStunt);
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Player chose car " + inCar);
            GameManager.Instance.carChanged();
        } else {
            if (self != null && !showingUnlock) { self.currentTime = 0f; }
            GoogleAnalytics.Instance.LogEvent("Vechile:", "Player chose LOCKED car " + inCar);
            flash(string.Empty);
            flash(TT.red("LOCKED!"));
            flash(getErrorForCar(inCar));
        }
    }

    /// <summary>
    /// Vehicle 3 counts type-1 coins and vehicle 6 counts type-3 coins. All others count type-0
    /// coins.
    /// </summary>
    public static bool carUnlocked(int inCar) {

        int numCoins = CollectyCoin.getNumCollectedCoins(0);
        if (inCar == 3) {
            numCoins = CollectyCoin.getNumCollectedCoins(1);
        }
        if (inCar == 6) {
            numCoins = CollectyCoin.getNumCollectedCoins(3);
        }
        
        return isCarUnlocked(inCar, numCoins, distanceDriven, CollectyCoin.numCompleteMissions);
    }

    public static void stopFlashing() {
        if(self == null) {
            return;
        }
        // The lines clear after two countdown steps (about 0.4 s); the forced check refreshes the labels now.
        self.currentTime = 0.28f;
        skip_timer_once = true;
    }

    /// <summary>
    /// Ordinary flashes are ignored while an unlock is showing. Each call drops the oldest line,
    /// fades the previous line2 into line3 and, unless init is set, restarts the countdown.
    /// </summary>
    public void doFlash (string inString, bool init = false, bool isUnlock = false) {
        if (showingUnlock && !isUnlock) {
            return;
        }
        string3 = TT.alpha(string2);
        string2 = string1;
        string1 = inString;
        line1.text = string1;
        line2.text = string2;
        line3.text = string3;
        if (!init) {
            line1.gameObject.SetActive(true);
            line2.gameObject.SetActive(true);
            line3.gameObject.SetActive(true);
        }
        
        distanceLabel.gameObject.SetActive(false);
        NOSLabel.gameObject.SetActive(false);

        if (!init) {
            currentTime = displayTime;
        }
    }

    /// <summary>
    /// Seconds that a flashed message stays up.
    /// </summary>
    public float displayTime = 3.14f;

    /// <summary>
    /// Does nothing when no instance has started.
    /// </summary>
    public static void flash(string inString, bool init = false, bool isUnlock = false) {
        if (self != null) {
            self.doFlash(inString, init, isUnlock);
        }
    }

}
