/*
 * Base behaviour for grid-culled world objects. Start registers the object with CObjectManager,
 * which then calls showMesh to switch its renderer, animation and skinned mesh on or off, and Tick
 * to animate it. Subclasses decide visibility by overriding secondaryCheck and react to a
 * visibility flip in stateChanged. Objects flagged isZombie are also kept in the static
 * activeZombieList while shown. The static player position fields are written by CObjectManager
 * each physics step and read by the subclasses' distance checks.
 */
using UnityEngine;
using System.Collections.Generic;

public class CObject : MonoBehaviour {

    [HideInInspector]
    public float m_hideTime = -1f;
    [HideInInspector]
    public bool m_active = true;

    public Transform _thisTransform;
    public Rigidbody _body;

    public enum PickupState {
        state_ready,
        state_regenerating,
        state_fan_spinning
    }
    public bool m_isCollectable;
    public bool m_alwaysEnabled;
    public bool m_spins;
    public bool m_mustDestroyOnClear;

    private float spinVal;
    protected Vector3 _startPos = Vector3.zero;
    protected Vector3 _startRotation = Vector3.zero;

    private Renderer _renderer;
    private Animation _animation;
    [HideInInspector]
    public bool isZombie;

    private PickupState _state;
    public PickupState m_state {
        get { return _state; }
        set { _state = value; }
    }

    public virtual void ResetObject() {
    }

    private bool firstMeshCall = true;

    public int myGridValue = -1;
    public int originalGridValue = -1;

    public float lowBoundX = -1;
    public float highBoundX = -1;
    public float lowBoundY = 1;
    public float highBoundY = 1;

    public virtual void PositionChanged() {
    }

    public virtual void Start() {
        // isZombie must be set before registerObject runs. Registration reads it to choose the
        // per-cell zombie list, which the manager revisits every step, over the list it revisits
        // only when a cell changes.
        if (this is CZombie) {
            isZombie = true;
        }

        if (this is CVehicle) {
            isZombie = true;
        }

        if (this is CStartPlayer) {
            isZombie = true;
        }


        if (this is CNetworkCoin) {
            isZombie = true;
        }

        CObjectManager.registerObject(this);

        // The pose Tick bobs around and CVehicle.ResetObject restores.
        _thisTransform = transform;
        _startPos = _thisTransform.position;
        _startRotation = _thisTransform.localEulerAngles;
        _state = m_state;
        _body = GetComponent<Rigidbody>();
        myLastX = _thisTransform.position.x;
        myLastZ = _thisTransform.position.z;

        _renderer = GetComponent<Renderer>();
        _animation = GetComponent<Animation>();
    } // Start

    /// <summary>
    /// Climbs the parent chain until it meets the player car's transform and returns that car's
    /// controller, or null at a root. It reads Motorcycle_Controller.playerCar on every step, so
    /// the player car must exist.
    /// </summary>
    public Motorcycle_Controller getCarParent(Transform inTransform) {
        if (inTransform == Motorcycle_Controller.playerCar.transform) {
            return inTransform.GetComponent<Motorcycle_Controller>();
        }
        if (inTransform.parent == null) {
            return null;
        }
        return getCarParent(inTransform.parent);
    }

    protected Motorcycle_Controller _lastCar;

    /// <summary>
    /// Matches colliders by object name, then searches from their parent up to the player car. The
    /// controller found is kept in _lastCar, which is cleared first so a failed test never leaves
    /// an earlier car there.
    /// </summary>
    protected virtual bool CarFromCollider(Collider inObj) {
        _lastCar = null;

        if (inObj.gameObject.name == "Collider" || inObj.gameObject.name == "CollidersBox") {
            if (inObj.transform.parent != null) {
                Motorcycle_Controller test = getCarParent(inObj.transform.parent);
                if (test != null) {
                    _lastCar = test;
                    return true;
                }
            }
        }
        return false;
    }

