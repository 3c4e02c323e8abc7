/*
 * A traffic vehicle built on CObject that swaps between high- and low-detail scripts and objects.
 * secondaryCheck, run from showMesh, decides whether the car is shown and, through
 * subStateVisible, which detail set it uses. stateChanged activates or clears the whole object.
 * The following Tick applies the detail set and moves the car into a new grid cell when it has
 * crossed into one.
 */
using UnityEngine;

public class CVehicle : CObject {

    public UnityEngine.Behaviour[] allQualityScripts;
    public UnityEngine.Behaviour[] lowQualityScripts;
    public UnityEngine.Behaviour[] highQualityScripts;
    public UnityEngine.GameObject[] lowQualityObjects;
    public UnityEngine.GameObject[] highQualityObjects;

    public MeshFilter[] hiMeshFilters;
    public MeshFilter[] loMeshFilters;
    public Mesh[] hiSharedMeshes;
    public Mesh[] loSharedMeshes;

    public MeshCollider meshCollider;    

    private UnityEngine.NavMeshAgent navAgent;

    private AIHandler myHandler;
    private CarScaler myScaler;

    private int meshID;

    public float _maxDistance = 1600f;
    public float _minDistance = 1.96f;
    public float _maxStep = 0.2f;

    /// <summary>
    /// Squared horizontal distances for 120, 50 and 10 units.
    /// </summary>
    private float thresh_far = (120 * 120);    
    private float thresh_mid = (50 * 50);
    private float thresh_close = (10*10);

    /// <summary>
    /// The final checkGrid moves the car back into its start cell if it had left it.
    /// </summary>
    public override void ResetObject() {
        base.ResetObject();
        beenOnRoad = false;
        if (_body && !_body.isKinematic) {
            _body.angularVelocity = Vector3.zero;
            _body.velocity = Vector3.zero;
        }

        myHandler.RecoverVehicle(true);

        _thisTransform.position = _startPos;
        _thisTransform.localEulerAngles = _startRotation;
        if (_body != null) {
            _body.velocity = Vector3.zero;
            _body.angularVelocity = Vector3.zero;
        }
        checkGrid();
    }

    public override void Start() {
        base.Start();
        navAgent = GetComponent<UnityEngine.NavMeshAgent>();
        myHandler = GetComponent<AIHandler>();
        myScaler = GetComponent<CarScaler>();
        myCC = GetComponent<CarControl>();
        // The car stays inactive until stateChanged first shows it. One random index picks the
        // body mesh for both detail levels and the collider, so loSharedMeshes needs at least as
        // many entries as hiSharedMeshes.
        gameObject.SetActive(false);
        meshID = Random.Range(0, hiSharedMeshes.Length);

        foreach (MeshFilter mf in loMeshFilters) {
            mf.sharedMesh = loSharedMeshes[meshID];
        }

        foreach (MeshFilter mf in hiMeshFilters) {
            mf.sharedMesh = hiSharedMeshes[meshID];
        }

        meshCollider.sharedMesh = hiSharedMeshes[meshID];
    }

    protected override bool secondaryCheck() {
        // These are reset on each call and filled by the first case that matches, checked in
        // order: close, far, out of view, middle, otherwise.
        gotState = false;
        subStateVisible = false;
        returnVal = false;

        if (_thisTransform == null) {
            return true;
        }

        bool tooFar = false;

        if (_thisTransform.position.y < -40) {
            tooFar = true;
        }

        float diffVal = (new Vector2(lastPlayerX - _thisTransform.position.x, lastPlayerZ - _thisTransform.position.z).sqrMagnitude);

        // Within 10 units the car keeps its current visibility, so it never pops in or out next to
        // the player.
        if (!gotState && diffVal < thresh_close) {
            if (currentlyEnabled) {
                subStateVisible = true;
                returnVal = true;
                gotState = true;
            }else {
                subStateVisible = true;
                returnVal = false;
                gotState = true;
            }
        }

        if (!gotState &&diffVal> thresh_far && !CObjectManager.debugEverything) {
            if (tooFar) {
                this.ResetObject();
            }
            subStateVisible = false;
            returnVal = false;
            gotState = true;
        }

        

        if (!gotState && !CObjectManager.debugEverything) {
            // Outside about 76 degrees of the flattened camera forward (cosine 0.24), the car is
            // hidden.
            float dotVal = Vector3.Dot(CObjectManager.horzCamForward, (_thisTransform.position - CObjectManager.horzCamPosition).normalized);
            if (dotVal < 0.24f) {
                returnVal = false;
                gotState = true;
                subStateVisible = false;
            }
        }

        // Up to 50 units the car again keeps its current visibility. A hidden car therefore
        // appears only between 50 and 120 units, in view, at low detail. For example, a hidden car
        // at 30 units in view stays hidden.
        if (!gotState&& diffVal < thresh_mid) {
            if (currentlyEnabled) {
                subStateVisible = true;
                returnVal = true;
                gotState = true;
            }else {
                subStateVisible = false;
                returnVal = false;
                gotState = true;
            }
        }

        if (!gotState) {
            subStateVisible = false;
            gotState = true;
            returnVal = true;
        }

        if (returnVal) {

            if (!currentlyEnabled) {
                if (transform.up.y < -0.1f) {
                    transform.up *= -1;
                    _body.angularVelocity = Vector3.zero;
                }
            }

            // A hidden car that once reached a road but is now off it is reset and kept hidden.
            if (beenOnRoad && !currentlyEnabled && myCC!=null && !myCC.isOnRoad()) {
                subStateVisible = false;
                gotState = true;
                returnVal = false;
                ResetObject();
            }
            
            if (!beenOnRoad && myCC != null && myCC.isOnRoad()) {
                beenOnRoad = true;
            }
        }

        return returnVal;
    }

