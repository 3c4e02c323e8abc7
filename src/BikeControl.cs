using UnityEngine;

/// <summary>
/// The bike's input, as CarMain is for a car. The keys are written to the bike's
/// CarControl each fixed step (tilt steers when CarMain.accelerometerControls).
/// </summary>
public class BikeControl : MonoBehaviour {

	public static BikeControl Instance;

	public bool enableCarReset = true;
	public bool healthEnabled = true;

	private CarControl carControl;

	private bool forwardKey;
	private bool backwardKey;
	private bool leftKey;
	private bool rightKey;
	private bool handbrakeKey;

	void Awake () {
		Instance = this;
	}

	void Start () {
		carControl = GetComponent<CarControl>();
	}

	/// <summary>
	/// Speed in km/h.
	/// </summary>
	public float getSpeed () {
		return rigidbody.velocity.magnitude * 3.6f;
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
		if (CarMain.accelerometerControls) {
			steer = Mathf.Clamp(Input.acceleration.x, -1f, 1f);
		} else {
			steer = (rightKey ? 1f : 0f) - (leftKey ? 1f : 0f);
		}
		carControl.gearInput = 1;
		carControl.motorInput = (forwardKey ? 1f : 0f) - (backwardKey ? 1f : 0f);
		carControl.steerInput = steer;
		carControl.handbrakeInput = handbrakeKey ? 1f : 0f;
	}

	/// <summary>
	/// Puts the bike back on its wheels where it is, a little above the ground, and stops it. Does
	/// nothing unless enableCarReset.
	/// </summary>
	public void Reload () {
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