    public virtual void Tick() {
        // Height offset is |sin(2.1 t)| × 0.25, so it stays between 0 and 0.25 units. Yaw swings
        // ±50 degrees at a different rate, so the two motions drift out of phase.
        if (m_spins) {
            spinVal += Time.deltaTime;
            _thisTransform.localPosition = _startPos + new Vector3(0f, Mathf.Abs(Mathf.Sin(spinVal * 2.1f)) * 0.25f, 0f);
            _thisTransform.localEulerAngles = _startRotation + new Vector3(0f, Mathf.Sin(spinVal * 2.4486f) * 50, 0f);
        }
    } // Tick

    [HideInInspector]
    protected bool _currentlyEnabled;
    [HideInInspector]
    protected bool _previouslyEnabled;

    public bool currentlyEnabled {
        get { return _currentlyEnabled; }
    }

    public static List<CObject> activeZombieList = new List<CObject>();
    public static void resetZombieList() {
        if (activeZombieList == null || activeZombieList.Count > 0) {
            activeZombieList = new List<CObject>();
        }
    }

    public static int activeZombieCount {
        get {
            // Walks backwards so RemoveAt does not shift entries still to be visited. Destroyed
            // objects compare equal to null and are dropped before counting.
            for (int i = activeZombieList.Count - 1; i > -1; i--) {
                if (activeZombieList[i] == null) {
                    activeZombieList.RemoveAt(i);
                }
            }
            return activeZombieList.Count;
        }
    }

    protected virtual bool secondaryCheck() {
        return true;
    }

    public static float lastPlayerX = 0f;
    public static float lastPlayerZ = 0f;
    public static float myLastX = 0f;
    public static float myLastZ = 0f;
    public static float _dvNearDistance = 68f;

    /// <summary>
    /// Shown when asked and the subclass check agrees, or whenever m_alwaysEnabled is set. For
    /// example, inVal false with m_alwaysEnabled true still yields true. Components are written
    /// only when their flag differs.
    /// </summary>
    public virtual bool showMesh(bool inVal) {
        _previouslyEnabled = _currentlyEnabled;
        bool beforeState = _currentlyEnabled;
        _currentlyEnabled = (inVal && secondaryCheck()) || m_alwaysEnabled;
        if (_renderer != null && _renderer.enabled != currentlyEnabled) {
            _renderer.enabled = _currentlyEnabled;
        }
        if (_animation != null && _animation.enabled != _currentlyEnabled) {
            _animation.enabled = _currentlyEnabled;
        }



        if (!checkedSMRenderer) {
            SMRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
            checkedSMRenderer = true;
            gotSMRenderer = true;
        }
        if (gotSMRenderer && SMRenderer != null && SMRenderer.enabled != _currentlyEnabled) {
            SMRenderer.enabled = _currentlyEnabled;
        }

        // The first call always enters this block, so stateChanged fires once even for an object
        // that starts hidden. Later calls enter it only on a flip.
        if (beforeState != _currentlyEnabled || firstMeshCall) {
            firstMeshCall = false;
            if (isZombie) {
                if (_currentlyEnabled) {
                    if (!activeZombieList.Contains(this)) {
                        activeZombieList.Add(this);
                    }
                } else {
                    if (activeZombieList.Contains(this)) {
                        activeZombieList.Remove(this);
                    }
                }
            }
            stateChanged(_currentlyEnabled);
        }
        return _currentlyEnabled;
    }

    public virtual void stateChanged(bool currVal) {
    }

    private bool checkedSMRenderer;
    public SkinnedMeshRenderer SMRenderer;
    private bool gotSMRenderer;

    /// <summary>
    /// The manager reads the player position only while this holds.
    /// </summary>
    public static bool goodToGo {
        get {
            return GameManager.self != null && GameManager.self.playerInGame && Motorcycle_Controller.playerCar != null;
        }
    }

    private bool _nearPlayerCached;

    public bool nearPlayerCached {
        get {
            return _nearPlayerCached;
        }
    }
}
