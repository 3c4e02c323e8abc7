/*
 * A mission-giver character built on CObject. It is shown only while no mission runs, and only
 * when it is near the player and in view. While shown, each tick offers its mission, turns it
 * towards the player and picks an animation from the player's distance. A greeting or pain sound
 * plays at most once per five seconds. Its capsule collider and spinnyBit follow its visibility.
 */
using UnityEngine;
public class CStartPlayer : CObject {

    public MissionHandler myMission;

    public override void stateChanged(bool currVal) {
        base.stateChanged(currVal);
        capColl.enabled = currVal;
        spinnyBit.SetActive(currVal);
    }

    public override void Start() {
        base.Start();
        capColl = GetComponent<CapsuleCollider>();
    }

    public float turnSpeed = 42f;
    public float _maxDistance = 40f;
    public float _minDistance = 1.4f;
    private bool inSweetSpot;
    private string anim = "idle";
    public float _maxStep = 0.2f;

    private Vector3 scanHeight = Vector3.up;
    private float stateChangeTimer;

    /// <summary>
    /// Within 10 units (squared distance below 100) it is shown. Beyond 80 units it is hidden. In
    /// between, it is shown only within about 37 degrees of the flattened camera forward, the angle
    /// whose cosine is 0.8.
    /// </summary>
    protected override bool secondaryCheck() {
        if (_thisTransform == null) return true;
        if (MissionManager.currentMission != null) return false;
        if ((new Vector2(lastPlayerX - _thisTransform.position.x, lastPlayerZ - _thisTransform.position.z).sqrMagnitude) < 100) return true;

        float _farCutoff1 = (80f * 80f);

        if ((new Vector2(lastPlayerX - _thisTransform.position.x, lastPlayerZ - _thisTransform.position.z).sqrMagnitude) > _farCutoff1) return false;

        float dotVal = Vector3.Dot(CObjectManager.horzCamForward, (_thisTransform.position - CObjectManager.horzCamPosition).normalized);
        if (dotVal < 0.80f) return false;
        return true;
    }

    public Material[] materialList;

    public GameObject spinnyBit;

    private bool firstFrame = true;

    public override void Tick() {
        base.Tick();

        if (firstFrame) {
            firstFrame = false;
        }

        if (!StateManager.shouldThingsTick) return;

        if (MissionManager.currentMission == null) {
            MissionStarter.SetCurrent(this, myMission);
        }

        scanHeight = Vector3.up * 0.4f;
        float toPlayerX = lastPlayerX - _thisTransform.position.x;
        float toPlayerZ = lastPlayerZ - _thisTransform.position.z;
        // Atan2(x, z) measures yaw from +Z towards +X, as Unity's y rotation does. The wrapped gap
        // is scaled from ±180 to ±4 as a turn rate. A 90 degree gap gives 2, so with turnSpeed 42
        // and a 0.02 s step the turn is 1.68 degrees this tick.
        float angleToTurn = Mathf.Atan2(toPlayerX, toPlayerZ);
        angleToTurn *= Mathf.Rad2Deg;

        angleToTurn = fixAngle(angleToTurn);
        float curr = angleToTurn - fixAngle(_thisTransform.localEulerAngles.y);
        curr = fixAngle(curr);
        curr /= 180f;
        curr *= 4f;
        transform.localEulerAngles = new Vector3(0f, _thisTransform.localEulerAngles.y + (curr * Time.fixedDeltaTime * turnSpeed), 0f);
        float dist = new Vector2(toPlayerZ, toPlayerX).magnitude;
        float midDistance = (_minDistance + _maxDistance) * 0.5f;

        // With the defaults the bands are 0 below 1.4, 1 below 20.7 (the midpoint), 2 below 40,
        // else 3; 15 units gives band 1.
        int distanceState = 3;

        if (dist < _maxDistance) distanceState = 2;
        if (dist < midDistance) distanceState = 1;
        if (dist < _minDistance) distanceState = 0;

        inSweetSpot = distanceState <= 1;

        // lastSoundTime is shared with the collision sound, so either sound silences both for five
        // seconds.
        if (inSweetSpot && !lastInSweetSpot) {
            timeSinceSound = Time.time - lastSoundTime;
            if (MissionManager.currentMission == null && timeSinceSound > 5) {
                lastSoundTime = Time.time;
                MissionManager.playClip(MissionManager.MissionSounds.hey);
            }
        }

        stateChangeTimer += Time.fixedDeltaTime;
        // A switch needs more than 0.8 s since the last one and a band different from last tick's.
        // anim stops the same clip being cross-faded again.
        if (stateChangeTimer > 0.8f && distanceState != lastState) {
            if (distanceState == 3 && anim != "female_Idle") {
                anim = "female_Idle";
                animation.CrossFade(anim);
            }
            if (distanceState == 2 && anim != "female_dance happy") {
                anim = "female_dance happy";
                animation.CrossFade(anim);
            }
            if (distanceState == 1 && anim != "female_ahoy!!") {
                anim = "female_ahoy!!";
                animation.CrossFade(anim);
            }
            if (distanceState == 0 && anim != "female_talk1") {
                anim = "female_talk1";
                animation.CrossFade(anim);
            }
            stateChangeTimer = 0f;
        }
        lastInSweetSpot = inSweetSpot;
        lastState = distanceState;
    }

    private float lastSoundTime;
    private float timeSinceSound;
    private bool lastInSweetSpot;
    private int lastState = -1;
    private int iaztick;
    private CapsuleCollider capColl;

    /// <summary>
    /// Wraps into (-180, 180]: 370 becomes 10, -190 becomes 170 and 270 becomes -90.
    /// </summary>
    private float fixAngle(float inAngle) {
        for (; inAngle > 360f; inAngle -= 360f) { }
        for (; inAngle < 0f; inAngle += 360f) { }
        if (inAngle > 180f) { inAngle -= 360f; }
        return inAngle;
    }

    public bool carInside;
    public int myGroup;

    public void OnTriggerEnter(Collider coll) {
        if (Motorcycle_Controller.getMCFromParent(coll.transform)) {
            carInside = true;
        }
    }

    public void OnTriggerExit(Collider coll) {
        if (Motorcycle_Controller.getMCFromParent(coll.transform)) {
            carInside = false;
        }
    }

    public void OnCollisionEnter(Collision coll) {
        if (!currentlyEnabled) { return; }

        // Hits above 4.4 in relative speed are ignored. From 2 up to 4.4, the pain sound plays and
        // a fright clip starts at once, followed by a cross-fade back to the current clip.
        if (coll.relativeVelocity.magnitude > 4.4f) {
            return;
        } else if (coll.relativeVelocity.magnitude > 2f) {
            
            timeSinceSound = Time.time - lastSoundTime;
            if (MissionManager.currentMission == null && timeSinceSound > 5) {
                lastSoundTime = Time.time;
                MissionManager.playClip(MissionManager.MissionSounds.ouch);
            }
            if (anim != "female_fright") {
                animation.CrossFadeQueued("female_fright", 0.5f, QueueMode.PlayNow);
                animation.CrossFadeQueued(anim, 0.5f);
            }
        }
    }
}
