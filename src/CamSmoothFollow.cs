using UnityEngine;

/// <summary>
/// Sits on the main camera and eases it behind and above the target (the player car, which
/// GameManager.carChanged hands on), looking at it.
/// </summary>
public class CamSmoothFollow : MonoBehaviour {

	public static CamSmoothFollow self;

	public Transform target;
	public float distance = 10f;
	public float height = 4f;
	public float damping = 3f;

	void Awake () {
		self = this;
	}

	void LateUpdate () {
		if (target == null) {
			return;
		}
		Vector3 wanted = target.position - target.forward * distance + Vector3.up * height;
		transform.position = Vector3.Lerp(transform.position, wanted, damping * Time.deltaTime);
		transform.LookAt(target);
	}
}