    private bool subStateVisible;
    private bool lastSubStateVisible;

    private bool gotState;
    private bool returnVal = false;

    private bool beenOnRoad = false;

    /// <summary>
    /// Showing sets updateFromSwitch so the next Tick applies the detail set, and makes the AI
    /// handler refresh its path.
    /// </summary>
    public override void stateChanged(bool currVal) {
        gameObject.SetActive(currVal);
        if (!currVal) {
            foreach (UnityEngine.Behaviour obj in allQualityScripts) {
                obj.enabled = false;
            }
            foreach (UnityEngine.Behaviour obj in highQualityScripts) {
                obj.enabled = false;
            }
            foreach (UnityEngine.Behaviour obj in lowQualityScripts) {
                obj.enabled = false;
            }
            foreach (GameObject obj in highQualityObjects) {
                obj.SetActive(false);
            }
            foreach (GameObject obj in lowQualityObjects) {
                obj.SetActive(false);
            }
        }else {
            updateFromSwitch = true;
        }
        

        if (currVal) {
            myHandler.forceUpdatePathWithoutIncrement = true;
            doHandleStateChange = true;
        }
    }

    private bool doHandleStateChange = false;
    public override void PositionChanged() {
        base.PositionChanged();
        if (myGridValue != originalGridValue) {
            checkGrid();
        }
    }

    private void checkGrid() {
        int val = myGridValue;
        int testVal = GridCulling.getGridForPosition(_thisTransform.position.x, _thisTransform.position.z);
        if (testVal != val) {
            CObjectManager.moveObject(this, testVal);
        }
    }

    private CarControl myCC;

    private bool updateFromSwitch = false;

    public override void Tick() {
        base.Tick();

        // The manager calls Tick after showMesh, so subStateVisible is the value secondaryCheck
        // has just set.
        checkGrid();

        if (currentlyEnabled) {

            // For example, a shown car closing from 60 to 40 units switches from the low set to
            // the high set here.
            if (lastSubStateVisible != subStateVisible || updateFromSwitch) {
                // one time calcs

                foreach (UnityEngine.Behaviour obj in allQualityScripts) {
                    obj.enabled = currentlyEnabled;
                }

                foreach (UnityEngine.Behaviour obj in highQualityScripts) {
                    obj.enabled = subStateVisible && currentlyEnabled;
                }

                foreach (UnityEngine.Behaviour obj in lowQualityScripts) {
                    obj.enabled = !subStateVisible && currentlyEnabled;
                }

                foreach (GameObject obj in highQualityObjects) {
                    obj.SetActive(subStateVisible && currentlyEnabled);
                }

                foreach (GameObject obj in lowQualityObjects) {
                    obj.SetActive(!subStateVisible && currentlyEnabled);
                }
            }

            // Low-detail objects are rescaled only on the first tick after showing, if the car
            // appears at low detail.
            if (doHandleStateChange && !subStateVisible) {
                myScaler.scaleObjects(lowQualityObjects);
            }

            doHandleStateChange = false;

            lastSubStateVisible = subStateVisible;
            navAgent.updatePosition = false;
            navAgent.updateRotation = false;
        }

        updateFromSwitch = false;
    }

    /// <summary>
    /// Wraps into (-180, 180]: 370 becomes 10.
    /// </summary>
    private float fixAngle(float inAngle) {
        for (; inAngle > 360f; inAngle -= 360f) { }
        for (; inAngle < 0f; inAngle += 360f) { }
        if (inAngle > 180f) { inAngle -= 360f; }
        return inAngle;
    }

    private bool LCA;
}
