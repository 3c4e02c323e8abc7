using UnityEngine;

/// <summary>
/// The player's vehicle, on every vehicle prefab beside CarControl and CarMain (cars) or
/// BikeControl (the bike). The newest one to wake is the player car.
/// </summary>
public class Motorcycle_Controller : MonoBehaviour {

	public static Motorcycle_Controller playerCar;
	public static Motorcycle_Controller self;

	// Player wheel grip factors, forward (pitch) and sideways (roll); CarWheel multiplies by them.
	public static double pitchVal = 1;
	public static double rollVal = 1;

	// A mine's blast costs this much health.
	public const float mineDamage = 25f;

	public Rigidbody body;
	public Transform[] seats;
	public bool isConvertible;

	[HideInInspector]
	public Transform _thisTransform;
	[HideInInspector]
	public bool _in_gravity = true;

	private WheelCollider[] wheels;
	private bool flipped = false;

	void Awake () {
		playerCar = this;
		self = this;
		_thisTransform = transform;
	}

	/// <summary>
	/// True while any of the vehicle's wheels touches ground.
	/// </summary>
	public bool isGrounded {
		get {
			if (wheels == null || wheels.Length == 0) {
				wheels = GetComponentsInChildren<WheelCollider>();
			}
			foreach (WheelCollider w in wheels) {
				if (w.isGrounded) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// The controller on this transform or the nearest parent that has one, else null.
	/// </summary>
	public static Motorcycle_Controller getMCFromParent (Transform inTransform) {
		while (inTransform != null) {
			Motorcycle_Controller mc = inTransform.GetComponent<Motorcycle_Controller>();
			if (mc != null) {
				return mc;
			}
			inTransform = inTransform.parent;
		}
		return null;
	}

	public void hitMine () {
		CarMain car = GetComponent<CarMain>();
		if (car != null) {
			car.damage(mineDamage);
		}
	}

	void FixedUpdate () {
		// Reported once when the vehicle comes to lie on its roof; armed again once it is upright.
		float upY = _thisTransform.up.y;
		if (upY < -0.5f && !flipped) {
			flipped = true;
			MissionManager.notifyFlip();
		} else if (upY > 0.5f) {
			flipped = false;
		}
	}
}
