using UnityEngine;

/// <summary>
/// A car's input and health. The HUD buttons set the keys; each fixed step they are written to the
/// car's CarControl (tilt steers instead of left/right when accelerometerControls).
/// </summary>
public class CarMain : MonoBehaviour {

	public static CarMain Instance;
	public static bool accelerometerControls = false;

	public bool enableCarReset = true;
	public bool healthEnabled = true;
	public float maxHealth = 100f;

	private float health;
	private CarControl carControl;

	private bool forwardKey;
	private bool backwardKey;
	private bool leftKey;
	private bool rightKey;
	private bool handbrakeKey;

	void Awake () {
		Instance = this;
		health = maxHealth;
	}

	void Start () {
		carControl = GetComponent<CarControl>();
	}

	public float getHealth () {
		return health;
	}

	public void damage (float amount) {
		if (healthEnabled) {
			health = Mathf.Max(0f, health - amount);
		}
	}

	/// <summary>
	/// Speed in m/s.
	/// </summary>
	public float getSpeed () {
		return rigidbody.velocity.magnitude;
	}

	public void setKey (string key, bool state) {
		switch (key) {
			case "forward": forwardKey = state; break;
			case "backward": backwardKey = state; break;
			case "left": leftKey = state; break;
			case "right": rightKey = state; break;
			case "handbrake": handbrakeKey = state; break;
		}
	}

	void FixedUpdate () {
		float steer;
		if (accelerometerControls) {
			steer = Mathf.Clamp(Input.acceleration.x, -1f, 1f);
		} else {
			steer = (rightKey ? 1f : 0f) - (leftKey ? 1f : 0f);
		}
		// Backward drives the wheels the other way: it brakes a car moving forward, then reverses it.
		carControl.gearInput = 1;
		carControl.motorInput = (forwardKey ? 1f : 0f) - (backwardKey ? 1f : 0f);
		carControl.steerInput = steer;
		carControl.handbrakeInput = handbrakeKey ? 1f : 0f;
	}

	/// <summary>
	/// Puts the car back on its wheels where it is, heading the way its nose points, a little above
	/// the ground, and stops it. Does nothing unless enableCarReset. The flag is not used (the HUD passes false).
	/// </summary>
	public void resetVehicle (bool flag) {
		if (!enableCarReset) {
			return;
		}
		Vector3 fwd = transform.forward;
		float yaw = Mathf.Atan2(fwd.x, fwd.z) * Mathf.Rad2Deg;
		transform.position = transform.position + Vector3.up * 1f;
		transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
}
